using strange.extensions.signal.impl;

/// <summary>
/// The spa step that has just been set up.
/// </summary>
public class SpaCategorySignal : Signal<SpaCategory>
{
}

/// <summary>
/// A tool reports its step done; the step list moves on from it.
/// </summary>
public class SpaNextSignal : Signal<SpaCategory>
{
}
