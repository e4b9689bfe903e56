using System;
using UnityEngine;
namespace GARVETEC {
    /// <summary>
    /// One page of a hero's bio: the icon of its info button and the ids of its texts.
    /// </summary>
    [Serializable]
    public class BioInfo {
        [SerializeField] Sprite m_buttonIcon;
        [SerializeField] string m_headingTextId;
        [SerializeField] string m_bodyTextId;
        public Sprite ButtonIcon {
            get {
                return m_buttonIcon;
            }
        }
        public string HeadingTextId {
            get {
                return m_headingTextId;
            }
        }
        public string BodyTextId {
            get {
                return m_bodyTextId;
            }
        }
    }
}
