using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell layout of an item list for one category.
/// </summary>
public class GridInfo
{
    public RectOffset padding;
    public Vector2 cellSize;
    public Vector2 spacing;
}

public static class GridInfoExtensions
{
    public static void SetInfo(this GridLayoutGroup grid, GridInfo info)
    {
        grid.padding = info.padding;
        grid.cellSize = info.cellSize;
        grid.spacing = info.spacing;
    }
}
