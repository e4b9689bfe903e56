// Part of the stand-in for the Unity engine: textures (Texture, Texture2D with real pixels and PNG through BigGustave, WebCamTexture).
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 100;
        [SerializeField] protected int m_Height = 100;

        protected Texture()
        {
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    /// <summary>
    /// Keeps its pixels: rows from the bottom up, as Unity's GetPixels/SetPixels order them. A placeholder
    /// (created from a name only) is 100x100 and transparent black.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private Color[] m_pixels;

        private Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
        }

        private Color[] Pixels
        {
            get
            {
                if (m_pixels == null || m_pixels.Length != m_Width * m_Height)
                {
                    m_pixels = new Color[m_Width * m_Height];
                }
                return m_pixels;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Width * m_Height)
            {
                throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            }
            m_pixels = (Color[])colors.Clone();
        }

        /// <summary>Pixels are used as they are set; there is no GPU copy to update.</summary>
        public void Apply()
        {
        }

        /// <summary>New size; the contents are cleared (Unity leaves them undefined).</summary>
        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_pixels = new Color[m_Width * m_Height];
            return true;
        }

        /// <summary>Reads the frame on screen, which is blank: the area becomes opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            var black = new Color(0f, 0f, 0f, 1f);
            for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
            {
                for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
                {
                    Pixels[y * m_Width + x] = black;
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, m_Width);
            int h = Math.Max(1, m_Height);
            PngBuilder builder = PngBuilder.Create(w, h, true);
            if (m_Width > 0 && m_Height > 0)
            {
                Color[] px = Pixels;
                for (int y = 0; y < h; y++)
                {
                    int row = h - 1 - y;
                    for (int x = 0; x < w; x++)
                    {
                        Color c = px[row * w + x];
                        builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, y);
                    }
                }
            }
            using (var stream = new MemoryStream())
            {
                builder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>Decodes a PNG into this texture, taking its size; false (texture unchanged) for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            int w = png.Width;
            int h = png.Height;
            var px = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                int row = h - 1 - y;
                for (int x = 0; x < w; x++)
                {
                    Pixel p = png.GetPixel(x, y);
                    px[row * w + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            m_Width = w;
            m_Height = h;
            m_pixels = px;
            return true;
        }

        private static byte ToByte(float v)
        {
            return (byte)Math.Round(Mathf.Clamp01(v) * 255f);
        }
    }

    /// <summary>A camera feed; none is ever opened (the phone's camera activity takes the photo), so it has nothing to show.</summary>
    public sealed class WebCamTexture : Texture
    {
        private WebCamTexture()
        {
        }

        public Color[] GetPixels()
        {
            return new Color[m_Width * m_Height];
        }

        public void Stop()
        {
        }
    }
}
