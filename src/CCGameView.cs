/*
 * Registers the view with the injected back button service while its listeners are attached,
 * removes it when they detach, and forwards each back press to the overridable OnBackButtonPress.
 */
using UnityEngine;
using TabTale;

public class CCGameView : GameView, IBackButtonListener
{
	[Inject]
	public BackButtonService backButtonService { get; set; }

	protected override void AddListeners ()
	{
		base.AddListeners ();
		SubscribeToBackButtonEvent ();
	}

	protected override void RemoveListeners ()
	{
		base.RemoveListeners ();
		UnSubscribeFromBackButtonEvent ();
	}

	public void SubscribeToBackButtonEvent()
	{
		backButtonService.AddListener(this);
	}

	public void UnSubscribeFromBackButtonEvent()
	{
		backButtonService.RemoveListener(this);
	}

	public bool HandleBackButtonPress()
	{
		return OnBackButtonPress();
	}

	protected virtual bool OnBackButtonPress()
	{
		return true;
	}
}
