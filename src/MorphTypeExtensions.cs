/*
 * Holds lookup tables keyed by FaceMorphType: item counts, morph offsets, display order, prefab
 * names, resource paths, analytics keys, and default or random indices. Paths and keys are built
 * from CCEnum.Get(pType, 0), with indices padded to three digits. GetItemSelectStatus reads the
 * private mRecord map of one chosen index per type.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MorphTypeExtensions
{
    #region ACTION
    public static int GetItemCount(this FaceMorphType pType)
    {
        // EyeBrow and EyeColor have 12 items and the other types have 6. This matches the lengths
        // in GetSortList and the ranges in GetRandomIndex.
        if (pType == FaceMorphType.EyeBrow || pType == FaceMorphType.EyeColor)
        {
            return 12;
        }
        return 6;
    }

    public static int GetMorphStartIndex(this FaceMorphType pType) 
    {
        // The offsets are spaced six apart: Mouth 0, Face 6, Nose 12, Eye 18. That gives each
        // six-item type its own block.
        switch (pType)
        {
            case FaceMorphType.b_Face:
                return 6;
            case FaceMorphType.c_Eye:
                return 18;
            case FaceMorphType.d_Nose:
                return 12;
            case FaceMorphType.e_Mouth:
                return 0;
            default:
                return 0;
        }
    }

    public static List<int> GetSortList(this FaceMorphType pType)
    {
        // Returns 1-based item indices in display order. EyeColor lists 2 before 1, and Mouth
        // swaps 3 and 4.
        switch (pType)
        {
            case FaceMorphType.b_Face:
            case FaceMorphType.c_Eye:
                return new List<int>() { 1, 2, 3, 4, 5 ,6};
            case FaceMorphType.EyeBrow:
                return new List<int>() { 1, 2, 3, 4, 5 ,6, 7, 8, 9, 10, 11, 12 };
            case FaceMorphType.EyeColor:
                return new List<int>() { 2, 1, 3, 4, 5, 6 ,7, 8, 9, 10, 11, 12 };
            case FaceMorphType.e_Mouth:
                return new List<int>() { 1, 2, 4, 3, 5 ,6};
            default:
                return new List<int>() { 1, 2, 3, 4, 5 ,6};
        }
    }

    public static string GetButtonPrefabsName(this FaceMorphType pType)
    {
        if (pType == FaceMorphType.EyeBrow)
        {
            return "FaceMorphItemButton_brow";
        }
        else if (pType == FaceMorphType.EyeColor)
        {
            return "FaceMorphItemButton_eyecolor";
        }
        return "FaceMorphItemButton";
    }

    public static string GetRVKey(this FaceMorphType pType, int pIndex)
    {
        // Index 7, for example, gives the face-morph scene name, the type name and 007, joined by
        // underscores.
        return string.Format("{0}_{1}_{2:D3}", GameSceneID.FaceMorph.GetFlurrySceneName(), CCEnum.Get(pType, 0), pIndex);
    }

    public static bool GetItemSelectStatus(this FaceMorphType pType, int pIndex)
    {
        // A missing entry and a different stored index both give false.
        if (mRecord.ContainsKey(pType) && mRecord[pType] == pIndex)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region SPriteName
    public static string GetCategorySpritePath(this FaceMorphType pType, bool pSelect)
    {
        // Selected icons add an _s suffix to the same path.
        return string.Format("category/home_icon_{0}{1}",
            CCEnum.Get(pType, 0),
            pSelect ? "_s" : string.Empty);
    }
    public static string GetItemSpritePath(this FaceMorphType pType, int pIndex)
    {
        return string.Format("item/facemorph_{0}_{1:D3}", CCEnum.Get(pType, 0), pIndex);
    }

    private static string CategoryRecordKey(this FaceMorphType pType)
    {
        // Lower-cased, so the key reads facemorphtype_ followed by the type name.
        return string.Format("FaceMorphType_{0}", CCEnum.Get(pType, 0)).ToLower();
    }
    #endregion

    #region LoadTexture
    public static int GetDefaultIndex(this FaceMorphType pType)
    {
        // Indices are 1-based. EyeColor's default of 2 is also the first entry of its display
        // order.
        switch (pType)
        {
            case FaceMorphType.e_Mouth:
                return 2;
            case FaceMorphType.c_Eye:
                return 1;
            case FaceMorphType.b_Face:
            case FaceMorphType.d_Nose:
                return 4;
            case FaceMorphType.EyeColor:
                return 2;
            default:
                return 1;
        }
    }

    public static int GetRandomIndex(this FaceMorphType pType)
    {
        switch (pType)
        {
            case FaceMorphType.a_Color:
            case FaceMorphType.b_Face:
            case FaceMorphType.c_Eye:
            case FaceMorphType.d_Nose:
            case FaceMorphType.e_Mouth:
                // Unity's integer Random.Range excludes its upper bound, so these return 1 to 6
                // and 1 to 12.
                return UnityEngine.Random.Range(1, 7);
            case FaceMorphType.EyeColor:
            case FaceMorphType.EyeBrow:
                return UnityEngine.Random.Range(1, 13);

        }
        return UnityEngine.Random.Range(1, 7);
    }

    public static string GetTexturePath(this FaceMorphType pType, int index)
    {
        // The type name is used twice, as the folder and as the file prefix. Index 3 gives
        // textures/makeup/T/T_003, where T is the type name.
        return string.Format("textures/makeup/{0}/{0}_{1:D3}", CCEnum.Get(pType, 0), index);
    }

    public static int[] GetMorphData(this FaceMorphType pType, int index)
    {
        // Six weights, with 100 at the given index and 0 elsewhere. Index 2 gives {0,0,100,0,0,0},
        // and any index outside 0 to 5 throws.
        int[] morph = new int[6];
        morph[index] = 100;
        return morph;
    }
    #endregion

    private static Dictionary<FaceMorphType, int> mRecord = new Dictionary<FaceMorphType, int>();


}
