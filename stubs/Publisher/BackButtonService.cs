// Stand-in for the publisher framework's back-button service: a stack of listeners, the newest
// asked first; when none handles the press the default action runs.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
	public interface IBackButtonListener
	{
		bool HandleBackButtonPress();
	}

	public interface IBackButtonService
	{
		void AddListener(IBackButtonListener listener);
		void RemoveListener(IBackButtonListener listener);
	}

	public class BackButtonService : IBackButtonService
	{
		List<IBackButtonListener> m_Listeners = new List<IBackButtonListener>();

		public void AddListener(IBackButtonListener listener)
		{
			m_Listeners.Remove(listener);
			m_Listeners.Add(listener);
		}

		public void RemoveListener(IBackButtonListener listener)
		{
			m_Listeners.Remove(listener);
		}

		// The device's back key: the newest listener first, until one reports it handled.
		public void BackButtonPressed()
		{
			for (int i = m_Listeners.Count - 1; i >= 0; i--)
			{
				if (i < m_Listeners.Count && m_Listeners[i].HandleBackButtonPress())
					return;
			}
			DefaultBackButtonAction();
		}

		public void DefaultBackButtonAction()
		{
			// The device would leave the app here; nothing to leave in this stand-in.
			Debug.Log("BackButtonService: default back action");
		}
	}
}
