using System;

/// <summary>
/// One dress item in one colour. A value type: every holder keeps its own copy, so a colour button
/// that writes colorIndex into the item it is handed changes only its own copy, and two items with
/// the same scene, category, item and colour are equal (==, List.Contains, dictionary keys).
/// Indices start at 1; an item index of 0 is the empty item that GetDressItem returns for a free
/// slot.
/// </summary>
public struct CCDressItemData : IEquatable<CCDressItemData>
{
    public DressType scene;
    public DressCategory category;
    public int itemIndex;
    public int colorIndex;

    public CCDressItemData(DressType _scene, DressCategory _category, int _itemIndex, int _colorIndex)
    {
        scene = _scene;
        category = _category;
        itemIndex = _itemIndex;
        colorIndex = _colorIndex;
    }

    /// <summary>
    /// For example "bride_dress_003_color_002". The dress prefab and the icon are named after it.
    /// </summary>
    public string GetDressItemName()
    {
        return string.Format("{0}_{1}_{2:D3}_color_{3:D3}", GetSceneName(), CCEnum.Get(category, 0), itemIndex, colorIndex);
    }

    /// <summary>
    /// Icon of the item whose object name is given, e.g. "UI/bride/dress/DUICON_bride_dress_003_color_002".
    /// </summary>
    public string GetDressIconPath(string itemName)
    {
        return string.Format("UI/{0}/{1}/DUICON_{2}", GetSceneName(), CCEnum.Get(category, 0), itemName);
    }

    /// <summary>
    /// True for another item that goes into the same slot.
    /// </summary>
    public bool IsDiffType(CCDressItemData other)
    {
        return scene == other.scene && category == other.category && !Equals(other);
    }

    private string GetSceneName()
    {
        switch (scene)
        {
            case DressType.Boy:
                return "bridegroom";
            case DressType.GownDesign:
                return "gown";
        }
        return "bride";
    }

    public bool Equals(CCDressItemData other)
    {
        return scene == other.scene && category == other.category && itemIndex == other.itemIndex && colorIndex == other.colorIndex;
    }

    public override bool Equals(object obj)
    {
        return obj is CCDressItemData && Equals((CCDressItemData)obj);
    }

    public override int GetHashCode()
    {
        return (((int)scene * 64 + (int)category) * 1024 + itemIndex) * 64 + colorIndex;
    }

    public static bool operator ==(CCDressItemData a, CCDressItemData b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(CCDressItemData a, CCDressItemData b)
    {
        return !a.Equals(b);
    }
}
