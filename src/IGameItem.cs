using UnityEngine;

/// <summary>
/// An item of a scene that the hint bubble can point at.
/// </summary>
public interface IGameItem
{
    GameItemID ItemID { get; }
    Transform ItemTrans { get; }
}
