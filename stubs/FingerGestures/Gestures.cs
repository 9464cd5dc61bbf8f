// Replacement for FingerGestures: the gesture and finger event data that the gesture signals carry.
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended,
	Finished = Ended
}

public class DragGesture
{
	public ContinuousGesturePhase Phase { get; set; }
	public Vector2 Position { get; set; }
	public Vector2 DeltaMove { get; set; }
}

public class PinchGesture
{
	public ContinuousGesturePhase Phase { get; set; }
	public float Delta { get; set; }
}

public class TapGesture
{
}

public class SwipeGesture
{
}

public class FingerDownEvent
{
}
