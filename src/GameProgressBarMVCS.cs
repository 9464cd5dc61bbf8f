/*
 * Declares two StrangeIoC signals: one that dispatches an int, one with no payload.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class ProcessBarAddSignal : Signal<int> { }
public class ProcessBarFinishedSignal : Signal { }
