using UnityEngine;

/// <summary>
/// Sits on the ball beside PlayerController and turns a swipe into a kick direction: 1 for an upward
/// swipe, 2 for a sideways one. The value stays until PlayerController.kick clears it to 0.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
    public int direction;

    void OnEnable() { FingerGestures.OnSwipe += OnSwipe; }

    void OnDisable() { FingerGestures.OnSwipe -= OnSwipe; }

    void OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection swipe, float velocity)
    {
        if (swipe == FingerGestures.SwipeDirection.Up) direction = 1;
        else if (swipe == FingerGestures.SwipeDirection.Left || swipe == FingerGestures.SwipeDirection.Right) direction = 2;
    }
}
