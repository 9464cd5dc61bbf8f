/// <summary>
/// The part of the body a makeup category paints; each target has one paint executor.
/// </summary>
public enum MakeupTargetType
{
    Eyecolor,
    Eyebrow,
    Eyelash,
    Eyelid,
    Painting,
    Cheek,
    Lip,
}
