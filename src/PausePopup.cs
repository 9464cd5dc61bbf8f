/*
 * Popup that pauses the game when it starts and resumes it in the PlayEnd override. Every child
 * CCButton closes it, and one of them can also leave for the map.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class PausePopup : CCPopupView {
	
	[Inject]
	public GameMainController mainControl { get; set; }
	[Inject]
	public GameRecordStateModel m_Record { get; set;}

	protected override void Start() {
		mainControl.PauseGame();
		
		base.Start();
		
		InitButton();
		
	}
	
	
	private void InitButton() {
		CCButton[] buttons = GetComponentsInChildren<CCButton>();
		
		foreach(CCButton button in buttons) {
			button.onClick = OnButtonClick;
		}
	}
	
	private void OnButtonClick(CCButton button) {
		ClosePopup();
		// The map is entered only for the LevelScene button, and only while GetGuideEnable reports
		// false for firstguide_map_party.
		if(button.name.Equals("LevelScene") && !m_Record.GetGuideEnable("firstguide_map_party")) {
			GameMainController.EnterScene(GameSceneID.Map);
		}
		
	}
	
	protected override void PlayEnd() {
		base.PlayEnd();
		mainControl.ResumeGame();
	}
	
}
