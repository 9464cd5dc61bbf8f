using UnityEngine;

/// <summary>
/// Touch areas of the five nails: a nail counts as touched within a finger's width of its collider
/// on screen.
/// </summary>
public class NailColliderControl : MonoBehaviour
{
	// Thumb to little finger: nails 1..5.
	[SerializeField]
	private Collider[] m_Colliders = new Collider[0];
	// Screen pixels.
	[SerializeField]
	private float m_TouchRadius = 60f;

	/// <summary>
	/// Turns the nail colliders on for the scene.
	/// </summary>
	public void InitShapeIndex()
	{
		foreach (Collider collider in m_Colliders)
		{
			collider.enabled = true;
		}
	}

	public void Clear()
	{
		foreach (Collider collider in m_Colliders)
		{
			if (collider != null)
			{
				collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// The nail (1..5) nearest to the screen position within the touch radius, 0 for none.
	/// </summary>
	public int GetTouchNail(Vector3 screenPos)
	{
		int nail = 0;
		float nearest = m_TouchRadius;
		for (int i = 0; i < m_Colliders.Length; i++)
		{
			if (!m_Colliders[i].enabled)
			{
				continue;
			}
			Vector3 nailPos = GetNailScreenPos(i + 1);
			float distance = Vector2.Distance(new Vector2(nailPos.x, nailPos.y), new Vector2(screenPos.x, screenPos.y));
			if (distance <= nearest)
			{
				nearest = distance;
				nail = i + 1;
			}
		}
		return nail;
	}

	public Vector3 GetNailScreenPos(int nail)
	{
		return Camera.main.WorldToScreenPoint(m_Colliders[nail - 1].transform.position);
	}
}
