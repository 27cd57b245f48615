using UnityEngine;

/// <summary>
/// 三阶贝塞尔曲线: a cubic Bezier curve from p0 to p3, bent by the control points p1 and p2.
/// </summary>
public class Bezier
{
    private Vector3 mP0;
    private Vector3 mP1;
    private Vector3 mP2;
    private Vector3 mP3;

    public Bezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        mP0 = p0;
        mP1 = p1;
        mP2 = p2;
        mP3 = p3;
    }

    /// <summary>
    /// The point at t, from 0 (p0) to 1 (p3).
    /// </summary>
    public Vector3 GetPointAtTime(float t)
    {
        float u = 1f - t;
        return u * u * u * mP0 + 3f * u * u * t * mP1 + 3f * u * t * t * mP2 + t * t * t * mP3;
    }
}
