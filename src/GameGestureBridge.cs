using TabTale;
using TabTale.Zenmenia;

/// <summary>
/// Hands the gestures that FingerGestures recognizes on to the game's gesture signals, which the
/// scenes listen to for scrolling the map and turning the character.
/// </summary>
public class GameGestureBridge : GameView
{
    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public PinchGestureSignal pinchGestureSignal { get; set; }

    [Inject]
    public DownEventSignal downEventSignal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        FingerGestures.OnDrag += dragGestureSignal.Dispatch;
        FingerGestures.OnPinch += pinchGestureSignal.Dispatch;
        FingerGestures.OnFingerDown += downEventSignal.Dispatch;
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        FingerGestures.OnDrag -= dragGestureSignal.Dispatch;
        FingerGestures.OnPinch -= pinchGestureSignal.Dispatch;
        FingerGestures.OnFingerDown -= downEventSignal.Dispatch;
    }
}
