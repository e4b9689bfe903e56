/*
 * Alert for a completed mission. Assigning Mission writes the localized achievement name into the
 * name text, PlaySequence activates the object and fires the "play" trigger, and
 * OnAnimationSequenceComplete deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;
using GARVETEC.Minigames.Missions;

namespace GARVETEC.Minigames {
	public class MissionCompleteAlert : MonoBehaviour {

		[SerializeField]
		private Text m_missionCompleteText;
		[SerializeField]
		private Text m_missionNameText;

		private Mission m_mission;

		public Text MissionCompleteText {
			get { return m_missionCompleteText; }
		}

		public Text MissionNameText {
			get { return m_missionNameText; }
		}

		public Mission Mission {
			get { return m_mission;  }
			set { 
				m_mission = value;
				// Needs a non-null mission with a BaseAchievement, because both are dereferenced
				// here.
				m_missionNameText.text = Locale.Instance.GetString(m_mission.BaseAchievement.NameId);
			}
		}

		public void PlaySequence () {
			gameObject.SetActive (true);
			Animator animator = GetComponent<Animator> ();
			animator.SetTrigger ("play");
		}

		public void OnAnimationSequenceComplete () {
			gameObject.SetActive (false);
		}

		void Start () {
		}

		void Update () {

		}
	}
}
