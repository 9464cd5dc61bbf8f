using UnityEngine;

/// <summary>
/// Makeup list tabs, in the order the scene shows them. Clear stands for the clear button's
/// entry, not for a tab.
/// </summary>
public enum MakeupCategoryType
{
    Eyeshadow,
    Eyeline,
    Eyelash,
    Cheek,
    Lipstick,
    Lipgloss,
    Painting,
    Clear,
}

public static class MakeupCategoryTypeExtensions
{
    public static GridInfo GetGridInfo(this MakeupCategoryType type)
    {
        GridInfo info = new GridInfo();
        info.padding = new RectOffset(0, 0, 0, 0);
        info.spacing = new Vector2(0f, 0f);
        switch (type)
        {
            // Lip tools are tall icons that lie in the list.
            case MakeupCategoryType.Lipstick:
            case MakeupCategoryType.Lipgloss:
                info.cellSize = new Vector2(130f, 190f);
                break;
            default:
                info.cellSize = new Vector2(130f, 150f);
                break;
        }
        return info;
    }

    /// <summary>
    /// Lipstick and lip gloss have their own tools; every other category is put on with a brush.
    /// </summary>
    public static string GetItemButtonPrefabsName(this MakeupCategoryType type)
    {
        switch (type)
        {
            case MakeupCategoryType.Lipstick:
                return "makeup_item_lipstick";
            case MakeupCategoryType.Lipgloss:
                return "makeup_item_lipgloss";
            default:
                return "makeup_item_painting";
        }
    }

    /// <summary>
    /// Where a face painting sits: the first one on the forehead, the last one over both areas,
    /// the others on the face.
    /// </summary>
    public static MakeupPatingType GetPaintingGuideType(this MakeupCategoryType type, int textureIndex)
    {
        if (textureIndex == 1)
        {
            return MakeupPatingType.Forehead;
        }
        if (textureIndex == MakeupData.PaintingCount)
        {
            return MakeupPatingType.Both;
        }
        return MakeupPatingType.Face;
    }
}
