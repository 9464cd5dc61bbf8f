/*
 * Scissors drag tool that swaps its UI image for a loaded 3D model once the pointer leaves the
 * item frame, and keeps the model on a fixed plane under the pointer. When the model's point
 * enters one of four hair boxes not yet cut, it dispatches putDownHairSignal with that box's
 * number, hides the matching tip, records the name in the shared HairSalonData.cutHairList and
 * plays the scissors animation. When an animation ends with four names listed, it completes the
 * CutHair step, destroys the model and ends the drag. The tip and the character's animation switch
 * on drag start and end.
 */
using System;
using System.Collections;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HairSalonScissorsView : HairSalonBaseItem
{
    #region Injection Signals

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public HairSalonStepFinish stepFinishSignal { get; set; }

    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal { get; set; }

    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

    [Inject]
    public HairSalonPutdownHairSignal putDownHairSignal { get; set; }

    #endregion

    public Transform itemObjParent;
    public Collider m_Collider;
    public Camera m_UICamera;

    private GameObject itemObj;

    private Animation scissorsAnim;
    private Coroutine scissorsAnimCoroutine;
    public string m_3DItemName = string.Empty;

    [SerializeField]
    GameObject tip;
    [SerializeField]
    Image[] tips;

    [SerializeField]
    private Vector3 m_Offset = Vector3.zero;

    [SerializeField]
    private Vector3 m_UIOffset = Vector3.zero;

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!enableDrag) return;
        base.OnCCDragStart(eventData);
        // Loads the model or hides it; the first move frame decides whether it is shown.
        Load3DItem();

        tip.SetActive(true);
        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, false);
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        if (!enableDrag) return;

        base.OnCCDragMove(eventData);

        // When the collider hit test at the pointer returns true, the UI image shows and the model
        // hides; otherwise the image goes transparent and the model shows.
        if (IsOutFrame())
        {
            baseImg.color = Color.white;
            transform.position += m_UIOffset;
            itemObj.SetActive(false);
        }
        else
        {
            Color color = Color.white;
            color.a = 0.0f;
            baseImg.color = color;

            if (itemObj != null)
            {
                itemObj.SetActive(true);
            }
        }

        // Runs in both branches, so the cut boxes are checked even while the model is hidden.
        MoveTransform(eventData);
    }

    /// <summary>
    /// Has no enableDrag guard, so PlayScissorsAnim can call it after disabling drag to restore the
    /// image, hide the tip and return to standby.
    /// </summary>
    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);

        baseImg.color = Color.white;

        if (itemObj != null)
        {
            itemObj.SetActive(false);
        }

        tip.SetActive(false);

        if (itemObj != null)
        {
            CCSound.Stop(itemObj);
        }

        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Standby, true);
    }

    /// <summary>
    /// Loads the model once and caches it; later drags reuse the same object.
    /// </summary>
    private void Load3DItem()
    {
        if (itemObj == null)
        {
            itemObj = CCLoad.LoadGameObject(m_3DItemName, itemObjParent, true);
            scissorsAnim = itemObj.GetComponent<Animation>();

            itemObj.SetActive(false);
        }
        else
        {
            itemObj.SetActive(false);
        }
    }

    private bool IsOutFrame()
    {
        return CCCollider.GetHitEnable(m_Collider, Input.mousePosition, m_UICamera);
    }

    private void MoveTransform(PointerEventData eventData)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        float planeZ = -0.23f;
        // Ray–plane intersection with z = -0.23: a camera ray from z = -2 along +z gives t = 1.77,
        // landing at z = -0.23.
        float t = (planeZ - ray.origin.z) / ray.direction.z;

        Vector3 point = ray.GetPoint(t);
        // Clamped so the model never goes below y 0.15.
        if (point.y < 0.15f)
        {
            point.y = 0.15f;
        }

        itemObj.transform.position = point;

        // m_Offset shifts only the model; the cut boxes below test the unshifted point.
        itemObj.transform.position += m_Offset;
        // Each of the four boxes fires once, since its name is then in the shared cutHairList; box
        // n sends n on putDownHairSignal and makes tips[n-1] transparent.
        if (point.x > -0.018f && point.x < 0.0147f && point.y > 1.05f && point.y < 1.1f && !HairSalonData.Instance.cutHairList.Contains("hair_01"))
        {
            putDownHairSignal.Dispatch(1);
            tips[0].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            HairSalonData.Instance.cutHairList.Add("hair_01");

            // A running cut is stopped with its sound and coroutine, so only the newest coroutine
            // can reach the completion check.
            if (scissorsAnimCoroutine != null)
            {
                scissorsAnim.Stop();
                CCSound.Stop(itemObj);
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
        }
        if (point.x > -0.029f && point.x < 0.014f && point.y > 0.977f && point.y < 1.037f && !HairSalonData.Instance.cutHairList.Contains("hair_02"))
        {
            putDownHairSignal.Dispatch(2);
            tips[1].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            HairSalonData.Instance.cutHairList.Add("hair_02");

            if (scissorsAnimCoroutine != null)
            {
                scissorsAnim.Stop();
                CCSound.Stop(itemObj);
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
        }
        if (point.x > 0.08f && point.x < 0.12f && point.y > 1.0f && point.y < 1.06f && !HairSalonData.Instance.cutHairList.Contains("hair_03"))
        {
            putDownHairSignal.Dispatch(3);
            tips[2].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            HairSalonData.Instance.cutHairList.Add("hair_03");

            if (scissorsAnimCoroutine != null)
            {
                scissorsAnim.Stop();
                CCSound.Stop(itemObj);
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
        }
        if (point.x > 0.033f && point.x < 0.087f && point.y > 0.93f && point.y < 0.99f && !HairSalonData.Instance.cutHairList.Contains("hair_04"))
        {
            putDownHairSignal.Dispatch(4);
            tips[3].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            HairSalonData.Instance.cutHairList.Add("hair_04");

            if (scissorsAnimCoroutine != null)
            {
                scissorsAnim.Stop();
                CCSound.Stop(itemObj);
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine = StartCoroutine(PlayScissorsAnim(eventData));
        }
    }

    /// <summary>
    /// Plays the default clip with looping sound, waits frame by frame while the clip named
    /// scissors plays, then stops the sound.
    /// </summary>
    private IEnumerator PlayScissorsAnim(PointerEventData eventData)
    {
        scissorsAnim.Play();
        CCSound.Play(itemObj, GameAudioType.HairSalon_scissors, true);

        while (scissorsAnim.IsPlaying("scissors"))
        {
            yield return new WaitForEndOfFrame();
        }
        CCSound.Stop(itemObj);
        // Completes after the fourth cut, e.g. with hair_01 to hair_04 all listed: completion
        // effect, next step, model destroyed, drag disabled, then drag end.
        if (HairSalonData.Instance.cutHairList.Count == 4)
        {
            completePsSignal.Dispatch(HairSalonStepType.CutHair);
            toNextStepSignal.Dispatch(HairSalonStepType.CutHair);

            Destroy(itemObj);
            enableDrag = false;
            OnCCDragEnd(eventData);
        }
    }
}
