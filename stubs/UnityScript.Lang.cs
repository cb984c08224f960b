// Stand-in for UnityScript's runtime, which no registry serves: only the Array members that the
// game's scripts call.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		private List<object> items = new List<object>();

		public void Push(object value)
		{
			items.Add(value);
		}

		public object this[int index]
		{
			get { return items[index]; }
		}

		public int length
		{
			get { return items.Count; }
		}
	}
}
