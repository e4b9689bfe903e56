/*
 * Defines a mission as a data asset edited in the inspector: the achievement it is based on, the
 * minigame type it belongs to, a sort position, token, photo and costume rewards, and an active
 * flag. Every property is read-only and simply returns its serialized field, so values change only
 * by editing the asset. Missions can be sorted, ordering by SortOrder.
 */
using System;
using UnityEngine;

namespace GARVETEC.Minigames.Missions
{
    public class Mission : ScriptableObject, IComparable
    {
        public bool Active
        {
            get
            {
                return m_active;
            }
        }

        public GARVETEC.Achievements.Achievement BaseAchievement
        {
            get
            {
                return m_baseAchievement;
            }
        }

        public MinigameType MinigameType
        {
            get
            {
                return m_minigameType;
            }
        }

        public int SortOrder
        {
            get
            {
                return m_sortOrder;
            }
        }

        public int TokenReward
        {
            get
            {
                return m_tokenReward;
            }
        }

        public GARVETEC.PhotoEditor.PhotoAsset[] PhotoAssetRewards
        {
            get
            {
                return m_photoAssetRewards;
            }
        }

        public GARVETEC.CostumeCreator.CostumeItem[] CostumeItemRewards
        {
            get
            {
                return m_costumeItemRewards;
            }
        }

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Orders missions by ascending SortOrder, so sorting a mission list puts lower values
        /// first (for example 1, 3, 10). Any argument that is not a Mission, null included, fails
        /// the `is` test and throws ArgumentException rather than sorting.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Mission)
            {
                return SortOrder.CompareTo((obj as Mission).SortOrder);
            }

            throw new ArgumentException("Object is not a Mission");
        }

        [SerializeField]
        GARVETEC.Achievements.Achievement m_baseAchievement;

        [SerializeField]
        MinigameType m_minigameType;

        [SerializeField]
        int m_sortOrder;
        
        [SerializeField]
        [Header("Rewards")]
        int m_tokenReward;

        [SerializeField]
        GARVETEC.PhotoEditor.PhotoAsset[] m_photoAssetRewards;

        [SerializeField]
        GARVETEC.CostumeCreator.CostumeItem[] m_costumeItemRewards;

        /// <summary>
        /// New mission assets start active unless the flag is cleared in the inspector.
        /// </summary>
        [SerializeField]
        bool m_active = true;
    }
}
