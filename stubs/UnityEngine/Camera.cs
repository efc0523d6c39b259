// Stand-in for the engine's Camera: a plain pin-hole projection (perspective, or orthographic when set) over Screen.width/height; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float near = 0.3f;
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.all)
                    if (go && go.activeInHierarchy && go.tag == "MainCamera")
                        foreach (var c in go.components)
                            if (c is Camera cam && cam && cam.enabled) return cam;
                return null;
            }
        }

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        void HalfView(out float halfW, out float halfH)
        {
            halfH = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
            halfW = halfH * Screen.width / Screen.height;
        }

        // The ray starts on the near plane, as in the engine.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            HalfView(out float halfW, out float halfH);
            float x = pos.x / Screen.width * 2f - 1f, y = pos.y / Screen.height * 2f - 1f;
            var t = transform;
            if (orthographic)
                return new Ray(t.position + t.rotation * new Vector3(x * halfW, y * halfH, near), t.forward);
            var local = new Vector3(x * halfW, y * halfH, 1f);
            return new Ray(t.position + t.rotation * (local * near), t.rotation * local);
        }

        // Screen pixels in x and y; z is the distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            HalfView(out float halfW, out float halfH);
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = orthographic ? 1f : local.z;
            if (depth == 0f) depth = 1e-6f;
            float x = local.x / (depth * halfW), y = local.y / (depth * halfH);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
