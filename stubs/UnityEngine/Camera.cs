// Stand-in for UnityEngine.Camera (Unity engine): main camera lookup and a plain perspective/orthographic screen mapping.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
        /// <summary>
        /// Always the pixel rect's ratio here, while Unity also lets aspect be set, which overrides
        /// it until ResetAspect.
        /// </summary>
        public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        // Half height of the view at distance z from the camera.
        float HalfHeight(float z) { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hh = HalfHeight(v.z);
            if (hh == 0f) hh = 1e-6f;
            Rect p = pixelRect;
            return new Vector3(p.x + (v.x / (hh * aspect) + 1f) * 0.5f * p.width, p.y + (v.y / hh + 1f) * 0.5f * p.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            float hh = HalfHeight(position.z);
            float nx = (position.x - p.x) / p.width * 2f - 1f, ny = (position.y - p.y) / p.height * 2f - 1f;
            Transform t = transform;
            return t.position + t.rotation * new Vector3(nx * hh * aspect, ny * hh, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(start, orthographic ? transform.forward : start - transform.position);
        }
    }
}
