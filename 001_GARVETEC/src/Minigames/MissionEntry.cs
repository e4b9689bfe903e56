/*
 * Shows one mission row and plays its reward animation. AssignMission fills in the title, the
 * progress as value/goal, the +reward text and the completed mark, and it caches every
 * TokensTextField in the scene; it must run before ShowActivation, which relies on both.
 * ShowActivation lowers each field's DisplayedValueOffset by the reward. After the delay it shows
 * the mark and a burst, and Update then sends one arc shield to the TokensWidget every 0.15 s.
 * Each landing shield adds 1 back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GARVETEC.Minigames.Missions;
using GARVETEC.Achievements;

namespace GARVETEC.Minigames {
	public class MissionEntry : MonoBehaviour {
		/// <summary>
		/// Gap between shields: a reward of 3 sends them about 0.15, 0.30 and 0.45 s after the mark
		/// appears, rounded to frame times.
		/// </summary>
		private const float TimePerShieldExpel = 0.15f;
		/// <summary>
		/// These are the half-widths of the uniform random amounts added to each shield's arc
		/// height (ArcScatter) and its duration (ArcTimeScatter).
		/// </summary>
		private const float ArcScatter = 0.5f;
		private const float ArcTimeScatter = 0.65f;

		[SerializeField]
		private Text m_titleText;
		[SerializeField]
		private Text m_descriptionText;
		[SerializeField]
		private Text m_shieldAmountText;
		[SerializeField]
		private GameObject m_arcShieldPrefab;
		[SerializeField]
		private GameObject m_completionBurstPrefab;
		[SerializeField]
		private GameObject m_completed;

		private Mission m_mission;

		private float m_timeUntilShowActivation;
		private int m_shieldsToExpel;
		private float m_timeUntilExpelShield;

		private TokensTextField[] m_tokensTextFields;

		public void AssignMission (Mission mission) {
			m_mission = mission;

			Achievement baseAchievement = mission.BaseAchievement;
			AchievementValueProgress progress = AchievementManager.Instance.GetAchievementProgress(baseAchievement);

			m_titleText.text = Locale.Instance.GetString(mission.BaseAchievement.NameId);
			m_descriptionText.text = progress.Value + "/" + baseAchievement.Goal;

			m_shieldAmountText.text = "+" + mission.TokenReward;

			if (MissionManager.Instance.GetMissionAchievementComplete(mission.name)) {
				m_completed.SetActive (true);
			}
			else {
				m_completed.SetActive (false);
			}

			// The fields are collected once per assignment; fields created later are not adjusted
			// by this entry.
			m_tokensTextFields = FindObjectsOfType<TokensTextField>();
		}

		public void ShowActivation (float delay) {
			m_completed.SetActive (false);
			
			m_timeUntilShowActivation = delay;

			int len = m_tokensTextFields.Length;
			for (int i = 0; i < len; i++) {
				// The reward is taken off here and added back one token per landed shield in
				// OnShieldLerpComplete. Once all shields have landed, the net change to each
				// offset is zero.
				m_tokensTextFields[i].DisplayedValueOffset -= m_mission.TokenReward;
			}

			// Update counts down only a delay above zero, so a delay of zero completes here.
			if (delay <= 0.0f) {
				OnShowCompletionTimeElapse();
			}
		}

		void OnShowCompletionTimeElapse () {
			m_completed.SetActive (true);

			// One shield is sent per token; a reward of 0 spawns none, because Update needs a
			// count above zero.
			m_shieldsToExpel = m_mission.TokenReward;
			m_timeUntilExpelShield = TimePerShieldExpel;

			GameObject completionBurstObject = (GameObject) Instantiate(m_completionBurstPrefab);
			completionBurstObject.transform.SetParent(m_completed.transform);
			completionBurstObject.transform.localPosition = Vector3.zero;
			completionBurstObject.transform.localScale = Vector3.one;

			Transform[] particleTransforms = completionBurstObject.GetComponentsInChildren<Transform>();
			int numParticleTransforms = particleTransforms.Length;
			for (int particleTransformIndex = 0; particleTransformIndex < numParticleTransforms; particleTransformIndex++) {
				Transform particleTransform = particleTransforms[particleTransformIndex];
				// GetComponentsInChildren includes the burst's root, so the whole burst hierarchy
				// is moved to the Particles layer.
				particleTransform.gameObject.layer = LayerMask.NameToLayer("Particles");
			}
		}

		void ExpelShield () {
			TokensWidget tokensWidget = FindObjectOfType<TokensWidget>();
			Vector3 shieldStartPosition = m_completed.transform.position;
			GameObject arcShieldObject = (GameObject) Instantiate(m_arcShieldPrefab, shieldStartPosition, Quaternion.identity);
			// The shield is parented beside the widget it flies to, and its scale is reset after
			// reparenting.
			arcShieldObject.transform.SetParent(tokensWidget.transform.parent);

			HorizontalArcLerp horizontalArcLerp = arcShieldObject.GetComponent<HorizontalArcLerp>();
			horizontalArcLerp.StartPosition = shieldStartPosition;
			horizontalArcLerp.EndPosition = tokensWidget.transform.position;
			horizontalArcLerp.Duration += UnityEngine.Random.Range(-ArcTimeScatter, ArcTimeScatter);
			horizontalArcLerp.ArcHeight += UnityEngine.Random.Range(-ArcScatter, ArcScatter);
			horizontalArcLerp.OnComplete = OnShieldLerpComplete;

			arcShieldObject.transform.localScale = Vector3.one;

			// Re-arming the timer keeps Update's countdown going until m_shieldsToExpel reaches
			// zero.
			m_timeUntilExpelShield = TimePerShieldExpel;
		}
		
		void OnShieldLerpComplete () {
			int len = m_tokensTextFields.Length;
			for (int i = 0; i < len; i++) {
				m_tokensTextFields[i].DisplayedValueOffset += 1;
			}
		}

		void Start () {

		}

		void Update () {
			if (m_timeUntilShowActivation > 0.0f) {
				m_timeUntilShowActivation -= Time.deltaTime;
				if (m_timeUntilShowActivation <= 0.0f) {
					m_timeUntilShowActivation = 0.0f;
					OnShowCompletionTimeElapse();
				}
			}

			if (m_shieldsToExpel > 0 && m_timeUntilExpelShield > 0.0f) {
				m_timeUntilExpelShield -= Time.deltaTime;

				if (m_timeUntilExpelShield <= 0.0f) {
					m_timeUntilExpelShield = 0.0f;
					ExpelShield();
					m_shieldsToExpel--;
				}
 			}
		}
	}
}
