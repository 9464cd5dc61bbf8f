// Replacement for the Coco makeup paint kit's showerhead: while running it reports, every frame,
// the spot its water covers (at the showerhead's position).
using System;
using UnityEngine;

public class CocoMakeupShowerhead : MonoBehaviour
{
	public Action<Bounds> OnShowerCollision;

	public bool ShowerIsRunning { get; private set; }

	public void ShowerStart()
	{
		ShowerIsRunning = true;
	}

	public void ShowerEnd()
	{
		ShowerIsRunning = false;
	}

	private void Update()
	{
		if (ShowerIsRunning && OnShowerCollision != null)
		{
			OnShowerCollision(new Bounds(transform.position, Vector3.zero));
		}
	}
}
