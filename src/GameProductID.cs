/// <summary>
/// Store products. The name is part of PlayerPrefs unlock keys ("NoAds_key"); None is the default
/// of a button that sells nothing.
/// </summary>
public enum GameProductID
{
    None,
    NoAds,
    FullVersion,
    AllItems,
    CoverShoot,
    DanceMoves,
    DanceTime,
    HairSalon,
    Spa,
    UltimateDance,
    WeddingCeremony,
}
