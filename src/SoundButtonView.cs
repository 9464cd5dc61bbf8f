/*
 * Syncs a sound toggle with CCSound. Start copies the current sound setting into the toggle and
 * sprite, and each click writes isOn back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class SoundButtonView : CCToggleButton
{

	protected override void Start ()
	{
		base.Start ();
		isOn = CCSound.GetSoundEnable ();
		UpdateSprite ();
		CCSound.SetSoundEnable (isOn);
	}

	protected override void OnButtonClick ()
	{
		base.OnButtonClick ();
		CCSound.SetSoundEnable (isOn);
	}

}
