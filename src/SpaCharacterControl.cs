using UnityEngine;
using TabTale.Zenmenia;

/// <summary>
/// The spa scene's own character: her head collider and two paint kits (the main one for
/// pimples, concealer and pouch, the detail one for cleanser foam and mask), the dirt each step
/// washes off, eyes, turning and the spot guides.
/// </summary>
public class SpaCharacterControl : MonoBehaviour
{
    // One marker per pimple and per pouch spot, in SpaData's order.
    [SerializeField]
    private GameObject[] m_PimpleGuides = new GameObject[0];
    [SerializeField]
    private GameObject[] m_PouchGuides = new GameObject[0];

    private CCCharacterControl m_Character;
    private MeshCollider m_HeadCollider;
    private CocoMakeupPaintKit m_MainPaintKit;
    private CocoMakeupPaintKit m_DetailPaintKit;
    private bool m_EyeOpen = true;

    public CCCharacterControl Character
    {
        get { return m_Character; }
    }

    public MeshCollider HeadCollider
    {
        get { return m_HeadCollider; }
    }

    public CocoMakeupPaintKit MainPaintKit
    {
        get { return m_MainPaintKit; }
    }

    public CocoMakeupPaintKit DetailPaintKit
    {
        get { return m_DetailPaintKit; }
    }

    public bool RotateEnable
    {
        set { SpaData.Instance.canDrag = value; }
    }

    public void Init()
    {
        SpaData.CharacterControl = this;

        m_Character = GetComponentInChildren<CCCharacterControl>();
        m_Character.Animation.SetAnimationData(new SpaAnimationData());

        GameObject head = m_Character.Dress.body.Head;
        m_HeadCollider = head.GetComponent<MeshCollider>();
        if (m_HeadCollider == null)
        {
            m_HeadCollider = head.AddComponent<MeshCollider>();
            m_HeadCollider.sharedMesh = m_Character.Dress.body.m_HeadMeshRenderer.sharedMesh;
        }

        m_MainPaintKit = new CocoMakeupPaintKit(head, "_DetailTex1");
        m_DetailPaintKit = new CocoMakeupPaintKit(head, "_DetailTex2");
    }

    public void FaceToCamera()
    {
        GameObject character = m_Character.gameObject;
        LeanTween.cancel(character);

        Vector3 dirToCamera = Camera.main.transform.position - character.transform.position;
        dirToCamera.y = 0f;
        Quaternion endRot = Quaternion.LookRotation(dirToCamera);
        float angle = Quaternion.Angle(character.transform.rotation, endRot);
        // A quarter turn takes 0.25 s.
        if (angle > 0.1f)
        {
            LeanTween.rotateY(character, endRot.eulerAngles.y, angle / 360f).setEase(LeanTweenType.easeOutQuad);
        }
    }

    /// <summary>
    /// Eyes stay shut while a tool works near them; idle switching would open them, so it is
    /// off meanwhile.
    /// </summary>
    public void SetEyeOpenEnable(bool enable)
    {
        if (m_EyeOpen == enable)
        {
            return;
        }
        m_EyeOpen = enable;

        CCCharacterAnimation animation = m_Character.Animation;
        if (enable)
        {
            animation.PlayAnimation(GameData.Instance.CA_Spa_Openeyes);
            animation.SetAutoSwithEnable(true);
        }
        else
        {
            animation.SetAutoSwithEnable(false);
            animation.PlayAnimation(GameData.Instance.CA_Spa_CloseEyes);
        }
    }

    /// <summary>
    /// Each step's dirt (dull skin, blackheads, dark spots, eye bags) is a texture of its own
    /// on the head, named after the step: "_SpaSteamTex" and so on.
    /// </summary>
    public void EraseTextures(SpaCategory category)
    {
        m_Character.Dress.body.m_HeadMeshRenderer.material.SetTexture("_Spa" + category + "Tex", null);
    }

    public void PlayFaceEffect()
    {
        GameObject effect = CCLoad.LoadGameObject("particle_spa_face", m_HeadCollider.transform, true);
        // Offset in the head's local space, in front of the face.
        effect.transform.localPosition = new Vector3(0f, 1.105f, 0.075f);
        CCSound.Play(GameAudioType.Button_Open);
    }

    public bool IsTouchFace(Vector3 screenPos)
    {
        return CCCollider.GetHitEnable(m_HeadCollider, screenPos);
    }

    /// <summary>
    /// Marks the pimples the given tool (swab or needle) still has to do.
    /// </summary>
    public void ShowPimpleGuide(SpaCategory category)
    {
        for (int i = 0; i < m_PimpleGuides.Length; i++)
        {
            bool done = category == SpaCategory.PimpleSwab ? SpaData.Instance.ContainsPimpleSwab(i) : SpaData.Instance.ContainsPimpleZhen(i);
            m_PimpleGuides[i].SetActive(!done);
        }
    }

    public void HidePimpleGuide()
    {
        foreach (GameObject guide in m_PimpleGuides)
        {
            guide.SetActive(false);
        }
    }

    public void ShowPouchGuide()
    {
        for (int i = 0; i < m_PouchGuides.Length; i++)
        {
            m_PouchGuides[i].SetActive(!SpaData.Instance.m_PouchData.IsFinished(i));
        }
    }

    public void HidePouchGuide()
    {
        foreach (GameObject guide in m_PouchGuides)
        {
            guide.SetActive(false);
        }
    }

    /// <summary>
    /// The nozzle leaves the detail kit erasing with its own brush; the cleanser needs it painting.
    /// </summary>
    public void InitCleaner()
    {
        m_DetailPaintKit.IsEraseMode = false;
        m_DetailPaintKit.CurrentBrush = new CocoMakeupBrush(null);
    }

    public void InitPimple()
    {
        SpaData.Instance.m_PimpleData.Clear();
        SpaData.Instance.m_PimpleSwabData.Clear();
        m_MainPaintKit.IsEraseMode = false;
        m_MainPaintKit.CurrentBrush = new CocoMakeupBrush(null);
    }

    public void InitConcealer()
    {
        InitMainKit(SpaCategory.Concealer, "Spa/spa_concealer");
        SpaData.Instance.m_ConcealerData.Clear();
    }

    public void InitPouch()
    {
        InitMainKit(SpaCategory.Pouch, "Spa/spa_pouch");
        SpaData.Instance.m_PouchData.Clear();
    }

    /// <summary>
    /// The concealer and pouch tools paint the skin-coloured texture on their own layer.
    /// </summary>
    private void InitMainKit(SpaCategory category, string patternPath)
    {
        m_MainPaintKit.SetCurrentCanvasLayer(category.GetPaintLayer());
        m_MainPaintKit.IsEraseMode = false;
        m_MainPaintKit.CurrentBrush = new CocoMakeupBrush(null);
        m_MainPaintKit.CurrentPattern = new CocoMakeupPattern(Resources.Load<Texture2D>(patternPath), CocoMakeupPattern.FillMode.CanvasArea);
    }
}
