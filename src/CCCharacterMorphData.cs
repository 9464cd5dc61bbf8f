using System.Collections.Generic;
using LitJson;

/// <summary>
/// Face-morph choice per type, as 1-based item indices. A type never set reads as its default
/// index.
/// </summary>
public class CCCharacterMorphData
{
    private Dictionary<FaceMorphType, int> m_MorphDict = new Dictionary<FaceMorphType, int>();

    public CCCharacterMorphData() { }

    /// <summary>
    /// Reads the object GetJsonData writes, e.g. {"a_Color":3,"EyeBrow":7}.
    /// </summary>
    public CCCharacterMorphData(JsonData saveData)
    {
        if (!saveData.IsObject)
            return;
        foreach (string key in saveData.Keys)
        {
            m_MorphDict[CCTool.GetEnmu<FaceMorphType>(key)] = int.Parse(saveData[key].ToString());
        }
    }

    public int GetMorphIndex(FaceMorphType type)
    {
        int index;
        if (m_MorphDict.TryGetValue(type, out index))
            return index;
        return type.GetDefaultIndex();
    }

    public void SetGetMorph(FaceMorphType type, int index)
    {
        m_MorphDict[type] = index;
    }

    public JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        data.SetJsonType(JsonType.Object);
        foreach (KeyValuePair<FaceMorphType, int> pair in m_MorphDict)
        {
            data[pair.Key.ToString()] = pair.Value;
        }
        return data;
    }
}
