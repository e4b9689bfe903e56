// Part of the stand-in for the Unity engine: 2D physics, plain (Rigidbody2D integration, box/circle colliders, OnCollisionEnter2D).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A 2D collider's shape lies in the XY plane: an axis-aligned box or a circle around the transform
    /// position, sized by the lossy scale (rotation is ignored).
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] protected bool m_IsTrigger;

        private static int s_nextId;
        private int m_id;

        protected Collider2D()
        {
        }

        internal int Id
        {
            get
            {
                if (m_id == 0)
                {
                    m_id = ++s_nextId;
                }
                return m_id;
            }
        }

        internal bool Live
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        internal bool IsTrigger
        {
            get { return m_IsTrigger; }
        }

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 c = transform.position;
                return new Vector2(c.x, c.y);
            }
        }

        internal Vector2 AbsScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        /// <summary>The body this collider moves with: on its object or a parent.</summary>
        internal Rigidbody2D AttachedBody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>Whether the point (x, y; z ignored) is inside; false when the collider is disabled or inactive.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            return Live && Contains(point);
        }

        internal virtual bool Contains(Vector2 p)
        {
            return false;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            var boxA = a as BoxCollider2D;
            var boxB = b as BoxCollider2D;
            var circleA = a as CircleCollider2D;
            var circleB = b as CircleCollider2D;
            if (boxA != null && boxB != null)
            {
                Vector2 ca = a.WorldCenter, cb = b.WorldCenter, ha = boxA.HalfSize, hb = boxB.HalfSize;
                return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
            }
            if (circleA != null && circleB != null)
            {
                Vector2 ca = a.WorldCenter, cb = b.WorldCenter;
                float r = circleA.WorldRadius + circleB.WorldRadius;
                float dx = ca.x - cb.x, dy = ca.y - cb.y;
                return dx * dx + dy * dy < r * r;
            }
            return boxA != null ? BoxCircle(boxA, circleB) : BoxCircle(boxB, circleA);
        }

        private static bool BoxCircle(BoxCollider2D box, CircleCollider2D circle)
        {
            Vector2 cb = box.WorldCenter, h = box.HalfSize, cc = circle.WorldCenter;
            float nx = Math.Max(cb.x - h.x, Math.Min(cc.x, cb.x + h.x));
            float ny = Math.Max(cb.y - h.y, Math.Min(cc.y, cb.y + h.y));
            float dx = cc.x - nx, dy = cc.y - ny, r = circle.WorldRadius;
            return dx * dx + dy * dy < r * r;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        private BoxCollider2D()
        {
        }

        internal Vector2 HalfSize
        {
            get
            {
                Vector2 s = AbsScale;
                return new Vector2(s.x * Math.Abs(m_Size.x) * 0.5f, s.y * Math.Abs(m_Size.y) * 0.5f);
            }
        }

        internal override bool Contains(Vector2 p)
        {
            Vector2 c = WorldCenter, h = HalfSize;
            return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        private CircleCollider2D()
        {
        }

        internal float WorldRadius
        {
            get
            {
                Vector2 s = AbsScale;
                return Math.Abs(m_Radius) * Math.Max(s.x, s.y);
            }
        }

        internal override bool Contains(Vector2 p)
        {
            Vector2 c = WorldCenter;
            float dx = p.x - c.x, dy = p.y - c.y, r = WorldRadius;
            return dx * dx + dy * dy <= r * r;
        }
    }

    /// <summary>
    /// Velocity (units per second) is moved on by Physics2D.Simulate each frame, with gravity (0, -9.81)
    /// times gravityScale; angular velocity is only held (the game never sets one that is not zero). A
    /// kinematic body is not moved. A copy made with Instantiate starts at rest, as in Unity.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private bool m_IsKinematic;
        private Vector2 m_Velocity;
        private float m_AngularVelocity;

        private Rigidbody2D()
        {
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public float angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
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
            m_Velocity = new Vector2(m_Velocity.x, m_Velocity.y - 9.81f * m_GravityScale * dt);
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
        }
    }

    /// <summary>What OnCollisionEnter2D receives: the other side of the contact.</summary>
    public class Collision2D
    {
        private readonly Collider2D m_Collider;

        internal Collision2D(Collider2D other)
        {
            m_Collider = other;
        }

        public Collider2D collider
        {
            get { return m_Collider; }
        }
    }

    public static class Physics2D
    {
        private static HashSet<long> s_touching = new HashSet<long>();

        /// <summary>
        /// Moves the bodies, then sends OnCollisionEnter2D to both objects for each pair of enabled,
        /// non-trigger colliders on active objects that starts to overlap, when at least one of them moves
        /// with a non-kinematic Rigidbody2D (as Unity pairs dynamic bodies with dynamic, kinematic or static
        /// ones). Called by the engine each frame, after Physics.Simulate.
        /// </summary>
        internal static void Simulate(float dt)
        {
            if (dt > 0f)
            {
                foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                {
                    if (body != null && body.gameObject.activeInHierarchy)
                    {
                        body.Step(dt);
                    }
                }
            }

            var colliders = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c != null && c.Live && !c.IsTrigger)
                {
                    colliders.Add(c);
                    bodies.Add(c.AttachedBody);
                }
            }

            var touching = new HashSet<long>();
            var enters = new List<KeyValuePair<int, int>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody2D a = bodies[i], b = bodies[j];
                    if (a != null && a == b)
                    {
                        continue;
                    }
                    bool dynamic = (a != null && !a.isKinematic) || (b != null && !b.isKinematic);
                    if (!dynamic || !Collider2D.Overlap(colliders[i], colliders[j]))
                    {
                        continue;
                    }
                    long key = Key(colliders[i].Id, colliders[j].Id);
                    touching.Add(key);
                    if (!s_touching.Contains(key))
                    {
                        enters.Add(new KeyValuePair<int, int>(i, j));
                    }
                }
            }
            s_touching = touching;

            foreach (KeyValuePair<int, int> pair in enters)
            {
                Collider2D a = colliders[pair.Key], b = colliders[pair.Value];
                SendEnter(a, b);
                SendEnter(b, a);
            }
        }

        private static void SendEnter(Collider2D self, Collider2D other)
        {
            if (self == null || other == null || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            var collision = new Collision2D(other);
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
            {
                Messages.Send(mb, "OnCollisionEnter2D", collision, true);
            }
        }

        private static long Key(int a, int b)
        {
            return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
        }
    }
}
