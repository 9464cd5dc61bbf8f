// Stand-in for Unity's GameObject: components, active state, tags, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		internal bool m_DontDestroy;
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_InScene = inScene;
			// Every object gets a RectTransform here; Unity gives a plain Transform.
			m_Transform = new RectTransform();
			AttachComponent(m_Transform);
			if (inScene)
				Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_ActiveSelf)
						return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this, !was);
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return m_Transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			}
			var c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			if (m_InScene && activeInHierarchy)
				Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return Collect<T>(false, includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(false, includeInactive); }

		public T GetComponentInParent<T>() { return Collect<T>(true, false).FirstOrDefault(); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Collect<T>(true, includeInactive); }

		// Components of type T (an interface too) in this object and its children or its parents;
		// objects inactive in the hierarchy are skipped unless includeInactive.
		T[] Collect<T>(bool parents, bool includeInactive)
		{
			var found = new List<T>();
			if (parents)
			{
				for (Transform t = m_Transform; t != null; t = t.parent)
				{
					if (includeInactive || t.gameObject.activeInHierarchy)
						t.gameObject.AddOwn(found);
				}
			}
			else if (includeInactive || activeInHierarchy)
				AddTree(found, includeInactive);
			return found.ToArray();
		}

		void AddOwn<T>(List<T> found)
		{
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
					found.Add((T)(object)c);
			}
		}

		void AddTree<T>(List<T> found, bool includeInactive)
		{
			AddOwn(found);
			foreach (Transform child in m_Transform.m_Children)
			{
				if (includeInactive || child.gameObject.m_ActiveSelf)
					child.gameObject.AddTree(found, includeInactive);
			}
		}

		public static GameObject Find(string name)
		{
			// The whole name is compared; Unity treats a name with '/' as a path.
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag gives null here; Unity throws.
			return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}
}
