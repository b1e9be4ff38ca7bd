// Stand-in for Unity's Camera (UnityEngine): plain, nothing is drawn; settings kept and ScreenPointToRay computed.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, DeferredLighting = 2, DeferredShading = 3 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

        // The first live enabled camera tagged "MainCamera", else the first live enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // A ray from the camera's position through the screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((pos.x / Screen.width * 2f - 1f) * tan * aspect, (pos.y / Screen.height * 2f - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }
}
