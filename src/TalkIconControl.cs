using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 显示表情；
/// </summary>
public class TalkIconControl : MonoBehaviour
{
    /// <summary>
    /// One object per icon type. A duplicate type on two TalkIconTag children makes Add throw in
    /// Awake.
    /// </summary>
    private Dictionary<TalkIcon, GameObject> m_IconDict;

    private void Awake()
    {
        m_IconDict = new Dictionary<TalkIcon, GameObject>();

        // Includes inactive children? No, this overload finds only active ones, and each found
        // icon is hidden.
        TalkIconTag[] iconTags = GetComponentsInChildren<TalkIconTag>();
        foreach (TalkIconTag tag in iconTags)
        {
            m_IconDict.Add(tag.type, tag.gameObject);
            tag.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        foreach (KeyValuePair<TalkIcon, GameObject> pair in m_IconDict)
            pair.Value.SetActive(false);
    }

    public void ShowIcon(TalkIcon type)
    {
        // A type with no tagged child, such as Null, shows nothing.
        if (!m_IconDict.ContainsKey(type))
            return;

        m_IconDict[type].SetActive(true);
    }
}
