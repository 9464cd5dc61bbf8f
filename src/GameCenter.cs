using UnityEngine;
using TabTale;
using TabTale.Plugins.Ezreal;
using TabTale.Zenmenia;
#if UNITY_ANDROID
using TabTale.Plugins.GPS;

#endif
using GoogleMobileAds.Api;

public class GameCenter : GameView
{
    
	[Inject]
	public GameRecordStateModel recordStateModel{ get; set; }

	[Inject]
	public GamePluginManager pluginManager { get; set; }

	[Inject]
	public GameMainController mainController{ get; set; }
	
	public GameObject GameCenterIOS;
	public GameObject GameCenterGP;
	public GameObject LeaderBoardGP;
	
	protected override void Start ()
	{
		base.Start ();
		InitButton ();
		InitStatus ();
	}

	void InitStatus ()
	{
		GameCenterIOS.SetActive (false);
		GameCenterGP.SetActive (false);
		LeaderBoardGP.SetActive (false);
		int GameAge = recordStateModel.GetInt ("GameAgeKey");
		if (GameAge > 13) {
			if (Application.platform == RuntimePlatform.Android) {
				GameCenterGP.SetActive (true);
				LeaderBoardGP.SetActive (true);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				GameCenterIOS.SetActive(true);
			}
		}
	}

	void InitButton ()
	{
		CCButton[] btns = GetComponentsInChildren<CCButton> ();
		foreach (var button in btns) {
			switch (button.ButtonID) {
			case GameButtonID.Profile_Achievement:
				button.onClick = (obj) => {
					mainController.ShowAchievements ();
				};
				break;
			case GameButtonID.Profile_GameCenter:
				button.onClick = (obj) => {
					CCFlurry.Count("Game_Center");
					mainController.ShowLeaderboard ();
				};
				break;
			default:
				break;

			}
		}
	}
	
}

public class GameCenterData
{
	public const string highestFansLeaderboardId = "leaderboard_fame_factor";
	
	public const string FitnessFreakI = "FitnessFreakI";
	public const string FitnessFreakII = "FitnessFreakII";
	public const string FitnessFreakIII = "FitnessFreakIII";
	
	public const string HairMasterI = "HairMasterI";
	public const string HairMasterII = "HairMasterII";
	public const string HairMasterIII = "HairMasterIII";
	
	public const string ChoreographyStarI = "ChoreographyStarI";
	public const string ChoreographyStarII = "ChoreographyStarII";
	public const string ChoreographyStarIII = "ChoreographyStarIII";
	
	public const string FashionistaI = "FashionistaI";
	public const string FashionistaII = "FashionistaII";
	public const string FashionistaIII = "FashionistaIII";
	
	public const string MakeoverMagicianI = "MakeoverMagicianI";
	public const string MakeoverMagicianII = "MakeoverMagicianII";
	public const string MakeoverMagicianIII = "MakeoverMagicianIII";

	public const string RisingStar = "RisingStar";
	public const string ShootingStar = "ShootingStar";
	public const string SuperStar = "SuperStar";

	
	//GPC
	public const string ACHIEVEMENT_NAILFREAK_I = "achievement_nailfreak_i";
	public const string ACHIEVEMENT_NAILFREAK_II = "achievement_nailfreak_ii";
	public const string ACHIEVEMENT_NAILFREAK_III = "achievement_nailfreak_iii";
	public const string ACHIEVEMENT_HAIR_MASTER_I = "achievement_hair_master_i";
	public const string ACHIEVEMENT_HAIR_MASTER_II = "achievement_hair_master_ii";
	public const string ACHIEVEMENT_HAIR_MASTER_III = "achievement_hair_master_iii";
	public const string ACHIEVEMENT_CHOREOGRAPHYSTAR_I = "achievement_choreographystar_i";
	public const string ACHIEVEMENT_CHOREOGRAPHYSTAR_II = "achievement_choreographystar_ii";
	public const string ACHIEVEMENT_CHOREOGRAPHYSTAR_III = "achievement_choreographystar_iii";

	public const string ACHIEVEMENT_FASHIONISTA_I = "achievement_fashionista_i";
	public const string ACHIEVEMENT_FASHIONISTA_II = "achievement_fashionista_ii";
	public const string ACHIEVEMENT_FASHIONISTA_III = "achievement_fashionista_iii";

	public const string ACHIEVEMENT_MAKEOVERMAGICIAN_I = "achievement_makeovermagician_i";
	public const string ACHIEVEMENT_MAKEOVERMAGICIAN_II = "achievement_makeovermagician_ii";
	public const string ACHIEVEMENT_MAKEOVERMAGICIAN_III = "achievement_makeovermagician_iii";

	public const string ACHIEVEMENT_ROYAL_COUPLE_I = "achievement_royal_couple_i";
	public const string ACHIEVEMENT_ROYAL_COUPLE_II = "achievement_royal_couple_ii";
	public const string ACHIEVEMENT_ROYAL_COUPLE_III = "achievement_royal_couple_iii";

	public const string LEADERBOARD_PROM_QUEEN = "leaderboard_prom_queen";
}
