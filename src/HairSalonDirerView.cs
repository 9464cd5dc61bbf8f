/*
 * Lets the player drag a hair dryer over the wet hair bubbles and finishes the drying step once
 * enough bubbles are cleared. Awake collects every HairSalonPaoWater under paoWaterParent and
 * parents one dripping drop to each. Starting a drag loads the 3D dryer hidden and starts the
 * looping wind sound. Each move swaps between the 2D icon and the 3D dryer, tests every bubble
 * against the trigger and places the 3D dryer under the pointer. Each clear-water signal counts
 * one, and when the count reaches the bubble count the drag is ended, the finish animation and
 * effects play and the next step is signalled.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

/// <summary>
/// 吹风机拖动
/// </summary>
public class HairSalonDirerView : HairSalonBaseItem
{
    public RectTransform paoWaterParent;

    /// <summary>
    /// Shown only while the pointer is outside the collider test in OnCCDragMove; hidden again on
    /// drag end, when the test hits, and when the step finishes.
    /// </summary>
    public RectTransform moveTarget;
    public Image lineImg;
    public GameObject dropWater;

    private List<HairSalonPaoWater> paoWaterList;

    public string m_3DItemName = string.Empty;
    public Transform itemObjParent;
    public Collider m_Collider;

    private Camera m_UICamera;
    /// <summary>
    /// Bubble count fixed in Awake; clearWaterHandler compares hasClearWaterCount against it to
    /// decide when the step is done.
    /// </summary>
    private int paoLen;
    private int hasClearWaterCount;
    private GameObject itemObj;

    /// <summary>
    /// 吹风机操作完成 达到某个数量 泡泡会全部消完 
    /// </summary>
    [Inject]
    public HairSalonClearWaterSignal clearWaterSignal { get; set; }

    /// <summary>
    /// 这个步骤现在完成了
    /// </summary>
    [Inject]
    public HairSalonStepFinish stepFinishSignal { get; set; }

    /// <summary>
    /// 到下一个步骤
    /// </summary>
    [Inject]
    public HairSalonToNextStepSignal toNextStepSignal { get; set; }

    /// <summary>
    /// 播放完成内置PS
    /// </summary>
    [Inject]
    public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

    /// <summary>
    /// 角色管理
    /// </summary>
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }


    /// <summary>
    /// 1 开始 2 结束 3 取消
    /// </summary>
    [Inject]
    public HairSalonDyeAnimationSignal animationSignal { get; set; }

    protected override void Awake()
    {
        base.Awake();
        paoWaterList = new List<HairSalonPaoWater>();
        paoWaterList.AddRange(paoWaterParent.GetComponentsInChildren<HairSalonPaoWater>());
        paoLen = paoWaterList.Count; //有多少个泡泡

        // Sets the tilt OnBeginDrag applies, so the dryer leans 20 degrees instead of
        // OnBeginDrag's 30-degree fallback.
        dragRoatationZ = 20;

        m_UICamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        // Each drop gets its own random interval between 1.5 and 3 seconds, so the drips under
        // different bubbles fall at different times.
        for (int i = 0; i < paoLen; i++)
        {
            HairSalonDropWaterControl tempDropWater = getOneDropWater();
            tempDropWater.hzTime = Random.Range(1.5f, 3f);
            tempDropWater.imgRect.SetParent(paoWaterList[i].waterRect, false);
        }
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        clearWaterSignal.AddListener(clearWaterHandler);
        stepFinishSignal.AddListener(stepFinishHandler);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        clearWaterSignal.RemoveListener(clearWaterHandler);
        stepFinishSignal.RemoveListener(stepFinishHandler);
    }

    private void clearWaterHandler()
    {
        // Stops counting after the step has finished, so extra signals cannot restart the finish
        // sequence.
        if (m_Finished) return;
        hasClearWaterCount++;
        // With 5 bubbles the fifth signal finishes the step; with no bubbles at all the first
        // signal already does, since 1 >= 0.
        if (hasClearWaterCount >= paoLen)
        {
            m_Finished = true;
            // Ends the drag from code with no pointer data, which hides the dryer, stops every
            // bubble shaking and dispatches the cancel animation value.
            OnCCDragEnd(null);
            StartCoroutine(delayPlayZhaojingziAnmation());
        }
    }

    IEnumerator delayPlayZhaojingziAnmation()
    {
        // Waits until the end of the current frame before switching the character animation and
        // handing over to the next step.
        yield return new WaitForEndOfFrame();

        moveTarget.gameObject.SetActive(false);
        switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhaojingzi, true);
        var animationData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
        if (animationData != null)
        {
            animationData.skipPos(false);
        }
        completePsSignal.Dispatch(HairSalonStepType.Direr);

        baseImg.color = Color.white;
        toNextStepSignal.Dispatch(HairSalonStepType.Direr);
        // Removes the loaded 3D dryer; Load3DItem sees itemObj as null afterwards and would load a
        // new one.
        Destroy(itemObj);
    }


    /// <summary>
    /// 步骤完成
    /// </summary>
    private void stepFinishHandler(HairSalonStepType stepType)
    {
        if (stepType == HairSalonStepType.Direr)
        {
            // Once the dryer step is reported finished, OnCCDragStart returns early and a new drag
            // does nothing.
            enableDrag = false;
        }
    }

    protected override void OnCCDragStart(PointerEventData eventData)
    {
        if (!enableDrag)
        {
            return;
        }

        base.OnCCDragStart(eventData);

        //播放2D点击音效 音效可以可配置
        CCSound.Play(m_SoundType);

        // Loops the wind sound on this object; MoveBackFinish stops it when the dryer returns.
        CCSound.Play(gameObject, GameAudioType.HairSalon_wind, true);
        Load3DItem();

        // When sound is turned off, the dryer's own AudioSource is stopped so it stays silent.
        AudioSource audioSource = moveTarget.GetComponentInChildren<AudioSource>();
        if (null != audioSource)
        {
            if (!CCSound.GetSoundEnable())
            {
                audioSource.Stop();
            }
        }

        animationSignal.Dispatch(1);
    }

    protected override void OnCCDragEnd(PointerEventData eventData)
    {
        base.OnCCDragEnd(eventData);

        //停止泡泡晃动
        for (int i = 0; i < paoLen; i++)
        {
            HairSalonPaoWater waterControl = paoWaterList[i];
            waterControl.stopWaterShake();
        }

        animationSignal.Dispatch(3);
        moveTarget.gameObject.SetActive(false);
        baseImg.color = Color.white;
        if (null != itemObj)
        {
            itemObj.SetActive(false);
        }
    }

    protected override void OnCCDragMove(PointerEventData eventData)
    {
        // Moves after the drag ended (the last bubble cleared under a finger still down) leave the
        // put-away dryer alone.
        if (!InDrag) return;
        base.OnCCDragMove(eventData);

        //选取3D吹风机
        if (IsOutFrame()) //如果划了画笔区域还是要显示2D道具
        {
            baseImg.color = Color.white;
            moveTarget.gameObject.SetActive(false);

            // Load3DItem has run in OnCCDragStart, which started the drag.
            itemObj.SetActive(false);
        }
        else
        {
            Color c = Color.white;
            c.a = 0;
            baseImg.color = c;
            moveTarget.gameObject.SetActive(true);

            itemObj.SetActive(true);
        }

        //碰撞检查
        for (int i = 0; i < paoLen; i++)
        {
            HairSalonPaoWater waterControl = paoWaterList[i];
            waterControl.testClearWaterHit(Trigger);
        }

        MoveTransform(eventData);

        animationSignal.Dispatch(2);
    }

    private HairSalonDropWaterControl getOneDropWater()
    {
        // The drop is created without a parent; Awake moves its image under a bubble right after.
        var item = GameObject.Instantiate(dropWater);
        return item.GetComponent<HairSalonDropWaterControl>();
    }

    public override void MoveBackFinish()
    {
        base.MoveBackFinish();

        // Puts back the resting sprite only when a drag sprite had replaced it in OnBeginDrag.
        if (dragSp != null)
        {
            baseImg.sprite = baseSp;
            baseImg.SetNativeSize();
        }

        transform.localEulerAngles = new Vector3(0, 0, 0);
        CCSound.Stop(gameObject);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        //切换拖动后图片
        if (dragSp != null)
        {
            baseImg.sprite = dragSp;
            baseImg.SetNativeSize();
        }

        // Uses dragRoatationZ when positive, else a 30-degree tilt.
        if (dragRoatationZ > 0)
            transform.localEulerAngles = new Vector3(0, 0, dragRoatationZ);
        else
            transform.localEulerAngles = new Vector3(0, 0, 30);
    }

    /// <summary>
    /// 加载3D吹风机
    /// </summary>
    private void Load3DItem()
    {
        // The dryer is loaded once and kept; later calls only hide it, and OnCCDragMove shows it
        // again when the pointer is outside the collider test.
        if (itemObj == null)
        {
            itemObj = CCLoad.LoadGameObject(m_3DItemName, itemObjParent, true);
            itemObj.SetActive(false);
        }
        else
        {
            itemObj.SetActive(false);
        }
    }

    /// <summary>
    /// 是否移除范围 吹风机的移动范围
    /// </summary>
    /// <returns><c>true</c>, if out frame was ised, <c>false</c> otherwise.</returns>
    private bool IsOutFrame()
    {
        // Returns true when CCCollider.GetHitEnable reports a hit on m_Collider at the mouse
        // position as seen by the UI camera.
        return CCCollider.GetHitEnable(m_Collider, Input.mousePosition, m_UICamera);
    }

    /// <summary>
    /// 移动3D物体
    /// </summary>
    private void MoveTransform(PointerEventData eventData)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float relativeZ = -0.23f;
        // Intersects the mouse ray with the plane z = -0.23; for example, an origin at z = -10 and
        // direction z = 1 give length 9.77, reaching that plane.
        float length = (relativeZ - ray.origin.z) / ray.direction.z;
        Vector3 newPos = ray.GetPoint(length);
        if (newPos.y < 0.15f) newPos.y = 0.15f; //y坐标限制 吹风机不能低于头发
        itemObj.transform.position = newPos;
    }
}
