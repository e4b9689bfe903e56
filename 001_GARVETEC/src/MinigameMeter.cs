/*
 * An animated horizontal fill meter. SetFill stores a target fraction, FixedUpdate eases the
 * current fraction toward it at the physics step rate, and Update resizes the mask to that
 * fraction of the width measured at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    public class MinigameMeter : MonoBehaviour {
        #region Private Variables

        private const float FillSlack = 0.15f;

        [SerializeField] private Image m_badgeSprite;
        [SerializeField] private RectTransform m_mask;
        private float m_maskBaseWidth;

        private float m_currentPercentage;
        private float m_targetFillPercentage;

        #endregion

        #region Public Properties

        public Image BadgeSprite {
            get { return m_badgeSprite; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start () {
            // The mask's width at start counts as full, and Start then sets the target to empty.
            m_maskBaseWidth = m_mask.sizeDelta.x;
            SetFill(0.0f);
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update () {
            // At a fraction of 0.5 and a base width of 400, the mask is set 200 wide.
            m_mask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_currentPercentage * m_maskBaseWidth);
        }

        void FixedUpdate() {
            // Moves 15% of the remaining gap per fixed step: from 0 toward 1 it reaches 0.15, then
            // 0.2775, and only comes close to the target without exactly reaching it.
            m_currentPercentage = Mathf.Lerp(m_currentPercentage, m_targetFillPercentage, FillSlack);
        }

        /// <summary>
        /// percentage is a fraction where 1 fills the base width; it is not clamped.
        /// </summary>
        public void SetFill(float percentage) {
            m_targetFillPercentage = percentage;
        }

        #endregion
    }
}
