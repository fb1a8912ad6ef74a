// Stands in for FingerGestures (gestures and their recognizers): a recognizer hands a gesture given to Raise to its object as OnTap/OnSwipe.
using System;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    [Flags]
    public enum SwipeDirection
    {
        Right = 1 << 0, Left = 1 << 1, Up = 1 << 2, Down = 1 << 3,
        UpperLeftDiagonal = 1 << 4, UpperRightDiagonal = 1 << 5, LowerRightDiagonal = 1 << 6, LowerLeftDiagonal = 1 << 7,
    }

    // Scales by the screen density against 160 dpi; the stand-in screen has none, so the scale is 1.
    public static float GetAdjustedPixelDistance(float rawPixelDistance) { return rawPixelDistance; }
}

public class Gesture
{
    public Vector2 Position;
}

public class TapGesture : Gesture { }

public class SwipeGesture : Gesture
{
    public Vector2 Move;
    public FingerGestures.SwipeDirection Direction;
}

public abstract class GestureRecognizer : MonoBehaviour { }

public abstract class GestureRecognizer<T> : GestureRecognizer where T : Gesture
{
    protected abstract string EventMessageName { get; }

    // What the input device would do on a recognised gesture; an enabled recognizer only.
    public void Raise(T gesture)
    {
        if (enabled && gameObject.activeInHierarchy)
            gameObject.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
    }
}

public class TapRecognizer : GestureRecognizer<TapGesture>
{
    protected override string EventMessageName { get { return "OnTap"; } }
}

public class FastSwipeRecognizer : GestureRecognizer<SwipeGesture>
{
    protected override string EventMessageName { get { return "OnSwipe"; } }
}
