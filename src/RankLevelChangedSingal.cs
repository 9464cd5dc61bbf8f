/*
 * Parameterless strange signal type for rank level changes; it carries no data.
 */
using strange.extensions.signal.impl;
using UnityEngine;

public class RankLevelChangedSingal : Signal
{
}
