/*
 * Shower drag tool that rinses the foam from every HairSalonPaoWater patch under paoWaterParent.
 * While dragging, it hides its own image, shows the line and moveTarget, and plays a splash only
 * inside a fixed screen window. On each move frame it asks every patch to test its trigger for
 * foam clearing. It counts true reports on showPaoSignal until they reach the patch count, then
 * finishes, ends the drag (sending toNextStepSignal) and plays the completion effect.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Zenmenia;

public class HairSalonShowerView : HairSalonBaseItem
{
	#region Injection Signals

	[Inject]
	public HairSalonShowPaoSignal showPaoSignal { get; set; }

	[Inject]
	public HairSalonStepFinish stepFinishSignal { get; set; }

	[Inject]
	public HairSalonToNextStepSignal toNextStepSignal { get; set; }
	[Inject]
	public HairSalonPlayCompletePSSignal completePsSignal { get; set; }
	[Inject]
	public CCCharacterManager m_CharacterManager { get; set; }

	[SerializeField]
	private ParticleSystem m_SplashPar;
	
	#endregion

	public RectTransform paoWaterParent;

	public RectTransform moveTarget;
	public Image lineImg;
	
	private List<HairSalonPaoWater> paoWaterList;
	private int paoLen;
	private int hasClearPaoCount = 0;
	private bool isPlayPar;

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
		// Counts every (true, …) dispatch; HairSalonPaoWater sends one after its foam fades in and
		// one after it fades out.
		hasClearPaoCount++;
		if (hasClearPaoCount >= paoLen)
		{
			m_Finished = true;
			OnCCDragEnd(null);
			completePsSignal.Dispatch(HairSalonStepType.Shower);
		}
	}

	private void stepFinishHandler(HairSalonStepType stepType)
	{
		if (stepType == HairSalonStepType.Shower)
		{
			enableDrag = false;
		}
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if (!enableDrag) return;
		base.OnCCDragStart(eventData);
		CCSound.Play(m_SoundType);

		baseImg.color = new Color(1, 1, 1, 0.0f);

		lineImg.color = Color.white;
		moveTarget.gameObject.SetActive(true);

		AudioSource audio = moveTarget.GetComponentInChildren<AudioSource>();
		switchAnimation.Dispatch(GameData.Instance.CA_Salon_Zhayanjing, true);
		// moveTarget is shown first; its child AudioSource is then stopped when CCSound reports
		// sound off.
		if (audio != null && !CCSound.GetSoundEnable())
		{
			audio.Stop();
		}
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);

		CheckSplash();

		for (int i = 0; i < paoLen; i++)
		{
			HairSalonPaoWater paoWater = paoWaterList[i];
			paoWater.testClearPaoHit(Trigger);
		}
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);

		baseImg.color = Color.white;

		lineImg.color = new Color(1, 1, 1, 0.0f);
		moveTarget.gameObject.SetActive(false);

		if (m_Finished)
		{
			toNextStepSignal.Dispatch(HairSalonStepType.Shower);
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
	}

	/// <summary>
	/// The sprite swap and tilt have no enableDrag check here; a non-positive dragRoatationZ gives
	/// 30°.
	/// </summary>
	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
		if (dragSp != null)
		{
			baseImg.sprite = dragSp;
			baseImg.SetNativeSize();
		}
		transform.localEulerAngles = new Vector3(0f, 0f, dragRoatationZ > 0f ? dragRoatationZ : 30f);
	}

	private void CheckSplash()
	{
		// The splash plays only while localPosition is inside x 374–581 and y 400–700 (exclusive);
		// e.g. (450, 500) plays and (600, 500) stops it.
		if (transform.localPosition.y < 700f && transform.localPosition.y > 400f)
		{
            if (transform.localPosition.x > 374f && transform.localPosition.x < 581f)
			{
				PlaySplashPar();
				return;
			}
		}
		// Stop is called on every move frame outside the window; isPlayPar keeps Play from
		// restarting the effect on each frame inside it.
		m_SplashPar.Stop();
		isPlayPar = false;
	}

	private void PlaySplashPar()
	{
		if (!isPlayPar)
		{
			m_SplashPar.Play();
			isPlayPar = true;
		}
	}
}
