// Stand-in for Unity's Object.Instantiate: clones a GameObject tree and copies its components' serialized fields,
// pointing references inside the original tree to their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldStays)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				var copy = (Object)New(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			foreach (var pair in map.Where(p => p.Key is Component).ToList())
				CopyFields(pair.Key, pair.Value, map);
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			if (parent == null || worldStays)
			{
				t.position = source.transform.position;
				t.rotation = source.transform.rotation;
			}
			if (parent != null)
				t.SetParent(parent, worldStays);
			Register(clone);
			if (clone.activeInHierarchy)
				Engine.ActiveChanged(clone, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false);
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				var copy = (Component)New(c.GetType());
				go.AttachComponent(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static void Register(GameObject go)
		{
			go.m_InScene = true;
			Engine.Register(go);
			foreach (Transform child in go.transform.m_Children)
				Register(child.gameObject);
		}

		static object New(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		// Unity's own types (here, the stand-in's UnityEngine namespaces).
		static bool IsEngine(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		// Engine types copy all their fields; game and library types copy what Unity serializes.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngine(t);
				if (t == typeof(Component) || t == typeof(MonoBehaviour))
					continue;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (t == typeof(Transform) && (f.Name == "m_Parent" || f.Name == "m_Children"))
						continue;
					if (engine || Serialized(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map, engine));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(CompilerGeneratedAttribute)))
				return false;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);
		}

		static bool Serializable(Type t)
		{
			// An array or list whose items are themselves arrays or lists passes here and gets
			// copied, unlike Unity, which does not serialize nested containers and leaves such
			// fields at their initial value.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			return !t.IsGenericType && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.IsDefined(typeof(SerializableAttribute)) || IsEngine(t));
		}

		// Delegates (runtime listeners) are not copied; lists and arrays are copied item by item; engine and
		// serializable classes are copied field by field.
		static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
		{
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType)
				return value is Delegate ? null : value;
			var obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, engine), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				if (!typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]))
				{
					foreach (object item in (IList)value)
						list.Add(CopyValue(item, map, engine));
				}
				return list;
			}
			if (!IsEngine(type) && (engine || !type.IsDefined(typeof(SerializableAttribute))))
				return value;
			object nested = New(type);
			CopyFields(value, nested, map);
			return nested;
		}
	}
}
