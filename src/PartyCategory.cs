/// <summary>
/// Stage categories (Bg to Music) and dance effect categories. The int values are saved in the
/// recorded effect strings "tick,category,index", so the order must not change.
/// </summary>
public enum PartyCategory
{
    Bg,
    Floor,
    Audio,
    Light,
    Music,
    BodyEffect,
    SceneEffect,
    SceneLight,
    Interactive,
}
