/*
 * Turns this object continuously by lowering its local Z angle m_RotationSpeed degrees per second,
 * starting again whenever it is enabled.
 */
using UnityEngine;
using System.Collections;

public class MapGiftAutoRotation : MonoBehaviour
{

	[SerializeField]
	float m_RotationSpeed = 90;

	// Use this for initialization
	void OnEnable()
	{
		StartCoroutine(PlayAnim());
	}

	IEnumerator PlayAnim()
	{
		while ( true )
		{
			this.gameObject.transform.localEulerAngles += Vector3.back*Time.deltaTime*m_RotationSpeed;
			yield return new WaitForEndOfFrame();
		}
	}

}
