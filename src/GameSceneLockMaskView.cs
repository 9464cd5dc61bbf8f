/*
 * A scene view that only receives the main controller by injection.
 */
using UnityEngine;
using TabTale;

public class GameSceneLockMaskView : TabTale.GameView
{
	[Inject] public GameMainController m_MainCtrl { get; set; }
}
