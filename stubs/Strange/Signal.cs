// Replacement for StrangeIoC's signals (strange.extensions.signal.impl): typed listeners, once
// listeners, and the untyped hook the command binder uses.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
	public abstract class BaseSignal
	{
		List<Action<object[]>> m_CommandListeners = new List<Action<object[]>>();

		// Declared payload types, in order, so the command binder can inject the payload by type.
		public abstract Type[] GetTypes();

		internal void AddCommandListener(Action<object[]> listener) { m_CommandListeners.Add(listener); }

		internal void RemoveCommandListener(Action<object[]> listener) { m_CommandListeners.Remove(listener); }

		protected void DispatchToCommands(params object[] args)
		{
			foreach (Action<object[]> listener in m_CommandListeners.ToArray())
				listener(args);
		}

		// A listener added twice runs once. Dispatch works on a copy, so listeners may add or
		// remove listeners while it runs.
		protected static void AddUnique<D>(List<D> list, D listener) where D : Delegate
		{
			if (listener != null && !list.Contains(listener))
				list.Add(listener);
		}

		protected static D[] TakeOnce<D>(List<D> once)
		{
			D[] result = once.ToArray();
			once.Clear();
			return result;
		}
	}

	public class Signal : BaseSignal
	{
		List<Action> m_Listeners = new List<Action>();
		List<Action> m_Once = new List<Action>();

		public override Type[] GetTypes() { return Type.EmptyTypes; }

		public void AddListener(Action callback) { AddUnique(m_Listeners, callback); }

		public void AddOnce(Action callback) { AddUnique(m_Once, callback); }

		public void RemoveListener(Action callback) { m_Listeners.Remove(callback); m_Once.Remove(callback); }

		public void RemoveAllListeners() { m_Listeners.Clear(); m_Once.Clear(); }

		public void Dispatch()
		{
			foreach (Action listener in m_Listeners.ToArray())
				listener();
			foreach (Action listener in TakeOnce(m_Once))
				listener();
			DispatchToCommands();
		}
	}

	public class Signal<T> : BaseSignal
	{
		List<Action<T>> m_Listeners = new List<Action<T>>();
		List<Action<T>> m_Once = new List<Action<T>>();

		public override Type[] GetTypes() { return new Type[] { typeof(T) }; }

		public void AddListener(Action<T> callback) { AddUnique(m_Listeners, callback); }

		public void AddOnce(Action<T> callback) { AddUnique(m_Once, callback); }

		public void RemoveListener(Action<T> callback) { m_Listeners.Remove(callback); m_Once.Remove(callback); }

		public void RemoveAllListeners() { m_Listeners.Clear(); m_Once.Clear(); }

		public void Dispatch(T type1)
		{
			foreach (Action<T> listener in m_Listeners.ToArray())
				listener(type1);
			foreach (Action<T> listener in TakeOnce(m_Once))
				listener(type1);
			DispatchToCommands(type1);
		}
	}

	public class Signal<T, U> : BaseSignal
	{
		List<Action<T, U>> m_Listeners = new List<Action<T, U>>();
		List<Action<T, U>> m_Once = new List<Action<T, U>>();

		public override Type[] GetTypes() { return new Type[] { typeof(T), typeof(U) }; }

		public void AddListener(Action<T, U> callback) { AddUnique(m_Listeners, callback); }

		public void AddOnce(Action<T, U> callback) { AddUnique(m_Once, callback); }

		public void RemoveListener(Action<T, U> callback) { m_Listeners.Remove(callback); m_Once.Remove(callback); }

		public void RemoveAllListeners() { m_Listeners.Clear(); m_Once.Clear(); }

		public void Dispatch(T type1, U type2)
		{
			foreach (Action<T, U> listener in m_Listeners.ToArray())
				listener(type1, type2);
			foreach (Action<T, U> listener in TakeOnce(m_Once))
				listener(type1, type2);
			DispatchToCommands(type1, type2);
		}
	}

	public class Signal<T, U, V> : BaseSignal
	{
		List<Action<T, U, V>> m_Listeners = new List<Action<T, U, V>>();
		List<Action<T, U, V>> m_Once = new List<Action<T, U, V>>();

		public override Type[] GetTypes() { return new Type[] { typeof(T), typeof(U), typeof(V) }; }

		public void AddListener(Action<T, U, V> callback) { AddUnique(m_Listeners, callback); }

		public void AddOnce(Action<T, U, V> callback) { AddUnique(m_Once, callback); }

		public void RemoveListener(Action<T, U, V> callback) { m_Listeners.Remove(callback); m_Once.Remove(callback); }

		public void RemoveAllListeners() { m_Listeners.Clear(); m_Once.Clear(); }

		public void Dispatch(T type1, U type2, V type3)
		{
			foreach (Action<T, U, V> listener in m_Listeners.ToArray())
				listener(type1, type2, type3);
			foreach (Action<T, U, V> listener in TakeOnce(m_Once))
				listener(type1, type2, type3);
			DispatchToCommands(type1, type2, type3);
		}
	}

	public class Signal<T, U, V, W> : BaseSignal
	{
		List<Action<T, U, V, W>> m_Listeners = new List<Action<T, U, V, W>>();
		List<Action<T, U, V, W>> m_Once = new List<Action<T, U, V, W>>();

		public override Type[] GetTypes() { return new Type[] { typeof(T), typeof(U), typeof(V), typeof(W) }; }

		public void AddListener(Action<T, U, V, W> callback) { AddUnique(m_Listeners, callback); }

		public void AddOnce(Action<T, U, V, W> callback) { AddUnique(m_Once, callback); }

		public void RemoveListener(Action<T, U, V, W> callback) { m_Listeners.Remove(callback); m_Once.Remove(callback); }

		public void RemoveAllListeners() { m_Listeners.Clear(); m_Once.Clear(); }

		public void Dispatch(T type1, U type2, V type3, W type4)
		{
			foreach (Action<T, U, V, W> listener in m_Listeners.ToArray())
				listener(type1, type2, type3, type4);
			foreach (Action<T, U, V, W> listener in TakeOnce(m_Once))
				listener(type1, type2, type3, type4);
			DispatchToCommands(type1, type2, type3, type4);
		}
	}
}
