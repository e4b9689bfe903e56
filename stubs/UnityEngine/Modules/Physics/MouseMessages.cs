// Part of the stand-in for the Unity engine: OnMouseDown/OnMouseDrag/OnMouseUp sent to the collider under the mouse.
namespace UnityEngine
{
    /// <summary>
    /// As Unity's SendMouseEvents: on the frame mouse button 0 goes down, the ray from Camera.main
    /// through Input.mousePosition picks the nearest 3D collider and the nearest 2D collider (each on an
    /// active object, enabled, not on the Ignore Raycast layer); each picked object gets OnMouseDown, then
    /// OnMouseDrag every later frame the button is held, and OnMouseUp on the frame it is released.
    /// Called by the engine once a frame, after the physics step.
    /// </summary>
    internal static class MouseMessages
    {
        private static GameObject s_hit3D;
        private static GameObject s_hit2D;
        private static bool s_held;

        internal static void Process()
        {
            if (Input.GetMouseButtonDown(0))
            {
                s_held = true;
                Pick(out s_hit3D, out s_hit2D);
                Send("OnMouseDown");
            }
            else if (s_held)
            {
                if (Input.GetMouseButton(0))
                {
                    Send("OnMouseDrag");
                }
                else
                {
                    Send("OnMouseUp");
                    s_held = false;
                    s_hit3D = null;
                    s_hit2D = null;
                }
            }
        }

        private static void Send(string message)
        {
            Send(s_hit3D, message);
            if (s_hit2D != s_hit3D)
            {
                Send(s_hit2D, message);
            }
        }

        private static void Send(GameObject go, string message)
        {
            if (go != null && go.activeInHierarchy)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    Messages.Send(mb, message);
                }
            }
        }

        private static void Pick(out GameObject hit3D, out GameObject hit2D)
        {
            hit3D = null;
            hit2D = null;
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            Vector3 mouse = Input.mousePosition;
            Vector3 origin = camera.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, camera.NearClip));
            Vector3 forward = camera.Forward;
            float reach = camera.FarClip - camera.NearClip;

            RaycastHit hit;
            if (Physics.RaycastNearest(origin, forward, reach, out hit))
            {
                hit3D = hit.collider.gameObject;
            }

            // 2D colliders lie in the plane of their object's z: the ray meets it there.
            float best = float.MaxValue;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c == null || !c.Live || c.gameObject.layer == 2 || forward.z == 0f)
                {
                    continue;
                }
                float t = (c.transform.position.z - origin.z) / forward.z;
                if (t < 0f || t > reach || t >= best)
                {
                    continue;
                }
                Vector3 p = origin + forward * t;
                if (c.Contains(new Vector2(p.x, p.y)))
                {
                    best = t;
                    hit2D = c.gameObject;
                }
            }
        }
    }
}
