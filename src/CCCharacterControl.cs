using UnityEngine;
using LitJson;

/// <summary>
/// Character(케릭터)의 모든 것을 다룬다.
/// </summary>
public class CCCharacterControl : MonoBehaviour
{
    //캐릭터의 ID
    public GameCharacterID CharacterID;

    /// <summary>
    /// 캐릭터 애니메이션 관리
    /// </summary>
    private CCCharacterAnimation m_Animation;

    /// <summary>
    /// Dress Control(드래스, 몸을 관리)
    /// </summary>
    private CCCharacterDress m_DressControl;

    /// <summary>
    /// 캐릭터 터치관련
    /// </summary>
    private CCCharacterTouch m_Touch;
    
    /// <summary>
    /// 캐릭터 본 관리
    /// </summary>
    private CCCharacterBoneControl m_Bone;
    
    /// <summary>
    /// 그림자
    /// </summary>
    public GameShadow m_Shadow;

    /// <summary>
    /// 캐릭터 콜라이더
    /// </summary>
    private CapsuleCollider m_colider;

    /// <summary>
    /// 캐릭터의 초기 방향
    /// </summary>
    private Quaternion m_StartRotation;

    /// <summary>
    /// 캐릭터 애니메이션 관리
    /// </summary>
    public CCCharacterAnimation Animation { get { return m_Animation; } }

    /// <summary>
    /// 캐릭터 옷 관리
    /// </summary>
    public CCCharacterDress Dress { get { return m_DressControl; } }

    /// <summary>
    /// 캐릭터 본 관리
    /// </summary>
    public CCCharacterBoneControl Bone { get { return m_Bone; } }

    /// <summary>
    /// 그림자
    /// </summary>
    public GameShadow Shadow
    { 
        // The shadow is created on first access, so SetLayer or SetActive called before Start
        // still get one, and Start does not make a second.
        get 
        {
            if (m_Shadow == null)
            {   
                //캐릭터를 생성할때와 Load할때 2번 만들어 지는걸 방지하였다. aready shadow
                m_Shadow = GameShadow.Create(this.transform, this.transform.parent);
                // The same scale is used in Start, so keep both values in step.
                m_Shadow.SetScale(new Vector3(4f, 1f, 6f));
            }
            return m_Shadow;
        } 
    }
   
    /// <summary>
    /// 컨트롤러를 가져온다. 없다면 생성하고 가져온다.
    /// </summary>
    private T GetControl<T>() where T : Component
    {
        // GetControl returns the existing component or adds one, so Awake never leaves m_Animation
        // or m_DressControl null.
        T control = base.GetComponent<T>();
        if (control == null)
        {
            control = base.gameObject.AddComponent<T>();
        }
        return control;
    }

    /// <summary>
    /// 캐릭터를 생성한다.
    /// </summary>
    public static CCCharacterControl CreateCharacter(GameCharacterID ID, Transform parent)
    {
        GameObject go = CCLoad.LoadGameObject(ID.GetPrefabsName(), parent, true);
        CCCharacterControl character = go.GetComponent<CCCharacterControl>();
        character.CharacterID = ID;

        character.Dress.LoadBody(ID);
        return character;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void Awake()
    {
        m_Animation = this.GetControl<CCCharacterAnimation>();
        m_DressControl = this.GetControl<CCCharacterDress>();
        // Touch, collider and bone stay null if the prefab lacks them. PlayTouch checks touch and
        // animation before it uses them.
        m_Touch = this.GetComponentInChildren<CCCharacterTouch>();
        m_colider = this.GetComponent<CapsuleCollider>();
        m_Bone = this.GetComponentInChildren<CCCharacterBoneControl>();

        // Captured in Awake so that SetDefaultPositon restores the rotation the prefab spawned
        // with.
        m_StartRotation = this.transform.rotation;
    }

    /// <summary>
    /// 캐릭터에 설정 되어 있는 그림자 몸과 같이 움직인다. 
    /// </summary>
    private void Start()
    {
        //캐릭터를 생성할때와 Load할때 2번 만들어 지는걸 방지하였다. aready shadow
        if(m_Shadow == null)
        {
            m_Shadow = GameShadow.Create(this.transform, this.transform.parent);
            m_Shadow.SetScale(new Vector3(4f, 1f, 6f));
        }
    }
    
    /// <summary>
    /// 만약 터치가 된다면 TouchPart에 해당하는 애니메이션 작동
    /// </summary>
    public bool PlayTouch()
    {
        // Returns false without playing anything if a part is missing or no body part is under the
        // touch.
        if (m_Touch == null || m_Animation == null)
            return false;

        CharacterPart part = m_Touch.GetTouchPart();
        if (part == CharacterPart.Non)
            return false;

        m_Animation.PlayTouch(part);
        return true;
    }

    /// <summary>
    /// 터치중인가
    /// </summary>
    public bool IsTouch()
    {
        // Tests the capsule against Input.mousePosition, which Unity also sets from the primary
        // touch on devices.
        return CCCollider.GetHitEnable(m_colider, Input.mousePosition);
    }

    /// <summary>
    /// 레이어 설정
    /// </summary>
    public void SetLayer(int layer)
    {
        // Inactive children are included, so parts shown later are already on the layer.
        Transform[] trans = this.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in trans)
        {
            t.gameObject.layer = layer;
        }
        // Going through the Shadow property creates the shadow if needed, so it always ends on the
        // same layer as the character.
        this.Shadow.gameObject.layer = layer;
    }

