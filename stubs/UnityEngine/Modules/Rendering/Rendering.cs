// Part of the stand-in for the Unity engine: rendering state (Renderer, MeshRenderer, Mesh, MeshFilter, Material, Shader, Gizmos); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] protected string m_SortingLayerName = "Default";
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
        public Mesh()
        {
        }

        public Vector3[] vertices { get; set; }

        public Vector2[] uv { get; set; }

        public int[] triangles { get; set; }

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
        [SerializeField] private Texture m_MainTexture;

        protected Material()
        {
        }

        /// <summary>A copy of another material (its name gets " (Instance)", as Renderer.material does in Unity).</summary>
        internal Material(Material source)
        {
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
        protected Shader()
        {
        }

        /// <summary>A placeholder carrying the name.</summary>
        public static Shader Find(string name)
        {
            var shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    /// <summary>Editor drawing; nothing to do here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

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

    /// <summary>No particles exist and nothing reads its state: the calls do nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        private ParticleSystem()
        {
        }

        public void Play(bool withChildren)
        {
        }

        public void Stop(bool withChildren)
        {
        }

        public void Clear()
        {
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
        }
    }
}
