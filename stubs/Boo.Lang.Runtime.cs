// Stand-in for Boo's runtime, which no registry serves: only the RuntimeServices members that the
// game's scripts call.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Joins numbers and strings as text, as "1" + "partyDB" + 3 does in the game's scripts.
		public static string op_Addition(object left, object right)
		{
			return string.Concat(left, right);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value);
		}
	}
}
