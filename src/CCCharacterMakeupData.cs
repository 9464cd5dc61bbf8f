using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Makeup choices, stored as category to item index, with at most one entry per category. SetItem
/// and CreateRandomData never leave both lipstick and lipgloss.
/// </summary>
public class CCCharacterMakeupData
{
    /// <summary>
    /// 세이브할때 메이크업 데이터 저장하는 딕셔너리
    /// </summary>
    public Dictionary<MakeupCategoryType, int> m_SaveDict = new Dictionary<MakeupCategoryType, int>() ;

    /// <summary>
    /// 헤더
    /// </summary>
    public CCCharacterMakeupData() { }
    /// <summary>
    /// 저장 메이크업 데이터
    /// </summary>
    public CCCharacterMakeupData(JsonData saveData)
    {
        // Any input that is not an array gives empty data, including the string GetJsonData writes
        // when nothing is stored. A repeated category makes Add throw.
        if (saveData.IsArray)
        {
            int count = saveData.Count;
            for (int i = 0; i < count; i++)
            {
                JsonData item = saveData[i];
                MakeupCategoryType category = CCTool.GetEnmu<MakeupCategoryType>(item["category"].ToString());
                // Each element looks like {"category":"Cheek","index":2}.
                int index = int.Parse(item["index"].ToString());
                m_SaveDict.Add(category, index);
            }
        }
    }

    public void Clear()
    {
        m_SaveDict.Clear();
    }

    /// <summary>
    /// 수업에서 선택하는 메이크업 정보를 저장합니다.
    /// </summary>
    public void SetItem(MakeupCategoryType category, int index)
    {
        //립스틱의 경우 립스틱, 펄(반짝이용 메이크업)은 하나의 텍스처를 사용하기 때문에 
        //하나만 존재할수 있다.
        if (category == MakeupCategoryType.Lipgloss)
        {
            m_SaveDict.Remove(MakeupCategoryType.Lipstick);
        }
        if (category == MakeupCategoryType.Lipstick)
        {
            m_SaveDict.Remove(MakeupCategoryType.Lipgloss);
        }

        if (m_SaveDict.ContainsKey(category))
        {
            m_SaveDict[category] = index;
        }
        else
        {
            m_SaveDict.Add(category, index);
        }
    }

    /// <summary>
    /// 저장된 카테고리를 삭제
    /// </summary>
    public void RemoveItem(MakeupCategoryType category)
    {
        m_SaveDict.Remove(category);
    }
    
    /// <summary>
    /// 세이브를 해준다.
    /// </summary>
    public JsonData GetJsonData()
    {
        JsonData Data = new JsonData();
        foreach (KeyValuePair<MakeupCategoryType, int> keypair in m_SaveDict)
        {
            JsonData itemData = new JsonData();
            itemData["category"] = keypair.Key.ToString();
            // Stored as long, which LitJson writes as a plain number that int.Parse in the
            // constructor reads back.
            itemData["index"] = (long)keypair.Value;
            Data.Add(itemData);
        }

        //아무것도 저장된게 없다면 string으로 초기화 해준다.
        if (m_SaveDict.Count == 0)
        {
            // Empty data is written as a string, not an array, and the JSON constructor reads any
            // non-array as no makeup.
            Data = string.Empty; 
        }
        return Data;
    }

    public CCCharacterMakeupData Clone()
    {
        CCCharacterMakeupData data = new CCCharacterMakeupData();
        foreach (KeyValuePair<MakeupCategoryType, int> keypair in m_SaveDict)
        {
            data.m_SaveDict.Add(keypair.Key, keypair.Value);
        }
        return data;
    }

    /// <summary>
    /// 랜덤하게 메이크업을 세팅한다.
    /// </summary>
    public static CCCharacterMakeupData CreateRandomData()
    {
        CCCharacterMakeupData data = new CCCharacterMakeupData();
        
        //카테고리 타입별로 하나씩 아이템 리스트에서 아이템을 받아와 적용한다.
        MakeupData instance = MakeupData.Instance;
        foreach (MakeupCategoryTypeData categoryDataList in instance.CategoryList)
        {
            //아이템중 하나를 선택해 잡아온다.
            int selIndex = CCRandom.Range(0, categoryDataList.itemList.Count);
            MakeupItemData item = categoryDataList.itemList[selIndex];
            // Keyed by the item's own category type, so two category lists with the same type
            // would make Add throw.
            data.m_SaveDict.Add(item.belongCategoryData.type, item.textureIndex);
        }
        
        //립스틱인 경우는 립글로스를 설정 안해준다. 예외처리.
        if (CCRandom.Bool)
        {
            data.m_SaveDict.Remove(MakeupCategoryType.Lipgloss);
        }
        else
        {
            data.m_SaveDict.Remove(MakeupCategoryType.Lipstick);
        }
        
        return data;
    }
}
