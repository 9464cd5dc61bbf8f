/*
 * Runs the effect panel of the dance scene. The category tabs under m_CategoryRoot each open one
 * layer of effect buttons, which slides in from the right. Clicking an effect spawns its prefab
 * under effectParent, plays its particles and sound, and reports the choice through
 * OnSelectEffect. Spawned effects are kept in showEffectDic, which AddListeners creates and
 * RemoveListeners empties after destroying each live effect. The step signal slides the panel and
 * pause button in for the dance and out otherwise. While the first-time guide is on, the signal
 * also forces the scene-effect tab open and a hand pointer is moved onto the opened layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

public class PartyEffectControl : GameView
{
    [SerializeField]
    private GameObject m_BodyEffect;
    [SerializeField]
    private GameObject m_SceneEffect;
    [SerializeField]
    private GameObject m_SceneLight;
    [SerializeField]
    private GameObject m_Interactive;
    [SerializeField]
    private GameObject	m_CategoryRoot;

    private GameObject	m_SelectedLayer;
    private PartyCategoryButton	m_SelectedCategoryButton;

    [Inject]
    public PartyStepControlSignal partyStepSignal { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }


    [SerializeField]
    private GameObject mainPanel;
    [SerializeField]
    private GameObject PauseButton;
    [SerializeField]
    private GameObject  m_BackButton;

    /// <summary>
    /// True once the guide flag for the party map is no longer enabled; every guide step in this
    /// class is skipped then.
    /// </summary>
    private bool GuideOver{get { return !GameMainController.Instance.gameRecord.GetGuideEnable("firstguide_map_party"); }}

    private Dictionary<string, GameObject> showEffectDic;
    [SerializeField]
    private Transform effectParent;

    private PartyCategoryButton danceeffectButton;
    private Coroutine m_MoveCoroutine;

    protected override void AddListeners()
    {
        showEffectDic = new Dictionary<string, GameObject>();
        partyStepSignal.AddListener(PartyStepCommond);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        foreach (var item in showEffectDic.Values)
        {
            if (item != null)
            {
                GameObject.Destroy(item);
            }
        }
        showEffectDic.Clear();

        partyStepSignal.RemoveListener(PartyStepCommond);
        base.RemoveListeners();
    }

    protected override void Start()
    {
        base.Start();
        Init();

        // These are the same spots PartyStepCommond moves the panel and pause button back to for
        // any step other than PlayDance.
        CCPosition.SetLocal_X(mainPanel.transform, 300);
        PauseButton.transform.SetLocal_X(-63);
    }

	public void Init()
	{
		InitCategories();
	}

	private void InitCategories()
	{	
		PartyCategoryButton[] allButton = m_CategoryRoot.GetComponentsInChildren<PartyCategoryButton>();
		foreach (var button in allButton)
		{
			// Tabs are found in the scene rather than created, so their handler is wired here; the
			// SceneEffect tab is kept so the guide can open it during the dance.
			button.onCategoryClick = OnCategoryClick;
            if (button.category == PartyCategory.SceneEffect)
                danceeffectButton = button;
		}
	}


	private GameObject GetLayer(PartyCategory category)
	{
		switch (category)
		{
		case PartyCategory.BodyEffect:
			return m_BodyEffect;
		case PartyCategory.SceneEffect:
			return m_SceneEffect;
		case PartyCategory.SceneLight:
			return m_SceneLight;
		case PartyCategory.Interactive:
			return m_Interactive;
		default:
			return null;
		}
	}

	private void OnCategoryClick(PartyCategoryButton button)
	{
		// Clicking the tab already open does nothing, so its layer is not slid again.
		if (button == m_SelectedCategoryButton)
			return;
        
        if(!GuideOver) GameMainController.Guide.HideHandClick();
        if (m_SelectedCategoryButton != null)
			m_SelectedCategoryButton.Selected = false;

		m_SelectedCategoryButton = button;
		m_SelectedCategoryButton.Selected = true;

		SetLayer(button.category);
	}

	/// <summary>
	/// Slides the old layer out to x = 131, then slides the new one in from 131 to 0 in 0.3 s; the
	/// swap of m_SelectedLayer waits for the outgoing tween to finish, so a layer asked for again
	/// while it still slides out is slid out and back in.
	/// </summary>
	private void SetLayer(PartyCategory category)
	{
		GameObject layer = GetLayer(category);

		// A layer that is still tweening is not skipped, so asking again for a layer in mid-slide
		// restarts its slide.
		if (layer == m_SelectedLayer && !LeanTween.isTweening(layer))
			return;

        float guideDelayTime = 0.0f;
		if (m_SelectedLayer != null)
		{
			LeanTween.cancel (m_SelectedLayer);
            // Scales the 0.3 s slide by the distance left to x = 131 over 130 units: a layer at x
            // = 0 takes 131 / 130 * 0.3 ≈ 0.30 s, and one at x = 65.5 takes about 0.15 s.
            float timeDuration = Mathf.Abs(m_SelectedLayer.transform.localPosition.x - 131) / 130.0f * 0.3f;
			LeanTween.moveLocalX (m_SelectedLayer, 131, timeDuration).setEase (LeanTweenType.easeInSine).setOnComplete(() =>
				{
					m_SelectedLayer.gameObject.SetActive (false);

					m_SelectedLayer = layer;
					layer.transform.SetLocal_X(131);
					layer.gameObject.SetActive (true);
					LeanTween.moveLocalX (layer, 0f, 0.3f).setEase (LeanTweenType.easeInSine);
				});
            // After a swap the delay totals 0.7 s (out slide, in slide and 0.1 s); for the first
            // layer it totals 0.4 s. Either way the hand appears after the new layer has arrived.
            guideDelayTime += 0.6f;
		}
		else
		{
			m_SelectedLayer = layer;
			layer.transform.SetLocal_X(131);
			layer.gameObject.SetActive (true);
			LeanTween.moveLocalX (layer, 0f, 0.3f).setEase (LeanTweenType.easeInSine);
            guideDelayTime += 0.3f;
		}
        guideDelayTime += 0.1f;

        // The layer's effect buttons are given OnItemClick each time the layer is shown; this runs
        // at once, before the swap completes.
        PartyEffectButton[] buttons = layer.GetComponentsInChildren<PartyEffectButton>();
		foreach (var button in buttons)
		{
			button.onEffectClick = OnItemClick;
		}

        if(!GuideOver) StartCoroutine(showGuide(guideDelayTime));
	}

    IEnumerator showGuide(float time){
        yield return new WaitForSeconds(time);
        // Points the hand at the first child of whichever layer is selected when the wait ends.
        GameMainController.Guide.ShowHandClick(m_SelectedLayer.transform.GetChild(0).position);
    }

    public Action<PartyCategory,int> OnSelectEffect;
    public Action<PartyItemButton> onItemClick = t=>{};
    private void OnItemClick(PartyCategory category, int index)
	{
        if(!GuideOver) GameMainController.Guide.HideHandClick();

        if(!GuideOver) CCFlurry.Count("FirstTimeFlow_14_Prom_Dance_Play_Effect_Used",new object[0]);

        // All SceneLight effects share the single key "Light", so a new light replaces the old
        // one. Other effects are keyed by category number and index, e.g. "effect_3_2" for index 2
        // of a category whose value is 3, and a still-live copy of the same effect is not spawned
        // again.
        string key = string.Empty;
        switch (category)
        {
            case PartyCategory.SceneLight:
                key = "Light";
                if (showEffectDic.ContainsKey(key) && showEffectDic[key] != null)
                {
                    GameObject.Destroy(showEffectDic[key]);
                }
                break;
            default:
                key = string.Format("effect_{0}_{1}",(int)category,index);
                // An entry whose object has been destroyed tests as null through Unity's equality,
                // so that effect can be spawned again.
                if (showEffectDic.ContainsKey(key) && showEffectDic[key] != null)
                {
                    return;
                }
                break;
        }
        string path = category.GetItemScenePrefabsName(index);

		GameObject effect = CCLoad.LoadGameObject(path, effectParent, true);
        if (effect == null)
            return;

        // The key may already exist holding a dead object, so it is overwritten rather than added
        // a second time, which would throw.
        if (!showEffectDic.ContainsKey(key))
        {
            showEffectDic.Add(key,effect);
        }
        else
        {
            showEffectDic[key] = effect;
        }

		ParticleSystem[] all = effect.GetComponentsInChildren<ParticleSystem>();
		foreach (var item in all)
		{
			item.Play ();
		}

		AudioSource source = effect.GetComponent<AudioSource> ();
		if (source != null)
		{
            CCSound.Play(effect,false);
		}

		PartyEffect control = effect.GetComponent<PartyEffect> ();
		// Effects marked flowCharacter get the main character's transform assigned to Flower.
		if (control != null && control.flowCharacter)
		{
			control.Flower = m_CharacterManager.MainCharacter.transform;
		}

        if (OnSelectEffect != null)
            OnSelectEffect(category,index);
	}

	private void PartyStepCommond(DanceStep step)
	{
		bool isPlayDance = (step == DanceStep.PlayDance);
        if (isPlayDance)
        {
            LeanTween.moveLocalX(mainPanel, 0, 0.2f);
            LeanTween.moveLocalX(PauseButton, 63, 0.2f);
            // During the guide the scene-effect tab is opened for the player as the dance starts.
            if (!GuideOver)
                OnCategoryClick(danceeffectButton);
        }
        else
        {
            LeanTween.moveLocalX(mainPanel, 300, 0.2f);
            LeanTween.moveLocalX(PauseButton, -63, 0.2f);
        }

        if (step == DanceStep.Finished)
        {
            // The back button is only turned on here, never off.
            m_BackButton.SetActive(true);
        }
	}
}
