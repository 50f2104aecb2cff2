using UnityEngine;

public static class MathsExtentionScript
{
    /// <summary>
    /// The point where the main camera's ray through screenPos meets the plane, or zero where it
    /// misses.
    /// </summary>
    public static Vector3 ScreenPositionToPlane(Vector3 screenPos, Plane plane)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        float distance;
        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }
        return Vector3.zero;
    }
}
