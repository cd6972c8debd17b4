using UnityEngine;

/// <summary>
/// Eased interpolations.
/// </summary>
public static class Interpolation
{
    /// <summary>
    /// Eases in and out between start and end: t is clamped to 0..1 and shaped by 3t^2 - 2t^3.
    /// </summary>
    public static Vector3 Hermite(Vector3 start, Vector3 end, float t)
    {
        t = Mathf.Clamp01(t);
        float h = t * t * (3f - 2f * t);
        return start + (end - start) * h;
    }
}
