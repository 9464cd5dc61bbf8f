// Stand-in for Unity's Canvas and the UI CanvasScaler: they hold their settings and lay out nothing.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : EventSystems.UIBehaviour
	{
	}
}
