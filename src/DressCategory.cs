/// <summary>
/// Dress slots of both characters. Acessory is the bride's tab that groups Earrings and Necklace.
/// </summary>
public enum DressCategory
{
    Dress,
    Top,
    Bottom,
    Shoes,
    Acessory,
    Earrings,
    Necklace,
    Jewelry,
    [CCEnum("glass")]
    Glasses,
    Gloves,
    Stocking,
    Swimwear,
    Sleeve,
    Belt,
    Corsage,
    Veil,
    Crown,
    Bouquets,
    Tattoo,
    Hair,
    HairFront,
    HairBack,
    HeadDress,
    Body,
    Suit,
    Tie,
}
