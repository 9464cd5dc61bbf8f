/*
 * Aims the camera at a bone of the main character and slides it between preset positions. Init
 * must run first. It finds the spine and neck bones under the character's bone transform and makes
 * the center bone the follow target. Until Init runs, m_Neck is null and Update does nothing.
 * MoveIn tweens the camera to m_CameraTransform[index], and index 2 also switches the target to
 * the neck. Update keeps turning the camera toward the target every frame.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class CSCameraControl : GameView
{
    [SerializeField] Transform[] m_CameraTransform;

	Coroutine m_MoveCoroutine;

	GameObject m_Center;
	GameObject m_Bosom;
	GameObject m_Neck;

	[SerializeField]
	float movescale = 0.3f;
	[SerializeField]
	Vector3 offset = new Vector3(0.08f, 0f, 0f);


	string bosom_path = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2";

	string neck_path = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck";
    
    [Inject] public CCCharacterManager m_CharacterManager { get; set; }

	[SerializeField] GameObject m_FollowObj;
    
	bool m_InMoveAction = false;

	protected override void Start()
	{
		base.Start();
	}


	public void Init()
	{
		m_Center = m_CharacterManager.MainCharacter.Bone.MainBone;
		// Both bone paths must exist under the bone transform, or the .gameObject access on the
		// Find result fails.
		m_Bosom = m_CharacterManager.MainCharacter.Bone.transform.Find (bosom_path).gameObject;
		m_Neck = m_CharacterManager.MainCharacter.Bone.transform.Find (neck_path).gameObject;
		m_FollowObj = m_Center;
	}

	void Update()
	{
		if(m_Neck == null)
		{
			return;
		}

		// The offset is added to the target's world position before the camera's own position is
		// subtracted, so the look point sits 0.08 units along world x from the bone.
		Vector3 target = m_FollowObj.transform.position + offset - transform.position;

		Quaternion lookRotation = Quaternion.LookRotation (target);

		// With t at 0.95 the result keeps 95% of the current rotation, so the camera turns about
		// 5% of the remaining angle each frame.
		transform.rotation = Quaternion.Lerp (lookRotation, transform.rotation, 0.95f);
	}

	public void MoveIn(int index)
	{
		// Stopping the earlier coroutine keeps its pending wait from clearing m_InMoveAction while
		// the new move is still running.
		if (m_MoveCoroutine != null)
		{
			StopCoroutine (m_MoveCoroutine);
			m_MoveCoroutine = null;
		}

		m_MoveCoroutine = StartCoroutine (MoveInAction (index));

		if (index == 2)
		{
			m_FollowObj = m_Neck;
		}
	}

	IEnumerator MoveInAction(int index)
	{
		// Index 1 takes 1.2 s, and the other indices take 0.8 s.
		float duration = 0.8f;

		if (index == 1)
		{
			duration += 0.4f;
		}

		Transform dest = m_CameraTransform [index];

		if (index == 0)
		{
			movescale = 0.1f;
		}
		else
		{
			movescale = 0.05f;
		}
		// Earlier tweens on this object are cancelled so that two move tweens do not fight over
		// the position.
		LeanTween.cancel (gameObject);
		LeanTween.move (gameObject, dest.position, duration).setEase (LeanTweenType.easeInOutSine);

		m_InMoveAction = true;

		// The wait matches the tween's length, so m_InMoveAction is true for exactly the move.
		yield return new WaitForSeconds (duration);



		m_InMoveAction = false;
	}
}
