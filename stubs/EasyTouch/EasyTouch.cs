// Stand-in for the EasyTouch plug-in (not the plug-in): its static gesture events.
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

}
