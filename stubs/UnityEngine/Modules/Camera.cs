// Part of the stand-in for the Unity engine: Camera, orthographic only (screen, viewport and world conversions).
namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking along its forward axis (+z unrotated). It sees 2 * orthographicSize
    /// world units of height and the screen's aspect (Screen.width / Screen.height) of width, centred on
    /// its position. Screen points are pixels from the bottom left; their z is the distance in front of
    /// the camera. Nothing is rendered.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;

        protected Camera()
        {
        }

        /// <summary>The enabled camera tagged MainCamera, or null.</summary>
        public static Camera main
        {
            get
            {
                GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
                Camera c = tagged != null ? tagged.GetComponent<Camera>() : null;
                return c != null && c.enabled ? c : null;
            }
        }

        internal float NearClip
        {
            get { return m_NearClipPlane; }
        }

        internal float FarClip
        {
            get { return m_FarClipPlane; }
        }

        internal Vector3 Forward
        {
            get { return transform.rotation * new Vector3(0f, 0f, 1f); }
        }

        private float Aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = m_OrthographicSize;
            float w = h * Aspect;
            var local = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float h = m_OrthographicSize;
            float w = h * Aspect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                w != 0f ? local.x / (2f * w) + 0.5f : 0.5f,
                h != 0f ? local.y / (2f * h) + 0.5f : 0.5f,
                local.z);
        }
    }
}
