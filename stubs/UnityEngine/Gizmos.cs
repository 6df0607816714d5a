// Stand-in for the Unity engine's Gizmos, Matrix4x4 and ColorUtility (UnityEngine).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m33;

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 x = q * new Vector3(s.x, 0f, 0f);
            Vector3 y = q * new Vector3(0f, s.y, 0f);
            Vector3 z = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4
            {
                m00 = x.x, m10 = x.y, m20 = x.z,
                m01 = y.x, m11 = y.y, m21 = y.z,
                m02 = z.x, m12 = z.y, m22 = z.z,
                m03 = pos.x, m13 = pos.y, m23 = pos.z,
                m33 = 1f,
            };
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// Both draw methods do nothing in this stub, whereas Unity draws the sphere in the Scene
        /// view, using color and matrix, when called from a gizmo callback.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return $"{Color.ToByte(color.r):X2}{Color.ToByte(color.g):X2}{Color.ToByte(color.b):X2}";
        }
    }
}
