using UnityEngine;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using AAD.Unity;


/// <summary>
/// Makeup clear control.
/// </summary>
public class MakeupClearControl : MonoBehaviour {

    /// <summary>
    /// Determines whether this instance is touch collider the specified tag.
    /// </summary>
    /// <returns><c>true</c> if this instance is touch collider the specified tag; otherwise, <c>false</c>.</returns>
    /// <param name="tag">Tag.</param>
    public bool IsTouchCollider (MakeupClearTag tag)
    {
        // Hit test at the current pointer position through the main camera; true if any hit object
        // carries the given tag.
        List<MakeupClearColliderTag> containers = CCCollider.GetComponents<MakeupClearColliderTag> (Camera.main,
                                                      Input.mousePosition);
        foreach (var container in containers) {
            if (container.ColliderTag == tag) {
                return true;
            }
        }
        return false;
    }

    public MakeupClearColliderTag GetTouchCollider (MakeupClearTag tag,Vector3 screenPosition)
    {
        List<MakeupClearColliderTag> containers = CCCollider.GetComponents<MakeupClearColliderTag> (Camera.main,
                                                      screenPosition);
        foreach (var container in containers) {
            if (container.ColliderTag == tag) {
                return container;
            }
        }

        // Returns null when nothing under the screen position carries the tag.
        return default(MakeupClearColliderTag);
    }
}
