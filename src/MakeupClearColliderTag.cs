using UnityEngine;
/// <summary>
/// Makeup clear collider tag.
/// </summary>
public class MakeupClearColliderTag : MonoBehaviour {

    /// <summary>
    /// The collider tag.
    /// </summary>
    public MakeupClearTag ColliderTag;
}
