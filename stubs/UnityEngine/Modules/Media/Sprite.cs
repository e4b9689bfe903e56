// Part of the stand-in for the Unity engine: Sprite (a rectangle of a texture; placeholders are 100x100).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        [SerializeField] private Texture2D m_Texture;

        private Sprite()
        {
        }

        /// <summary>The pivot is not kept: nothing is drawn.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            return sprite;
        }

        /// <summary>The area of the texture, in pixels.</summary>
        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>A placeholder sprite gets a blank texture of its size, named after it, on first use.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height, TextureFormat.ARGB32, false);
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }
    }
}
