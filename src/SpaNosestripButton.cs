/*
 * Nose strip that is used over two drags. The first drag end marks it in use, calls OnDragEnd,
 * tweens the button to EndPos under the plant's parent, then reports OnMoveEnd(this, true). The
 * controller answers with PrepareRemove, which fills a progress bar while dragging is blocked. The
 * second drag end tweens the button back under the new drag root and reports OnMoveEnd(this,
 * false).
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpaNosestripButton : SpaDragButton {
	private bool InUsing;

	private Coroutine m_WaitCoroutine;

	[SerializeField]
	private GameObject m_Shadow;

	[SerializeField]
	private Image m_ProcessImage;

	private float m_Amount;

	/// <summary>
	/// Both callbacks default to empty lambdas so they can be invoked before a controller assigns
	/// them.
	/// </summary>
	public Action OnDragEnd = () => {
		return;
	};

	public Action<SpaNosestripButton, bool> OnMoveEnd = (button, inUsing) => {
		return;
	};

	private Vector3 EndPos = new Vector3(-56f, 340f, 0f);

	/// <summary>
	/// Cleared while the removal bar fills, and all three drag handlers do nothing until it is set
	/// again.
	/// </summary>
	private bool canDrag = true;

	[SerializeField]
	private float speed = 1f;

	private float processSpeed = 0.6f;

	private float GetProcessBarValue
	{
		get
		{
			return (!this.m_ProcessImage.gameObject.activeSelf) ? 0f : this.m_ProcessImage.fillAmount;
		}
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		if (!this.canDrag)
		{
			return;
		}
		base.OnCCDragStart(eventData);
		this.m_Shadow.gameObject.SetActive(false);
		SpaData.CharacterControl.FaceToCamera();
		SpaData.CharacterControl.SetEyeOpenEnable(false);
		SpaData.Instance.canDrag = false;
		// Stops the removal wait if one was started, which cuts off its trailing half-second
		// pause.
		if (this.m_WaitCoroutine != null)
		{
			base.StopCoroutine(this.m_WaitCoroutine);
		}
		this.m_Icon.gameObject.SetActive(true);
		if (this.InUsing)
		{
			CCSound.Play(GameAudioType.Spa_NosestripDown);
		}
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		if (!this.canDrag)
		{
			return;
		}
		base.OnCCDragMove(eventData);
		this.startLocalPos = base.transform.localPosition;
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		if (!this.canDrag)
		{
			return;
		}
		base.OnCCDragEnd(eventData);
		if (this.InUsing)
		{
			base.StartCoroutine(this.Remove());
		}
		else
		{
			this.InUsing = true;
			this.OnDragEnd();
			base.StartCoroutine(this.PasteOn());
		}
	}

	private IEnumerator WaitForRemve()
	{
		this.m_ProcessImage.gameObject.SetActive(true);
		this.canDrag = false;
		// Adds deltaTime × 0.6 per frame, so an empty bar fills in about 1 / 0.6 ≈ 1.7 seconds, or
		// roughly 0.01 per frame at 60 frames per second.
		while (this.GetProcessBarValue < 1f)
		{
			this.m_Amount = this.GetProcessBarValue + Time.deltaTime * this.processSpeed;
			this.m_Amount = Mathf.Clamp(this.m_Amount, 0f, 1f);
			this.SetProcessBarValue(this.m_Amount);
			yield return new WaitForEndOfFrame();
		}
		this.canDrag = true;
		this.m_ProcessImage.gameObject.SetActive(false);
		this.m_Icon.gameObject.SetActive(!this.m_Icon.gameObject.activeSelf);
		yield return new WaitForSeconds(0.5f);
		yield break;
	}

	private IEnumerator MoveTo(Vector3 pos, Vector3 scale)
	{
		LeanTween.cancel(base.gameObject);
		// Duration scales with distance: 500 units at speed 1 take 500 × 0.001 / 1 = 0.5 seconds.
		// Cancelling first keeps an earlier tween on this object from fighting this one.
		float time = Vector3.Distance(base.transform.localPosition, pos) * 0.001f / this.speed;
		LeanTween.moveLocal(base.gameObject, pos, time).setEase(LeanTweenType.easeOutQuad);
		LeanTween.scale(base.gameObject, scale, time).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(time);
		yield break;
	}

	private IEnumerator PasteOn()
	{
		SpaData.CharacterControl.RotateEnable = false;
		CCSound.Play(GameAudioType.Spa_NosestripUp);
		base.transform.SetParent(this.m_PlantControl.transform.parent);
		yield return base.StartCoroutine(this.MoveTo(this.EndPos, Vector3.one));
		this.OnMoveEnd(this, true);
		yield break;
	}

	private IEnumerator Remove()
	{
		SpaData.CharacterControl.PlayFaceEffect();
		SpaData.CharacterControl.RotateEnable = true;
		SpaData.CharacterControl.SetEyeOpenEnable(true);
		SpaData.CharacterControl.Character.Animation.SwitchAnimation();
		base.transform.SetParent(this.m_DragRoot);
		// The button starts at half size, so the tween grows it to 0.9 while moving it to the new
		// root's origin.
		base.transform.localScale = Vector3.one * 0.5f;
		yield return base.StartCoroutine(this.MoveTo(Vector3.zero, Vector3.one * 0.9f));
		this.OnMoveEnd(this, false);
		yield break;
	}

	public void PrepareRemove(Transform posTrans)
	{
		// The given transform becomes the drag root, and Remove later reparents the button under
		// it.
		this.m_DragRoot = posTrans;
		this.m_WaitCoroutine = base.StartCoroutine(this.WaitForRemve());
	}

	private void SetProcessBarValue(float pValue)
	{
		this.m_ProcessImage.fillAmount = pValue;
	}
}
