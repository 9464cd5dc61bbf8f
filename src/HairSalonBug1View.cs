/*
 * Implements a tappable bug that flips between two sprites every 0.1 s and moves in a pattern
 * chosen by index when enabled. Index 1 ping-pongs horizontally, 2 runs to random points, 3
 * shuttles between -100 and 0 with random pauses, and 4 ping-pongs vertically. A tap swaps to
 * dieSp, shrinks the bug to zero, and plays a per-index sound and particles. When the shrink ends,
 * the bug hides itself and adds to a shared kill count. The fourth kill tells bugPanel to exit.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using System;

public class HairSalonBug1View : GameView
{
    public Image bug;
    public RectTransform bugRect;

    public Sprite sp1;
    public Sprite sp2;
    public Sprite sp3;
    public Sprite dieSp;

    public HairSalonFindBugView bugPanel;
    public ParticleSystem ps;

    public int index;


    private float hzTime = 0.1f;
    private float countTime;
    private int spIndex = 1;
    private bool isDead;

    void Update()
    {
        if(isDead)
            return;

        if(countTime >= hzTime)
        {
            // Subtracting instead of zeroing keeps leftover time: after a 0.13 s frame, 0.03 s
            // carries into the next interval.
            countTime -= hzTime;
            if(spIndex == 1)
            {
                bug.sprite = sp2;
                spIndex = 2;
            }else
            {
                bug.sprite = sp1;
                spIndex = 1;
            }
        }
        countTime += Time.deltaTime;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Undoes a previous death, which left the scale at zero and showed dieSp.
        bugRect.localScale = Vector3.one;
        bug.sprite = sp1;
        switch(index)
        {
            case 1:
                // A zero-duration tween snaps to the start x before the looping move begins.
                LeanTween.moveLocalX(bug.gameObject, -220, 0);
                LeanTween.moveLocalX(bug.gameObject, 220, 1.5f).setDelay(0.2f).setLoopPingPong();
                break;
            case 2:
                bug2Pos = bugRect.anchoredPosition;
                randomRun();
                break;
            case 3:
                bug3Move(-100);
                break;
            case 4:
                LeanTween.moveLocalY(bug.gameObject, 180, 0);
                LeanTween.moveLocalY(bug.gameObject, -110, 2f).setDelay(0.3f).setLoopPingPong();
                break;
            default:break;
        }
    }

    private void bug3Move(object obj)
    {
        // The target comes back boxed through setOnCompleteParam, so it is unboxed here; it
        // alternates -100, 0, -100, and so on.
        int x = (int)obj;

        LeanTween.moveLocalX(bug.gameObject, x, 1.5f).setDelay(UnityEngine.Random.Range(0.1f,0.6f)).setOnComplete(bug3Move).setOnCompleteParam(x == 0 ? -100 : 0);
    }

    private Vector2 bug2Pos;
    private void randomRun()
    {
        Vector3 pos = getRandomPos();
        float dis = Mathf.Sqrt((pos.x - bug2Pos.x)*(pos.x - bug2Pos.x) + (pos.y - bug2Pos.y)*(pos.y - bug2Pos.y));
        // Duration is proportional to distance, 450 units per 2 s, so a 225-unit run takes 1 s.
        float time =dis / 450 * 2;
        // The next run starts where this one ends.
        bug2Pos = pos;
        LeanTween.moveLocal(bug.gameObject, pos, time).setDelay(UnityEngine.Random.Range(0.1f, 0.6f)).setOnComplete(randomRun);
    }

    private Vector3 getRandomPos()
    {
        Vector2 pos = new Vector2();
        pos.x = UnityEngine.Random.Range(-150, 150);
        pos.y = UnityEngine.Random.Range(-130, 130);
        Vector3 p = pos;p.z = -0.8f;
        return p;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing isDead lets the bug be tapped again when re-enabled.
        isDead = false;
        LeanTween.cancel(bug.gameObject);
    }

    public void onClickHandler()
    {
        if(isDead)
            return;
        CCSound.Play(GameAudioType.Button_Normal);
        bug.sprite = dieSp;
        isDead = true;
        LeanTween.cancel(bug.gameObject);
        LeanTween.scale(bugRect, Vector3.zero, 0.6f).setEase(LeanTweenType.easeInBack).setOnComplete(dieEnd);
        switch (index) {
            case 1:
                CCSound.Play(GameAudioType.HairSalon_findBug1);
                break;
            case 2:
                CCSound.Play(GameAudioType.HairSalon_findBug2);
                break;
            case 3:
                CCSound.Play(GameAudioType.HairSalon_findBug3);
                break;
            case 4:
                CCSound.Play(GameAudioType.HairSalon_findBug4);
                break;
            default:
                break;
        }
        if(ps != null)
            ps.gameObject.SetActive(true);
    }

    private void dieEnd()
    {
        LeanTween.cancel(bug.gameObject);
        if(ps != null)
            ps.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // hitBugs lives in shared HairSalonData, so every bug's death counts toward the same
        // threshold of 4.
        HairSalonData.Instance.hitBugs++;
        if(HairSalonData.Instance.hitBugs >= 4)
        {
            bugPanel.doneExit();
        }
    }

}
