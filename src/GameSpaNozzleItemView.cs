/*
 * Drives the spa nozzle that the player drags over the character's face to wash off a painted
 * layer. OnDrag places the nozzle in front of the camera and, on the first frame with the shower
 * not running, starts the shower, sets up the water overlay and switches the paint kit to erase
 * mode. Each showerhead collision is turned into a screen point for ProcessMakeupUpdate, which
 * raycasts the head collider, erases at the hit UV, fades in the water overlay and ticks off
 * target points held in SpaData. When fewer than two targets remain the category counts as
 * finished, and DragEnd then dispatches the next signal instead of sliding the nozzle back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class GameSpaNozzleItemView : GameView
{
	[SerializeField]
	private SpaCategory m_Category;
	[SerializeField]
	private CocoMakeupShowerhead waterShowerhead;
	[SerializeField]
	public Transform rayPos;
	[SerializeField]
	public Vector3 shootPos;

	/// <summary>
	/// Distance between showPos and hidePos, set in OnRegister and used by MoveTo to scale tween
	/// time; with the values below it is 0.175, since only x differs.
	/// </summary>
	private float m_ShowDistance;

	private Vector3 showPos = new Vector3(0.138f, 1.097f, 0.381f);
	private Vector3 hidePos = new Vector3(-0.037f, 1.097f, 0.381f);

	private Camera mainCamera;

	[SerializeField]
	private float offset = 0.42f;

	public Texture2D eraseMask;
	private Material paintWaterMat;
	private Material waterMat;
	private bool isCategoryFinished;

	/// <summary>
	/// Screen point of the last processed collision; reset to zero each time the shower starts so
	/// the first point there always gets painted.
	/// </summary>
	private Vector3 lastPoint = Vector3.zero;

	private Collider m_Collider;

	private CocoMakeupPaintKit m_PaintKit;

	private CocoMakeupBrush m_CocoMakeupBrush;

	/// <summary>
	/// Guards InitPaintData so the water material is appended to the head renderer once per view.
	/// </summary>
	private bool initWaterMat;
	private float durationTime;

	[Inject]
	public SpaCategorySignal m_CategorySignal
	{
		get;
		set;
	}
	[Inject]
	public GameData gameData
	{
		get;
		set;
	}
	[Inject]
	public CCCharacterManager m_CharacterManger
	{
		get;
		set;
	}

	[Inject]
	public SpaNextSignal m_NextSingal
	{
		get;
		set;
	}

	/// <summary>
	/// Lazily fetches the character's detail paint kit and caches it after the first non-null
	/// result.
	/// </summary>
	private CocoMakeupPaintKit PaintKit
	{
		get
		{
			if (this.m_PaintKit == null)
			{
				this.m_PaintKit = SpaData.CharacterControl.DetailPaintKit;
			}
			return this.m_PaintKit;
		}
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		this.m_ShowDistance = Vector3.Distance(this.showPos, this.hidePos);
	}

	protected override void AddListeners()
	{
		base.AddListeners();
		this.m_CategorySignal.AddListener(this.OnChangeCategory);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();
		this.m_CategorySignal.RemoveListener(this.OnChangeCategory);
	}

	/// <summary>
	/// Builds the erase brush from eraseMask and routes showerhead collisions into
	/// OnShowerCollision; the showerhead falls back to one found among the children when none is
	/// assigned.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		m_Collider = GetComponent<Collider> ();
		mainCamera = Camera.main;
		m_CocoMakeupBrush = new CocoMakeupBrush(eraseMask);
		if (waterShowerhead == null) {
			waterShowerhead = GetComponentInChildren<CocoMakeupShowerhead>();
		}
		waterShowerhead.OnShowerCollision = OnShowerCollision;
	}

	/// <summary>
	/// Unloads the material loaded from Resources and destroys the instance added to the head
	/// renderer.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Resources.UnloadAsset(this.paintWaterMat);
		UnityEngine.Object.Destroy(this.waterMat);
		this.paintWaterMat = null;
		this.waterMat = null;
	}

	/// <summary>
	/// Converts the centre of the collision bounds to a screen point so ProcessMakeupUpdate can
	/// raycast from the camera through it.
	/// </summary>
	private void OnShowerCollision(Bounds pBounds)
	{
		ProcessMakeupUpdate(UnityEngine.Camera.main.WorldToScreenPoint (pBounds.center));
	}

	private void InitPaintData()
	{
		// Returns before setting initWaterMat when there is no character, so a later drag tries
		// again.
		if (SpaData.CharacterControl == null)
		{
			return;
		}
		if (initWaterMat) {
			return;
		}

		initWaterMat = true;
		this.paintWaterMat = (Resources.Load("Spa/spa_water_002", typeof(Material)) as Material);
		this.waterMat = UnityEngine.Object.Instantiate<Material>(this.paintWaterMat);
		// Appends a copy of the water material to the head renderer so the overlay draws over the
		// face; HideWater starts it fully transparent.
		Renderer renderer = SpaData.CharacterControl.HeadCollider.gameObject.GetComponent<Renderer>();
		List<Material> lstMaterial = new List<Material>(renderer.materials);
		lstMaterial.Add(this.waterMat);
		renderer.materials = lstMaterial.ToArray();
		this.HideWater();
	}

	/// <summary>
	/// Raises the overlay alpha by half of deltaTime per call, clamped to 0..1, so about two
	/// seconds of hits make it opaque; passing false zeroes it.
	/// </summary>
	private void AddWaterColorAlpha(bool pAdd = true)
	{
		if (this.waterMat == null)
		{
			return;
		}
		Color color = this.waterMat.color;
		color.a += Time.deltaTime * 0.5f;
		color.a = Mathf.Clamp(color.a, 0f, 1f);
		if (!pAdd)
		{
			color.a = 0f;
		}
		this.waterMat.color = color;
	}

	private void InitEraseData()
	{
		// Only Cleanser and Mask pick a paint layer; any other category erases whatever layer is
		// current.
		switch (m_Category)
		{
		case SpaCategory.Cleanser:
			this.PaintKit.SetCurrentCanvasLayer(m_Category.GetPaintLayer());
			break;
		case SpaCategory.Mask:
			this.PaintKit.SetCurrentCanvasLayer(m_Category.GetPaintLayer());
			break;
		}
		this.PaintKit.IsEraseMode = true;
		this.PaintKit.CurrentBrush = this.m_CocoMakeupBrush;
		this.PaintKit.CurrentBrush.SetSize(180f);
	}

	public void DragStart()
	{
		transform.localEulerAngles = new Vector3 (0f, 170f, 0f);
		CCSound.Play (gameObject, GameAudioType.HairSalon_water, true);
	}

	public void OnDrag(Vector3 pScreenPos)
	{
		// A negative z is handled as the nozzle leaving the play area: it snaps back to showPos,
		// stops the shower and lets the eyes open again.
		if (pScreenPos.z < 0)
		{
			transform.localPosition = showPos;
			waterShowerhead.ShowerEnd ();
			SpaData.CharacterControl.SetEyeOpenEnable(true);
			return;
		}
		else {
			if (!waterShowerhead.ShowerIsRunning) {
				SpaData.CharacterControl.FaceToCamera();
				SpaData.CharacterControl.SetEyeOpenEnable(false);
				waterShowerhead.ShowerStart ();
				this.InitPaintData ();
				InitEraseData ();
				lastPoint = Vector3.zero;
			}
		}


		// offset is the distance from the camera, so the nozzle follows the finger at a fixed
		// depth of 0.42 units by default.
		pScreenPos.z = offset;
		transform.position = mainCamera.ScreenToWorldPoint(pScreenPos);
	}

	public void DragEnd()
	{
		SpaData.CharacterControl.SetEyeOpenEnable(true);
		CCSound.Stop(gameObject);

		// Set by CheckHitOverPos once the targets run out; the paint layer is reset before the
		// next category is signalled.
		if (isCategoryFinished)
		{
			SpaData.CharacterControl.DetailPaintKit.ResetCurrentLayer();
			m_NextSingal.Dispatch(m_Category);
		}
		else
		{
			Show();
		}
	}

	private void ProcessMakeupUpdate(Vector3 pPropPoint)
	{
		// Skips while durationTime lies ahead of the current time.
		if (durationTime > Time.time) {
			return;
		}
		// Ignores points closer than 2 units (squared 4) to the last processed one; z takes part
		// as well as x and y.
		if (Vector3.SqrMagnitude (pPropPoint - lastPoint) < 2 * 2) {
			return;
		}
		lastPoint = pPropPoint;
		var ray = Camera.main.ScreenPointToRay(pPropPoint);
		var collider = SpaData.CharacterControl.HeadCollider;

		RaycastHit hit;
		// Only the head collider is tested, up to 5 units along the ray; a miss ends the current
		// paint stroke.
		if (collider.Raycast(ray, out hit, 5f))
		{
			PaintKit.Paint(hit.textureCoord);

			AddWaterColorAlpha(true);
			CheckHitOverPos(hit.textureCoord);
		}
		else
		{
			PaintKit.PaintEnd();
		}
	}

	/// <summary>
	/// Targets are UV points in SpaData.m_NozzlePos; a hit within 0.1 UV (squared 0.01) removes at
	/// most one per call. For example target (0.5, 0.5) and hit (0.55, 0.52) give 0.0029, so the
	/// target is removed.
	/// </summary>
	private void CheckHitOverPos(Vector2 pTargetPos)
	{
		float sqrRadius = 0.01f;
		// While m_PaintPosList still has entries, nozzle targets are not checked at all; cleanser
		// data is initialised instead.
		if (SpaData.Instance.m_PaintPosList.Count > 0) {
			SpaData.Instance.InitCleanserData ();
			return;
		}	

		// Fewer than two remaining targets ends the category; the flag makes the reset and face
		// effect happen once.
		if (SpaData.Instance.m_NozzlePos.Count < 2)
		{
			if (!isCategoryFinished)
			{
				isCategoryFinished = true;
				SpaData.CharacterControl.DetailPaintKit.Reset();
				SpaData.CharacterControl.PlayFaceEffect();
			}
			return;
		}

		float sqrDistance = Vector2.SqrMagnitude(SpaData.Instance.m_NozzlePos [0] - pTargetPos);
		if (sqrDistance < sqrRadius) {
			SpaData.Instance.m_NozzlePos.RemoveAt (0);
		}
		else {
			for (int i = 1; i < SpaData.Instance.m_NozzlePos.Count; i++) {
				if (Vector2.SqrMagnitude(SpaData.Instance.m_NozzlePos[i] - pTargetPos) < sqrRadius) {
					SpaData.Instance.m_NozzlePos.RemoveAt (i);
					break;
				}
			}
		}
	}

	private void ShowOrHidePlateEvent(bool pShow, SpaCategory pCategoryType)
	{
		m_Category = pCategoryType;
		HideWater ();
	}

	private void HideWater()
	{
		if (this.waterMat == null)
		{
			return;
		}
		Color color = this.waterMat.color;
		color.a = 0f;
		this.waterMat.color = color;
	}

	public bool IsTouch()
	{
		return CCCollider.IsTouchCollider (Camera.main, m_Collider);
	}

	public void Hide(Action endAction = null)
	{
		waterShowerhead.ShowerEnd ();
		StartCoroutine(MoveTo (hidePos, endAction));
	}


	public void Show()
	{
		if (waterShowerhead != null) {
			waterShowerhead.ShowerEnd ();
		}
		transform.localEulerAngles = new Vector3 (0f, 180f, 0f);

		StartCoroutine(MoveTo (showPos));
	}

	private void OnChangeCategory(SpaCategory category)
	{
		HideWater ();
		SetCategory(category);
	}

	public void SetCategory(SpaCategory category)
	{
		this.isCategoryFinished = false;
		this.m_Category = category;
	}

	/// <summary>
	/// The collider is off during the tween so the nozzle cannot be grabbed mid-move. Time scales
	/// with distance: a full hide-to-show move of 0.175 takes 0.5 s, half of it 0.25 s.
	/// </summary>
	private IEnumerator MoveTo(Vector3 pos, Action endAction = null)
	{
		if (m_Collider != null) {
			m_Collider.enabled = false;
		}
		// Cancels any running tween on this object so a new Show or Hide replaces the old move
		// rather than fighting it.
		LeanTween.cancel(gameObject);


		float duration = 0.5f * Mathf.Abs(Vector3.Distance (transform.localPosition, pos) / m_ShowDistance);


		LeanTween.moveLocal( gameObject, pos, duration).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds (duration);
		if (m_Collider != null) {
			m_Collider.enabled = true;
		}
		if (endAction != null) {
			endAction();
		}
	}
}
