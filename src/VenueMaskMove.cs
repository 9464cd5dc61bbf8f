/*
 * Slides a mask object, and a separate effect object, once from their start to end positions over
 * moveTotalTime seconds. For the duration it raises the render queue of the mask and of every
 * renderer under target by 900, then lowers it by 900 and deactivates itself.
 */
using UnityEngine;

public class VenueMaskMove : MonoBehaviour {

	public Vector3 startPos;
	public Vector3 endPos;
	public bool autoFromStartPos = true;
	public float moveTotalTime = 1.0f;

	private float m_MoveTime;
	private bool m_IsMoving;

	public GameObject target;
	public GameObject effect;
	public Vector3 effectStartPos;
	public Vector3 effectEndPos;

	private Renderer m_MaskRenderer;
	private Renderer[] m_TargetRenderers;

	#region Unity Methods

	void Start ()
	{
		m_MaskRenderer = GetComponent<Renderer> ();
		// Includes inactive renderers, so each one gets the same offset back at the end.
		m_TargetRenderers = target.GetComponentsInChildren<Renderer> (true);

		ChangeRenderQueue (900);

		m_MoveTime = 0;
		m_IsMoving = true;

		if (autoFromStartPos)
		{
			transform.localPosition = startPos;
		}
	}

	void Update ()
	{
		if (m_IsMoving)
		{
			m_MoveTime += Time.deltaTime;
			// Vector3.Lerp clamps its t, so with moveTotalTime 1 the mask is halfway at 0.5 s and
			// stops at endPos even if the last frame overshoots.
			transform.localPosition = Vector3.Lerp (startPos, endPos, m_MoveTime / moveTotalTime);
			effect.transform.localPosition = Vector3.Lerp(effectStartPos, effectEndPos, m_MoveTime / moveTotalTime);
				
			if (m_MoveTime >= moveTotalTime)
			{
				ChangeRenderQueue (-900);

				m_IsMoving = false;
				gameObject.SetActive (false);
			}
		}
	}

	#endregion

	void ChangeRenderQueue(int value)
	{
		m_MaskRenderer.material.renderQueue += value;

		for (int i = 0; i < m_TargetRenderers.Length; i++) {

			m_TargetRenderers [i].material.renderQueue +=value;

		}
	}
}
