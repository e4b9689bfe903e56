/*
 * Holds one minigame type's best score and unlocked level count, and converts them to and from a
 * SimpleJSON object that stores the type as its enum name and the two numbers as JSON values.
 */
using SimpleJSON;
using System;

namespace GARVETEC.Minigames {
	public class MinigameStats {
		private MinigameType m_minigameType;
		private int m_bestScore;
		/// <summary>
		/// New stats start with one level unlocked.
		/// </summary>
		private int m_levelsUnlocked = 1;

		public int BestScore {
			get { return m_bestScore; }
			set { m_bestScore = value; }
		}
		public int LevelsUnlocked {
			get { return m_levelsUnlocked; }
			set { m_levelsUnlocked = value; }
		}
		public MinigameType MinigameType {
			get { return m_minigameType; }
			set { m_minigameType = value; }
		}

		public static JSONClass Encode(MinigameStats minigameStats) {
			return new JSONClass () {
				{ "minigameType", minigameStats.MinigameType.ToString() },
				{ "bestScore", (new JSONData(minigameStats.BestScore))},
				{ "levelsUnlocked", (new JSONData(minigameStats.LevelsUnlocked))}
			};
		}

		public static MinigameStats Decode (JSONClass jsonClass) {
			MinigameStats minigameStats = new MinigameStats ();
			minigameStats.BestScore = jsonClass["bestScore"].AsInt;
			// Enum.Parse throws if the stored name matches no MinigameType.
			minigameStats.MinigameType = (MinigameType) Enum.Parse(typeof(MinigameType), jsonClass["minigameType"]);
			// The value is read only when the lookup is not null; otherwise LevelsUnlocked keeps
			// its default of 1.
			if (jsonClass["levelsUnlocked"] != null) {
				minigameStats.LevelsUnlocked = jsonClass["levelsUnlocked"].AsInt;
			}
			return minigameStats;
		}
	}
}
