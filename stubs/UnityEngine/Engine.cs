// Not Unity API: the engine loop of this stand-in. Engine.Step runs one frame; Engine.Reset clears everything (tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_Doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		internal static string s_PendingScene;

		// Runs one frame of the given length in (unscaled) seconds.
		public static void Step(float seconds)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.realtimeSinceStartup += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;

			var live = Behaviours().ToList();
			foreach (MonoBehaviour b in live)
			{
				if (!b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
					Send(b, "Update");
			}
			RunCoroutines(false);
			foreach (MonoBehaviour b in live)
			{
				if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
					Send(b, "LateUpdate");
			}
			RunCoroutines(true);

			foreach (var pair in s_Doomed.ToList())
			{
				if (pair.Value <= Time.time)
				{
					s_Doomed.Remove(pair);
					DestroyNow(pair.Key);
				}
			}
			if (s_PendingScene != null)
				LoadPendingScene();
		}

		// Destroys every object and clears time, coroutines, prefs in memory and loaded resources.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.Where(g => g.transform.parent == null).ToList())
				DestroyNow(go);
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_Doomed.Clear();
			s_PendingScene = null;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			PlayerPrefs.Clear();
			Resources.Clear();
			Input.Reset();
			Application.s_LoadedLevel = "";
		}

		// Sends a message (for example OnApplicationPause, with true) to every active component.
		public static void Broadcast(string message, params object[] args)
		{
			foreach (GameObject go in SceneObjects().ToList())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components.ToList())
				{
					if (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)
						Send(c, message, args);
				}
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.Where(g => !g.m_Destroyed); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return SceneObjects().SelectMany(g => g.m_Components).OfType<MonoBehaviour>();
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		// Calls a method by name on the component, public or not, as Unity does; a Start or OnApplication*
		// message that returns an IEnumerator runs as a coroutine.
		internal static object Send(Component target, string method, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), method, args.Length);
			if (m == null)
				return null;
			object result = null;
			try
			{
				result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			if (result is IEnumerator && target is MonoBehaviour && (method == "Start" || method.StartsWith("OnApplication")))
				return StartCoroutine((MonoBehaviour)target, (IEnumerator)result, null);
			return result;
		}

		static MethodInfo Find(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				var methods = t.GetMethods(flags).Where(x => x.Name == name && !x.IsGenericMethod).ToList();
				found = methods.FirstOrDefault(x => x.GetParameters().Length == argCount) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
			}
			s_Methods[key] = found;
			return found;
		}

		// Awake, then OnEnable when enabled; called once the component's object is active in the scene.
		internal static void Awaken(Component c)
		{
			if (c.m_Awoken || c.m_Destroyed)
				return;
			c.m_Awoken = true;
			Send(c, "Awake");
			var b = c as Behaviour;
			if (b != null && b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
				Send(b, "OnEnable");
		}

		// The object's activeInHierarchy turned to nowActive: wake, enable or disable its tree.
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (!go.m_InScene || go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToList())
			{
				var b = c as Behaviour;
				if (nowActive && !c.m_Awoken)
					Awaken(c);
				else if (b != null && b.enabled && c.m_Awoken && !c.m_Destroyed)
				{
					if (!nowActive)
						StopCoroutines(b as MonoBehaviour, x => true);
					Send(b, nowActive ? "OnEnable" : "OnDisable");
				}
				else if (!nowActive && c is MonoBehaviour)
					StopCoroutines((MonoBehaviour)c, x => true);
			}
			foreach (Transform child in go.transform.m_Children.ToList())
			{
				if (child.gameObject.m_ActiveSelf)
					ActiveChanged(child.gameObject, nowActive);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			s_Doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			var go = obj as GameObject;
			if (go != null)
			{
				// The object's own OnDestroy runs first, with its children still whole.
				foreach (Component c in go.m_Components.ToList())
				{
					if (!(c is Transform))
						DestroyNow(c);
				}
				foreach (Transform child in go.transform.m_Children.ToList())
					DestroyNow(child.gameObject);
				go.transform.m_Destroyed = true;
				go.m_Destroyed = true;
				if (go.transform.m_Parent != null)
					go.transform.m_Parent.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp is Transform)
				return;
			if (comp != null)
			{
				var b = comp as Behaviour;
				if (b != null && b.isActiveAndEnabled)
					Send(b, "OnDisable");
				if (comp.m_Awoken)
					Send(comp, "OnDestroy");
				StopCoroutines(comp as MonoBehaviour, x => true);
				comp.gameObject.m_Components.Remove(comp);
			}
			obj.m_Destroyed = true;
		}

		static void LoadPendingScene()
		{
			// No scene is loaded here: roots not marked to survive are destroyed and only the name
			// is recorded, unlike Unity, which builds the scene's objects.
			string scene = s_PendingScene;
			s_PendingScene = null;
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.m_DontDestroy).ToList())
				DestroyNow(go);
			Application.s_LoadedLevel = scene;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy || !owner.gameObject.m_InScene)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in s_Coroutines.Where(c => ReferenceEquals(c.m_Owner, owner) && match(c)).ToList())
			{
				co.m_Done = true;
				s_Coroutines.Remove(co);
			}
		}

		// Runs the coroutine until its next yield; nested enumerators run in place.
		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.m_Stack.Clear();
				}
				if (co.m_Done)
					return;
				if (!more)
				{
					if (co.m_Stack.Count > 0)
						co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						co.m_Done = true;
						s_Coroutines.Remove(co);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.m_Stack.Push((IEnumerator)current);
					continue;
				}
				co.m_Wait = current;
				co.m_Frame = Time.frameCount;
				if (current is WaitForSeconds)
					co.m_ResumeAt = Time.time + ((WaitForSeconds)current).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object wait = co.m_Wait;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || co.m_Frame >= Time.frameCount)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= co.m_ResumeAt;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_Done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToList())
			{
				if (!co.m_Done && Ready(co, endOfFrame) && !co.m_Owner.m_Destroyed)
					Advance(co);
			}
		}
	}
}
