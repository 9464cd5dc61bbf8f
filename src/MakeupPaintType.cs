/// <summary>
/// PaintTexture categories put the whole item on as soon as it is picked; ChangeTexture categories
/// swap the texture when the tool touches the target.
/// </summary>
public enum MakeupPaintType
{
    ChangeTexture,
    PaintTexture,
}
