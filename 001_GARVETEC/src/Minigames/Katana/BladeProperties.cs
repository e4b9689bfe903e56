using System;
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
    /// <summary>
    /// One unlockable blade tier, set in the inspector; the minigame picks the highest tier whose
    /// mission requirement is met.
    /// </summary>
    [Serializable]
    public class BladeProperties
    {
        public string NameId
        {
            get
            {
                return m_nameId;
            }
        }

        public int RequiredCompleteMissions
        {
            get
            {
                return m_requiredCompleteMissions;
            }
        }

        public int NumExtraLives
        {
            get
            {
                return m_numExtraLives;
            }
        }

        public float ScoreMultiplier
        {
            get
            {
                return m_scoreMultiplier;
            }
        }

        public GameObject BladeLineRendererPrefab
        {
            get
            {
                return m_bladeLineRendererPrefab;
            }
        }

        public bool BlastAvailable
        {
            get
            {
                return m_blastAvailable;
            }
        }

        public bool SlowMotionAvailable
        {
            get
            {
                return m_slowMotionAvailable;
            }
        }

        [SerializeField]
        string m_nameId;

        [SerializeField]
        int m_requiredCompleteMissions;

        [SerializeField]
        int m_numExtraLives;

        [SerializeField]
        GameObject m_bladeLineRendererPrefab;

        /// <summary>
        /// A default of 1.0 leaves the score unchanged for tiers that do not set it.
        /// </summary>
        [SerializeField]
        float m_scoreMultiplier = 1.0f;

        [SerializeField]
        bool m_blastAvailable;

        [SerializeField]
        bool m_slowMotionAvailable;
    }
}
