/*
 * After Create loads "scene_gift_canvas" under the UI camera and points its canvas at that camera,
 * Start waits 4 seconds and enters the Map scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneSendGift : TabTale.GameView
{
	[Inject] public GameMainController m_MainCtrl { get; set; }

	protected override void Start ()
	{
		base.Start ();
		StartCoroutine(PlayPartycle());
	}

	IEnumerator PlayPartycle ()
	{
		yield return new WaitForSeconds (4);
		GameMainController.EnterScene (GameSceneID.Map);
	}

	public static SceneSendGift Create()
	{
		Camera tUICamera = GameMainController.UICamera;
		SceneSendGift tView = CCLoad.LoadResource<SceneSendGift>("scene_gift_canvas",tUICamera.transform);
		tView.GetComponent<Canvas> ().worldCamera = tUICamera;

		return tView;
	}

}
