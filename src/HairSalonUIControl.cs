/*
 * Runs the hair salon's item panel, in which category buttons choose a step type and each choice
 * rebuilds a scrolling grid of hair colour buttons or hair and headdress item buttons. The
 * UpdateList coroutine slides the old grid away, clears it and calls LoadHairColorList or
 * LoadHairItemList, and CreateItemButton wires each new button to OnColorClick or OnItemClick. The
 * click handlers change the main character's dress, recolour the procedural hair materials, save
 * the dress and record completed steps in HairSalonData.Instance.finishStepList. They also
 * dispatch completePsSignal and may add stars to the progress bar. State shared across calls
 * includes HairSalonData.Instance (currentHairColor, fakeHair, finishStepList), m_ButtonList, and
 * curCategory, which LoadHairItemList sets and OnItemClick later reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;
using TabTale.AADSdk;
using AAD.Unity;

public class HairSalonUIControl : GameView
{
    [SerializeField]private CCScrollControl m_ItemScroll;
    [SerializeField]private GameObject m_ItemParent;
    /// <summary>
    /// Category button currently highlighted, null until the first OnCategoryClick, which
    /// InitCategory triggers from Start.
    /// </summary>
    private HairSalonCategoryButton m_SelectedCategory;
	public HairSalonStepType m_CurStepType;
    /// <summary>
    /// Holds the buttons of the list on screen only; each load clears it, and Setselected and
    /// SetColorselected walk it to redraw highlights.
    /// </summary>
    private List<HairSalonItemButton> m_ButtonList = new List<HairSalonItemButton> ();
    private bool isFinish;
    [Inject]public GameMainController m_MainControl { get; set; }
	[Inject]public CCCharacterManager m_CharacterManager { get; set; }
	[Inject]public HairSalonSwitchAnimationSignal switchAnimation {get; set;}
    [Inject]public HairSalonPlayCompletePSSignal completePsSignal {get;set;}

    /// <summary>
    /// Set only by LoadHairItemList, so loading the colour list leaves it at the last item category
    /// shown.
    /// </summary>
    DressCategory curCategory;
	protected override void Start()
	{
		base.Start ();
		InitCategory ();
	}

	/// <summary>
	/// Needs at least one child category button, because it selects buttons[0] straight away, which
	/// starts the first list load.
	/// </summary>
	public void InitCategory(){
		HairSalonCategoryButton[] buttons = GetComponentsInChildren<HairSalonCategoryButton> ();
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].onCategoryClick = OnCategoryClick;
		}
		OnCategoryClick (buttons [0]);
	}

    /// <summary>
    /// Moves the highlight from the old category button to the new one before reloading the list
    /// for its step type.
    /// </summary>
    void OnCategoryClick(HairSalonCategoryButton button)
    {
        if (m_SelectedCategory != null)
        {
            m_SelectedCategory.SetUnSeclected();
        }
        button.SetSelected();
        m_SelectedCategory = button;
        SetCategory (button.m_stepType);
    }

    void SetCategory(HairSalonStepType salonType)
    {
		m_CurStepType = salonType;
		StartCoroutine (UpdateList());
    }
         
    void LoadHairColorList()
    {
		// Layout is set before the buttons are built: 10 top padding, 150 by 150 cells and 20
		// vertical spacing.
		m_ItemScroll.GridGroup.padding = new RectOffset (0, 0, 10, 0);
		m_ItemScroll.GridGroup.cellSize = new Vector2 (150f, 150f);
		m_ItemScroll.GridGroup.spacing = new Vector2 (0f, 20f);
        m_ButtonList.Clear();
        // Builds 21 buttons with icon indices 1 to 21; each carries placeholder HairBack item 1
        // data, and its colour comes from GetChangeColorByIndex(i).
        for (int i = 1; i <= 21; i++)
        {
			CCDressItemData data = new CCDressItemData (DressType.Girl,DressCategory.HairBack,1,1);
			HairSalonItemButton button = CreateItemButton (data, HairSalonStepType.HairColor, i);
			button.hairColor = HairSalonData.Instance.GetChangeColorByIndex (i);
            m_ButtonList.Add(button);
			// Only a button whose colour exactly equals the stored current colour is highlighted.
			if (button.hairColor == HairSalonData.Instance.currentHairColor) {
				button.SetSelected ();
			} else {
				button.SetUnSelected ();
			}
        }
		m_ItemScroll.InitSize ();
		m_ItemScroll.SetGridEnable (true);
    }

    void LoadHairItemList()
    {
		
		m_ItemScroll.GridGroup.padding = new RectOffset (0, 0, 10, 0);
		m_ItemScroll.GridGroup.cellSize = new Vector2 (150f, 150f);
		m_ItemScroll.GridGroup.spacing = new Vector2 (0f, 20f);
        m_ButtonList.Clear();
		// A step type other than these three leaves curCategory unchanged from the previous load.
		switch (m_CurStepType) {
		case HairSalonStepType.HairFront:
			curCategory = DressCategory.HairFront;
			break;
		case HairSalonStepType.HairBack:
			curCategory = DressCategory.HairBack;
			break;
		case HairSalonStepType.HeadDress:
			curCategory = DressCategory.HeadDress;
			break;
		}
        // Item indices run from 1 up to and including the count for the step type.
        for (int i = 1; i <= HairSalonData.Instance.GetHairTypeItemCounts(m_CurStepType); i++)
        {
			CCDressItemData currentData = m_CharacterManager.MainCharacter.Dress.GetDressItem (curCategory);
			CCDressItemData data = new CCDressItemData (DressType.Girl, curCategory, i, 1);
			HairSalonItemButton button = CreateItemButton(data, m_CurStepType);
			m_ButtonList.Add(button);
			// While fake hair is shown, no item is highlighted, even the one the character wears.
			if (button.hairDressData.itemIndex == currentData.itemIndex&&HairSalonData.Instance.fakeHair == null) {
				button.SetSelected ();
			} else {
				button.SetUnSelected ();
			}
        }
		m_ItemScroll.InitSize ();
		m_ItemScroll.SetGridEnable (true);
    }

    /// <summary>
    /// Callbacks are routed by step type, so colour buttons go to OnColorClick and all others to
    /// OnItemClick; every button starts unselected and the caller sets its highlight.
    /// </summary>
    HairSalonItemButton CreateItemButton(CCDressItemData _data,HairSalonStepType category,int pIconIndex = 0)
    {
		HairSalonItemButton button = HairSalonItemButton.Create(m_ItemScroll.GridGroup.transform, _data,category,pIconIndex);
		if (category == HairSalonStepType.HairColor) {
			button.onHairItemClick = OnColorClick;
		} else {
			button.onHairItemClick = OnItemClick;
		}
		button.SetUnSelected ();
		return button;
    }

	void OnColorClick(HairSalonItemButton button)
	{
		if (button == null)
		{
			return;
		}
		CCDressItemData data = button.hairDressData;
		CCDressItemData wearingData = m_CharacterManager.MainCharacter.Dress.GetDressItem(data.category);
		// Clicking the colour already in use returns before any recolour or save.
		if (button.hairColor == HairSalonData.Instance.currentHairColor) {
			return;
		}
		// With fake hair present, only the fake hair is recoloured, and the signal below fires on
		// every colour change rather than only when the step is first completed.
		if (HairSalonData.Instance.fakeHair != null) {
			HairSalonData.Instance.fakeHair.GetComponent<DefaultHairMatCtrl> ().InitDefaultHaitMat (button.hairColor);

			HairSalonData.Instance.currentHairColor = button.hairColor;
			//a New Setup step is complete
			if (!HairSalonData.Instance.finishStepList.Contains (button.categoryStep)) {
				HairSalonData.Instance.finishStepList.Add (button.categoryStep);				
			}
			completePsSignal.Dispatch (HairSalonStepType.HairColor);
			m_CharacterManager.MainCharacter.Dress.HairColor = button.hairColor;
			m_CharacterManager.SaveCharacterDress (m_CharacterManager.MainCharacter);
		} else {
			// Without fake hair, the front and back hair materials of the worn items are
			// recoloured, and the step is recorded and signalled only once.
			Material hairMatFront = m_CharacterManager.MainCharacter.Dress.GetDressObject (DressCategory.HairFront).GetComponentInChildren<SkinnedMeshRenderer> ().material;
			Material hairMatBack = m_CharacterManager.MainCharacter.Dress.GetDressObject (DressCategory.HairBack).GetComponentInChildren<SkinnedMeshRenderer> ().material;
			ChangeHairColor (hairMatFront, button.hairColor);
			ChangeHairColor (hairMatBack, button.hairColor);
			m_CharacterManager.MainCharacter.Dress.AddDressEffect (DressCategory.HairBack);
			CCSound.Play (GameAudioType.Character_Change_Dress);
			HairSalonData.Instance.currentHairColor = button.hairColor;
			m_CharacterManager.MainCharacter.Dress.HairColor = button.hairColor;
			//a New Setup step is complete
			if (!HairSalonData.Instance.finishStepList.Contains (button.categoryStep)) {
				HairSalonData.Instance.finishStepList.Add (button.categoryStep);
				completePsSignal.Dispatch (HairSalonStepType.HairColor);
			}
			// The Contains check keeps duplicates out of the list, so the count is of distinct
			// completed steps.
			if (HairSalonData.Instance.finishStepList.Count == 3) {
				isFinish = true;
			}
			m_CharacterManager.SaveCharacterDress (m_CharacterManager.MainCharacter);
		}
		// Highlights are redrawn from the stored colour, which by now equals the clicked colour.
		SetColorselected (HairSalonData.Instance.currentHairColor);
	}

    void OnItemClick(HairSalonItemButton button)
    {
        if (button == null)
        {
            return;
        }

		// Fake hair is removed first: the real hair and headdress are shown again and given the
		// current colour, and a non-HeadDress step is counted once, with the salon's stars added
		// to the progress bar.
		if (HairSalonData.Instance.fakeHair != null) {
			Destroy (HairSalonData.Instance.fakeHair);
			m_CharacterManager.MainCharacter.Dress.SetObjectEnable (DressCategory.HairFront, true);
			m_CharacterManager.MainCharacter.Dress.SetObjectEnable (DressCategory.HairBack, true);
			m_CharacterManager.MainCharacter.Dress.SetObjectEnable (DressCategory.HeadDress, true);
			GameObject hairB = m_CharacterManager.MainCharacter.Dress.GetDressObject (DressCategory.HairBack);
			GameObject hairF = m_CharacterManager.MainCharacter.Dress.GetDressObject (DressCategory.HairFront);
			Material hairMatB = hairB.GetComponentInChildren<SkinnedMeshRenderer> ().material;
			Material hairMatF = hairF.GetComponentInChildren<SkinnedMeshRenderer> ().material;
			ChangeHairColor (hairMatB, HairSalonData.Instance.currentHairColor);
			ChangeHairColor (hairMatF, HairSalonData.Instance.currentHairColor);
			m_CharacterManager.SaveCharacterDress (m_CharacterManager.MainCharacter);
			if (!HairSalonData.Instance.finishStepList.Contains (button.categoryStep)&&button.categoryStep!=HairSalonStepType.HeadDress) {
				int starNum = GameData.Instance.GetSceneStar (GameSceneID.HairSalon, SceneStarState.Released);
				GameSignal.Instance.ProcessBarAdd (starNum);
				HairSalonData.Instance.finishStepList.Add (button.categoryStep);
				m_CharacterManager.MainCharacter.Dress.AddDressEffect (button.hairDressData.category); 
				completePsSignal.Dispatch (m_CurStepType);
			}
		}

		CCDressItemData data = button.hairDressData;
		CCDressItemData wearingData = m_CharacterManager.MainCharacter.Dress.GetDressItem(data.category);
		// Clicking the worn headdress takes it off, while clicking the worn hair item only
		// refreshes the highlight and returns.
		if (data.itemIndex==wearingData.itemIndex) {
			if (data.category == DressCategory.HeadDress) {
				button.SetUnSelected ();
				m_CharacterManager.MainCharacter.Dress.RemoveDress (data);
			} else {
				Setselected (data);
				return;
			}		
		} else {
			// The new item takes its category from curCategory and keeps the clicked item's index
			// and colour index.
			CCDressItemData newData = new CCDressItemData (DressType.Girl, curCategory, data.itemIndex, data.colorIndex);
			Setselected (data);
			m_CharacterManager.MainCharacter.Dress.AddDress (newData);
			if (newData.category == DressCategory.HeadDress) {
				GameObject hairDress = m_CharacterManager.MainCharacter.Dress.GetDressObject(DressCategory.HeadDress);
				GameObject effect = CCLoad.LoadGameObject ("hairDecoPar", hairDress.transform, true);
				// Headdress items 6 and 8 move the sparkle effect to a fixed local offset, and
				// other items leave it where it loads.
				if (button.hairDressData.itemIndex == 6 || button.hairDressData.itemIndex == 8) {
					effect.transform.localPosition = new Vector3 (-0.194f, 0.096f, -0.013f);
				}
			} else {
				m_CharacterManager.MainCharacter.Dress.AddDressEffect (newData.category);
			}
			CCSound.Play (GameAudioType.Character_Change_Dress);
			// A newly worn hair object gets the current hair colour, and the worn headdress is
			// added again after the hair change.
			if (curCategory == DressCategory.HairBack || curCategory == DressCategory.HairFront) {
				GameObject hairB = m_CharacterManager.MainCharacter.Dress.GetDressObject (DressCategory.HairBack);
				GameObject hairF = m_CharacterManager.MainCharacter.Dress.GetDressObject (DressCategory.HairFront);
				Material hairMatB = hairB.GetComponentInChildren<SkinnedMeshRenderer> ().material;
				Material hairMatF = hairF.GetComponentInChildren<SkinnedMeshRenderer> ().material;
				ChangeHairColor (hairMatB, HairSalonData.Instance.currentHairColor);
				ChangeHairColor (hairMatF, HairSalonData.Instance.currentHairColor);
				CCDressItemData headdress = m_CharacterManager.MainCharacter.Dress.GetDressItem (DressCategory.HeadDress);
				m_CharacterManager.MainCharacter.Dress.AddDress (headdress);
			}
			m_CharacterManager.SaveCharacterDress (m_CharacterManager.MainCharacter);
			//a New Setup step is complete
			if (!HairSalonData.Instance.finishStepList.Contains (button.categoryStep)&&button.categoryStep!=HairSalonStepType.HeadDress) {
					// The hair salon's stars, as in the fake-hair branch above.
					int starNum = GameData.Instance.GetSceneStar (GameSceneID.HairSalon, SceneStarState.Released);
					GameSignal.Instance.ProcessBarAdd (starNum);
					HairSalonData.Instance.finishStepList.Add (button.categoryStep);
					completePsSignal.Dispatch (m_CurStepType);
			}
			if (HairSalonData.Instance.finishStepList.Count == 3) {
				isFinish = true;
			}

			// Runs after every newly worn item, whether it is hair or a headdress.
			RandomAnim ();

		}
    }

	/// <summary>
	/// Highlights the button whose data is == to _data and unhighlights those IsDiffType reports as
	/// different; buttons matching neither test keep their state.
	/// </summary>
	void Setselected(CCDressItemData _data)
	{
		foreach (var _button in m_ButtonList)
		{
			if (_button.hairDressData == _data) {
				_button.SetSelected ();
			}
			if (_button.hairDressData.IsDiffType (_data)) {
				_button.SetUnSelected ();
			}
		}
	}

	/// <summary>
	/// Uses exact Color equality, so only a button whose colour matches exactly is highlighted.
	/// </summary>
	void SetColorselected(Color pColor)
	{
		foreach (var _button in m_ButtonList){			
				if (_button.hairColor == pColor) {
					_button.SetSelected ();
				} else {
					_button.SetUnSelected ();
				}
		}
	} 

	void RandomAnim(){
		// Range(0, 3) returns 0, 1 or 2, so each outcome (no animation, the win animation or the
		// other salon animation) has a one in three chance.
		switch (UnityEngine.Random.Range (0, 3)) {
		case 0:
			break;
		case 1:
			switchAnimation.Dispatch (GameData.Instance.CA_Salon_Win,true);
			break;
		case 2:
			switchAnimation.Dispatch (GameData.Instance.CA_Salon_Zhaojingzi, true);
			break;
		}
	}

	/// <summary>
	/// Sets the substance's Output_Color input and rebuilds its textures at once, so the new colour
	/// shows in the same frame.
	/// </summary>
	private void ChangeHairColor(Material pMat,Color pColor){
		ProceduralMaterial procMat = pMat as ProceduralMaterial;
		procMat.SetProceduralColor ("Output_Color", pColor);
		procMat.RebuildTexturesImmediately ();
	}

	private IEnumerator UpdateList(){
		// Touch and scrolling stay off until the new list is built, so no click reaches buttons
		// while they are being torn down.
		m_MainControl.SetTouchEnable (false);
		m_ItemScroll.ScrollRect.enabled = false;
		// The grid slides down 1675 units over 0.3 seconds, and the wait below matches that time
		// so the grid is cleared only once it is out of view.
		CCAction.MoveLocalY (m_ItemScroll.GridGroup.gameObject, -1675f, 0.3f, LeanTweenType.linear);
		yield return new WaitForSeconds (0.3f);
		m_ItemScroll.Clear ();
		yield return new WaitForEndOfFrame ();
		if (m_CurStepType == HairSalonStepType.HairColor) {
			LoadHairColorList ();
		} else {
			LoadHairItemList ();
		}
		yield return new WaitForEndOfFrame ();
		m_ItemScroll.ScrollRect.enabled = true;
		m_MainControl.SetTouchEnable (true);
	}

}
