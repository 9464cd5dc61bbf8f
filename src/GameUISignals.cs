using strange.extensions.signal.impl;

// Scene status changes: Ready while a scene switch runs, Play after it.
public class SceneStatusChangedSingal : Signal<SceneStatus> { }

public class SceneStepSingal : Signal { }

public class ShowOrHideToolTipSignal : Signal { }

// Name of a clicked common button, such as "DanceComplete".
public class GameCommonNameButtonSignal : Signal<string> { }

public class HandleCommonNameButtonSignal : Signal { }
