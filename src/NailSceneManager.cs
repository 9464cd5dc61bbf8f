/*
 * Runs the nail salon scene around the main character. Start turns the character into a close-up
 * hand: it switches the animator, opens the hand, hides body and hair, adds a hand dress tinted to
 * the skin, resets the nails and starts the guide. PlayEnd undoes these changes when the scene
 * ends. The next button stays hidden until the injected progress-bar signal fires, and pressing it
 * picks the following scene from the star count and purchase state.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using TabTale;

public class NailSceneManager : CCSceneBase
{
	private CCCharacterControl m_CharacterControl;
	private CCNailControl m_CharacterNail;

	private NailColliderControl m_ColliderControl;

	[SerializeField]
	private SceneNextButton m_NextButton;

	protected override void AddListeners()
	{
		base.AddListeners();
		m_ProcessFinishedSignal.AddListener(OnProcessFinished);
    }

	protected override void RemoveListeners()
	{
        base.RemoveListeners();
        m_ProcessFinishedSignal.RemoveListener(OnProcessFinished);
    }

	[Inject]
	public ProcessBarFinishedSignal m_ProcessFinishedSignal { get; set; }

	protected override void Start ()
	{
		base.Start();

		m_CharacterControl = m_CharacterManager.MainCharacter;
		m_CharacterControl.Animation.SetAnimatorController("nailsalon_animator");
		m_CharacterControl.Animation.SetAutoSwithEnable(false);
        m_CharacterControl.Animation.PlayAnimation("hand_open");
        m_CharacterControl.Dress.body.Body.SetActive(false);

        GameObject hair = m_CharacterControl.Dress.GetDressObject(DressCategory.Hair);
        if (hair != null)
        {
            hair.SetActive(false);
        }
		m_CharacterControl.Dress.AddDress("nail_hand");
        GameObject hand = m_CharacterControl.Dress.GetDress("nail_hand");
        // The hand mesh takes the body material's colour so it matches the hidden body's skin.
        Color skincolor = m_CharacterControl.Dress.body.m_bodyMeshRenderer.material.color;
        hand.GetComponentInChildren<SkinnedMeshRenderer>().material.color = skincolor;

		// NailInitControl must sit on this same object; if it is missing, GetComponent gives
		// nothing usable and the Init call throws.
		GetComponent<NailInitControl>().Init(m_CharacterControl);

		m_CharacterNail = m_CharacterControl.Dress.NailControl;
		m_CharacterNail.InitPaintDict();

		m_ColliderControl = GetComponent<NailColliderControl>();
        m_CharacterControl.Animation.m_OnFinishAnimation = OnHandOpen;
        m_NextButton.Hide();

        GetComponentInChildren<NailGuideControl>().InitGuide(m_ColliderControl);
    }

    void OnHandOpen(CCAnimationData data)
    {
    }

	public override void OnLoadingFinished ()
	{
		base.OnLoadingFinished();
		// Character and nail control are fetched again here, and the UI is only initialized once
		// loading has finished.
		m_CharacterControl = m_CharacterManager.MainCharacter;
		m_CharacterNail = m_CharacterControl.Dress.NailControl;

		GetComponentInChildren<NailUIControl>().Init();
	}

	private void OnProcessFinished()
	{
		m_NextButton.Show();
		m_NextButton.PlayShowEffect();
	}

	protected override void OnButtonClick(CCButton button)
	{
		base.OnButtonClick(button);
		if (button.ButtonID == GameButtonID.Scene_Next)
		{
            // Example: with 3 stars of 3 needed and the full version not bought, Next goes to the
            // party entrance; with 2 of 3, or once the full version is bought, it goes to the map.
            if (TabTale.Zenmenia.StarData.Instance.CurStar == TabTale.Zenmenia.StarData.Instance.NeedStarCount &&
                !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
            {
                CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene", GameSceneIDExtensions.GetFlurrySceneName(GameSceneID.NailSalon));
                CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
                GameMainController.EnterScene(GameSceneID.PartyEntrance);
            }
            else
            {
                GameMainController.EnterScene(GameSceneID.Map);
            }
		}
	}

	protected override void PlayEnd ()
	{
		base.PlayEnd ();
		m_CharacterManager.MainCharacter.Animation.SetAutoSwithEnable(true);
        GameObject hair = m_CharacterControl.Dress.GetDressObject(DressCategory.Hair);
        if (hair != null)
        {
            hair.SetActive(true);
        }
        m_CharacterControl.Dress.body.Body.SetActive(true);
        m_CharacterControl.Dress.RemoveDress("nail_hand");

        m_ColliderControl.Clear();
        // The animation-finish callback is cleared so the character no longer calls into this
        // scene after it ends.
        m_CharacterControl.Animation.m_OnFinishAnimation = null;
	}
}
