// Part of the stand-in for the Unity engine: rendering state (Renderer, MeshRenderer, Mesh, MeshFilter, Material, Shader, Gizmos); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] protected string m_SortingLayerName = "Default";
        [SerializeField] protected int m_SortingOrder;
        private bool m_materialIsInstance;

        protected Renderer()
        {
        }

        /// <summary>
        /// As in Unity, reading it gives this renderer its own copy of the shared material first
        /// ("<name> (Instance)"), so changes do not reach the asset or other renderers.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !m_materialIsInstance)
                {
                    m_Material = new Material(m_Material);
                    m_materialIsInstance = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_materialIsInstance = false;
            }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        private MeshRenderer()
        {
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private int[] m_triangles = new int[0];

        public Mesh()
        {
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_uv.Clone(); }
            set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public int[] triangles
        {
            get { return (int[])m_triangles.Clone(); }
            set { m_triangles = value != null ? (int[])value.Clone() : new int[0]; }
        }

        public void RecalculateNormals()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        private MeshFilter()
        {
        }

        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Texture m_MainTexture;

        protected Material()
        {
        }

        /// <summary>A copy of another material (its name gets " (Instance)", as Renderer.material does in Unity).</summary>
        internal Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_MainTexture = source.m_MainTexture;
            name = source.name + " (Instance)";
        }

        public Texture mainTexture
        {
            get { return m_MainTexture; }
            set { m_MainTexture = value; }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();

        protected Shader()
        {
        }

        /// <summary>A named placeholder, the same one for the same name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (name == null)
            {
                return null;
            }
            if (!s_found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_found[name] = shader;
            }
            return shader;
        }
    }

    /// <summary>Editor drawing; nothing to do here.</summary>
    public sealed class Gizmos
    {
        private static Color s_color = new Color(1f, 1f, 1f, 1f);

        private Gizmos()
        {
        }

        public static Color color
        {
            get { return s_color; }
            set { s_color = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>Playing state only (playing from creation when playOnAwake); no particles exist.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool? m_playing;

        private ParticleSystem()
        {
        }

        public bool isPlaying
        {
            get { return m_playing ?? m_PlayOnAwake; }
        }

        public void Play(bool withChildren)
        {
            Set(true, withChildren);
        }

        public void Stop(bool withChildren)
        {
            Set(false, withChildren);
        }

        public void Clear()
        {
        }

        /// <summary>Fast-forwards by t seconds (restart: from the start); leaves the system paused, as in Unity.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            Set(false, withChildren);
        }

        private void Set(bool playing, bool withChildren)
        {
            m_playing = playing;
            if (!withChildren)
            {
                return;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.m_playing = playing;
            }
        }
    }
}
