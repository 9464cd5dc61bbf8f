using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The coin balance and the items bought with coins, kept in PlayerPrefs.
/// </summary>
public class GameGoldModel
{
    const string GoldKey = "gold_balance";
    const string ItemsKey = "gold_items";

    /// <summary>
    /// Filled from PlayerPrefs on first use, then kept in memory.
    /// </summary>
    List<string> m_Items;

    public int Gold
    {
        get { return PlayerPrefs.GetInt(GoldKey, 0); }
        set
        {
            PlayerPrefs.SetInt(GoldKey, value);
            // Saved at every change, not only when the application quits.
            PlayerPrefs.Save();
        }
    }

    public bool ContainsItem(string pItem)
    {
        return Items.Contains(pItem);
    }

    public void AddItem(string pItem)
    {
        // Repeats are ignored, so each item is stored once.
        if (Items.Contains(pItem))
            return;
        Items.Add(pItem);
        PlayerPrefs.SetString(ItemsKey, JsonMapper.ToJson(Items));
        PlayerPrefs.Save();
    }

    List<string> Items
    {
        get
        {
            if (m_Items == null)
            {
                string json = PlayerPrefs.GetString(ItemsKey, string.Empty);
                // No saved string means nothing bought yet.
                m_Items = string.IsNullOrEmpty(json) ? new List<string>() : JsonMapper.ToObject<List<string>>(json);
            }
            return m_Items;
        }
    }
}
