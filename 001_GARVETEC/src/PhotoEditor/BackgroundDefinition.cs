/*
 * Serialized sprite and offset for one background layer of a photo asset. InstantiateBackground
 * wraps the sprite in a new UI Image at native size, and PhotoAsset.InstantiatePhotoAsset then
 * parents that object and applies Offset.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// Background definition class solely for PhotoAsset
    /// </summary>
    [System.Serializable]
    public class BackgroundDefinition
    {
        //Sprite
        [SerializeField]
        private Sprite m_sprite = null;
        public Sprite Sprite
        {
            get { return m_sprite; }
            set { m_sprite = value;}
        }

        //Offset
        [SerializeField]
        private Vector2 m_offset;
        /// <summary>
        /// Offset has no setter, so it comes only from serialized data.
        /// </summary>
        public Vector2 Offset
        {
            get { return m_offset; }
        }

        public GameObject InstantiateBackground()
        {
            GameObject newGo = new GameObject();
            Image newImg = newGo.AddComponent<Image>();
            newImg.sprite = m_sprite;
            newImg.SetNativeSize();
            return newGo;
        }
    }
}
