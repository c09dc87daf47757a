// Stand-in for the EasyTouch plug-in: the touch-down and simple-tap events, raised by the host's tap.
using UnityEngine;

public class Gesture
{
	public Vector2 position;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);

	public static event TouchDownHandler On_TouchDown;
	public static event SimpleTapHandler On_SimpleTap;

	/// <summary>A finger touching the screen at that point and lifting at once.</summary>
	public static void Tap(Vector2 screenPosition)
	{
		Gesture gesture = new Gesture { position = screenPosition };
		if (On_TouchDown != null) On_TouchDown(gesture);
		if (On_SimpleTap != null) On_SimpleTap(gesture);
	}
}
