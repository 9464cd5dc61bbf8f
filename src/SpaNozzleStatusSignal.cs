/*
 * Declares a StrangeIoC signal type whose dispatch carries a single bool.
 */
using strange.extensions.signal.impl;

public class SpaNozzleStatusSignal : Signal<bool>
{
}
