/*
 * Parameterless signal that SceneSwitchControl dispatches once a scene load finishes.
 */
using strange.extensions.signal.impl;

public class GameLoadLevelFinishedSignal : Signal
{
}
