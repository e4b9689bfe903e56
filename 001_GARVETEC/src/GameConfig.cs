using UnityEngine;
namespace GARVETEC {
    /// <summary>
    /// Tuning numbers, an asset referenced by the Config prefab (Resources/Prefabs/_Config).
    /// </summary>
    public class GameConfig : ScriptableObject {
        [SerializeField] int m_numTokensPerMinigame = 10;
        [SerializeField] float m_timeCycleHours = 6f;
        [SerializeField] int m_numWinnableTokensPerTimeCycle = 50;
        // Entry i is the reward on the (i + 1)th consecutive day; the last entry repeats after that.
        [SerializeField] int[] m_dailyRewardTokens = { 5 };
        public int NumTokensPerMinigame {
            get {
                return m_numTokensPerMinigame;
            }
        }
        public float TimeCycleHours {
            get {
                return m_timeCycleHours;
            }
        }
        public int NumWinnableTokensPerTimeCycle {
            get {
                return m_numWinnableTokensPerTimeCycle;
            }
        }
        public int[] DailyRewardTokens {
            get {
                return m_dailyRewardTokens;
            }
        }
    }
}
