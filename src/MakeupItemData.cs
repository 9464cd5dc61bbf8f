using UnityEngine;

/// <summary>
/// One makeup item: its list icon, the texture it paints and its place in its category.
/// </summary>
public class MakeupItemData
{
    public MakeupCategoryTypeData belongCategoryData;
    // 1-based, as in the file names; this is what the character's saved makeup keeps.
    public int textureIndex;
    // 0-based position in the list; it decides the lock.
    public int index;
    public string key;
    public string iconPath;
    public string texturePath;
}

/// <summary>
/// An item whose dragged tool image differs from its list icon.
/// </summary>
public class MakeupItemData_Tool : MakeupItemData
{
    public string ToolPath;
}

/// <summary>
/// A tool that tints its pattern with a colour.
/// </summary>
public class MakeupItemData_ToolColor : MakeupItemData_Tool
{
    public Color32 BlendColor;
}
