/*
 * Plain data holder pairing an animation data object with an item name.
 */
using UnityEngine;

public class CCButtonAniData
{
    public CCAnimationData charactor_data;
    public string itemName;
}
