using UnityEngine;

public static class Vector3Ext
{
    /// <summary>
    /// The rotation that rolls a sphere of this radius along movement on the ground: about the axis
    /// up x movement, by distance over radius radians. No movement gives no rotation.
    /// </summary>
    public static Quaternion CalculateRotationForSphereFromMovement(Vector3 movement, float radius)
    {
        float distance = movement.magnitude;
        if (distance <= 0.0f)
        {
            return Quaternion.identity;
        }
        return Quaternion.AngleAxis(distance / radius * Mathf.Rad2Deg, Vector3.Cross(Vector3.up, movement));
    }
}
