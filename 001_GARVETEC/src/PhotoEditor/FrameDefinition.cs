/*
 * Serialized frame data for a photo asset: a sprite that can be replaced at runtime, and a
 * read-only offset.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// Frame defition class solely for PhotoAsset.cs
    /// </summary>
    [System.Serializable]
    public class FrameDefinition
    {
        [SerializeField]
        private Sprite m_sprite = null;
        public Sprite Sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        [SerializeField]
        private Vector2 m_offset;
        public Vector2 Offset
        {
            get { return m_offset; }
        }

        /// <summary>
        /// Returns an unparented object whose Image matches the sprite's pixel size. Offset is not
        /// applied here, so the caller must position the object.
        /// </summary>
        public GameObject InstantiateFrame()
        {
            GameObject newGo = new GameObject();
            Image newImg = newGo.AddComponent<Image>();
            newImg.sprite = m_sprite;
            newImg.SetNativeSize();
            return newGo;
        }
    }
}
