// Stand-in for Unity's UI ScrollRect: holds its scroll settings, position and velocity; drags move nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

		public bool horizontal = true;
		public MovementType movementType = MovementType.Elastic;
		public Vector2 velocity;
		public float horizontalNormalizedPosition;

		public void OnBeginDrag(PointerEventData eventData) { }
		public void OnDrag(PointerEventData eventData) { }
		public void OnEndDrag(PointerEventData eventData) { }
	}
}
