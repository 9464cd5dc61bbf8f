using strange.extensions.signal.impl;

/// <summary>
/// The clip the salon bride plays, and whether she cross-fades into it.
/// </summary>
public class HairSalonSwitchAnimationSignal : Signal<CCAnimationData, bool>
{
}

/// <summary>
/// True when a spot's foam has come up or been rinsed off; the int is a spot index.
/// </summary>
public class HairSalonShowPaoSignal : Signal<bool, int>
{
}

/// <summary>
/// A step is over: its tool stops taking drags.
/// </summary>
public class HairSalonStepFinish : Signal<HairSalonStepType>
{
}

/// <summary>
/// A tool has done its step; the scene goes on to the next one.
/// </summary>
public class HairSalonToNextStepSignal : Signal<HairSalonStepType>
{
}

/// <summary>
/// The dryer has dried one spot.
/// </summary>
public class HairSalonClearWaterSignal : Signal
{
}

public class HairSalonToggleChangeSignal : Signal
{
}

/// <summary>
/// Plays the completion sparkle for the step.
/// </summary>
public class HairSalonPlayCompletePSSignal : Signal<HairSalonStepType>
{
}

/// <summary>
/// The dryer: 1 drag started, 2 moved, 3 ended.
/// </summary>
public class HairSalonDyeAnimationSignal : Signal<int>
{
}

/// <summary>
/// The index of the spot whose water the dryer cleared.
/// </summary>
public class HairSalonDyeWaterClearSignal : Signal<int>
{
}

/// <summary>
/// The bug popup has closed: the comb may open it again.
/// </summary>
public class HairSalonBacteriaCombResetSignal : Signal
{
}

/// <summary>
/// The scissors cut strand 1 to 4.
/// </summary>
public class HairSalonPutdownHairSignal : Signal<int>
{
}
