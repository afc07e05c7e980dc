// Stand-in for the EasyTouch plug-in (not the plug-in): its static gesture events, raised each frame from the
// engine's touches by the EasyTouch object in the scene. Only the gesture's swipe direction is filled.
using System;
using System.Linq;
using UnityEngine;

public class Gesture
{
    public EasyTouch.SwipeDirection swipe;
    public float deltaPinch;
    public float twistAngle;
    public UnityEngine.Vector2 position;
    public UnityEngine.Vector2 deltaPosition;
    public UnityEngine.Vector2 swipeVector;
    public float swipeLength;
    public int fingerIndex;
    public int touchCount;
    public UnityEngine.GameObject pickedObject;
}

public class EasyTouch : UnityEngine.MonoBehaviour
{
    public enum SwipeDirection { None, Left, Right, Up, Down, UpLeft, UpRight, DownLeft, DownRight, Other, All }
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event SwipeHandler On_Swipe;

    static readonly SwipeDirection[] s_directions = { SwipeDirection.Right, SwipeDirection.UpRight, SwipeDirection.Up, SwipeDirection.UpLeft,
        SwipeDirection.Left, SwipeDirection.DownLeft, SwipeDirection.Down, SwipeDirection.DownRight };

    /// <summary>One finger moving is a swipe in the nearest of eight directions; two fingers closing or opening a pinch.</summary>
    void Update()
    {
        var touches = Input.touches;
        if (touches.Length == 1 && touches[0].phase == TouchPhase.Moved && On_Swipe != null)
        {
            var d = touches[0].deltaPosition;
            int sector = (int)Math.Round(Math.Atan2(d.y, d.x) / (Math.PI / 4));
            On_Swipe(new Gesture { swipe = s_directions[(sector + 8) % 8] });
        }
        else if (touches.Length == 2 && touches.Any(t => t.phase == TouchPhase.Moved))
        {
            float now = Vector2.Distance(touches[0].position, touches[1].position);
            float before = Vector2.Distance(touches[0].position - touches[0].deltaPosition, touches[1].position - touches[1].deltaPosition);
            if (now < before && On_PinchIn != null) On_PinchIn(new Gesture());
            if (now > before && On_PinchOut != null) On_PinchOut(new Gesture());
        }
    }
}
