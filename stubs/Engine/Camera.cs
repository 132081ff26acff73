// Stand-in for the engine's Camera: a pinhole (or orthographic) projection from its transform onto the 1920x1080 screen; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Vertical, in degrees.
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        // Viewport x, y in 0..1 from the bottom left; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float x = Vector3.Dot(d, transform.right), y = Vector3.Dot(d, transform.up), z = Vector3.Dot(d, transform.forward);
            float halfHeight = HalfHeight(z);
            return new Vector3(x / (halfHeight * aspect) * 0.5f + 0.5f, y / halfHeight * 0.5f + 0.5f, z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float x = (position.x - 0.5f) * 2f * halfHeight * aspect, y = (position.y - 0.5f) * 2f * halfHeight;
            return transform.position + transform.right * x + transform.up * y + transform.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        // From the near plane, away from the camera through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : (origin - transform.position).normalized;
            return new Ray(origin, direction);
        }

        // Half the view's height at distance z.
        private float HalfHeight(float z)
        {
            if (orthographic) return orthographicSize;
            return z * MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
        }
    }
}
