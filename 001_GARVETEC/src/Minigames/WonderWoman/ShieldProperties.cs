/*
 * Holds the settings for one shield level, edited inline in the inspector as a serializable class.
 * The minigame keeps an array of these and picks the entry the player has earned by comparing
 * RequiredCompleteMissions with the number of completed missions.
 */
using System;
using UnityEngine;

namespace GARVETEC.Minigames.WonderWoman
{
    [Serializable]
    public class ShieldProperties
    {
        public string NameId
        {
            get
            {
                return m_nameId;
            }
        }

        public float RequiredCompleteMissions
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

        public GameObject ShieldPrefab
        {
            get
            {
                return m_shieldPrefab;
            }
        }

        public float BlastMeterModifier
        {
            get
            {
                return m_blastMeterModifier;
            }
        }

        [SerializeField]
        string m_nameId;

        /// <summary>
        /// Compared against a whole count of completed missions, so a value of 2 is reached once
        /// two missions are done.
        /// </summary>
        [SerializeField]
        float m_requiredCompleteMissions;

        [SerializeField]
        int m_numExtraLives;

        [SerializeField]
        GameObject m_shieldPrefab;

        /// <summary>
        /// Both multipliers default to 1, which leaves a score or meter value unchanged when
        /// multiplied.
        /// </summary>
        [SerializeField]
        float m_scoreMultiplier = 1.0f;

        [SerializeField]
        float m_blastMeterModifier = 1.0f;
    }
}
