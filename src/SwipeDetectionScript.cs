using UnityEngine;

/// <summary>
/// Reads the player's swipes. lastSwipeDirection is Vector only from the Update in which a swipe
/// ends until the next Update, so an old swipe never throws a later ball.
/// </summary>
public class SwipeDetectionScript : MonoBehaviour
{
    public enum ESwipe
    {
        None,
        Vector
    }

    // In screen heights; a shorter press and release is a tap.
    private const float minSwipeLength = 0.05f;

    public ESwipe lastSwipeDirection { get; private set; }
    // The swipe's direction on the screen, of length 1.
    public Vector3 lastSwipeVector { get; private set; }
    // The swipe's length in screen heights over its duration in seconds.
    public float lastSwipeSpeed { get; private set; }

    private Vector3 startPosition;
    private float duration;

    void Update()
    {
        lastSwipeDirection = ESwipe.None;
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            duration = 0.0f;
        }
        else if (Input.GetMouseButton(0))
        {
            duration += Time.unscaledDeltaTime;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            duration += Time.unscaledDeltaTime;
            Vector3 swipe = Input.mousePosition - startPosition;
            float length = swipe.magnitude / Screen.height;
            if (length >= minSwipeLength)
            {
                lastSwipeDirection = ESwipe.Vector;
                lastSwipeVector = swipe.normalized;
                lastSwipeSpeed = length / duration;
            }
        }
    }
}
