// Stand-in for the publisher framework's lifecycle and session signals and commands (PSDK session
// start, first scene loaded, more-apps and splash-screen requests).
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
	public class StartSignal : Signal { }

	public class OnDestroySignal : Signal { }

	public class FirstSceneLoadedSignal : Signal { }

	public class PsdkSessionStartSignal : Signal { }

	public class ShowOrHideMoreAppsSignal : Signal<bool> { }

	public class ShowUISplashScreenSignal : Signal { }

	public class HideUISplashScreenSignal : Signal { }

	public class FirstSceneLoadedCommand : Command
	{
		public override void Execute()
		{
			Debug.Log("FirstSceneLoadedCommand");
		}
	}

	// The session-start placement would show a publisher ad; no ad is ever ready here.
	public class ShowSessionStartCommand : Command
	{
		public override void Execute()
		{
			Debug.Log("ShowSessionStartCommand: session start, no ad to show");
		}
	}
}
