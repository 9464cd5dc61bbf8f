// Stand-in for the publisher framework's TabTale.GameView: a StrangeIoC view that injects itself
// from its context on Awake (or Start), then registers and adds its listeners; OnDestroy undoes it.
using strange.extensions.context.impl;
using UnityEngine;

namespace TabTale
{
	public class GameView : MonoBehaviour
	{
		bool m_Registered;

		public GameView()
		{
		}

		protected virtual void Awake()
		{
			Register(false);
		}

		// A view that awoke before any context existed tries once more here.
		protected virtual void Start()
		{
			Register(true);
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
			if (!m_Registered)
				return;
			m_Registered = false;
			RemoveListeners();
			OnUnRegister();
		}

		protected virtual void OnRegister()
		{
		}

		protected virtual void OnUnRegister()
		{
		}

		protected virtual void AddListeners()
		{
		}

		protected virtual void RemoveListeners()
		{
		}

		void Register(bool finalTry)
		{
			if (m_Registered)
				return;
			MVCSContext context = MVCSContext.Find(this);
			if (context == null)
			{
				if (finalTry)
					Debug.LogError("GameView " + name + " (" + GetType().Name + ") found no context to register with");
				return;
			}
			context.AddView(this);
			m_Registered = true;
			OnRegister();
			AddListeners();
		}
	}
}
