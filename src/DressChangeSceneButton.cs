/*
 * Scroll-drag button that runs base click handling, then enters its serialized scene.
 */
using UnityEngine;

public class DressChangeSceneButton :CCScrollDragButton
{
    [SerializeField]
    GameSceneID sceneID;

	protected override void OnButtonClick ()
	{
		base.OnButtonClick ();
        GameMainController.EnterScene (sceneID);
	}
}
