/*
 * Drives the makeup scene's on-screen hints: a blinking marker over the area for the chosen
 * category, a repeating drag gesture from the item list to the face, and a one-off finger pointer.
 * The UI control supplies the item button the drag starts from. Anchor children found by tag give
 * the end points, converted from the main camera's view into the parent camera's space. Blinking
 * and drag both run as coroutines on this component, so Stop ends both while StopDragGuide ends
 * only the drag loop.
 */
using UnityEngine;
using TabTale;
using TabTale.Zenmenia;
using System.Collections;

public class MakeupGuideControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_EyeShadow;

    [SerializeField]
    private GameObject m_EyeLine;

    [SerializeField]
    private GameObject m_EyeLash;

    [SerializeField]
    private GameObject m_Lip;

    [SerializeField]
    private GameObject m_Cheek;

    [SerializeField]
    private GameObject m_Patting;

    [SerializeField]
    private Transform m_GragStartTrans;

    [SerializeField]
    private Transform m_Eye;

    [SerializeField]
    private Transform m_Face;

    [SerializeField]
    private Transform m_TheFirstPainting;

    [SerializeField]
    private MakeupUIControl m_UIControl;

    [SerializeField]
    private CCGuideManager m_FingerGuide;

    [SerializeField]
    private MakeupPaintingGuide m_PaintGuide;

    public CCGuideManager FingerGuide
    {
        get
        {
            return m_FingerGuide;
        }
    }

    /// <summary>
    /// Looked up by tag once and cached in m_FingerPos; each child index is an anchor used by GetUIPos (0
    /// for the first painting, 1 eyes, 2 face, 3 lips).
    /// </summary>
    private Transform FingerPos
    {
        get
        {
            if (m_FingerPos == null)
            {
                m_FingerPos = GameObject.FindWithTag("FingerPosiition").transform;
            }

            return m_FingerPos;
        }
    }

    private GameObject m_GuideTarget;

    private Coroutine m_DragCoroutine;

    /// <summary>
    /// Category remembered for the parameterless PlayDragGuideWithDelay, which the scene calls when
    /// a drag or pinch ends.
    /// </summary>
    private MakeupCategoryType m_GuideCategory;

    public void SetGuideCategory(MakeupCategoryType category)
    {
        m_GuideCategory = category;
    }

    /// <summary>
    /// Stop runs first, so a blink already in progress and any drag loop end before the new marker
    /// starts blinking.
    /// </summary>
    public void PlayPosGuide(MakeupCategoryType category, int index)
    {
        Stop();
        switch (category)
        {
            case MakeupCategoryType.Painting:
                m_GuideTarget = m_Patting;
                // Painting also chooses which part of the painting guide to show, from the
                // category and item index via GetPaintingGuideType.
                m_PaintGuide.SetGuideType(category.GetPaintingGuideType(index));
                break;
            case MakeupCategoryType.Cheek:
                m_GuideTarget = m_Cheek;
                break;
            case MakeupCategoryType.Eyelash:
                m_GuideTarget = m_EyeLash;
                break;
            case MakeupCategoryType.Eyeline:
                m_GuideTarget = m_EyeLine;
                break;
            case MakeupCategoryType.Eyeshadow:
                m_GuideTarget = m_EyeShadow;
                break;
            case MakeupCategoryType.Lipgloss:
            case MakeupCategoryType.Lipstick:
                m_GuideTarget = m_Lip;
                break;
        }

        StartCoroutine(Play());
    }

    /// <summary>
    /// Six toggles half a second apart give three blink cycles over about three seconds. The final
    /// SetActive(false) leaves the marker hidden whatever state it started in.
    /// </summary>
    private IEnumerator Play()
    {
        for (int i = 0; i < 6; i++)
        {
            m_GuideTarget.SetActive(!m_GuideTarget.activeSelf);
            yield return new WaitForSeconds(0.5f);
        }

        m_GuideTarget.SetActive(false);
    }

    public void Stop()
    {
        StopAllCoroutines();

        if (m_GuideTarget != null)
        {
            m_GuideTarget.SetActive(false);
        }
        // StopAllCoroutines has already ended PlayDrag; this call stops the drag gesture itself.
        m_FingerGuide.Drag.Stop();
    }

    public void PlayDragGuideWithDelay()
    {
        PlayDragGuideWithDelay(m_GuideCategory);
    }

    /// <summary>
    /// Same loop as PlayDragGuide but with a four-second wait first, so the hint reappears four
    /// seconds after the call rather than at once. Any earlier loop is stopped before starting.
    /// </summary>
    public void PlayDragGuideWithDelay(MakeupCategoryType category)
    {
        StopDragGuide();
        
        m_DragCoroutine = StartCoroutine(PlayDrag(category, true));
    }

    /// <summary>
    /// Anchor indices for the drag end: 1 for eye categories, 3 for lip categories, and 2 (face)
    /// for everything else, including Painting and Cheek.
    /// </summary>
    private Vector3 GetEndPos(MakeupCategoryType category)
    {
        Vector3 uiPos;
        switch (category)
        {
            case MakeupCategoryType.Eyelash:
            case MakeupCategoryType.Eyeline:
            case MakeupCategoryType.Eyeshadow:
                uiPos = GetUIPos(1);
                break;
            case MakeupCategoryType.Lipgloss:
            case MakeupCategoryType.Lipstick:
                uiPos = GetUIPos(3);
                break;
            default:
                uiPos = GetUIPos(2);
                break;
        }
        return uiPos;
    }

    /// <summary>
    /// Unlike GetEndPos, this uses the scene transforms directly with no camera conversion; lip
    /// categories aim at the lip marker object itself.
    /// </summary>
    private Vector3 GetFingerEndPos(MakeupCategoryType category)
    {
        Vector3 uiPos;
        switch (category)
        {
            case MakeupCategoryType.Eyelash:
            case MakeupCategoryType.Eyeline:
            case MakeupCategoryType.Eyeshadow:
                uiPos = m_Eye.transform.position;
                break;
            case MakeupCategoryType.Lipgloss:
            case MakeupCategoryType.Lipstick:
                uiPos = m_Lip.transform.position;
                break;
            default:
                uiPos = m_Face.transform.position;
                break;
        }
        return uiPos;
    }

    /// <summary>
    /// Projects the anchor to screen space through the main camera, then back into the world
    /// through the camera above this object, so a guide drawn by that camera lands over the
    /// character's feature.
    /// </summary>
    public Vector3 GetUIPos(int index)
    {
        Vector3 worldPos = FingerPos.GetChild(index).position;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        return transform.GetComponentInParent<Camera>().ScreenToWorldPoint(screenPos);
    }

    public void PlayDragGuide(MakeupCategoryType category)
    {
        StopDragGuide();

        m_DragCoroutine = StartCoroutine(PlayDrag(category));
    }

    /// <summary>
    /// After the optional 4 s delay it turns the character to face the camera and waits 1 s. It
    /// then replays the drag every 12 s until stopped, re-reading the start button and end point
    /// each round.
    /// </summary>
    private IEnumerator PlayDrag(MakeupCategoryType category, bool delay = false)
    {
        if (delay)
        {
            yield return new WaitForSeconds(4f);
        }

        GetComponentInParent<MakeupControl>().MakeCharacterFaceToCamera();

        yield return new WaitForSeconds(1f);

        while (true)
        {
            Vector3 endPos = GetEndPos(category);
            Transform startPos = m_UIControl.GetDragStartPosition();

            // The button named makeup_painting_001 is sent to anchor 0 instead of the category's
            // end point; PlayFinger does the same.
            if (startPos.name == "makeup_painting_001")
            {
                endPos = GetUIPos(0);
            }

            m_FingerGuide.Drag.Play(startPos.position, endPos);
            yield return new WaitForSeconds(12f);
        }
    }

    public void StopDragGuide()
    {
        if (m_DragCoroutine != null)
        {
            StopCoroutine(m_DragCoroutine);
        }
        m_FingerGuide.Drag.Stop();
    }

    /// <summary>
    /// Set by PlayFinger, so StopFinger calls Hide only when a finger is shown.
    /// </summary>
    private bool m_InFingerGuide;

    private Transform m_FingerPos;

    public void PlayFinger(MakeupCategoryType category, Transform start)
    {
        Vector3 endPos = GetFingerEndPos(category);
        if (start.name == "makeup_painting_001")
        {
            endPos = GetUIPos(0);
        }
        m_FingerGuide.ShowFinger(start.position, endPos, true);
        m_InFingerGuide = true;
    }

    public void StopFinger()
    {
        if (m_InFingerGuide)
        {
            m_FingerGuide.Hide();
            m_InFingerGuide = false;
        }
    }
}
