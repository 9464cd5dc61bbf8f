/// <summary>
/// Items of the activity scenes; serialized on the item views and used as keys, so new members
/// go at the end.
/// </summary>
public enum GameItemID
{
    Clinic_Pill,
    Clinic_Clip,
    Clinic_Heart,
    Clinic_Inject,
    Clinic_Spary,
    Clinic_Temp,
    Clinic_Xray,
    Clinic_Zoom,
    Feed_001,
    Feed_002,
    Feed_003,
    Feed_004,
    Feed_005,
    Feed_006,
    Feed_007,
    Feed_008,
    Feed_009,
    Homeplay_Baozhi,
    Homeplay_Juanzhi,
    Homeplay_Penhu,
    Homeplay_Phone,
    Homeplay_Xiezi,
    spa_brush,
    spa_nozzle,
    spa_perfume,
    spa_soap,
    spa_towel,
}
