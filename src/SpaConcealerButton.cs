/*
 * Drag tool that paints concealer onto the character's main paint kit and marks shared spots in
 * SpaData.Instance.m_ConcealerData as covered, clearing that data when it starts. Painting stops
 * once every spot is covered, and at that moment the Concealer textures are erased and the face
 * effect plays. Particles and a looping sound go with the drag. The next-step signal is sent at
 * drag end only when completion happened during that drag.
 */
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;

public class SpaConcealerButton : SpaDragButton {
	[SerializeField]
	private GameObject m_Shadow;

	[SerializeField]
	public Texture2D brushMask;

	[SerializeField]
	public Texture2D canvasMask;

	[SerializeField]
	private ParticleSystem m_Particle;

	[SerializeField]
	private SpaCategory m_category;

	private MeshCollider m_TargetCollider;

	private CocoMakeupPaintKit m_MainMakeupKit;

	private bool m_Finished;

	/// <summary>
	/// Holds the value m_Finished had when the current drag began. Comparing the two at drag end
	/// makes the next signal fire once, for the drag that finished the spots.
	/// </summary>
	private bool m_DragFinished;

	protected override void Start()
	{
		base.Start();
		BackAnimation = false;
		this.m_TargetCollider = SpaData.CharacterControl.HeadCollider;
		SpaData.Instance.m_ConcealerData.Clear();
		this.m_MainMakeupKit = SpaData.CharacterControl.MainPaintKit;
	}

	protected override void OnButtonPress(bool press)
	{
		base.OnButtonPress(press);
		if (press)
		{
			SpaData.CharacterControl.FaceToCamera();
		}
	}

	protected override void OnCCDragStart(PointerEventData eventData)
	{
		base.OnCCDragStart(eventData);
		this.m_Shadow.SetActive(false);
		SpaData.CharacterControl.SetEyeOpenEnable(false);
		CCSound.Play(base.gameObject, GameAudioType.Spa_Concealer, true);
		this.m_DragFinished = this.m_Finished;
	}

	protected override void OnCCDragMove(PointerEventData eventData)
	{
		base.OnCCDragMove(eventData);
		// After all spots are done, moves no longer paint, though the icon still follows the drag
		// through the base class.
		if (!this.m_Finished)
		{
			this.Paint();
		}
	}

	protected override void OnCCDragEnd(PointerEventData eventData)
	{
		base.OnCCDragEnd(eventData);
		this.m_Shadow.SetActive(true);
		CCSound.Stop(base.gameObject);
		SpaData.CharacterControl.SetEyeOpenEnable(true);
		if (!this.m_DragFinished && this.m_Finished)
		{
			this.m_NextSingal.Dispatch(SpaCategory.Concealer);
		}
		if (m_Particle.isPlaying)
		{
			m_Particle.Stop();
		}
	}

	private void Paint()
	{
		Vector3 screenPos = this.m_Icon.transform.position.GetUIToScreenPos();
		RaycastHit colliderHit = m_TargetCollider.GetColliderHit(screenPos);
		if (colliderHit.collider != null)
		{
			this.m_MainMakeupKit.Paint(colliderHit.textureCoord);
			this.CheckHitOverPos(colliderHit.textureCoord);
			this.PlayAudioEffect(true);
			if (!m_Particle.isPlaying)
			{
				m_Particle.Play();
			}
		}
		else
		{
			this.m_MainMakeupKit.PaintEnd();
			this.PlayAudioEffect(false);
            // Particles stop whenever the icon leaves the head, so they show only while painting.
            m_Particle.Stop();
        }
	}

	private void CheckHitOverPos(Vector2 pTargetPos)
	{
		SpaItemData concealerData = SpaData.Instance.m_ConcealerData;
		bool allFinished = concealerData.IsAllFinished();
		if (allFinished)
		{
			return;
		}
		var posData = concealerData.m_PosData;
		for (int i = 0; i < posData.Count; i++)
		{
			// A squared UV distance under 0.004 is a reach of about 0.063. Spots are passed by
			// index to AddFinished rather than removed, and only the first match per call counts.
			if (Vector2.SqrMagnitude(posData [i] - pTargetPos) < 0.004f)
			{
				concealerData.AddFinished(i);
				// allFinished was false to reach this point, so this fires only on the hit that completes
				// the last spot.
				if (!allFinished && concealerData.IsAllFinished())
				{
					this.m_Finished = true;
					SpaData.CharacterControl.EraseTextures(SpaCategory.Concealer);
					SpaData.CharacterControl.PlayFaceEffect();
				}
				break;
			}
		}
	}

	private void PlayAudioEffect(bool pStart)
	{
	}
}
