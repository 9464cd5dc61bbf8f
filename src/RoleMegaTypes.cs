/// <summary>
/// Face and body parts that carry per-role morph weights and colours.
/// </summary>
public enum RoleMegaTypes
{
    Head,
    Eyecolor,
    Eyebrow,
    Eyelash,
    Body,
}
