// Part of the stand-in for the Unity engine: WWW for local files (a file:// URL or a plain path), read at once.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Reads the whole file in the constructor, so it is done at once. `error` is set when the file
    /// cannot be read. `texture` decodes the bytes as a PNG into a new texture on each call; bytes
    /// that are not an image give an 8x8 placeholder, as Unity gives its "?" image.
    /// </summary>
    public sealed class WWW
    {
        private readonly string m_url;
        private byte[] m_bytes;
        private readonly string m_error;

        public WWW(string url)
        {
            m_url = url;
            string path = LocalPath(url);
            try
            {
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_error = "Couldn't open file " + path + ": " + e.Message;
            }
        }

        public string error
        {
            get { return m_error; }
        }

        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                if (m_bytes != null)
                {
                    tex.LoadImage(m_bytes);
                }
                tex.name = m_url ?? string.Empty;
                return tex;
            }
        }

        /// <summary>Lets go of the bytes read.</summary>
        public void Dispose()
        {
            m_bytes = null;
        }

        private static string LocalPath(string url)
        {
            if (url == null)
            {
                return string.Empty;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    return new Uri(url).LocalPath;
                }
                catch (UriFormatException)
                {
                    return url.Substring("file://".Length);
                }
            }
            return url;
        }
    }
}
