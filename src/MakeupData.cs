using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The makeup catalogue: one entry per tab with its items. One shared object, reached through
/// Instance and bound as that same value in GameContext.
/// </summary>
public class MakeupData
{
    /// <summary>
    /// Matches the nine colours below; more paintings would repeat colours.
    /// </summary>
    public const int PaintingCount = 9;

    static MakeupData s_Instance;

    /// <summary>
    /// Created on the first read of Instance.
    /// </summary>
    public static MakeupData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new MakeupData();
            }
            return s_Instance;
        }
    }

    // Face painting colours, one per painting item.
    static readonly Color32[] s_PaintingColors = new Color32[]
    {
        new Color32(255, 255, 255, 255),
        new Color32(255, 105, 180, 255),
        new Color32(135, 206, 250, 255),
        new Color32(255, 215, 0, 255),
        new Color32(186, 85, 211, 255),
        new Color32(124, 252, 0, 255),
        new Color32(255, 99, 71, 255),
        new Color32(64, 224, 208, 255),
        new Color32(255, 182, 193, 255),
    };

    public List<MakeupCategoryTypeData> CategoryList = new List<MakeupCategoryTypeData>();

    public MakeupData()
    {
        // The last argument is the number of items; their files are numbered 001 up to it.
        AddCategory(MakeupCategoryType.Eyeshadow, MakeupTargetType.Eyelid, new MakeupCategoryPaintData_PaintTexture(false, true), 9);
        AddCategory(MakeupCategoryType.Eyeline, MakeupTargetType.Eyelid, new MakeupCategoryPaintData_PaintTexture(false, true), 6);
        AddCategory(MakeupCategoryType.Eyelash, MakeupTargetType.Eyelash, new MakeupCategoryPaintData_PaintTexture(false, true), 6);
        AddCategory(MakeupCategoryType.Cheek, MakeupTargetType.Cheek, new MakeupCategoryPaintData_PaintTexture(false, true), 6);
        AddCategory(MakeupCategoryType.Lipstick, MakeupTargetType.Lip, new MakeupCategoryPaintData_ChangeTexture(), 9);
        AddCategory(MakeupCategoryType.Lipgloss, MakeupTargetType.Lip, new MakeupCategoryPaintData_ChangeTexture(), 6);
        // Paintings are drawn stroke by stroke, so the character keeps her turn while painting.
        AddCategory(MakeupCategoryType.Painting, MakeupTargetType.Painting, new MakeupCategoryPaintData_PaintTexture(true, false), PaintingCount);
    }

    /// <summary>
    /// Files are named makeup_{category}_{001..}: "Makeup/Icon/makeup_painting_001" and so on.
    /// </summary>
    void AddCategory(MakeupCategoryType type, MakeupTargetType target, MakeupCategoryPaintData paintData, int count)
    {
        // For example Eyeshadow gives "makeup_eyeshadow".
        string name = "makeup_" + type.ToString().ToLower();

        MakeupCategoryTypeData category = new MakeupCategoryTypeData();
        category.type = type;
        category.targetType = target;
        category.iconPath = "Makeup/Category/" + name;
        category.iconSelectedPath = "Makeup/Category/" + name + "_selected";
        category.paintData = paintData;
        category.itemList = new List<MakeupItemData>();

        for (int i = 0; i < count; i++)
        {
            MakeupItemData item;
            // D3 pads the 1-based number: i = 0 gives "makeup_eyeshadow_001". Past 999 the number
            // has four digits.
            string file = string.Format("{0}_{1:D3}", name, i + 1);
            // Paintings get a tool with a blend colour, lip gloss a tool alone, every other
            // category a plain item.
            if (type == MakeupCategoryType.Painting)
            {
                MakeupItemData_ToolColor tool = new MakeupItemData_ToolColor();
                tool.ToolPath = "Makeup/Tool/" + file;
                // The modulo wraps past nine items: item index 9 takes the first colour again.
                tool.BlendColor = s_PaintingColors[i % s_PaintingColors.Length];
                item = tool;
            }
            else if (type == MakeupCategoryType.Lipgloss)
            {
                MakeupItemData_Tool tool = new MakeupItemData_Tool();
                tool.ToolPath = "Makeup/Tool/" + file;
                item = tool;
            }
            else
            {
                item = new MakeupItemData();
            }
            item.belongCategoryData = category;
            item.index = i;
            // index counts from 0, textureIndex from 1, the same number as in the file name.
            item.textureIndex = i + 1;
            item.key = file;
            item.iconPath = "Makeup/Icon/" + file;
            item.texturePath = "Makeup/Texture/" + file;
            category.itemList.Add(item);
        }

        CategoryList.Add(category);
    }

    /// <summary>
    /// Gives null for a type with no category.
    /// </summary>
    public MakeupCategoryTypeData GetCategoryData(MakeupCategoryType type)
    {
        foreach (MakeupCategoryTypeData category in CategoryList)
        {
            if (category.type == type)
            {
                return category;
            }
        }
        return null;
    }
}
