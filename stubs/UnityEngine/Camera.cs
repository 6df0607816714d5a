// Stand-in for the Unity engine's Camera (UnityEngine).
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
    }

    public sealed class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go._tag == "MainCamera" && go.activeInHierarchy)
                    {
                        foreach (Component c in go._components)
                        {
                            if (c is Camera cam && cam._enabled && !cam._destroyed)
                            {
                                return cam;
                            }
                        }
                    }
                }
                return null;
            }
        }

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = pixelWidth;
            float h = pixelHeight;
            if (orthographic)
            {
                return new Vector3(w / 2f + local.x / (orthographicSize * aspect) * w / 2f, h / 2f + local.y / orthographicSize * h / 2f, local.z);
            }
            float f = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(w / 2f + local.x * f / aspect / z * w / 2f, h / 2f + local.y * f / z * h / 2f, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = (pos.x / pixelWidth - 0.5f) * 2f;
            float ny = (pos.y / pixelHeight - 0.5f) * 2f;
            if (orthographic)
            {
                Vector3 origin = transform.TransformPoint(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f));
                return new Ray(origin, transform.forward);
            }
            float t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            Vector3 dir = transform.rotation * new Vector3(nx * t * aspect, ny * t, 1f);
            return new Ray(transform.position, dir);
        }

        public Ray ViewportPointToRay(Vector3 pos) => ScreenPointToRay(new Vector3(pos.x * pixelWidth, pos.y * pixelHeight, pos.z));
    }
}
