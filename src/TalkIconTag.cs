using UnityEngine;

/// <summary>
/// Marks a child object as the sprite for one TalkIcon type.
/// </summary>
public class TalkIconTag : MonoBehaviour
{
    public TalkIcon type;
}
