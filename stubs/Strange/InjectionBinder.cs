// Replacement for StrangeIoC's injection binder (strange.extensions.injector.impl): bindings by
// type, singletons and values, cross-context bindings and [Inject] member injection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace strange.extensions.injector.impl
{
	public class InjectionException : Exception
	{
		/// <summary>
		/// StrangeIoC's InjectionException also carries an InjectionExceptionType code; this stub
		/// keeps only the message.
		/// </summary>
		public InjectionException(string message) : base(message) { }
	}

	public class InjectionBinding
	{
		internal Type m_Key;
		internal Type m_Concrete;
		internal bool m_Singleton;
		internal object m_Value;
		internal bool m_IsValue;
		InjectionBinder m_Binder;

		internal InjectionBinding(InjectionBinder binder, Type key)
		{
			m_Binder = binder;
			m_Key = key;
			m_Concrete = key;
		}

		public InjectionBinding To<T>()
		{
			m_Concrete = typeof(T);
			return this;
		}

		public InjectionBinding ToSingleton()
		{
			m_Singleton = true;
			return this;
		}

		public InjectionBinding ToValue(object value)
		{
			m_Value = value;
			m_IsValue = true;
			m_Singleton = true;
			return this;
		}

		// Moves the binding to the binder that every context shares.
		public InjectionBinding CrossContext()
		{
			m_Binder.MoveToCrossContext(this);
			return this;
		}
	}

	public class InjectionBinder
	{
		// One binder for every context's cross-context bindings.
		static readonly Dictionary<Type, InjectionBinding> s_CrossContext = new Dictionary<Type, InjectionBinding>();

		Dictionary<Type, InjectionBinding> m_Bindings = new Dictionary<Type, InjectionBinding>();
		// Objects this binder has injected (values, singletons, views) are not injected again.
		ConditionalWeakTable<object, object> m_Injected = new ConditionalWeakTable<object, object>();

		public InjectionBinding Bind<T>() { return Bind(typeof(T)); }

		public InjectionBinding Bind(Type key)
		{
			InjectionBinding binding = new InjectionBinding(this, key);
			m_Bindings[key] = binding;
			return binding;
		}

		public InjectionBinding ReBind<T>()
		{
			Unbind<T>();
			return Bind<T>();
		}

		public void Unbind<T>()
		{
			m_Bindings.Remove(typeof(T));
			s_CrossContext.Remove(typeof(T));
		}

		internal void MoveToCrossContext(InjectionBinding binding)
		{
			if (m_Bindings.TryGetValue(binding.m_Key, out InjectionBinding local) && local == binding)
				m_Bindings.Remove(binding.m_Key);
			s_CrossContext[binding.m_Key] = binding;
		}

		public InjectionBinding GetBinding(Type key)
		{
			InjectionBinding binding;
			if (m_Bindings.TryGetValue(key, out binding) || s_CrossContext.TryGetValue(key, out binding))
				return binding;
			return null;
		}

		public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }

		public object GetInstance(Type key)
		{
			InjectionBinding binding = GetBinding(key);
			if (binding == null)
				throw new InjectionException("No binding for " + key.FullName);
			return Resolve(binding);
		}

		object Resolve(InjectionBinding binding)
		{
			if (binding.m_IsValue && binding.m_Value == null)
				throw new InjectionException("The value bound for " + binding.m_Key.FullName + " is null");
			if (binding.m_Value != null)
			{
				Inject(binding.m_Value);
				return binding.m_Value;
			}
			// Only a parameterless constructor is used here, while StrangeIoC can also fill a
			// constructor's parameters from its bindings.
			object instance = Activator.CreateInstance(binding.m_Concrete);
			// A singleton is stored before its members are injected, so two singletons may inject
			// each other.
			if (binding.m_Singleton)
				binding.m_Value = instance;
			Inject(instance);
			return instance;
		}

		public void Inject(object target) { Inject(target, null); }

		// extra maps a type to a value that wins over the bindings (a command's signal payload).
		internal void Inject(object target, Dictionary<Type, object> extra)
		{
			if (m_Injected.TryGetValue(target, out object _))
				return;
			m_Injected.Add(target, null);
			try
			{
				InjectMembers(target, extra);
			}
			catch
			{
				// Left uninjected, so a later attempt (a view's retry in Start) fails as loudly.
				m_Injected.Remove(target);
				throw;
			}
		}

		/// <summary>
		/// Only [Inject] properties and fields are set here. StrangeIoC also calls [PostConstruct]
		/// methods after injection and resolves named bindings, and this stub does neither.
		/// </summary>
		void InjectMembers(object target, Dictionary<Type, object> extra)
		{
			for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				foreach (PropertyInfo property in type.GetProperties(flags))
				{
					if (property.IsDefined(typeof(InjectAttribute), true))
						property.SetValue(target, ValueFor(property.PropertyType, target, property.Name, extra));
				}
				foreach (FieldInfo field in type.GetFields(flags))
				{
					if (field.IsDefined(typeof(InjectAttribute), true))
						field.SetValue(target, ValueFor(field.FieldType, target, field.Name, extra));
				}
			}
		}

		object ValueFor(Type type, object target, string member, Dictionary<Type, object> extra)
		{
			if (extra != null && extra.TryGetValue(type, out object payload))
				return payload;
			InjectionBinding binding = GetBinding(type);
			if (binding == null)
				throw new InjectionException("No binding for " + type.FullName + " injected into " + target.GetType().FullName + "." + member);
			return Resolve(binding);
		}
	}
}
