using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    // Finger gestures on the scene, shared by all contexts.
    public class TapGestureSignal : Signal<TapGesture> { }

    public class DragGestureSignal : Signal<DragGesture> { }

    /// <summary>
    /// Carries the same DragGesture type as DragGestureSignal, but on its own signal.
    /// </summary>
    public class TwoFingerDragGestureSignal : Signal<DragGesture> { }

    public class PinchGestureSignal : Signal<PinchGesture> { }

    public class SwipeGestureSignal : Signal<SwipeGesture> { }

    public class DownEventSignal : Signal<FingerDownEvent> { }

    /// <summary>
    /// Carries no data, unlike DownEventSignal.
    /// </summary>
    public class UpEventSignal : Signal { }

    public class EnableFingerGestureSignal : Signal<bool> { }
}
