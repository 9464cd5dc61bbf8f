// Replacement for StrangeIoC's context (strange.extensions.context.impl): a context holds one
// injection binder and one command binder; a ContextView marks the objects it serves.
using strange.extensions.command.impl;
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
	public class MVCSContext
	{
		// The first context started; views that live under no ContextView use it.
		public static MVCSContext firstContext;

		public MonoBehaviour contextView { get; private set; }
		public InjectionBinder injectionBinder { get; private set; }
		public CommandBinder commandBinder { get; private set; }

		bool m_HasView;

		public MVCSContext(MonoBehaviour view)
		{
			contextView = view;
			m_HasView = !ReferenceEquals(view, null);
			injectionBinder = new InjectionBinder();
			commandBinder = new CommandBinder(injectionBinder);
			// A context whose view was destroyed no longer counts as the first one.
			if (firstContext == null || (firstContext.m_HasView && firstContext.contextView == null))
				firstContext = this;
			ContextView holder = view as ContextView;
			if (holder != null)
				holder.context = this;
		}

		// A view registering with this context gets its [Inject] members.
		public void AddView(object view)
		{
			injectionBinder.Inject(view);
		}

		public void OnRemove()
		{
			if (firstContext == this)
				firstContext = null;
		}

		// The context of the nearest ContextView above the view, else the first context.
		public static MVCSContext Find(Component view)
		{
			foreach (ContextView holder in view.GetComponentsInParent<ContextView>(true))
			{
				if (holder.context != null)
					return holder.context;
			}
			return firstContext;
		}
	}

	public class ContextView : MonoBehaviour
	{
		public MVCSContext context;

		protected virtual void OnDestroy()
		{
			if (context != null)
				context.OnRemove();
		}
	}
}
