/*
 * Implements a curler drag item. Drag start loads a 3D curler model once. During the drag, the
 * pointer is projected onto the plane z = -0.23 to place the model, and the 2D image or the model
 * is shown depending on the collider hit test. Moving into one of three unused zones registers
 * that hair name in the shared curlyAnimList, destroys the model, tints the matching material and
 * plays the curl clip. After the third placed curler's clip, an oil sequence runs, then the
 * completion and next-step signals are dispatched. Because curlyAnimList is shared, each zone can
 * be taken once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;

public class HairSalonCurlerView : HairSalonBaseItem
{
    public Transform itemObjParent;
    public Collider m_Collider;
    public Camera m_UICamera;
    public string m_3DItemName = string.Empty;
    private GameObject itemObj;
    private Animation hairAnim;

    [SerializeField]
    private GameObject mask;
    [SerializeField]
    private Material[] mats;
    [SerializeField]
    private ParticleSystem oilPS;

    /// <summary>
    /// Read from this item's image material in Start and copied onto the material of the zone it
    /// lands on.
    /// </summary>
    private Color selfColor;
    /// <summary>
    /// After a placement it stays false, so drag end keeps the 2D image hidden.
    /// </summary>
    private bool canPlayAnim = true;

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [Inject]
    public HairSalonStepFinish stepFinishSignal { get; set; }

    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal { get; set; }

    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

    protected override void Start()
    {
        base.Start();
        // fakeHair must already be set in HairSalonData when Start runs.
        hairAnim = HairSalonData.Instance.fakeHair.GetComponent<Animation>();
        selfColor = baseImg.material.GetColor("_Discolor");
    }

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!enableDrag)
            return;
        base.OnCCDragStart(eventData);
        Load3DItem();
        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, false);
		GameMainController.Guide.Hide ();
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        // A finger still down after its curler went on (and the model was destroyed) moves nothing.
        if (!enableDrag || !InDrag)
            return;
        base.OnCCDragMove(eventData);
        if (IsOutFrame())
        {
            baseImg.enabled = true;
            itemObj.SetActive(false);
        }
        else
        {
            baseImg.enabled = false;
            if (itemObj != null)
                itemObj.SetActive(true);
        }
        MoveTransform(eventData);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);
        if (canPlayAnim)
            baseImg.enabled = true;
        else
            baseImg.enabled = false;
        if (itemObj != null)
            itemObj.SetActive(false);
        // The standby animation returns only while no curler has been placed.
        if(HairSalonData.Instance.curlyAnimList.Count == 0)
            switchAnimation.Dispatch(GameData.Instance.CA_Salon_Standby, true);
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();
    }

    private void Load3DItem()
    {
        // The model is created once and reused; it stays hidden until a drag move shows it.
        if (itemObj == null)
        {
            itemObj = CCLoad.LoadGameObject(m_3DItemName, itemObjParent, true);
            itemObj.SetActive(false);
        }
        else
            itemObj.SetActive(false);
    }

    private bool IsOutFrame()
    {
        return CCCollider.GetHitEnable(m_Collider, Input.mousePosition, m_UICamera);
    }

    private void MoveTransform(PointerEventData eventData)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Ray-plane intersection: t solves origin.z + t·direction.z = -0.23, so origin z -10 with
        // direction z 1 gives t 9.77.
        float distance = (-0.23f - ray.origin.z) / ray.direction.z;
        Vector3 pos = ray.GetPoint(distance);
        // Y is floored at 0.15.
        if (pos.y < 0.15f)
            pos.y = 0.15f;

        itemObj.transform.position = pos;

        // Zones are x in (-0.04, 0.02), (0.02, 0.08) and (0.08, 0.14), each with y in (0.88, 1.5);
        // x 0.05 at y 1.0 picks hair_02. Exactly 0.02 or 0.08 matches no zone, and a taken zone
        // simply does nothing.
        if (pos.x < 0.02f && pos.x > -0.04f && pos.y > 0.88f && pos.y < 1.5f && !HairSalonData.Instance.curlyAnimList.Contains("hair_01"))
        {
            HairSalonData.Instance.curlyAnimList.Add("hair_01");
            this.canPlayAnim = false;
            GameObject.Destroy(itemObj);
            this.enableDrag = false;
            // Called directly after canPlayAnim is cleared, so the 2D image stays hidden.
            OnCCDragEnd(eventData);
            StartCoroutine(PlayCurlyAnim("hair_01"));
            mask.SetActive(true);
            // The material index matches the zone: 0, 1, 2 for hair_01, hair_02, hair_03.
            mats[0].SetColor("_Discolor", selfColor);


        }
        else if (pos.x < 0.08f && pos.x > 0.02f && pos.y > 0.88f && pos.y < 1.5f && !HairSalonData.Instance.curlyAnimList.Contains("hair_02"))
        {
            HairSalonData.Instance.curlyAnimList.Add("hair_02");
            this.canPlayAnim = false;
            GameObject.Destroy(itemObj);
            this.enableDrag = false;
            OnCCDragEnd(eventData);
            StartCoroutine(PlayCurlyAnim("hair_02"));
            mask.SetActive(true);
            mats[1].SetColor("_Discolor", selfColor);
        }
        else if (pos.x < 0.14f && pos.x > 0.08f && pos.y > 0.88f && pos.y < 1.5f && !HairSalonData.Instance.curlyAnimList.Contains("hair_03"))
        {
            HairSalonData.Instance.curlyAnimList.Add("hair_03");
            this.canPlayAnim = false;
            GameObject.Destroy(itemObj);
            this.enableDrag = false;
            OnCCDragEnd(eventData);
            StartCoroutine(PlayCurlyAnim("hair_03"));
            mask.SetActive(true);
            mats[2].SetColor("_Discolor", selfColor);
        }
    }

    IEnumerator PlayCurlyAnim(string name)
    {
        // Turning off raycastTarget stops the image receiving pointer input while the clip plays.
        baseImg.raycastTarget = false;
        baseImg.enabled = false;
        hairAnim.Play(name);
        CCSound.Play(gameObject, GameAudioType.HairSalon_Curler, true);
        // Polls once per frame until the clip is no longer playing.
        while (hairAnim.IsPlaying(name))
            yield return new WaitForEndOfFrame();
        CCSound.Stop(gameObject);
        // Only the third curler placed runs the oil sequence and moves to the next step; an
        // earlier clip cut short by it ends here too.
        if (HairSalonData.Instance.curlyAnimList.Count == 3 && HairSalonData.Instance.curlyAnimList[2] == name)
        {
            // The oil is loaded without a parent, slid to x -0.325 over 1 s, then parented to the
            // main character. Playback starts at 1 s, particles start 0.5 s later and stop after
            // 2.5 s more.
            HairSalonData.Instance.oil = CCLoad.LoadGameObject("salon_oil", null, false);
            CCAction.MoveLocalX(HairSalonData.Instance.oil, -0.325f, 1, LeanTweenType.linear);
            HairSalonData.Instance.oil.transform.SetParent(m_CharacterManager.MainCharacter.transform);
            yield return new WaitForSeconds(1);
            Animation oilAn = HairSalonData.Instance.oil.GetComponent<Animation>();
            oilAn.Play();
            CCSound.Play(HairSalonData.Instance.oil, GameAudioType.HairSalon_Oil, true);
            yield return new WaitForSeconds(0.5f);
            oilPS.Play();
            yield return new WaitForSeconds(2.5f);
            CCSound.Stop(HairSalonData.Instance.oil);
            oilPS.Stop();
            GameObject.Destroy(HairSalonData.Instance.oil);
            switchAnimation.Dispatch(GameData.Instance.CA_Salon_Look, true);

            completePsSignal.Dispatch(HairSalonStepType.Curler);

            hairAnim.Play("hair_putdownhair");

            HairSalonData.Instance.fakeHair.GetComponent<DefaultHairMatCtrl>().ChangeLightEffect(2);

            while (hairAnim.IsPlaying("hair_putdownhair"))
                yield return new WaitForEndOfFrame();
            // The next step waits until the put-down clip has finished.
            toNextStepSignal.Dispatch(HairSalonStepType.Curler);
        }
        // Reached after every placed curler's clip. Drag is enabled again, and the next drag start
        // reloads the model, since a destroyed itemObj compares equal to null.
        mask.SetActive(false);
        this.enableDrag = true;
    }
}
