/*
 * Drives one star: init stores the start and end points, slides the star's parent in from a side
 * offset, and runs a timed sequence of fall animation, sound and particles. After nine seconds, or
 * sooner if MoveToEnd is called, StartMoveEvent fires. The star then flies along a curve to the
 * end point, fires EndMoveEvent with its value and destroys its parent. A finished flag lets the
 * flight start only once.
 */
using System;
using System.Collections;
using TabTale.Zenmenia;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameMoveStar : GameView
{
    [Inject]
    public GameData mGameData { get; set; }

    public bool mIsCanPress { set; get; }

    [HideInInspector]
    public int m_StatusValue;

    [HideInInspector]
    public int KeyIndex;

    private Vector3 m_StartPos;
    private Vector3 m_EndPos;

    public System.Action<GameMoveStar> StartMoveEvent = (t) => { };
    public System.Action<int> EndMoveEvent = (t) => { };

    [SerializeField]
    private ParticleSystem m_DownParticle;

    private bool mIsFinished = false;

    [HideInInspector]
    public bool IsRemoved;
    [HideInInspector]
    public bool isAdded = false;
    private Transform m_Parent;
    private Coroutine m_DownCoroutine;
    private static Action<GameMoveStar> _starMoveRemovedEvent;
    private static Action<int> _starMovePlusEvent;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 初始化这个星星 
    /// </summary>
    public void init(Vector3 pStartPos, Vector3 pFinishPos, int starValue, int index)
    {
        KeyIndex = index;
        m_StartPos = pStartPos;
        m_EndPos = pFinishPos;
        m_StatusValue = starValue;
        InitOffset();
        m_DownCoroutine = StartCoroutine(moveStart());
    }

    private void InitOffset()
    {
        m_Parent = transform.parent;
        // Start points left of -30 turn the parent 180 degrees about Y, mirroring the star on that
        // side.
        if (m_StartPos.x < -30)
        {
            m_Parent.localEulerAngles = new Vector3(0,180,0);
        }
       float randomOffset = UnityEngine.Random.Range(-20f,20f);
        randomOffset = 0;
        // The parent starts at local X 130 for right-side stars, -130 for left-side stars and 65
        // otherwise, then tweens to the start X over one second; e.g. start x 50 begins at 130 and
        // slides to 50.
        if (m_StartPos.x > 30)
        {
            m_Parent.SetLocal_X(130+randomOffset);
        }
        else if (m_StartPos.x < -30)
        {
            m_Parent.SetLocal_X(-130 + randomOffset);
        }
        else
        {
            m_Parent.SetLocal_X(65 + randomOffset);
        }
        LeanTween.moveLocalX(m_Parent.gameObject, m_StartPos.x, 1f);
    }

    IEnumerator moveStart()
    {
        GetComponentInChildren<Animation>().Play();
        yield return new WaitForSeconds(0.27f);
        CCSound.Play(gameObject, GameAudioType.Progress_Star_Down, false);
        yield return new WaitForSeconds(0.73f);
        m_DownParticle.Play();
        yield return new WaitForSeconds(8f);
        MoveToEnd();
    }

    /// <summary>
    /// 移动到目标位置 
    /// </summary>
    public void MoveToEnd()
    {
        // Stopping the fall coroutine and setting the flag keep the timeout and an outside call
        // from both launching the flight.
        if (mIsFinished)
        {
            return;
        }
        mIsFinished = true;

        if (m_DownCoroutine != null)
        {
            StopCoroutine(m_DownCoroutine);
        }
        StartMoveEvent(this);
        StartCoroutine(IMoveToEnd());
    }

    IEnumerator IMoveToEnd()
    {
        StopCoroutine("PlayShake");
        m_DownParticle.Play();
        // Cancelling the slide-in tween stops it from moving the parent while the star flies.
        LeanTween.cancel(m_Parent.gameObject);
        GetComponentInChildren<Animation>().Stop();

        // The control point sits 0.3 left of the horizontal midpoint, at Y 0; e.g. from x 2 to x 4
        // it is (2.7, 0, z), and it fills both middle slots of the four-point curve.
        float midX = (this.transform.position.x + m_EndPos.x) / 2;
        Vector3 controlPoint = new Vector3(midX - 0.3f, 0, this.transform.position.z);
        var path = new Vector3[] { transform.position, controlPoint, controlPoint, m_EndPos };
        LeanTween.move(gameObject, path, 0.6f);
        yield return new WaitForSeconds(0.6f);
        //修改为，当动画结束的时候调用，这样不会有闪烁的效果
        if (EndMoveEvent != null)
        {
            EndMoveEvent(m_StatusValue);
        }
        isAdded = true;
        // Destroying the parent also removes this star.
        Destroy(this.m_Parent.gameObject);
        CCSound.Play(GameAudioType.Progress_Star_End);
    }

    IEnumerator PlayShake()
    {
        while (true)
        {
            int times = UnityEngine.Random.Range(3, 5);
            yield return new WaitForSeconds(times);
        }
    }
}
