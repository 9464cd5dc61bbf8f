using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Everything needed to build a character again: who it is, hair colour, outfit, face morph and
/// makeup. Kept as JSON in the record and in recorded videos.
/// </summary>
public class CCCharacterSaveData
{
    public GameCharacterID characterID;
    public Color m_HairColor = Color.white;
    public List<CCDressItemData> m_DressList = new List<CCDressItemData>();
    public CCCharacterMorphData m_MorphData = new CCCharacterMorphData();
    public CCCharacterMakeupData m_MakeupData = new CCCharacterMakeupData();

    /// <summary>
    /// Only CreateRandomSaveData uses this; the field initialisers leave an empty dress list and
    /// default morph and makeup.
    /// </summary>
    private CCCharacterSaveData() { }

    public CCCharacterSaveData(CCCharacterControl character)
    {
        characterID = character.CharacterID;
        m_HairColor = character.Dress.HairColor;
        m_DressList = character.Dress.GetDressData();
        m_MorphData = character.Dress.body.m_MorphData;
        m_MakeupData = character.Dress.MakeupData;
    }

    /// <summary>
    /// Reads what GetJsonData writes.
    /// </summary>
    public CCCharacterSaveData(JsonData saveData)
    {
        // Reads the same keys GetJsonData writes; a save without one of them cannot be read.
        characterID = CCTool.GetEnmu<GameCharacterID>(saveData["characterID"].ToString());
        // The colour needs four comma-separated parts, r,g,b,a, or the indexing below throws.
        string[] color = saveData["hairColor"].ToString().Split(',');
        // The invariant culture matches the writer, so "0.5" also parses where the local decimal
        // mark is a comma.
        m_HairColor = new Color(ParseFloat(color[0]), ParseFloat(color[1]), ParseFloat(color[2]), ParseFloat(color[3]));
        JsonData dress = saveData["dress"];
        for (int i = 0; i < dress.Count; i++)
        {
            JsonData item = dress[i];
            m_DressList.Add(new CCDressItemData(
                CCTool.GetEnmu<DressType>(item["scene"].ToString()),
                CCTool.GetEnmu<DressCategory>(item["category"].ToString()),
                int.Parse(item["itemIndex"].ToString()),
                int.Parse(item["colorIndex"].ToString())));
        }
        // Morph and makeup parse their own parts of the JSON.
        m_MorphData = new CCCharacterMorphData(saveData["morph"]);
        m_MakeupData = new CCCharacterMakeupData(saveData["makeup"]);
    }

    private static float ParseFloat(string value)
    {
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// For example {"characterID":"Girl","hairColor":"1,0.5,0,1","dress":[{"scene":"Girl",
    /// "category":"Top","itemIndex":3,"colorIndex":1}],"morph":{"a_Color":2},"makeup":""}.
    /// </summary>
    public JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data["characterID"] = characterID.ToString();
        // Invariant culture keeps the decimal point a dot, which would otherwise clash with the
        // comma separator ("0,5" for 0.5). R writes each float so it parses back to the same
        // value.
        data["hairColor"] = string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R},{3:R}",
            m_HairColor.r, m_HairColor.g, m_HairColor.b, m_HairColor.a);
        JsonData dress = new JsonData();
        // Marked as an array so an empty dress list still gives an array that the reading
        // constructor walks with Count.
        dress.SetJsonType(JsonType.Array);
        foreach (CCDressItemData item in m_DressList)
        {
            JsonData itemData = new JsonData();
            itemData["scene"] = item.scene.ToString();
            itemData["category"] = item.category.ToString();
            // The indices are written as numbers; the reader goes through ToString and int.Parse.
            itemData["itemIndex"] = item.itemIndex;
            itemData["colorIndex"] = item.colorIndex;
            dress.Add(itemData);
        }
        data["dress"] = dress;
        data["morph"] = m_MorphData.GetJsonData();
        data["makeup"] = m_MakeupData.GetJsonData();
        return data;
    }

    /// <summary>
    /// A random crowd character. A girl's hair differs from the given front and back hair (the
    /// bride's); 0 rejects nothing.
    /// </summary>
    public static CCCharacterSaveData CreateRandomSaveData(GameCharacterID ID, int rejectHairFront, int rejectHairBack)
    {
        CCCharacterSaveData data = new CCCharacterSaveData();
        data.characterID = ID;
        // Every ID other than Boy gets girls' clothes.
        DressType type = ID == GameCharacterID.Boy ? DressType.Boy : DressType.Girl;
        data.m_DressList = DressData.Instance.GetRandomDressData(type, rejectHairFront, rejectHairBack);
        // Every face morph gets a random index.
        foreach (FaceMorphType morph in System.Enum.GetValues(typeof(FaceMorphType)))
        {
            data.m_MorphData.SetGetMorph(morph, morph.GetRandomIndex());
        }
        // Only girls get random makeup; everyone else keeps the empty default.
        if (ID == GameCharacterID.Girl)
            data.m_MakeupData = CCCharacterMakeupData.CreateRandomData();
        return data;
    }
}
