// Replacement for FingerGestures: the input component that the game switches on and off. There is
// no touch device here, so the host or a test hands in what a finger did; while the component is
// enabled it is passed on as gesture events.
using System;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public static event Action<DragGesture> OnDrag;
	public static event Action<PinchGesture> OnPinch;
	public static event Action<FingerDownEvent> OnFingerDown;

	public void Drag(ContinuousGesturePhase phase, Vector2 position, Vector2 deltaMove)
	{
		if (isActiveAndEnabled && OnDrag != null)
		{
			OnDrag(new DragGesture { Phase = phase, Position = position, DeltaMove = deltaMove });
		}
	}

	public void Pinch(ContinuousGesturePhase phase, float delta)
	{
		if (isActiveAndEnabled && OnPinch != null)
		{
			OnPinch(new PinchGesture { Phase = phase, Delta = delta });
		}
	}

	public void FingerDown()
	{
		if (isActiveAndEnabled && OnFingerDown != null)
		{
			OnFingerDown(new FingerDownEvent());
		}
	}
}
