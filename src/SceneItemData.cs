using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lock kind (free, rewarded video, purchase) of each item button of the list on screen, for the
/// star value an item gives. Lists clear it before they are filled again.
/// </summary>
public class SceneItemData
{
    private static SceneItemData _this;

    public static SceneItemData Instance
    {
        get
        {
            if (_this == null)
            {
                _this = new SceneItemData();
            }
            return _this;
        }
    }

    private Dictionary<GameObject, ButtonDropStarType> m_DropTypes = new Dictionary<GameObject, ButtonDropStarType>();

    public void AddObject(GameObject button, ButtonDropStarType type)
    {
        m_DropTypes[button] = type;
    }

    /// <summary>
    /// A button that was never added (a list without locks) is None.
    /// </summary>
    public ButtonDropStarType GetDropType(GameObject button)
    {
        ButtonDropStarType type;
        if (button != null && m_DropTypes.TryGetValue(button, out type))
            return type;
        return ButtonDropStarType.None;
    }

    /// <summary>
    /// Looks a button up by its object name.
    /// </summary>
    public ButtonDropStarType GetDropTypeWithName(string name)
    {
        foreach (KeyValuePair<GameObject, ButtonDropStarType> pair in m_DropTypes)
        {
            if (pair.Key != null && pair.Key.name == name)
                return pair.Value;
        }
        return ButtonDropStarType.None;
    }

    public void Clear()
    {
        m_DropTypes.Clear();
    }
}
