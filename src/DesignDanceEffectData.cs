using UnityEngine;

/// <summary>
/// A chosen dance move flying from its card to a slot of the dance list.
/// </summary>
public class DesignDanceEffectData
{
    public Transform fromTrans;
    public Transform toTrans;
    public int targetIndex;
    public Texture2D targetImage;
    public int targetAnimIndex;
    public bool isAdvanced;
}