    /// <summary>
    /// 형태 변경
    /// </summary>
    public void SetActive(bool Enable)
    {
        // The shadow is toggled together with the character, and using the property creates it
        // first if it is missing.
        this.Shadow.gameObject.SetActive(Enable);
        this.gameObject.SetActive(Enable);
    }

    /// <summary>
    /// 캐릭터의 위치를 초기 위치로 변경한다. 
    /// </summary>
    public void SetDefaultPositon()
    {
        // Resets to the world origin, not to a position relative to the parent.
        this.transform.position = Vector3.zero;
        this.transform.localScale = Vector3.one;
        this.transform.rotation = m_StartRotation;
    }

    /// <summary>
    /// 그림자 초기화
    /// </summary>
    public void InitShadow()
    {
        // ResetRootOffset runs first and the 0.02 x offset is written after it.
        this.Shadow.ResetRootOffset();
        this.Shadow.SetFollowRootTrans(this.Bone.MainBone.transform);
        this.Shadow.RootOffset = new Vector3(0.02f, 0f, 0f);
        this.Shadow.followY = false;
    }

    /// <summary>
    /// 세이브 파일 획득
    /// </summary>
    public CCCharacterSaveData GetSaveData()
    {
        return new CCCharacterSaveData(this);
    }

    /// <summary>
    /// 캐릭터 생성
    /// </summary>
    public static CCCharacterControl CreateCharacter(CCCharacterSaveData saveData, Transform parent)
    {
        // HairColor is stored before LoadBody. SetDress runs before SetHairColor because that
        // method reads the dressed hair objects, and UpdateMorh needs the body that LoadBody
        // creates.
        GameCharacterID ID = saveData.characterID ;
        GameObject go = CCLoad.LoadGameObject(ID.GetPrefabsName(), parent, true);
        CCCharacterControl character = go.GetComponent<CCCharacterControl>();
        character.CharacterID = ID;
        character.Dress.HairColor = saveData.m_HairColor;
        character.Dress.LoadBody(ID);

        character.Dress.SetDress(saveData.m_DressList);
        character.SetHairColor(character, character.Dress.HairColor);
        // Morph data is applied only for IDs that allow it, and other IDs keep the face from the
        // prefab.
        if (ID.GetMorphEnable() == true)
            character.Dress.body.UpdateMorh(saveData.m_MorphData);
        return character;
    }
    
    public void SetHairColor(CCCharacterControl character, Color pColor)
    {
        // Only Girl is recoloured. For Girl, HairBack and HairFront must both be dressed and their
        // renderers must use procedural materials.
        if (character.CharacterID != GameCharacterID.Girl)
            return;
        GameObject hairback = character.Dress.GetDressObject(DressCategory.HairBack);
        GameObject hairFront = character.Dress.GetDressObject(DressCategory.HairFront);
        SkinnedMeshRenderer backRenderer = hairback.GetComponentInChildren<SkinnedMeshRenderer>();
        SkinnedMeshRenderer frontRenderer = hairFront.GetComponentInChildren<SkinnedMeshRenderer>();

        ProceduralMaterial backmaterial = backRenderer.material as ProceduralMaterial;
        ProceduralMaterial frontmaterial = frontRenderer.material as ProceduralMaterial;
                
        // RebuildTextures is needed after each colour change, or the material keeps its old
        // texture.
        backmaterial.SetProceduralColor("Output_Color", pColor);
        backmaterial.RebuildTextures();

        frontmaterial.SetProceduralColor("Output_Color", pColor);
        frontmaterial.RebuildTextures();
    }
    /// <summary>
    /// 프론트 머리 인덱스를 얻어옴
    /// </summary>
    public int GetHairFrontIndex()
    {
        return Dress.GetDressItem(DressCategory.HairFront).itemIndex;
    }
    /// <summary>
    /// 백머리 인덱스를 얻어옴
    /// </summary>
    public int GetHairBackIndex()
    {
        return Dress.GetDressItem(DressCategory.HairBack).itemIndex;
    }
}
