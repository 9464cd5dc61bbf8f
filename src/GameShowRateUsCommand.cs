/*
 * Rate-us command: it shows RateUsPopup only when GameData reports the showing limit is reached.
 * Otherwise it dispatches the close signal, so listeners carry on as though the popup had been
 * closed.
 */
using UnityEngine;
using strange.extensions.command.impl;
using TabTale;

//显示RateUs
public class GameShowRateUsSignal : strange.extensions.signal.impl.Signal{}

//点击close
public class GameCloseRateUsSignal : strange.extensions.signal.impl.Signal{}

public class GameShowRateUsCommand : Command
{
	[Inject]
	public IModalityManager  modalityManager  { get; set; }
	[Inject]
	public IRateUsService  rateUsService  { get; set; }
	[Inject]
	public GameMainController  m_MainCtrl  { get; set; }
	[Inject]
	public GameCloseRateUsSignal  closeRateUsSignal  { get; set; }

	public override void Execute()
	{
		if (TabTale.Zenmenia.GameData.Instance.FinishRateusShowedLimit())
			m_MainCtrl.ShowPopup("RateUsPopup");
		else
			closeRateUsSignal.Dispatch();
	}
}
