/*
 * Shampoo drag tool that puts foam on every HairSalonPaoWater patch under paoWaterParent. On each
 * drag-move frame it asks every patch to test its trigger, passing its own index and shampooId.
 * Patches report through showPaoSignal; once the count of true reports reaches the patch count,
 * the tool marks itself finished, ends the drag (which sends toNextStepSignal) and plays the
 * completion effect. A step-finish signal for Shampoo disables dragging.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;

public class HairSalonShampooView : HairSalonBaseItem
{
	#region Injection Signals

	[Inject]
	public HairSalonShowPaoSignal showPaoSignal{ get; set; }

	[Inject]
	public HairSalonStepFinish stepFinishSignal { get; set; }

	[Inject]
	public HairSalonToNextStepSignal toNextStepSignal { get; set; }

	[Inject]
	public CCCharacterManager m_CharacterManager { get; set; }

	[Inject]
	public HairSalonPlayCompletePSSignal completePsSignal { get; set; }

	#endregion


	public RectTransform paoWaterParent;
	public int shampooId = 1;
	public int index = 0;

	/// <summary>
	/// Filled in Awake; paoLen is the number of reports that finishes the step.
	/// </summary>
	private List<HairSalonPaoWater> paoWaterList;

	private int paoLen;

	private int hasShowPaoCount = 0;

	private bool canSignal = false;

	protected override void Awake()
	{
		base.Awake();

		paoWaterList = new List<HairSalonPaoWater>();
		paoWaterList.AddRange(paoWaterParent.GetComponentsInChildren<HairSalonPaoWater>());
		paoLen = paoWaterList.Count;
	}

	protected override void AddListeners()
	{
		base.AddListeners();

		showPaoSignal.AddListener(showPaoHandler);
		stepFinishSignal.AddListener(stepFinishHandler);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();

		showPaoSignal.RemoveListener(showPaoHandler);
		stepFinishSignal.RemoveListener(stepFinishHandler);
	}

	private void showPaoHandler(bool isShow, int _index)
	{
		if (!isShow)
		{
			return;
		}
		if (m_Finished)
		{
			return;
		}
		// Counts dispatches, not distinct patches; once the count reaches paoLen the step is
		// finished.
		hasShowPaoCount++;
		if (hasShowPaoCount >= paoLen)
		{
			m_Finished = true;
			// m_Finished is already set, so ending the drag here sends toNextStepSignal before the
			// completion effect.
			OnCCDragEnd(null);
			completePsSignal.Dispatch(HairSalonStepType.Shampoo);
		}
	}

	private void stepFinishHandler(HairSalonStepType stepType)
	{
		Debug.LogError(stepType);
		if (stepType == HairSalonStepType.Shampoo)
		{
			enableDrag = false;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (paoWaterList != null)
		{
			paoWaterList.Clear();
			paoWaterList = null;
		}
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if (!enableDrag)
		{
			return;
		}
		base.OnCCDragStart(eventData);
		CCSound.Play(m_SoundType);

		m_CharacterManager.MainCharacter.Animation.SetCrossEnable(true);

		switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, true);

		var animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
		if (animData != null)
		{
			animData.skipPos(true);
		}

		if (dragSp != null)
		{
			baseImg.sprite = dragSp;
			baseImg.SetNativeSize();
		}
		// A zero or negative dragRoatationZ falls back to a 30° tilt.
		transform.localEulerAngles = new Vector3(0f, 0f, dragRoatationZ > 0f ? dragRoatationZ : 30f);
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);

		for (int i = 0; i < paoLen; i++)
		{
			HairSalonPaoWater paoWater = paoWaterList[i];
			paoWater.testShowPaoHit(Trigger, index, shampooId);
		}
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);

		if (m_Finished)
		{
			toNextStepSignal.Dispatch(HairSalonStepType.Shampoo);
		}
	}

	public override void MoveBackFinish()
	{
		base.MoveBackFinish();

		if (dragSp != null)
		{
			baseImg.sprite = baseSp;
			baseImg.SetNativeSize();
		}
		transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		// Breaks at the first patch with foam, so the pose and standby reset runs only when
		// patches 0 to 9 all lack foam, which needs at least ten patches.
		for (int i = 0; i < paoLen; i++)
		{
			if (paoWaterList[i].hasShowPao)
			{
				break;
			}
			if (i == 9)
			{
				var animData = m_CharacterManager.MainCharacter.Animation.SceneAnimData as HairSalonAnimationData;
				if (animData != null)
				{
					animData.skipPos(false);
				}

				switchAnimation.Dispatch(GameData.Instance.CA_Salon_Standby, true);
			}
		}
		
		// Cross-fading is turned off on every return, whatever the loop found.
		m_CharacterManager.MainCharacter.Animation.SetCrossEnable(false);
	}
}
