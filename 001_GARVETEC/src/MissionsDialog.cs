/*
 * Builds one MissionEntry under the grid for each active mission of the current minigame's type.
 * Missions completed this run get a staggered activation: the first starts at 1.0 s and each later
 * one 0.5 s after the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARVETEC.Minigames;
using GARVETEC.Minigames.Missions;

namespace GARVETEC {
	public class MissionsDialog : MonoBehaviour {
		private const float TimePerMissionCompletion = 0.5f;
		/// <summary>
		/// Completed missions activate at 1.0, 1.5, 2.0 s and so on; missions that are not
		/// completed add no gap.
		/// </summary>
		private const float TimeUntilFirstMissionCompletion = 1.0f;

		[SerializeField]
		private GameObject m_missionEntryPrefab;
		[SerializeField]
		private GridLayoutGroup m_gridLayoutGroup;

		void Start () {
			List<Mission> activeMissions = MissionManager.Instance.GetActiveMissionsForMinigameType(Minigame.Instance.MinigameType);
			int missionToCompleteIndex = 0;
			int numMissions = activeMissions.Count;
			for (int missionIndex = 0; missionIndex < numMissions; missionIndex++) {
				Mission mission = activeMissions[missionIndex];

				GameObject missionEntryObject = (GameObject) Instantiate(m_missionEntryPrefab);
				// SetParent keeps world position by default, so the local position and scale are
				// reset afterwards.
				missionEntryObject.transform.SetParent(m_gridLayoutGroup.transform);
				MissionEntry missionEntry = missionEntryObject.GetComponent<MissionEntry>();
				missionEntry.AssignMission(mission);
				missionEntryObject.transform.localPosition = Vector3.zero;
				missionEntryObject.transform.localScale = Vector3.one;

				if (Minigame.Instance != null && Minigame.Instance.MissionsCompletedThisRun.Contains(mission)) {
					// AssignMission has already run, which ShowActivation requires.
					missionEntry.ShowActivation(TimeUntilFirstMissionCompletion + (float) missionToCompleteIndex * TimePerMissionCompletion);
					missionToCompleteIndex++;
				}
			}
		}

		void Update () {

		}
	}
}
