/*
 * Runs a timed voting minigame. After an intro talk that pauses the game, PlayVote spawns m_Count
 * falling like or dislike buttons at random intervals, and presses on them arrive through the
 * injected add and reduce signals. AddProgress lights the next image in m_ProgressArray and
 * ReduceProgress turns the last lit one off, so m_CurIndex tracks how many images are lit.
 * GetWinEnable decides each spawn's kind from its spawn number and the current lit count, and
 * GetScore turns the lit count into a score, while press counts and the final state are reported
 * as analytics events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using strange.extensions.mediation.impl;
using UnityEngine.SceneManagement;
using GameFramework;
using TabTale;
using UnityEngine.UI;

/// <summary>
/// Plain record of a timing index, a party category and an index, with no behaviour of its own.
/// </summary>
public class RecordEffectData
{
    public int timeIndex;
    public PartyCategory category;
    public int index;

    
    public RecordEffectData(int pTimeIndex,PartyCategory pCategory, int pIndex)
    {
        timeIndex = pTimeIndex;
        category = pCategory;
        index = pIndex;
    }
}

/// <summary>
/// Carries the world position of a pressed like button, which becomes the start point of the flying
/// particle.
/// </summary>
public class PartyVoteAddSignal : strange.extensions.signal.impl.Signal<Vector3> { }
public class PartyVoteReduceSignal : strange.extensions.signal.impl.Signal { }
public class PartyVoteControl : GameView
{
    [SerializeField]
    private Image[] m_ProgressArray;
    [SerializeField]
    private Transform m_ItemRoot;
    [SerializeField]
    private GameObject m_ShowRoot;
    [SerializeField]
    private int m_Count = 25;
    [SerializeField]
    private Transform m_ParticleEnd;
    [SerializeField]
    private AudioSource m_FireAudio;
    [SerializeField]
    private AudioSource m_CameraShotAudio;

    /// <summary>
    /// Number of lit progress images, kept between 0 and m_ProgressArray.Length.
    /// </summary>
    private int m_CurIndex;
    /// <summary>
    /// Raw press totals for analytics; unlike m_CurIndex they keep counting after the bar is full
    /// or empty.
    /// </summary>
    private int count_like;
    private int count_dislike;
    private bool m_InGuide;
    private TalkGuideControl m_Talk;
    private PartyVoteItem m_GuideItem;

    [Inject]
    public PartyVoteAddSignal m_AddSingal { get; set; }

    [Inject]
    public PartyVoteReduceSignal m_ReduceSingal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_AddSingal.AddListener(AddProgress);
        m_ReduceSingal.AddListener(ReduceProgress);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_AddSingal.RemoveListener(AddProgress);
        m_ReduceSingal.RemoveListener(ReduceProgress);
    }

    protected override void Awake()
    {
        base.Awake();
        foreach (var item in m_ProgressArray)
        {
            item.gameObject.SetActive(false);
        }
        // Parks the panel off to the side so that PlayVote can slide it in to X = 0.
        m_ShowRoot.transform.SetLocal_X(180);
    }

    public void Play(Action onFinished)
    {
        StartCoroutine(PlayVote(onFinished));
    }

    IEnumerator PlayVote(Action onFinished)
    {
        //游戏开始前
        BeforeShow();
        LeanTween.moveLocalX(m_ShowRoot, 0, 0.3f);

        yield return new WaitForSeconds(0.2f);

        m_CurIndex = 0;
        float time = 0;
        int like = 0;
        int dislike = 0;

        // The guide button is spawned first and reads InFirstGuide one second after its Start, so
        // setting the flag here is in time.
        m_GuideItem = PartyVoteItem.CreateGuideItem(m_ItemRoot);
        m_GuideItem.InFirstGuide = true;
        yield return new WaitForSeconds(1.3f);

        for (int i = 0; i < m_Count; i++)
        {
            float delay = CCRandom.Range(0.4f, 0.8f);
            time += delay;
            // Spawn numbers start at 1 and the current lit count is passed in, so the player's own
            // presses so far steer the later spawns.
            if (GetWinEnable(i+1, m_CurIndex))
            {
                PartyVoteItem.CreateAddItem(m_ItemRoot);
                like++;
            }
            else
            {
                PartyVoteItem.CreateReduceItem(m_ItemRoot);
                dislike++;
            }
            yield return new WaitForSeconds(delay);
        }

        // Called after the last spawn's delay, so buttons may still be falling when the callback
        // runs.
        if (onFinished != null)
        {
            onFinished();
        }

        //开场首次播放
        if (GameMainController.Record.GetGuideEnable("firstguide_map_party"))
        {
            CCFlurry.Count("FirstTimeFlow_9_Prom_Voting_Game_Completed", GetFlurryStatus());
        }
        CCFlurry.Count("Prom_Voting_Game_Completed", GetFlurryStatus());
    }

    public object[] GetFlurryStatus()
    {
        return new object[] { "Status", m_CurIndex,"Likes",count_like,"Dislikes",count_dislike};
    }

    public void AddProgress(Vector3 pos)
    {
        count_like++;
        CCFlurry.Count("Prom_Voting_Game_Likes_Clicked");
        if (count_like == 1)
        {
            CCFlurry.Count("Prom_Voting_Game_Votes_Clicked", "Vote", "First_Like", "Likes", count_like, "Dislikes",count_dislike);
        }

        StartCoroutine(PlayEffect(pos, m_ParticleEnd.position));
        // When every image is already lit, the particle still plays but the bar and sounds are
        // left unchanged.
        if (m_CurIndex >= m_ProgressArray.Length)
        {
            return;
        }
        m_ProgressArray[m_CurIndex].gameObject.SetActive(true);
        m_CurIndex++;

        // Each sound is started only if it is not already playing, so rapid likes do not restart
        // it.
        if (CCSound.GetSoundEnable())
        {
            if (m_FireAudio.isPlaying == false)
            {
                m_FireAudio.Play();
            }

            if (m_CameraShotAudio.isPlaying == false)
            {
                m_CameraShotAudio.Play();
            }
        }
    }

    /// <summary>
    /// Spawns a particle at the pressed button and moves it to m_ParticleEnd in 0.7 s, then removes
    /// it after 1.2 s, so it lingers briefly at the end.
    /// </summary>
    IEnumerator PlayEffect(Vector3 start, Vector3 end)
    {
        var effect = CCLoad.LoadGameObject("vote/vote_particle", transform);
        effect.transform.position = start;
        LeanTween.move(effect, end, 0.7f);
        yield return new WaitForSeconds(1.2f);
        Destroy(effect);
    }

    public void ReduceProgress()
    {
        count_dislike++;
        CCFlurry.Count("Prom_Voting_Game_Dislikes_Clicked");
        // At zero lit images a dislike is still counted but has no visible effect.
        if (m_CurIndex <= 0)
        {
            return;
        }
        m_CurIndex--;
        m_ProgressArray[m_CurIndex].gameObject.SetActive(false);
    }

    private void BeforeShow()
    {
        m_FireAudio.Stop();
        m_CameraShotAudio.Stop();
        GameMainController.Instance.PauseGame();
        m_Talk = TalkGuideControl.Create();
        m_Talk.PlayTalk("guide_party_entrance_01");
        // The game stays paused until the intro talk finishes.
        m_Talk.onFinished = () =>
        {
            GameMainController.Instance.ResumeGame();
        };
    }

    public int GetScore()
    {
        int curCount = 0;
        foreach (var item in m_ProgressArray)
        {
            if (item.gameObject.activeSelf)
            {
                curCount++;
            }
        }
        // Scales the lit fraction to 0–80 and truncates it: with 25 images and 20 lit, 20/25*80 =
        // 64.
        return (int)(((float)curCount / (float)m_ProgressArray.Length) * 80);
    }

    /// <summary>
    /// The win weight, out of 100, rises when the player is ahead of a checkpoint and drops to 10
    /// when behind. For spawn 12 it is 10 with 2 lit images and 45 with 6 lit, while spawns 1–9
    /// always use 35.
    /// </summary>
    public bool GetWinEnable(int curIndex, int winCount)
    {
        int weight_Win = 35;
        if (curIndex <= 9)
        {
            weight_Win = 35;
        }
        else if (curIndex <= 15)
        {
            if (winCount > 5)
            {
                weight_Win = 45;
            }
            else if (winCount < 3)
            {
                weight_Win = 10;
            }
            else
            {
                weight_Win = 35;
            }
        }
        else if (curIndex <= 19)
        {
            if (winCount > 8)
            {
                weight_Win = 55;
            }
            else if (winCount < 6)
            {
                weight_Win = 10;
            }
            else
            {
                weight_Win = 35;
            }
        }
        else
        {
            if (winCount > 10)
            {
                weight_Win = 70;
            }
            else if (winCount < 9)
            {
                weight_Win = 10;
            }
            else
            {
                weight_Win = 35;
            }
        }

        // Weights 100 - weight_Win and weight_Win are passed in that order, and the spawn is a
        // like only when index 0 comes back.
        return CCRandom.RandomByWeight(100 - weight_Win, weight_Win) == 0;
    }
}
