/*
 * Plain data for one makeup category, holding its items and references to its default and
 * currently selected item.
 */
using UnityEngine;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// Makeup的类型
/// </summary>
public class MakeupCategoryTypeData
{
    public MakeupCategoryType type;
    public MakeupTargetType targetType;
    public string iconPath;
    public string iconSelectedPath;

    public MakeupCategoryPaintData paintData;

    public List<MakeupItemData> itemList;

    public MakeupItemData defaultItemData;
    public MakeupItemData selectedItemData;

    /// <summary>
    /// Linear scan that returns the first item with a matching textureIndex, or null when none
    /// matches.
    /// </summary>
    public MakeupItemData GetItemData(int textureIndex)
    {
        foreach (MakeupItemData item in itemList)
        {
            if (item.textureIndex == textureIndex)
            {
                return item;
            }
        }

        return null;
    }
}
