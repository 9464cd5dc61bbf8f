using System;
using UnityEngine;

/// <summary>
/// Finds which body part of the character is under the touch. Each part is a collider named after
/// its CharacterPart (Head, Body, Left_Foot, Right_Foot).
/// </summary>
public class CCCharacterTouch : MonoBehaviour
{
    public CharacterPart GetTouchPart()
    {
        foreach (Collider collider in GetComponentsInChildren<Collider>())
        {
            CharacterPart part;
            if (!Enum.TryParse(collider.name, out part) || part == CharacterPart.Non)
                continue;
            if (CCCollider.IsTouchCollider(Camera.main, collider))
                return part;
        }
        return CharacterPart.Non;
    }
}
