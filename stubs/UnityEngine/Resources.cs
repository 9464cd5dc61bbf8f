// Stand-in for Unity's Resources: art and prefabs are not here, so Load gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// A GameObject, an untyped load or a component type is one prefab per path, outside the scene
		// and named after the path's last part, as in Unity; a component type comes on that prefab.
		// Any other asset is blank. The same path and type give the same asset.
		public static Object Load(string path, Type systemTypeInstance)
		{
			bool component = typeof(Component).IsAssignableFrom(systemTypeInstance);
			bool prefab = component || systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject);
			string key = (prefab ? "prefab" : systemTypeInstance.FullName) + ":" + path;
			Object asset;
			if (!s_Loaded.TryGetValue(key, out asset) || asset == null)
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (prefab)
					asset = new GameObject(name, false);
				else
				{
					asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
					asset.name = name;
				}
				s_Loaded[key] = asset;
			}
			if (!component)
				return asset;
			GameObject go = (GameObject)asset;
			return go.GetComponent(systemTypeInstance) ?? go.AddComponent(systemTypeInstance);
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in s_Loaded)
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					s_Loaded.Remove(pair.Key);
					break;
				}
			}
		}

		public static void UnloadUnusedAssets() { }

		internal static void Clear() { s_Loaded.Clear(); }
	}
}
