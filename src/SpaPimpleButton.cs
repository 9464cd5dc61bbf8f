/*
 * Pimple tool used in two categories, swab and pimple, chosen by m_category. Pressing points the
 * character's main paint kit at the category's layer with a brush-area pattern. Dragging raycasts
 * the icon's screen point onto the head collider; when the hit UV lies near an unhandled pimple
 * position from SpaData, the tool paints there once and records that index in the swab or pimple
 * set. When both sets reach 7, the face effect plays, and a drag that began unfinished and ends
 * finished dispatches SpaCategory.Pimple.
 */
using System.Diagnostics.CodeAnalysis;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Zenmenia.Utils.Art;

public class SpaPimpleButton : SpaDragButton {

    [SerializeField]
    private GameObject m_Shadow;

    [SerializeField]
    public Texture2D brushMask;

    [SerializeField]
    public Texture2D canvasMask;

    private MeshCollider m_TargetCollider;
    private CocoMakeupPaintKit m_MainMakeupKit;
    private CocoMakeupPattern m_Patten;
    /// <summary>
    /// Completion state at drag start, so only the drag that completes both sets dispatches.
    /// </summary>
    private bool m_Finished;

    [SerializeField]
    private SpaCategory m_category;

    protected override void Start()
    {
        base.Start();
        BackAnimation = false;
        m_TargetCollider = SpaData.CharacterControl.HeadCollider;
        m_Patten = new CocoMakeupPattern(canvasMask, CocoMakeupPattern.FillMode.BrushArea);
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
            // The kit is shared through CharacterControl, so its layer and pattern are reset on
            // every press before painting.
            InitMainMakeupKitData ();
        }
    }

    private void InitMainMakeupKitData()
    {
        m_MainMakeupKit = SpaData.CharacterControl.MainPaintKit;
        m_MainMakeupKit.SetCurrentCanvasLayer(m_category.GetPaintLayer());
        m_MainMakeupKit.CurrentPattern = m_Patten;
    }

    protected override void OnCCDragStart (PointerEventData eventData)
    {
        base.OnCCDragStart (eventData);
        m_Shadow.SetActive(false);
        SpaData.CharacterControl.ShowPimpleGuide(m_category);
        m_Finished = IsFinished();
        SpaData.CharacterControl.FaceToCamera();
        SpaData.Instance.canDrag = false;
    }

    protected override void OnCCDragMove (PointerEventData eventData)
    {
        base.OnCCDragMove (eventData);
        Paint();
    }

    protected override void OnCCDragEnd (PointerEventData eventData)
    {
        base.OnCCDragEnd (eventData);
        m_Shadow.SetActive(true);
        SpaData.CharacterControl.HidePimpleGuide();
        SpaData.Instance.canDrag = true;
        // Dispatches the generic Pimple category whichever of the two categories this button
        // serves.
        if (!m_Finished && IsFinished())
        {
            m_NextSingal.Dispatch(SpaCategory.Pimple);
        }
    }

    #endregion

    private void Paint()
    {
        Vector3 screenPos = CCTool.GetUIToScreenPos(m_Icon.transform.position);
        RaycastHit hit = CCCollider.GetColliderHit(m_TargetCollider, screenPos);
        if (hit.collider == null)
            return;
        // Sampled before painting to detect the change into finished within this single step.
        bool preFinished = IsFinished();
        // Both tests are separate ifs; m_category matches at most one of them.
        if (m_category == SpaCategory.PimpleSwab)
        {
            PaintSwab(hit.textureCoord, screenPos);
        }

        if (m_category == SpaCategory.Pimple)
        {
            PaintZhen(hit.textureCoord, screenPos);
        }

        if (!preFinished && IsFinished())
        {
               SpaData.CharacterControl.PlayFaceEffect();
        }
    }

    private void PaintZhen(Vector2 pTargetPos, Vector3 screenPos)
    {
        int count = SpaData.Instance.m_PimplePos.Length;
        for (int i = 0; i < count; i++)
        {
            // Each pimple is handled once per set, and the break below stops after the first
            // match, so one move marks at most one pimple.
            if (SpaData.Instance.ContainsPimpleZhen(i))
            {
                continue;
            }

            Vector2 pos = SpaData.Instance.m_PimplePos[i];
            // A squared distance below 0.001 means the UV hit is within about 0.032 of the pimple
            // position.
            if ((pos - pTargetPos).sqrMagnitude < 0.001f)
            {
                CCSound.Play(GameAudioType.Spa_Pimple);
                m_MainMakeupKit.Paint(pos);
                m_MainMakeupKit.PaintEnd();
                SpaData.Instance.AddPimple(i);
                SpaData.CharacterControl.Character.Animation.PlayAnimation(GameData.Instance.CA_Face_Pain);
                SpaData.Particle.ShowPimple(screenPos);
                SpaData.CharacterControl.HidePimpleGuide();
                break;
            }
        }
    }

    private void PaintSwab(Vector2 pTargetPos, Vector3 screenPos)
    {
        int count = SpaData.Instance.m_PimplePos.Length;
        for (int i = 0; i < count; i++)
        {
            if (SpaData.Instance.ContainsPimpleSwab(i))
            {
                continue;
            }

            Vector2 targetPos = SpaData.Instance.m_PimplePos[i];
            if ((targetPos - pTargetPos).sqrMagnitude < 0.001f)
            {
                CCSound.Play(GameAudioType.Spa_PimpleSwab);
                m_MainMakeupKit.Paint(targetPos);
                m_MainMakeupKit.PaintEnd();
                SpaData.Instance.AddPimpleSwab(i);
                SpaData.Particle.ShowPimple(screenPos);
                // Unlike the pimple path, a swab match refreshes the guide instead of hiding it.
                SpaData.CharacterControl.ShowPimpleGuide(m_category);
                break;
            }
        }
    }

    private bool IsFinished()
    {
        // Both the swab and pimple sets must hold 7 entries each, so swab-only work never finishes
        // the step.
        if (SpaData.Instance.m_PimpleSwabData.Count == 7 && SpaData.Instance.m_PimpleData.Count == 7)
        {
            return true;
        }
        return false;
    }

    private void PlayAudioEffect(bool pStart)
    {
    }
}
