using LitJson;
using TabTale.Zenmenia;
using UnityEngine;

/// <summary>
/// Owns the bride, who lives under this object across scenes, and builds the other characters.
/// Each character's outfit, hair colour, face and makeup are kept in the record per character id,
/// so the groom dressed in his scene comes back dressed wherever he is loaded.
/// </summary>
public class CCCharacterManager : MonoBehaviour
{
    [Inject]
    public GameRecordStateModel m_Record { get; set; }

    private CCCharacterControl m_MainCharacter;

    // The bride's pose when the scene began; scenes move, turn and scale her freely.
    private Vector3 m_StatePosition;
    private Quaternion m_StateRotation = Quaternion.identity;
    private Vector3 m_StateScale = Vector3.one;

    /// <summary>
    /// The bride, built on first use.
    /// </summary>
    public CCCharacterControl MainCharacter
    {
        get
        {
            InitMainCharacter();
            return m_MainCharacter;
        }
    }

    public void InitMainCharacter()
    {
        if (m_MainCharacter == null)
        {
            m_MainCharacter = LoadCharacter(GameCharacterID.Girl, transform);
        }
    }

    /// <summary>
    /// Builds a character as last saved, or in the basic outfit if it was never saved.
    /// </summary>
    public CCCharacterControl LoadCharacter(GameCharacterID ID, Transform parent = null)
    {
        string json = m_Record.GetString(GetSaveKey(ID));
        if (string.IsNullOrEmpty(json))
        {
            CCCharacterControl character = CCCharacterControl.CreateCharacter(ID, parent);
            character.Dress.SetDress(DressData.GetBasicDressData(ID == GameCharacterID.Boy ? DressType.Boy : DressType.Girl));
            return character;
        }
        CCCharacterSaveData saveData = new CCCharacterSaveData(JsonMapper.ToObject(json));
        CCCharacterControl loaded = CCCharacterControl.CreateCharacter(saveData, parent);
        loaded.Dress.SetMakeup(saveData.m_MakeupData);
        return loaded;
    }

    public void SaveCharacterDress(CCCharacterControl character)
    {
        m_Record.SetData(GetSaveKey(character.CharacterID), character.GetSaveData().GetJsonData().ToJson());
    }

    private static string GetSaveKey(GameCharacterID ID)
    {
        return "character_save_" + CCEnum.Get(ID);
    }

    /// <summary>
    /// Keeps the bride's pose at the start of a scene, after her tweens are stopped.
    /// </summary>
    public void SaveState()
    {
        Transform t = MainCharacter.transform;
        m_StatePosition = t.localPosition;
        m_StateRotation = t.localRotation;
        m_StateScale = t.localScale;
    }

    /// <summary>
    /// Puts the bride back in the pose kept by SaveState when the scene ends.
    /// </summary>
    public void LoadState()
    {
        Transform t = MainCharacter.transform;
        t.localPosition = m_StatePosition;
        t.localRotation = m_StateRotation;
        t.localScale = m_StateScale;
    }
}
