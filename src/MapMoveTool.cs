using UnityEngine;
using System.Collections.Generic;
using TabTale;
using System.Collections;
using TabTale.Zenmenia;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.context.impl;
/// <summary>
/// Scrolls the map horizontally from drag gestures, with an elastic edge and inertia. Awake
/// measures two distances from marker transforms: DragEndDis, the free range on either side of
/// recordPos, and DragMaxDis, the hard limit. It then parks the map at local x -300. PlayMove
/// slides the map to local x 160 with touch disabled, and MoveWithSceneID moves a chosen house to
/// the x of m_NailGuidePos.
/// </summary>
public class MapMoveTool : GameView {
    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }
    public Transform ViewTopleft;
    public Transform ImageTopleft;
    public Transform MaxTopleft;
    [SerializeField]
    private Transform m_NailGuidePos;
    float DragEndDis;
    float DragMaxDis;
    Vector3 recordPos;
    /// <summary>
    /// When false, every drag gesture is ignored.
    /// </summary>
    private bool m_MoveEnable = true;

    public void SetMoveEnable(bool enable)
    {
        m_MoveEnable = enable;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        dragGestureSignal.AddListener(ProcessDragGesture);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        dragGestureSignal.RemoveListener(ProcessDragGesture);
    }

    protected override void Awake()
    {
        base.Awake();
        // Measuring with local x at 0 makes recordPos the resting centre, and the -300 offset set
        // afterwards is where PlayMove starts from.
        transform.SetLocal_X(0);
        recordPos = transform.position;
        DragEndDis = Mathf.Abs(ImageTopleft.position.x - ViewTopleft.position.x);
        DragMaxDis = Mathf.Abs(MaxTopleft.position.x - ViewTopleft.position.x);
        transform.SetLocal_X(-300);
    }

    public void PlayMove(Action onFinished)
    {
        GameMainController.Instance.SetTouchEnable(false);
        // When the nail salon is in forceID, the slide waits 0.5 s in showTime and re-enables
        // touch after a fixed 1 s wait instead of in a tween callback.
        if (StarData.Instance.forceID.Contains(GameSceneID.NailSalon))
        {
           
            StartCoroutine(showTime(onFinished));
        }
        else
        {
            LeanTween.moveLocalX(gameObject, 160, 1.0f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
            {
                GameMainController.Instance.SetTouchEnable(true);
                if (onFinished != null)
                    onFinished();
            });
        }
    }
    IEnumerator showTime(Action onFinished)
    {
        yield return new WaitForSeconds(0.5f);
        LeanTween.moveLocalX(gameObject, 160, 1.0f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(1.0f);
        GameMainController.Instance.SetTouchEnable(true);
        if (onFinished != null)
            onFinished();
    }
    void ProcessDragGesture(DragGesture pDragGesture)
    {
        if (!m_MoveEnable)
        {
            return;
        }

        switch (pDragGesture.Phase)
        {
            // Started needs no action, because movement comes only from Updated deltas and the
            // Ended inertia.
            case ContinuousGesturePhase.Started:
                break;
            case ContinuousGesturePhase.Updated:
                {
                    UpdateBuildPos(pDragGesture.DeltaMove.x);
                    break;
                }
            case ContinuousGesturePhase.Ended:
                {
                    StartCoroutine( endInertia(pDragGesture.DeltaMove.x));
                    break;
                }
        }
        
    }
    void UpdateBuildPos(float disx)
    {
        float x;
        x = transform.position.x;
        float speed = 0.6f;
        // Past DragEndDis, speed shrinks linearly toward 0 at DragMaxDis. For example, with
        // DragEndDis 100, DragMaxDis 300 and x 50 past the free edge, speed = 0.6 * (1 - 50/200) =
        // 0.45.
        if (x > recordPos.x + DragEndDis || x < recordPos.x - DragEndDis)
        {
            float dis = 0;
            if (x > recordPos.x + DragEndDis)
            {
               dis = x - ( recordPos.x + DragEndDis);
            }
            else
            {   
                dis = (recordPos.x - DragEndDis) - x;
            }
            float MaxDis = DragMaxDis - DragEndDis;
            speed *=   1 - (dis / MaxDis);
        }
        // The move is delta times frame time times speed, then clamped to within DragMaxDis of
        // recordPos.
        x = transform.position.x + disx * Time.deltaTime*speed;
        x = Mathf.Clamp(x, recordPos.x - DragMaxDis, recordPos.x + DragMaxDis);
        transform.Set_X(x);
    }
     IEnumerator endInertia(float disx)
    {
        int frameCount = 20;
        int framesLeft = frameCount;
        while (framesLeft > 0)
        {
            --framesLeft;
            // The inertia decays linearly: with frameCount 20 the factors applied are 19/20, 18/20
            // and so on down to 0/20, one per frame.
            UpdateBuildPos(disx * framesLeft / frameCount);
            float x = transform.position.x;
            // Inertia stops early as soon as the map leaves the free range.
            if (x > recordPos.x - DragEndDis && x < recordPos.x + DragEndDis)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                break;
            }
        }
        float x2 = transform.position.x;
        // If the map ended past either free edge, it eases back onto that edge over 0.2 s.
        if (x2 < recordPos.x - DragEndDis)
        {
            LeanTween.moveX(gameObject, recordPos.x - DragEndDis, 0.2f).setEase(LeanTweenType.easeOutQuad);
        }
        else if( x2 > recordPos.x + DragEndDis)
        {
            LeanTween.moveX(gameObject, recordPos.x + DragEndDis, 0.2f).setEase(LeanTweenType.easeOutQuad);
        }
    }
    public void MoveWithSceneID(GameSceneID _Id,Action onFinished)
    {
        MapHouseButton[] buttons = FindObjectsOfType<MapHouseButton>();
        Vector3 TransPos = Vector3.zero;
        foreach (MapHouseButton item in buttons)
        {
            // If no house matches, TransPos stays at the world origin.
            if (item.sceneId == _Id)
            {
                TransPos = item.transform.position;
                break;
            }
        }

        // For example, a guide at x 2 and a house at x 5 give dis = -3, so the map moves 3 left
        // and the house lands on the guide's x.
        float dis = m_NailGuidePos.position.x - TransPos.x;
        float transDis = transform.position.x + dis;
        // Running tweens on the map, such as a PlayMove slide or an edge snap, are cancelled so
        // they do not fight this move.
        LeanTween.cancel(gameObject);
        LeanTween.moveX(gameObject, transDis, 0.7f).setOnComplete(onFinished);
        // Touch is re-enabled right away, not when the 0.7 s tween completes.
        GameMainController.Instance.SetTouchEnable(true);
    }
}
