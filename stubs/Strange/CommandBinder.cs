// Replacement for StrangeIoC's signal command binder (strange.extensions.command.impl): a signal's
// dispatch creates its bound commands in order, injects them with the payload and executes them.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
	public class Command
	{
		public virtual void Execute()
		{
		}
	}

	public class CommandBinding
	{
		internal List<Type> m_Commands = new List<Type>();
		internal bool m_Once;
		internal BaseSignal m_Signal;
		internal Action<object[]> m_Listener;

		public CommandBinding To<T>() where T : Command
		{
			m_Commands.Add(typeof(T));
			return this;
		}

		public CommandBinding Once()
		{
			m_Once = true;
			return this;
		}
	}

	public class CommandBinder
	{
		InjectionBinder m_InjectionBinder;
		Dictionary<Type, CommandBinding> m_Bindings = new Dictionary<Type, CommandBinding>();

		public CommandBinder(InjectionBinder injectionBinder)
		{
			m_InjectionBinder = injectionBinder;
		}

		// The signal becomes a singleton in the injection binder, and the commands listen to that
		// one instance.
		public CommandBinding Bind<T>() where T : BaseSignal
		{
			Unbind<T>();
			InjectionBinding signalBinding = m_InjectionBinder.GetBinding(typeof(T)) ?? m_InjectionBinder.Bind<T>();
			signalBinding.ToSingleton();

			CommandBinding binding = new CommandBinding();
			binding.m_Signal = (BaseSignal)m_InjectionBinder.GetInstance(typeof(T));
			binding.m_Listener = args => Run(typeof(T), binding, args);
			binding.m_Signal.AddCommandListener(binding.m_Listener);
			m_Bindings[typeof(T)] = binding;
			return binding;
		}

		public void Unbind<T>() where T : BaseSignal
		{
			CommandBinding binding;
			if (m_Bindings.TryGetValue(typeof(T), out binding))
			{
				binding.m_Signal.RemoveCommandListener(binding.m_Listener);
				m_Bindings.Remove(typeof(T));
			}
		}

		void Run(Type signalType, CommandBinding binding, object[] args)
		{
			if (binding.m_Once && m_Bindings.TryGetValue(signalType, out CommandBinding current) && current == binding)
			{
				binding.m_Signal.RemoveCommandListener(binding.m_Listener);
				m_Bindings.Remove(signalType);
			}

			// Each payload value is injectable into the commands by its declared type.
			Type[] types = binding.m_Signal.GetTypes();
			Dictionary<Type, object> payload = new Dictionary<Type, object>();
			for (int i = 0; i < types.Length; i++)
				payload.TryAdd(types[i], args[i]);

			foreach (Type commandType in binding.m_Commands)
			{
				Command command = (Command)Activator.CreateInstance(commandType);
				m_InjectionBinder.Inject(command, payload);
				command.Execute();
			}
		}
	}
}
