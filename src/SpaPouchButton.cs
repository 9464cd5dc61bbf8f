/*
 * Pouch-treatment tool: dragging it paints the main paint kit at each UV point where the icon's
 * screen position hits the head collider, and marks nearby target points in SpaData's pouch data
 * as finished. Once every target is marked, the pouch textures are erased and the face effect
 * plays during the drag. A drag that began unfinished and ends finished dispatches
 * SpaCategory.Pouch.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale.Zenmenia.Utils.Art;

public class SpaPouchButton : SpaDragButton
{
    [SerializeField]
    private GameObject m_Shadow;

    [SerializeField]
    public Texture2D brushMask;

    [SerializeField]
    public Texture2D canvasMask;

    [SerializeField]
    private SpaCategory m_category;

    private Collider m_TargetCollider;
    private CocoMakeupPaintKit m_MainMakeupKit; //主仿妆
    private bool m_Finished;
    /// <summary>
    /// Set once the erase and effect have run; nothing here clears it.
    /// </summary>
    private bool PlayedEffect;

    protected override void Start()
    {
        base.Start();
        BackAnimation = false;
        m_TargetCollider = SpaData.CharacterControl.HeadCollider;
        // Shared pouch data is cleared here, so anything recorded before this Start is lost.
        SpaData.Instance.m_PouchData.Clear();

        m_MainMakeupKit = SpaData.CharacterControl.MainPaintKit;
    }

    #region implemented abstract members of SpaDragButton

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);

        Vector3 scale = press ? Vector3.one * 1.1f : Vector3.one;
        m_Icon.localScale = scale;
        m_Shadow.transform.localScale = scale;

        if(press)
        {
            SpaData.CharacterControl.FaceToCamera();
        }
    }

    protected override void OnCCDragStart (PointerEventData eventData)
    {
        base.OnCCDragStart (eventData);
        m_Shadow.SetActive(false);
        SpaData.CharacterControl.SetEyeOpenEnable(false);
        SpaData.CharacterControl.ShowPouchGuide();
        SpaData.Instance.canDrag = false;
        CCSound.Play(gameObject, GameAudioType.Spa_Pouch, true);
        m_Finished = IsFinished();
    }

    protected override void OnCCDragMove (PointerEventData eventData)
    {
        base.OnCCDragMove (eventData);
        // Checked before painting, so the move that marks the last point still paints, and the
        // following move triggers the effect.
        bool last = IsFinished();
       if (!last)
        {
            Paint();
        }

        // Requires a drag that began unfinished, so a button already complete at drag start never
        // erases or plays the effect.
        if (!m_Finished && !PlayedEffect)
        {
            if (last == true)
            {
                PlayedEffect = true;
                SpaData.CharacterControl.EraseTextures(SpaCategory.Pouch);
                SpaData.CharacterControl.PlayFaceEffect();
            }
        }
    }

    protected override void OnCCDragEnd (PointerEventData eventData)
    {
        base.OnCCDragEnd (eventData);
        m_Shadow.SetActive(true);
        SpaData.CharacterControl.SetEyeOpenEnable(true);
        SpaData.CharacterControl.HidePouchGuide();
        SpaData.CharacterControl.Character.Animation.PlayAnimation(GameData.Instance.CA_Spa_Standby_Loop);
        SpaData.Instance.canDrag = true;
        if (!m_Finished && IsFinished())
        {
            m_NextSingal.Dispatch(SpaCategory.Pouch);
        }
        CCSound.Stop(gameObject);
        // Closes the stroke made by this drag's Paint calls.
        m_MainMakeupKit.PaintEnd();
    }

    #endregion

    private void Paint()
    {
        Vector3 screenPos = CCTool.GetUIToScreenPos(m_Icon.transform.position);
        RaycastHit hit = CCCollider.GetColliderHit(m_TargetCollider, screenPos);
        if (hit.collider == null)
            return;
        PaintPouch(hit.textureCoord, screenPos);
    }

    private void PaintPouch(Vector2 pTargetPos, Vector3 screenPos)
    {
        // Every hit is painted, whether or not it lands near a target point.
        m_MainMakeupKit.Paint(pTargetPos);

        SpaItemData targetData = SpaData.Instance.m_PouchData;
        int count = targetData.m_PosData.Count;
        for (int i = 0; i < count; i++)
        {
            if (targetData.IsFinished(i))
            {
                continue;
            }
            Vector2 targetPos = SpaData.Instance.m_PouchData.m_PosData[i];
            // A squared threshold of 0.0005 is a UV distance of about 0.022, tighter than the
            // pimple tool's.
            if ((targetPos - pTargetPos).sqrMagnitude < 0.0005f)
            {
                targetData.AddFinished(i);
                SpaData.CharacterControl.ShowPouchGuide();
                break;
            }
        }
    }

    private bool IsFinished()
    {
        return SpaData.Instance.m_PouchData.IsAllFinished();
    }
}
