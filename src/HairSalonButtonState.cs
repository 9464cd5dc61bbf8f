/*
 * Overrides lock-state updating but only runs the base behaviour.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class HairSalonButtonState : DressButtonState
{
    protected override void UpdateLockState()
    {
        base.UpdateLockState();
    }
}
