// Stand-in for the Unity engine's Camera (UnityEngine).
namespace UnityEngine
{
    /// <summary>
    /// Only None is defined here; Unity's enum also has the Depth, DepthNormals and MotionVectors
    /// flags.
    /// </summary>
    public enum DepthTextureMode
    {
        None = 0,
    }

    public sealed class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
        public float fieldOfView = 60f;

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
    }
}
