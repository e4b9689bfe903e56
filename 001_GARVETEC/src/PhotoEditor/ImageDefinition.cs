/*
 * Serialized, read-only sprite and offset for one image layer of a photo asset. InstantiateImage
 * builds a new UI Image object sized to the sprite's native pixels, and
 * PhotoAsset.InstantiatePhotoAsset parents it under the asset root and places it at Offset.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// Image definition.
    /// </summary>
    [System.Serializable]
    public class ImageDefinition
    {
        // Image
        [SerializeField]
        private Sprite m_sprite = null;
        public Sprite Sprite
        {
            get { return m_sprite; }
        }

        // Offset
        [SerializeField]
        private Vector2 m_offset;
        public Vector2 Offset
        {
            get { return m_offset; }
        }

        public GameObject InstantiateImage()
        {
            GameObject go = new GameObject();
            Image image = go.AddComponent<Image>();
            image.sprite = m_sprite;
            image.SetNativeSize();
            return go;
        }
    }
}
