// Stand-in for the Unity engine: Camera (orthographic screen-to-world mapping; Camera.main is the one tagged MainCamera).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        public static Camera current { get; private set; }

        // The first enabled camera of an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static void SetupCurrent(Camera cur) { current = cur; }

        // Screen pixels (origin bottom-left) to the world; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = m_OrthographicSize, w = h * aspect;
            float sx = Screen.width > 0 ? position.x / Screen.width : 0f, sy = Screen.height > 0 ? position.y / Screen.height : 0f;
            Transform t = transform;
            Quaternion r = t.rotation;
            return t.position + r * Vector3.right * ((sx * 2f - 1f) * w) + r * Vector3.up * ((sy * 2f - 1f) * h) + r * Vector3.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float h = m_OrthographicSize, w = h * aspect;
            Transform t = transform;
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 local = inv * (position - t.position);
            return new Vector3((local.x / w + 1f) / 2f * Screen.width, (local.y / h + 1f) / 2f * Screen.height, local.z);
        }
    }
}
