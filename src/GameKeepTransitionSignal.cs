/*
 * Bool signal; while it is true, SceneSwitchControl holds its transition open.
 */
using strange.extensions.signal.impl;

public class GameKeepTransitionSignal : Signal<bool>
{
}
