using UnityEngine;

public static class MathfExt
{
    /// <summary>
    /// Linear from a at t = 0 to b at t = midT, then linear from b to c at t = 1.
    /// </summary>
    public static float Lerp3(float a, float b, float c, float midT, float t)
    {
        if (t < midT)
        {
            return Mathf.Lerp(a, b, Mathf.InverseLerp(0.0f, midT, t));
        }
        return Mathf.Lerp(b, c, Mathf.InverseLerp(midT, 1.0f, t));
    }
}
