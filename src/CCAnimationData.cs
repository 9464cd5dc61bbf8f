/*
 * Bundles an animation name with an optional audio name and a wrap mode that defaults to Once.
 */
using UnityEngine;

public class CCAnimationData
{
	public string AnimName;
	public string Audio;
	public WrapMode mWrapMode;

	public CCAnimationData (string _AnimName,string _audio = "", WrapMode pWrapMode = WrapMode.Once)
	{
		AnimName = _AnimName;
		Audio = _audio;
		mWrapMode = pWrapMode;
	}
}
