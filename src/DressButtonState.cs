/*
 * Lock-state control for dress buttons that defers lock updates to its base.
 */
using UnityEngine;

public class DressButtonState : ButtonStateControl
{

	protected override void UpdateLockState ()
	{
		base.UpdateLockState ();

	}

}
