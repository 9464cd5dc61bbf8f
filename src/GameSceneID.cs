/// <summary>
/// Scenes of the game. Back shares None's value: at the first launch GameData.lastSceneId still
/// holds the default, and CCSceneBase (Back) and GameCoverPageManager (None) both read that as the
/// first launch.
/// </summary>
public enum GameSceneID
{
    None,
    Back = None,
    CoverPage,
    Clinic,
    Singroom,
    HomePlay,
    Feed,
    Party,
    PartyEntrance,
    CoverShoot,
    MakeUp,
    HairSalon,
    PersonalShopper,
    Dress_Boy,
    Dress_Girl,
    FaceMorph,
    NailSalon,
    Map,
    Spa,
    Dress,
    ScrubApron,
    Dress_Summer,
    Dress_Leisure_A,
    Dress_Leisure_B,
    Dress_Nightclub,
    Dress_Sports,
    Dress_Designer,
}
