// Stand-in for Unity's BaseEventData and PointerEventData: the pointer data handed to UI handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public int pointerId;
		public InputButton button;
		public GameObject pointerEnter;
		public GameObject pointerPress;
	}
}
