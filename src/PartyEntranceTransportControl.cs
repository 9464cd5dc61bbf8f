/*
 * Plays the party entrance cutscene in which the chosen transport arrives and the girl and boy
 * characters walk in. Init must run before Play: it loads the transport animation named by
 * PartyEntranceData, falling back to Airplane, and prepares both characters hidden with entrance
 * animator controllers. Play starts a coroutine that steps through six camera animations in order,
 * switching both characters' animations at each step and starting the vote control part way. After
 * the last camera move a talk guide runs, and its finish stores the vote score as the Like
 * category and loads the Party scene. In the first-time guide the home and next buttons stay
 * hidden.
 */
using System;
using System.Collections;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class PartyEntranceTransportControl : GameView
{
	[SerializeField]
	private CameraFlowerControl[] m_CameraAnimaitons;

	[SerializeField]
	private Transform m_CameraEndTrans;

	[SerializeField]
	private PartyCharacterScoreControl m_ScoreControl;

	[SerializeField]
	private PartyVoteControl m_VoteControl;

	[SerializeField]
	private GameObject m_HomeButton;

	[SerializeField]
	private SceneNextButton m_NextButton;

	[SerializeField]
	private ParticleSystem m_Particle;

	[SerializeField]
	private ParticleSystem m_ShotParticle;

	[SerializeField]
	private AudioSource m_FireSound;

	private Animation m_AnimaitonTransport;

	private TransportType m_Transport;

	private CCCharacterControl m_CharactrolGirl;
	private CCCharacterControl m_CharactrolBoy;

	/// <summary>
	/// True while the first-time party guide is active; read once in Start.
	/// </summary>
	private bool m_InGuide;

	[Inject]
	public CCCharacterManager m_CharacterManager
	{
		get;
		set;
	}
	[Inject]
	public GameData m_GameData
	{
		get;
		set;
	}

	protected override void Start()
	{
		base.Start ();
		this.m_InGuide = GameMainController.Record.GetGuideEnable("firstguide_map_party");
		if (this.m_InGuide)
		{
			this.m_HomeButton.SetActive(false);
		}
	}

	public void Init()
	{
		this.LoadTransport();
		this.InitCharacter();
	}

	public void LoadTransport()
	{
		this.m_Transport = PartyEntranceData.Instance.transport;
		if (this.m_Transport == TransportType.None)
		{
			// Ensures a real transport is always loaded, so Play's None check passes once Init has
			// run.
			this.m_Transport = TransportType.Airplane;
		}
		this.m_AnimaitonTransport = CCLoad.Load<Animation>(this.m_Transport.GetPrefabsName(), null);
	}

	private void InitCharacter()
	{
		this.m_CharactrolGirl = this.m_CharacterManager.MainCharacter;
		this.m_CharactrolGirl.Animation.SetAnimatorController("PartyEntrance_Girl_animator");
		// Automatic animation switching is turned off so only the clips PlayCamera picks are
		// shown.
		this.m_CharactrolGirl.Animation.SetAutoSwithEnable(false);
		this.m_CharactrolGirl.gameObject.SetActive(false);
		this.m_CharactrolGirl.Shadow.gameObject.SetActive(false);

		this.m_CharactrolBoy = this.m_CharacterManager.LoadCharacter (GameCharacterID.Boy);
		this.m_CharactrolBoy.Animation.SetAnimatorController("PartyEntrance_Boy_animator");
		this.m_CharactrolBoy.Animation.SetAutoSwithEnable(false);
		this.m_CharactrolBoy.InitShadow ();
		this.m_CharactrolBoy.gameObject.SetActive(false);
	}

	public void Play()
	{
		if (this.m_Transport == TransportType.None)
		{
			return;
		}
		base.StartCoroutine(this.PlayCamera());
	}

	private IEnumerator PlayCamera()
	{
		if (!this.m_InGuide)
		{
			this.m_NextButton.Show();
		}

		this.m_Particle.Play();
		this.m_AnimaitonTransport.Play();
		// Horse shows both characters during the ride in; the other transports only play their
		// sound, and Gharry uses the horse sound.
		if (this.m_Transport == TransportType.Horse)
		{
			CCSound.Play("entrance_horse");

			this.m_CharactrolGirl.gameObject.SetActive(true);
			this.m_CharactrolBoy.gameObject.SetActive(true);
			this.m_CharactrolGirl.Animation.PlayAnimation(this.m_GameData.CA_Entrance_Girl_HorseEnter);
			this.m_CharactrolBoy.Animation.PlayAnimation(this.m_GameData.CA_Entrance_Girl_HorseEnter);
		}
		else if (this.m_Transport == TransportType.Airplane)
		{
			CCSound.Play("entrance_plane");
		}
		else if (this.m_Transport == TransportType.Car)
		{
			CCSound.Play("entrance_car");
		}
		else if (this.m_Transport == TransportType.Gharry)
		{
			CCSound.Play("entrance_horse");
		}
		// The fire sound is an AudioSource separate from CCSound, so the sound setting is checked
		// by hand.
		if (CCSound.GetSoundEnable())
		{
			this.m_FireSound.Play();
		}
		yield return this.m_CameraAnimaitons[0].Play(string.Empty);
		yield return this.m_CameraAnimaitons[1].Play(string.Empty);

		// Both characters are shown once the first two camera moves end, ready for the entrance
		// animations.
		this.m_CharactrolGirl.gameObject.SetActive(true);
		this.m_CharactrolGirl.Shadow.gameObject.SetActive(true);
		this.m_CharactrolBoy.gameObject.SetActive(true);

		if (m_InGuide) {
			CCFlurry.Count ("FirstTimeFlow_8_Prom_Voting_Game_Started");
		}

		CCFlurry.Count ("Prom_Voting_Game_Started");

		// The vote control starts alongside the entrance animations, and its score is read only
		// when the final talk finishes.
		this.m_VoteControl.Play(this.EnterScene);
		this.m_ShotParticle.Play();

		this.m_CharactrolBoy.Animation.PlayAnimation(this.m_GameData.CA_Entrance_04);
		this.m_CharactrolGirl.Animation.PlayAnimation(this.m_GameData.CA_Entrance_04);
		yield return this.m_CameraAnimaitons[2].Play(string.Empty);

		this.m_CharactrolBoy.Animation.PlayAnimation(this.m_GameData.CA_Entrance_05);
		this.m_CharactrolGirl.Animation.PlayAnimation(this.m_GameData.CA_Entrance_05);
		yield return this.m_CameraAnimaitons[3].Play(string.Empty);

		this.m_CharactrolBoy.Animation.PlayAnimation(this.m_GameData.CA_Entrance_06);
		this.m_CharactrolGirl.Animation.PlayAnimation(this.m_GameData.CA_Entrance_06);
		yield return this.m_CameraAnimaitons[4].Play(string.Empty);

		this.m_CharactrolBoy.Animation.PlayAnimation(this.m_GameData.CA_Entrance_Boy_07);
		this.m_CharactrolGirl.Animation.PlayAnimation(this.m_GameData.CA_Entrance_Girl_07);
		yield return base.StartCoroutine(this.m_CameraAnimaitons[5].Play(string.Empty));
		// The guide appears only after the final camera move; its onFinished callback stores the
		// score and leaves the scene.
		TalkGuideControl guideCtrl = TalkGuideControl.Create();
		guideCtrl.PlayTalk("guide_party_entrance_03");
		guideCtrl.onFinished = delegate()
		{
			PartyData.Instance.SetCategoryScore(PartyScoreCategory.Like, this.m_VoteControl.GetScore());
			GameMainController.EnterScene(GameSceneID.Party);
		};
	}

	private void EnterScene()
	{
	}
}
