/*
 * Implements a vote button that a Rigidbody throws upward before it falls back down, loaded from
 * one of three prefabs: like, dislike or guide. A press freezes the button, dispatches the add or
 * reduce signal and spawns a reaction label, then fades the button out and destroys it; it is also
 * destroyed if it drops below local Y -500. The guide variant flies in on a fixed path, then
 * pauses the game and shows a pointing hand until pressed, and it resumes the game when pressed or
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PartyVoteItem : CCButton
{
    [SerializeField]
    private float m_Velocity_y = 14;
    [SerializeField]
    private float m_Force_x = 100;
    [SerializeField]
    private bool m_IsAdd;
    [SerializeField]
    private bool m_IsGuide;
    /// <summary>
    /// Fetched in Start, so the Play methods and presses rely on Start having run.
    /// </summary>
    private Rigidbody m_Rigidbody;
    [HideInInspector]
    public bool InFirstGuide;

    [Inject]
    public PartyVoteAddSignal m_AddSingal { get; set; }

    [Inject]
    public PartyVoteReduceSignal m_ReduceSingal { get; set; }

    public static PartyVoteItem CreateGuideItem(Transform root)
    {
        return CCLoad.Load<PartyVoteItem>("vote/PartyVoteItem_Guide", root);
    }

    public static PartyVoteItem CreateAddItem(Transform root)
    {
        return CCLoad.Load<PartyVoteItem>("vote/PartyVoteItem_Add", root);
    }

    public static PartyVoteItem CreateReduceItem(Transform root)
    {
        return CCLoad.Load<PartyVoteItem>("vote/PartyVoteItem_Reduce", root);
    }

    protected override void Start()
    {
        base.Start();
        m_Rigidbody = GetComponent<Rigidbody>();
        if (m_IsGuide)
        {
            PlayGuide();
        }
        else
        {
            PlayNormal();
        }
    }
    
    private void PlayNormal()
    {
        // Integer Range, so startX is a whole number from -300 to 299. The sideways force below
        // always points toward the centre: a start at -200 gets a push of 0.5 to 1 times m_Force_x
        // to the right.
        float startX = UnityEngine.Random.Range(-300, 300);
        transform.SetLocal_X(startX);
        m_Rigidbody.velocity = new Vector3(0, m_Velocity_y * UnityEngine.Random.Range(0.7f, 1), 0);
        if (startX < 0)
        {
            m_Rigidbody.AddForce(new Vector3(CCRandom.Range(0.5f, 1) * m_Force_x, 0, 0));
        }
        else
        {
            m_Rigidbody.AddForce(new Vector3(CCRandom.Range(-1f, -0.5f) * m_Force_x, 0, 0));
        }
    }

    
    private void PlayGuide()
    {
        // A fixed start and push make the guide button follow the same arc every time.
        transform.SetLocal_X(100);
        m_Rigidbody.velocity = new Vector3(0, m_Velocity_y, 0);
        m_Rigidbody.AddForce(new Vector3(-0.8f * m_Force_x, 0, 0));
        StartCoroutine(Guide());

    }

    IEnumerator Guide()
    {
        yield return new WaitForSeconds(1f);
        // Rechecked after the wait because a press during that second clears m_IsGuide, and a
        // pause set after that would never be undone.
        if (m_IsGuide)
        {
            if (InFirstGuide)
            {
                var guide = TalkGuideControl.Create();
                guide.PlayTalk("guide_party_entrance_02");
            }


            //开场首次播放
            if (GameMainController.Record.GetGuideEnable("firstguide_map_party"))
            {
                CCFlurry.Count("FirstTimeFlow_9_Prom_Voting_Game_FirstVote");
            }

            GameMainController.Guide.ShowHandClick(transform.position);
            GameMainController.Instance.PauseGame();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Resumes the game if the guide button goes away without being pressed; a press has
        // already resumed and cleared m_IsGuide, so the resume is not repeated.
        if (m_IsGuide)
        {
            GameMainController.Instance.ResumeGame();
        }
    }

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);
        // m_Enable is cleared at once, so a second press during the 0.2 s fade is ignored and each
        // button counts only once.
        if (press && m_Enable)
        {
            CCSound.Play(m_SoundType);
            // Gravity and velocity are cleared so the button stays where it was pressed while it
            // fades.
            m_Rigidbody.useGravity = false;
            m_Rigidbody.velocity = Vector3.zero;
            m_Enable = false;
            StartCoroutine(PlayEffect());
            if (m_IsAdd)
            {
                m_AddSingal.Dispatch(transform.position);
            }
            else
            {
                m_ReduceSingal.Dispatch();
            }

            if (m_IsAdd)
            {
                PartyVoteEffect.CreateGood(transform);
            }
            else
            {
                PartyVoteEffect.CreateBad(transform);
            }

            if(m_IsGuide)
            {
                m_IsGuide = false;
                GameMainController.Guide.Hide();
                GameMainController.Instance.ResumeGame();
            }
        }
    }

    IEnumerator PlayEffect()
    {
        if (m_IsAdd)
        {
            var effect = CCLoad.LoadGameObject("vote/partyvote_effect", transform.parent);
            effect.transform.position = transform.position;
        }
        // Fades only the Image alpha; the like burst effect is parented outside the button, so it
        // remains after the destroy.
        GetComponent<Image>().CrossFadeAlpha(0, 0.2f, false);
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    private void Update()
    {
        // Removes buttons that fall off the bottom unpressed, and these dispatch no signal.
        if(transform.localPosition.y < -500)
        {
            Destroy(gameObject);
        }
    }
}
