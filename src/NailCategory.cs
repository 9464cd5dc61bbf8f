using UnityEngine;

/// <summary>
/// Nail salon tabs. Shapes, rings and accessories are objects on the nail; polish and pattern are
/// textures painted on the shape.
/// </summary>
public enum NailCategory
{
	Shape,
	Polish,
	Pattern,
	Ring,
	Accessory,
}

public static class NailCategoryExtensions
{
	public static GridInfo GetGridInfo(this NailCategory category)
	{
		GridInfo info = new GridInfo();
		info.padding = new RectOffset(0, 0, 0, 0);
		info.cellSize = new Vector2(130f, 150f);
		info.spacing = new Vector2(0f, 0f);
		return info;
	}

	/// <summary>
	/// Texture indices in list order, for a category that is not listed by index; null lists
	/// GetStartIndex..GetCount.
	/// </summary>
	public static int[] GetSortArray(this NailCategory category)
	{
		return null;
	}

	/// <summary>
	/// The last texture index of the category.
	/// </summary>
	public static int GetCount(this NailCategory category)
	{
		switch (category)
		{
			case NailCategory.Shape:
				return 6;
			case NailCategory.Polish:
				return 12;
			case NailCategory.Pattern:
				return 10;
			default:
				return 8;
		}
	}

	/// <summary>
	/// Shape 1 is the default shape, which the clear button puts back, so the list starts at 2.
	/// </summary>
	public static int GetStartIndex(this NailCategory category)
	{
		return category == NailCategory.Shape ? 2 : 1;
	}
}
