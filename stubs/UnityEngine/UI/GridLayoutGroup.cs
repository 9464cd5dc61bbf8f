// Stand-in for Unity's UI layout groups: they hold their layout settings and move no children.
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : EventSystems.UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing = Vector2.zero;
	}
}
