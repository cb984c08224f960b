// Stand-in for the Unity engine, a host program that is not rebuilt here. It holds only the members
// that the game's scripts, the example and the tests call, so that the scripts can run outside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static void DontDestroyOnLoad(Object target)
		{
			// There are no scenes to unload here, so every object already lives for the whole run.
		}

		public static void Destroy(Object target)
		{
			Component component = target as Component;
			if(component != null && component.gameObject != null)
			{
				component.gameObject.components.Remove(component);
			}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// Finds an attached component whose type, or one of its base types, has the given name.
		public Component GetComponent(string type)
		{
			foreach(Component component in components)
			{
				for(Type t = component.GetType(); t != null; t = t.BaseType)
				{
					if(t.Name == type)
					{
						return component;
					}
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class MonoBehaviour : Component
	{
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool enabled;
		private Material ownCopy;

		// On first use the renderer gets its own copy of the shared material and keeps using it.
		public Material material
		{
			get
			{
				if(ownCopy != sharedMaterial)
				{
					ownCopy = new Material(sharedMaterial);
					sharedMaterial = ownCopy;
				}
				return ownCopy;
			}
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object
	{
	}

	public static class Resources
	{
		// There are no assets here: every path loads a blank texture named by that path.
		public static Object Load(string path)
		{
			Texture texture = new Texture();
			texture.name = path;
			return texture;
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	// Screen and Application are settable, so that a run can play a given device.
	public static class Screen
	{
		public static int width = 1024;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}

	public static class Random
	{
		// The integer form leaves the maximum out.
		public static int Range(int min, int max)
		{
			return System.Random.Shared.Next(min, max);
		}
	}

	// Kept in memory for the run. A key never set reads 0, 0 or "".
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}

		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		private static T Get<T>(string key, T notSet)
		{
			object value;
			return values.TryGetValue(key, out value) && value is T ? (T)value : notSet;
		}

		public static void DeleteAll()
		{
			values.Clear();
		}
	}
}
