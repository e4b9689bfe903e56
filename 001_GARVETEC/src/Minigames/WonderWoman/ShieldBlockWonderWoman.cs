/*
 * Drives a shield that turns around a center point toward the dragged mouse and keeps
 * score-related state for the WonderWoman minigame. It listens to projectile events (block, blast,
 * critical hit, tokens, score) and to the minigame's pause, resume and end events, subscribing in
 * OnEnable and unsubscribing in OnDisable. Blocks fill a blast meter, and the Meter setter enables
 * the blast button only when the meter is full. It raises its own static Blast, BlockProjectile
 * and Hit events. It also feeds block counts, runs without a blast or hit, and the combo
 * multiplier into MissionManager mission keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARVETEC.Minigames.Missions;

namespace GARVETEC.Minigames.WonderWoman {
	public class ShieldBlockWonderWoman : MonoBehaviour {
		/// <summary>
		/// A block counts as close when the projectile is at most 1.8 world units from the center
		/// transform.
		/// </summary>
		private const float CloseBlockDistance = 1.8f;
		/// <summary>
		/// Once the shield is within 9 degrees of its target angle, it snaps to that angle instead
		/// of stepping.
		/// </summary>
		private const float RotationEpsilon = 9.0f;

		public delegate void BlastHandler (ShieldBlockWonderWoman shieldBlockWonderWoman);
		public static event BlastHandler Blast;

		public delegate void BlockProjectileHandler (ShieldBlockWonderWoman shieldBlockWonderWoman, WonderWomanProjectile projectile);
		public static event BlockProjectileHandler BlockProjectile;

		public delegate void HitHandler (ShieldBlockWonderWoman shieldBlockWonderWoman);
		public static event HitHandler Hit;

		[SerializeField]
		private GameObject m_comboUiPrefab;
		[SerializeField]
		private float m_shieldMoveSpeed = 540.0f;
		[SerializeField]
		private float m_shieldDistance = 1.5f;
		[SerializeField]
		private float m_meterMax = 15.0f;
		[SerializeField]
		private Transform m_centerTransform;
		[SerializeField]
		private GameObject m_blastPrefab;

		private Animator m_animator;
		private GameObject m_blockArrow;
		private Vector2 m_mouseDownPosition;
		private float m_targetAngle;
		private bool m_isPaused;
		/// <summary>
		/// This is only assigned through the Meter setter, so that the UI and the blast button stay
		/// in step with it.
		/// </summary>
		private float m_meter = 0.0f;
		private int m_numSlowProjectilesBlocked;
		private int m_numFastProjectilesBlocked;
		private int m_numCloseBlocks;
		private int m_scoreEarnedWithoutBlast;
		private int m_scoreEarnedWithoutBeingHit;
		/// <summary>
		/// This is the combo value shown on the next block, reset by Start and OnHit to max(1,
		/// floor(ScoreMultiplier) - 1).
		/// </summary>
		private int m_currentMultiplier = 1;
		private int m_numCriticalHits;
		private int m_numTokensWon;
		private bool m_hasUsedBlast;
		private bool m_hasBeenHit;
		/// <summary>
		/// Counts projectiles that report a blast between two FixedUpdate calls; FixedUpdate
		/// reports and clears it.
		/// </summary>
		private int m_numProjectilesBlastedLastFrame;
		private ShieldProperties m_shieldProperties;
		private bool m_isDraggingShield;
		private GameObject m_wonderWomanBlastButtonParticles;
		/// <summary>
		/// Each block removes its orb type from this list. Removing a type that is already gone
		/// does nothing, and an empty list at minigame end means all seven types were blocked.
		/// </summary>
		private List<OrbType> m_uniqueOrbTypesToBlock = new List<OrbType>() {
			OrbType.Normal,
			OrbType.Small,
			OrbType.Big,
			OrbType.BlastFill,
			OrbType.Multiplier,
			OrbType.Rare,
			OrbType.Treasure
		};

		public ShieldProperties ShieldProperties {
			get { return m_shieldProperties; }
		}

		public Transform CenterTransform {
			get { return m_centerTransform; }
		}

		/// <summary>
		/// Every assignment updates the meter fill as meter/max. At or above max, the blast button
		/// becomes opaque and interactable and its particles show. Below max, the button is at half
		/// alpha and not interactable, and its particles are hidden.
		/// </summary>
		public float Meter {
			get { return m_meter; }
			set { 
				m_meter = value;
				if (MinigameUiPanel.Instance != null) {
					MinigameUiPanel.Instance.MinigameMeter.SetFill(m_meter / m_meterMax);
				}
				
				if (Meter >= m_meterMax) {
					Image blastButtonImage = WonderWomanUi.Instance.BlastButton.GetComponent<Image>();
					blastButtonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					m_wonderWomanBlastButtonParticles.SetActive(true);
					Button blastButton = blastButtonImage.GetComponent<Button>();
					blastButton.interactable = true;
				}
				else {
					Image blastButtonImage = WonderWomanUi.Instance.BlastButton.GetComponent<Image>();
					blastButtonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
					m_wonderWomanBlastButtonParticles.SetActive(false);
					Button blastButton = blastButtonImage.GetComponent<Button>();
					blastButton.interactable = false;
				}
			}
		}
		
		void Awake () {
			// Awake reads the shield properties so that they are set before Start,
			// OnProjectileBlock and OnHit use them.
			m_shieldProperties = WonderWomanMinigame.Instance.CurrentShieldProperties;
			m_animator = GetComponent<Animator>();
		}

		void Start () {
			m_blockArrow = (GameObject)Instantiate(m_shieldProperties.ShieldPrefab);
			m_blockArrow.transform.SetParent(m_centerTransform);
			// The shield prefab sits as a child of the center, m_shieldDistance above it locally,
			// so rotating this object swings it around the center.
			m_blockArrow.transform.localPosition = new Vector3(0.0f, m_shieldDistance);

			// For example, a ScoreMultiplier of 3.5 gives floor 3 minus 1, which is 2, while a
			// multiplier of 1 gives 0 and is raised to 1.
			m_currentMultiplier = Mathf.Max (1, Mathf.FloorToInt (m_shieldProperties.ScoreMultiplier) - 1);

			m_wonderWomanBlastButtonParticles = GameObject.Find("WonderWomanBlastButtonParticles");
			if (m_wonderWomanBlastButtonParticles != null) {
				m_wonderWomanBlastButtonParticles.SetActive(false);
			}

			// Assigning through the setter puts the blast button into its disabled state at start.
			Meter = 0.0f;
		}

		void OnEnable () {
			Minigame.Pause += OnPause;
			Minigame.Resume += OnResume;
			Minigame.MinigameEnd += OnMinigameEnd;

			WonderWomanProjectile.Block += OnProjectileBlock;
			WonderWomanProjectile.Blast += OnProjectileBlast;
			WonderWomanProjectile.CriticalHit += OnProjectileCriticalHit;
			WonderWomanProjectile.YieldTokens += OnProjectileYieldTokens;
			WonderWomanProjectile.YieldScore += OnProjectileYieldScore;

			WonderWomanMouseCatcher.MouseDown += OnMouseCatcherMouseDown;
			WonderWomanMouseCatcher.MouseUp += OnMouseCatcherMouseUp;
		}

		void OnDisable () {
			Minigame.Pause -= OnPause;
			Minigame.Resume -= OnResume;
			Minigame.MinigameEnd -= OnMinigameEnd;

			WonderWomanProjectile.Block -= OnProjectileBlock;
			WonderWomanProjectile.Blast -= OnProjectileBlast;
			WonderWomanProjectile.CriticalHit -= OnProjectileCriticalHit;
			WonderWomanProjectile.YieldTokens -= OnProjectileYieldTokens;
			WonderWomanProjectile.YieldScore -= OnProjectileYieldScore;

			WonderWomanMouseCatcher.MouseDown -= OnMouseCatcherMouseDown;
			WonderWomanMouseCatcher.MouseUp -= OnMouseCatcherMouseUp;
		}

		void OnMouseCatcherMouseDown () {
			m_isDraggingShield = true;
		}

		void OnMouseCatcherMouseUp () {
			m_isDraggingShield = false;
		}

		void OnPause (Minigame minigame) {
			m_isPaused = true;
		}

		void OnResume (Minigame minigame) {
			m_isPaused = false;
		}

		void OnProjectileBlock (WonderWomanProjectile projectile) {
			// For example, a fill of 2 with a modifier of 1.5 adds 3; at 14, the meter would reach
			// 17 and is clamped to 15.
			Meter += projectile.MeterFillOnBlock * this.ShieldProperties.BlastMeterModifier;
			if (Meter > m_meterMax) {
				Meter = m_meterMax;
			}

			// A blast-giving orb fills the meter whatever its fill value is.
			if (projectile.GiveBlastOnBlock) {
				Meter = m_meterMax;
			}

			if (BlockProjectile != null) {
				BlockProjectile(this, projectile);
			}

			// Small orbs count as fast and every other type counts as slow, including Big through
			// the default case.
			switch (projectile.OrbType) {
			case OrbType.Small:
				m_numFastProjectilesBlocked++;
				break;
			case OrbType.Big:
			default:
				m_numSlowProjectilesBlocked++;
				break;
			}
			AudioManager.Instance.PlaySfx("sfx_shield_deflect_1", 1.0f);

			Vector3 vectorToProjectile = projectile.transform.position - m_centerTransform.position;
			float distanceToProjectile = vectorToProjectile.magnitude;
			if (distanceToProjectile <= CloseBlockDistance) {
				m_numCloseBlocks++;
			}

			// These running totals grow only until the first blast or hit; DoBlast and OnHit zero
			// them, and those flags stay set.
			if (!m_hasUsedBlast) {
				m_scoreEarnedWithoutBlast += Mathf.FloorToInt ((float) projectile.BlockScore);
			}
			if (!m_hasBeenHit) {
				m_scoreEarnedWithoutBeingHit += Mathf.FloorToInt ((float) projectile.BlockScore);
			}

			// Show Score
			Minigame.Instance.ShowScoreAtPosition (Vector3.zero, Mathf.FloorToInt ((float) projectile.BlockScore));

			//Update Missions
			MissionManager.Instance.SetMissionValue ("wonderWoman2000NoBlast", m_scoreEarnedWithoutBlast);
			MissionManager.Instance.SetMissionValue ("wonderWoman1000NoLoss", m_scoreEarnedWithoutBeingHit);
			// The mission receives the multiplier before this block raises it.
			MissionManager.Instance.SetMissionValue ("wonderWoman25Multiplier", m_currentMultiplier);

			// Show Combo UI
			if (m_currentMultiplier > 1) {
				// Starting from 1, the first block shows no combo and raises the multiplier to 2;
				// the second block then shows a combo of 2.
				ShowComboAtObject(projectile.gameObject);
			}

			m_currentMultiplier++;

			m_uniqueOrbTypesToBlock.Remove(projectile.OrbType);
		}

		void OnProjectileBlast (WonderWomanProjectile wonderWomanProjectile) {
			m_numProjectilesBlastedLastFrame++;
		}

		void OnProjectileCriticalHit (WonderWomanProjectile wonderWomanProjectile) {
			m_numCriticalHits++;

			// Update Missions
			MissionManager.Instance.IncrementMissionValue ("wonderWoman5CriticalHits", 1.0f);
		}

		void OnProjectileYieldTokens (WonderWomanProjectile wonderWomanProjectile, int numTokens) {
			m_numTokensWon += numTokens;

			// Update Missions
			MissionManager.Instance.IncrementMissionValue ("wonderWoman100BonusTokens", numTokens);
		}

		void OnProjectileYieldScore (WonderWomanProjectile wonderWomanProjectile, int score) {
			Minigame.Instance.Score += score;
		}

		void OnMinigameEnd (bool won) {
			MissionManager missionManager = MissionManager.Instance;
			// The mission is set only when every listed orb type was blocked at least once in this
			// run.
			if (m_uniqueOrbTypesToBlock.Count == 0) {
				missionManager.SetMissionValue("wonderWomanBlock1OfAll", 1.0f);
			}
			// The run's counters are added to the mission totals here and are not cleared
			// afterwards.
			missionManager.IncrementMissionValue("wonderWomanBlock25Fast", m_numFastProjectilesBlocked);
			missionManager.IncrementMissionValue("wonderWomanBlock25Slow", m_numSlowProjectilesBlocked);
			missionManager.IncrementMissionValue("wonderWomanBlock10Close", m_numCloseBlocks);
		}

		public void OnMouseDown () {
			m_isDraggingShield = true;
		}

		public void DoBlast () {
			// Listeners are told before the meter is emptied and the blast object is spawned.
			if (Blast != null) {
				Blast(this);
			}

			// This stays true for the rest of the run, so the no-blast score never counts again.
			m_hasUsedBlast = true;
			m_scoreEarnedWithoutBlast = 0;

			Meter = 0.0f;

			GameObject blastObject = (GameObject) Instantiate(m_blastPrefab);
			blastObject.transform.position = transform.position;
			blastObject.transform.localScale = Vector3.one;

			AudioManager.Instance.PlaySfx("sfx_ww_explosion", 1.0f);
		}

		void Update () {
			if (MinigameUiPanel.Instance != null) {
				// The fill is refreshed every frame as well as in the Meter setter.
				MinigameUiPanel.Instance.MinigameMeter.SetFill(Meter / m_meterMax);
			}
		}

		void FixedUpdate () {
			if (!m_isPaused) {
				if (m_isDraggingShield) {
					// The drag ends here if the left button is already up, even when no MouseUp
					// came from the catcher.
					if (!Input.GetMouseButton(0)) {
						OnMouseCatcherMouseUp();
					}
					else {
						m_mouseDownPosition = Input.mousePosition;
						Vector3 centerToMouse = new Vector3(m_mouseDownPosition.x, m_mouseDownPosition.y)
							- Camera.main.WorldToScreenPoint(m_centerTransform.position);
						centerToMouse.z = 0.0f;
						Vector3 centerToMouseNormalized = centerToMouse.normalized;
						// The angle is measured from screen up, so pointing up gives 0. With the
						// mouse straight right of the center, atan2 gives 0 minus pi/2, which is
						// -90 degrees, and the shield turns toward the right.
						float radians = Mathf.Atan2(centerToMouseNormalized.y, centerToMouseNormalized.x) - Mathf.Atan2(Vector2.up.y, Vector2.up.x);

						float angle = radians * Mathf.Rad2Deg;
						
						m_targetAngle = angle;
						if (angle < 0.0f) {
							angle += Mathf.PI * 2.0f;
						}
					}
				}

				// This runs while unpaused even when the player is not dragging, so the shield
				// keeps turning toward the last target.
				UpdateArrowAngle();
			}

			// This is reported even while paused, and the count is cleared every physics step.
			if (m_numProjectilesBlastedLastFrame > 0) {
				MissionManager.Instance.SetMissionValue ("wonderWomanBlast6", m_numProjectilesBlastedLastFrame);
			}
			m_numProjectilesBlastedLastFrame = 0;
		}

		void ShowComboAtObject (GameObject gameObject) {
			GameObject comboUiObject = PoolManager.Instance.Instantiate(m_comboUiPrefab, Vector3.zero);
			ComboUi comboUi = comboUiObject.GetComponent<ComboUi>();
			comboUi.UpdateComboNumber(m_currentMultiplier);

			// The combo is attached to the UI panel and placed at the projectile's world position;
			// its scale is reset after reparenting.
			comboUiObject.transform.SetParent(MinigameUiPanel.Instance.gameObject.transform);
			comboUiObject.transform.position = gameObject.transform.position;
			comboUiObject.transform.localScale = Vector3.one;
		}

		public void OnHit () {
			// Uses the same reset formula as Start, so a hit drops the combo back to its base
			// value.
			m_currentMultiplier = Mathf.Max (1, Mathf.FloorToInt (this.ShieldProperties.ScoreMultiplier) - 1);
			m_hasBeenHit = true;
			m_scoreEarnedWithoutBeingHit = 0;

			if (Hit != null) {
				Hit(this);
			}

			m_animator.SetTrigger("hit");
		}

		void UpdateArrowAngle () {
			float startAngle = transform.rotation.eulerAngles.z;
			// DeltaAngle gives the signed shortest turn in the range -180 to 180 degrees, so the
			// shield turns the short way round.
			float deltaAngle = Mathf.DeltaAngle(startAngle, m_targetAngle);
			
			// At 540 degrees/s with a 0.02 s step, each step moves 10.8 degrees. From 0 toward
			// -90, the shield steps down until it is within 9 degrees and then snaps.
			if (Mathf.Abs(deltaAngle) > RotationEpsilon) {
				if (deltaAngle > 0) {
					startAngle += m_shieldMoveSpeed * Time.deltaTime;
				} else if (deltaAngle < 0) {
					startAngle -= m_shieldMoveSpeed * Time.deltaTime;
				}
			} else {
				startAngle = m_targetAngle;
			}
			
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, startAngle);
		}

		void OnDrawGizmos () {
		}
	}
}
