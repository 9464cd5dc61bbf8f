using UnityEngine;

public static class PartyCategoryExtensions
{
    public static string GetName(this PartyCategory category)
    {
        return category.ToString();
    }

    /// <summary>
    /// Items of every stage category; item indices run from 1 to this count.
    /// </summary>
    public static int GetCount(this PartyCategory category)
    {
        switch (category)
        {
            case PartyCategory.Bg:
            case PartyCategory.Floor:
            case PartyCategory.Audio:
            case PartyCategory.Light:
            case PartyCategory.Music:
                return 6;
            default:
                return 0;
        }
    }

    public static string GetRVKey(this PartyCategory category, int index)
    {
        return string.Format("{0}_{1}_{2:D3}", GameSceneID.Party.GetFlurrySceneName(), category, index);
    }

    public static string GetCategorySpritePath(this PartyCategory category, bool selected)
    {
        return string.Format("category/party_icon_{0}{1}", category.ToString().ToLower(), selected ? "_s" : string.Empty);
    }

    public static string GetItemSpritePath(this PartyCategory category, int index)
    {
        return string.Format("item/party_{0}_{1:D3}", category.ToString().ToLower(), index);
    }

    /// <summary>
    /// Prefab of a stage item or a dance effect. Replays find the stage light by "dance_light" and
    /// the music by "audio" in the model name, so Light and Music names must keep those words and
    /// no other category may use them.
    /// </summary>
    public static string GetItemScenePrefabsName(this PartyCategory category, int index)
    {
        switch (category)
        {
            case PartyCategory.Bg:
                return string.Format("party/dance_bg_{0:D2}", index);
            case PartyCategory.Floor:
                return string.Format("party/dance_floor_{0:D2}", index);
            case PartyCategory.Audio:
                return string.Format("party/dance_decorate_{0:D2}", index);
            case PartyCategory.Light:
                return string.Format("party/dance_light_{0:D2}", index);
            case PartyCategory.Music:
                return string.Format("party/dance_audio_{0:D2}", index);
            default:
                return string.Format("party/effect_{0}_{1:D2}", category.ToString().ToLower(), index);
        }
    }

    public static GridInfo GetGridInfo(this PartyCategory category)
    {
        GridInfo info = new GridInfo();
        info.padding = new RectOffset(0, 0, 0, 0);
        info.cellSize = new Vector2(150f, 150f);
        info.spacing = new Vector2(10f, 0f);
        return info;
    }
}
