// Stand-in for the FingerGestures input plug-in: the swipe event, raised by the host's swipe command.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }
	public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
	public static event SwipeEventHandler OnSwipe;
	// A fresh start of the player forgets the listeners of the scene before.
	static FingerGestures() { Engine.ResetParts += () => OnSwipe = null; }

	/// <summary>The host's swipe: raises OnSwipe for every listener.</summary>
	public static void RaiseSwipe(Vector2 startPos, SwipeDirection direction, float velocity) => OnSwipe?.Invoke(startPos, direction, velocity);
}
