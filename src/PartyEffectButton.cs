/*
 * Forwards each click to onEffectClick with the inspector-set category and index. The delegate
 * starts as an empty lambda, so an unset handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class PartyEffectButton : CCButton {

	[SerializeField]
	private PartyCategory category;
	[SerializeField]
	private int index;
	static Action<PartyCategory, int> sharedEffectClick;
	public Action<PartyCategory,int> onEffectClick = (PartyCategory a,int b) =>{};

	protected override void OnButtonClick ()
	{
		base.OnButtonClick ();
		onEffectClick (category, index);
	}
}
