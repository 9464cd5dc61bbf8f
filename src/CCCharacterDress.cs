using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character's body and clothes: one dress item per slot (DressCategory), each a prefab bound
/// to the character's bones, plus extra objects added by name (the nail hand, a crown). Also holds
/// the hair colour and the makeup.
/// </summary>
public class CCCharacterDress : MonoBehaviour
{
    private GameCharacterID m_CharacterID;
    private CCCharacterBody m_Body;
    private Color m_HairColor = Color.white;
    private CCCharacterMakeupData m_MakeupData = new CCCharacterMakeupData();

    private Dictionary<DressCategory, CCDressItemData> m_DressItems = new Dictionary<DressCategory, CCDressItemData>();
    private Dictionary<DressCategory, GameObject> m_DressObjects = new Dictionary<DressCategory, GameObject>();
    private Dictionary<string, GameObject> m_NamedDress = new Dictionary<string, GameObject>();

    public CCCharacterBody body { get { return m_Body; } }

    public Color HairColor
    {
        get { return m_HairColor; }
        set { m_HairColor = value; }
    }

    public CCCharacterMakeupData MakeupData { get { return m_MakeupData; } }

    /// <summary>
    /// The nails of the nail hand, once it has been added.
    /// </summary>
    public CCNailControl NailControl { get { return GetComponentInChildren<CCNailControl>(); } }

    private DressType SceneType
    {
        get { return m_CharacterID == GameCharacterID.Boy ? DressType.Boy : DressType.Girl; }
    }

    /// <summary>
    /// Takes the body from the prefab.
    /// </summary>
    public void LoadBody(GameCharacterID ID)
    {
        m_CharacterID = ID;
        m_Body = GetComponentInChildren<CCCharacterBody>(true);
    }

    /// <summary>
    /// Puts on a saved outfit in place of the current one.
    /// </summary>
    public void SetDress(List<CCDressItemData> list)
    {
        foreach (DressCategory category in new List<DressCategory>(m_DressItems.Keys))
        {
            RemoveSlot(category);
        }
        foreach (CCDressItemData item in list)
        {
            AddDress(item);
        }
    }

    /// <summary>
    /// Puts the item on. What is worn in its slot, and in the slots it shares (a dress and a top),
    /// comes off. The empty item (index 0) does nothing.
    /// </summary>
    public void AddDress(CCDressItemData item)
    {
        if (item.itemIndex <= 0)
            return;
        foreach (DressCategory slot in item.category.GetSlotList())
        {
            RemoveSlot(slot);
        }
        GameObject go = CCLoad.LoadGameObject("dress/" + item.GetDressItemName(), transform, true);
        BindDress(go);
        m_DressItems[item.category] = item;
        m_DressObjects[item.category] = go;
    }

    /// <summary>
    /// Takes off what is worn in the item's slot.
    /// </summary>
    public void RemoveDress(CCDressItemData item)
    {
        RemoveSlot(item.category);
    }

    private void RemoveSlot(DressCategory category)
    {
        GameObject go;
        if (m_DressObjects.TryGetValue(category, out go) && go != null)
            Destroy(go);
        m_DressObjects.Remove(category);
        m_DressItems.Remove(category);
    }

    /// <summary>
    /// Puts the basic item back on every basic slot left empty, unless a worn item covers that
    /// slot (a dress covers top and bottom).
    /// </summary>
    public void AddBasic()
    {
        foreach (CCDressItemData basic in DressData.GetBasicDressData(SceneType))
        {
            bool covered = false;
            foreach (DressCategory slot in basic.category.GetSlotList())
            {
                if (m_DressItems.ContainsKey(slot))
                    covered = true;
            }
            if (!covered)
                AddDress(basic);
        }
    }

    public GameObject GetDressObject(DressCategory category)
    {
        GameObject go;
        m_DressObjects.TryGetValue(category, out go);
        return go;
    }

    /// <summary>
    /// The item worn in the slot, or the empty item (index 0) of that slot.
    /// </summary>
    public CCDressItemData GetDressItem(DressCategory category)
    {
        CCDressItemData item;
        if (m_DressItems.TryGetValue(category, out item))
            return item;
        return new CCDressItemData(SceneType, category, 0, 0);
    }

    public List<CCDressItemData> GetDressData()
    {
        return new List<CCDressItemData>(m_DressItems.Values);
    }

    /// <summary>
    /// A short sparkle on the item just put on.
    /// </summary>
    public void AddDressEffect(DressCategory category)
    {
        GameObject target = GetDressObject(category);
        GameObject effect = CCLoad.LoadGameObject("particle_change_dress", target != null ? target.transform : transform, true);
        Destroy(effect, 2f);
    }

    public void SetObjectEnable(DressCategory category, bool enable)
    {
        GameObject go = GetDressObject(category);
        if (go != null)
            go.SetActive(enable);
    }

    public void SetMakeup(CCCharacterMakeupData makeupData)
    {
        m_MakeupData = makeupData;
        m_Body.SetMakeup(makeupData);
    }

    /// <summary>
    /// Adds a prefab that is not a dress item (the nail hand, a crown), known by its path.
    /// </summary>
    public void AddDress(string path)
    {
        RemoveDress(path);
        GameObject go = CCLoad.LoadGameObject(path, transform, true);
        BindDress(go);
        m_NamedDress[path] = go;
    }

    public GameObject GetDress(string path)
    {
        GameObject go;
        m_NamedDress.TryGetValue(path, out go);
        return go;
    }

    public void RemoveDress(string path)
    {
        GameObject go;
        if (m_NamedDress.TryGetValue(path, out go) && go != null)
            Destroy(go);
        m_NamedDress.Remove(path);
    }

    /// <summary>
    /// Skins the object's renderers on the character's bones, matched by name, so it moves with
    /// the body.
    /// </summary>
    public void BindDress(GameObject go)
    {
        HashSet<Transform> own = new HashSet<Transform>(go.GetComponentsInChildren<Transform>(true));
        Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (!own.Contains(t) && !bones.ContainsKey(t.name))
                bones.Add(t.name, t);
        }
        foreach (SkinnedMeshRenderer renderer in go.GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            Transform[] dressBones = renderer.bones;
            for (int i = 0; i < dressBones.Length; i++)
            {
                Transform bone;
                if (dressBones[i] != null && bones.TryGetValue(dressBones[i].name, out bone))
                    dressBones[i] = bone;
            }
            renderer.bones = dressBones;
            Transform root;
            if (renderer.rootBone != null && bones.TryGetValue(renderer.rootBone.name, out root))
                renderer.rootBone = root;
        }
    }
}
