/*
 * Drag tool that paints a cleanser layer onto the character's head texture and counts down shared
 * target points held in SpaData.Instance.m_PaintPosList. Each press sets up the character's detail
 * paint kit for this button. Each drag move raycasts the icon's screen position against the head
 * collider, paints at the hit UV and removes at most one nearby target. When the list empties, the
 * face effect plays and this category's textures are erased. Drag end restores eye and global drag
 * state, then hands off to the mask control or, for other categories, swaps the plant for its
 * nozzle.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;

public class SpaCleanserButton : SpaDragButton {
	[SerializeField]
	private GameObject m_Shadow;

	[SerializeField]
	public Texture2D brushMask;

	[SerializeField]
	public Texture2D canvasMask;

	[SerializeField]
	private SpaCategory m_category;

	[SerializeField]
	private GameObject iconImage;

	private Collider m_TargetCollider;

	private CocoMakeupPaintKit m_MakeupKit;

	/// <summary>
	/// True once m_PaintPosList is empty. It is snapshotted at drag start and set during painting,
	/// and it stops further target checks and triggers the plant-to-nozzle hand-off at drag end.
	/// </summary>
	private bool m_finisehd;

	private CocoMakeupPattern m_Patten;

	private SpaMaskControl m_MaskControl;

	/// <summary>
	/// Tracks whether the looping cleanser sound is playing, so PlayAudioEffect starts or stops it
	/// only when the state changes.
	/// </summary>
	private bool m_InPlaySound;

	protected override void Start()
	{
		base.Start();
		BackAnimation = true;
		this.m_TargetCollider = SpaData.CharacterControl.HeadCollider;
		this.m_Patten = new CocoMakeupPattern(this.canvasMask, CocoMakeupPattern.FillMode.CanvasArea);
		this.m_MaskControl = GetComponentInParent<SpaMaskControl>();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.m_Patten = null;
	}

	protected override void OnButtonPress(bool press)
	{
		base.OnButtonPress(press);
		if (press)
		{
			this.InitMainMakeupKitData();
			SpaData.CharacterControl.FaceToCamera();
		}
	}

	private void InitMainMakeupKitData()
	{
		// The kit is fetched again and reconfigured on every press, so the button pressed last
		// decides its layer, brush and pattern. Brush size is half the mask width rounded up: a
		// 64-pixel mask gives (64 + 1) / 2 = 32, and a 65-pixel mask gives 33.
		this.m_MakeupKit = SpaData.CharacterControl.DetailPaintKit;
		this.m_MakeupKit.SetCurrentCanvasLayer(this.m_category.GetPaintLayer());
		this.m_MakeupKit.IsEraseMode = false;
		this.m_MakeupKit.CurrentBrush.SetSize((this.brushMask.width + 1) / 2);
		this.m_MakeupKit.CurrentPattern = this.m_Patten;
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		base.OnCCDragStart(eventData);
		if (this.iconImage != null)
		{
			this.iconImage.transform.localEulerAngles = new Vector3(0f, 180f, 70f);
		}
		this.m_Shadow.SetActive(false);
		SpaData.CharacterControl.SetEyeOpenEnable(false);
		SpaData.Instance.canDrag = false;
		this.m_finisehd = this.IsFinished();
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);
		this.Paint();
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		this.PlayAudioEffect(false);
		this.m_Shadow.SetActive(true);
		if (this.iconImage != null)
		{
			this.iconImage.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		}
		if (this.m_category == SpaCategory.Mask)
		{
			if (!SpaData.Instance.InCucumberState())
			{
				SpaData.CharacterControl.SetEyeOpenEnable(true);
			}
			if (this.m_MaskControl != null)
			{
				this.m_MaskControl.CheckFaceFinished();
			}
		}
		else
		{
			SpaData.CharacterControl.SetEyeOpenEnable(true);
			if (this.m_finisehd)
			{
				this.m_PlantControl.Hide();
				this.m_PlantControl.nozzle.Show();
			}
		}
		if (!SpaData.Instance.isPasteMask)
		{
			SpaData.Instance.canDrag = true;
		}
	}

	private void Paint()
	{
		Vector3 screenPos = this.m_Icon.transform.position.GetUIToScreenPos();
		RaycastHit colliderHit = this.m_TargetCollider.GetColliderHit(screenPos);
		if (colliderHit.collider != null)
		{
			this.m_MakeupKit.Paint(colliderHit.textureCoord);
			this.CheckHitOverPos(colliderHit.textureCoord);
			this.PlayAudioEffect(true);
		}
		else
		{
			// Off the head, painting is ended on each move, so nothing is drawn until the icon
			// hits the collider again.
			this.m_MakeupKit.PaintEnd();
			this.PlayAudioEffect(false);
		}
	}

	private void CheckHitOverPos(Vector2 pTargetPos)
	{
		if (this.m_finisehd)
		{
			return;
		}
		for (int i = 0; i < SpaData.Instance.m_PaintPosList.Count; i++)
		{
			// A squared UV distance under 0.0036 means within 0.06 of a target. For example, a hit
			// 0.03 across and 0.04 up gives 0.0025 and counts. The break means only the first
			// match is removed per call.
			if (Vector2.SqrMagnitude(SpaData.Instance.m_PaintPosList[i] - pTargetPos) < 0.0036f)
			{
				SpaData.Instance.m_PaintPosList.RemoveAt(i);
				Debug.LogWarning(SpaCategory.Cleanser + " num " + SpaData.Instance.m_PaintPosList.Count);
				// The completion effects run once, on the hit that removes the last point.
				if (!this.m_finisehd && this.IsFinished())
				{
					this.m_finisehd = true;
					SpaData.CharacterControl.PlayFaceEffect();
					SpaData.CharacterControl.EraseTextures(this.m_category);
				}
				break;
			}
		}
	}

	public bool IsFinished()
	{
		return SpaData.Instance.m_PaintPosList.Count == 0;
	}

	private void PlayAudioEffect(bool enable)
	{
		if (enable && !this.m_InPlaySound)
		{
			this.m_InPlaySound = true;
			CCSound.Play(base.gameObject, GameAudioType.Spa_Cleanser, true);
		}
		else if (!enable && this.m_InPlaySound)
		{
			this.m_InPlaySound = false;
			CCSound.Stop(base.gameObject);
		}
	}
}
