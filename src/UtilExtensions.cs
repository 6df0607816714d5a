/*
 * Small math and Unity helpers: angle wrapping with clamping, per-axis Vector3 replace, multiply
 * and clamp, and a Transform shortcut.
 */
using UnityEngine;

public static class UtilExtensions
{
    /// <summary>
    /// Wraps the angle by whole turns until it lies within plus or minus 360, then clamps; for
    /// example 725 becomes 365, then 5, before clamping to min and max.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        while (angle < -360 || angle > 360)
        {
            if (angle < -360)
            {
                angle += 360;
            }
            else if (angle > 360)
            {
                angle -= 360;
            }
        }
        
        return Mathf.Clamp(angle, min, max);
    }

    public static Vector3 SetX(this Vector3 vec, float x)
    {
        return new Vector3(x, vec.y, vec.z);
    }

    public static Vector3 SetY(this Vector3 vec, float y)
    {
        return new Vector3(vec.x, y, vec.z);
    }

    public static Vector3 SetZ(this Vector3 vec, float z)
    {
        return new Vector3(vec.x, vec.y, z);
    }

    /// <summary>
    /// Component-wise product; the Vector3 overload forwards to this one.
    /// </summary>
    public static Vector3 Multiply(this Vector3 vec, float x, float y, float z)
    {
        return new Vector3(vec.x * x, vec.y * y, vec.z * z);
    }

    public static Vector3 Multiply(this Vector3 vec, Vector3 other)
    {
        return vec.Multiply(other.x, other.y, other.z);
    }

    /// <summary>
    /// Vector3 is a struct, so the assignments change only this copy and the caller's vector is
    /// left as it was.
    /// </summary>
    public static Vector3 Clamp(this Vector3 vec, Vector3 min, Vector3 max)
    {
        vec.x = Mathf.Clamp(vec.x, min.x, max.x);
        vec.y = Mathf.Clamp(vec.y, min.y, max.y);
        vec.z = Mathf.Clamp(vec.z, min.z, max.z);

        return vec;
    }

    /// <summary>
    /// Shorthand for transform.gameObject.SetActive.
    /// </summary>
    public static void SetActive(this Transform transform, bool value)
    {
        transform.gameObject.SetActive(value);
    }
}
