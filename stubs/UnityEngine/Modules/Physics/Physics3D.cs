// Part of the stand-in for the Unity engine: 3D physics, plain (Rigidbody integration, box/sphere colliders, RaycastAll).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A collider's shape is an axis-aligned box or a sphere in world space (rotation is ignored).</summary>
    public class Collider : Component
    {
        [SerializeField] protected bool m_Enabled = true;

        protected Collider()
        {
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal bool Live
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Distance along the ray to where it enters the shape, or -1. A ray starting inside hits nothing, as in Unity.</summary>
        internal virtual float Raycast(Vector3 origin, Vector3 direction)
        {
            return -1f;
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        private BoxCollider()
        {
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override float Raycast(Vector3 origin, Vector3 direction)
        {
            Vector3 c = transform.position;
            Vector3 s = transform.lossyScale;
            var e = new Vector3(Math.Abs(s.x) * m_Size.x * 0.5f, Math.Abs(s.y) * m_Size.y * 0.5f, Math.Abs(s.z) * m_Size.z * 0.5f);
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { c.x - e.x, c.y - e.y, c.z - e.z };
            float[] hi = { c.x + e.x, c.y + e.y, c.z + e.z };
            bool inside = true;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] < lo[i] || o[i] > hi[i])
                {
                    inside = false;
                }
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (inside || tMax < tMin || tMin < 0f)
            {
                return -1f;
            }
            return tMin;
        }
    }

    public sealed class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;

        private SphereCollider()
        {
        }

        internal override float Raycast(Vector3 origin, Vector3 direction)
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = origin - transform.position;
            float b = Vector3.Dot(oc, direction);
            float c = Vector3.Dot(oc, oc) - r * r;
            if (c <= 0f)
            {
                return -1f;
            }
            float disc = b * b - c;
            if (disc < 0f)
            {
                return -1f;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : -1f;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }
    }

    /// <summary>
    /// Velocity and angular velocity (radians per second, world axes) are moved on by Physics.Simulate
    /// each frame, with gravity. A kinematic body is not moved. A copy made with Instantiate starts at
    /// rest, as in Unity.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_IsKinematic;
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        private Rigidbody()
        {
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        internal void Step(float dt)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_Velocity = m_Velocity + Physics.Gravity * dt;
            Transform t = transform;
            t.position = t.position + m_Velocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 0f)
            {
                // A turn of w * dt radians about the angular velocity's axis, kept a unit quaternion.
                Vector3 axis = m_AngularVelocity / w;
                float sin = (float)Math.Sin(w * dt * 0.5f);
                Quaternion q = new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(w * dt * 0.5f)) * t.rotation;
                float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                t.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
            }
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Every enabled collider on an active object whose layer is in the mask, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask)
        {
            var hits = new List<RaycastHit>();
            float length = direction.magnitude;
            if (length <= 0f || maxDistance <= 0f)
            {
                return hits.ToArray();
            }
            Vector3 d = direction / length;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.Live || ((1 << c.gameObject.layer) & layermask) == 0)
                {
                    continue;
                }
                float t = c.Raycast(origin, d);
                if (t < 0f || t > maxDistance)
                {
                    continue;
                }
                hits.Add(new RaycastHit { m_Collider = c, m_Distance = t });
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits.ToArray();
        }

        /// <summary>Nearest hit on any layer but Ignore Raycast, within maxDistance; false if none.</summary>
        internal static bool RaycastNearest(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, ~(1 << 2));
            hit = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        /// <summary>One step for every body on an active object (called by the engine each frame, after FixedUpdate).</summary>
        internal static void Simulate(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body != null && body.gameObject.activeInHierarchy)
                {
                    body.Step(dt);
                }
            }
        }
    }
}
