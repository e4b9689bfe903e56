/*
 * Runs a slicing minigame where objects are thrown from origins on a timer, the player drags the
 * mouse to cut them, and slices feed score, combos, a meter, lives and mission progress. Update
 * times each throw turn, then OnTimeUntilNextThrowElapse picks a weighted ThrowPattern and queues
 * PendingThrow entries. FixedUpdate counts those down, launches them, and redraws the blade trail.
 * Static SliceableObject events report spawns, despawns, slices, hits and critical slices back
 * into the handlers here, which share m_thrownObjects as the live set. CleanUpThrownObjects
 * removes objects that fall below a line and costs lives. Slow motion and Blast act on every
 * object in that set at once.
 */
using System.Collections.Generic;
using UnityEngine;
using GARVETEC.Minigames.Missions;
using UnityEngine.UI;
using GameFramework;

namespace GARVETEC.Minigames.Katana {

    public class KatanaMinigame : Minigame {

        /// <summary>
        /// Written to the background oscillator's X when a bomb is sliced, to shake the screen.
        /// </summary>
        private const float BombScreenShakeMagnitude = 60f;
        /// <summary>
        /// Smallest pointer movement, in world units per fixed step, that adds a point to the blade
        /// trail.
        /// </summary>
        private const float MinLinePointDistance = 0.15f;
        /// <summary>
        /// Cap on trail points, and also the size given to each effect pool in Start.
        /// </summary>
        private const int MaxLineLength = 10;
        private const float TimeBetweenSwordWhips = 0.35f;
        private const float DistanceForSwordWhip = 0.2f;
        /// <summary>
        /// Kept for the inspector; the life count actually comes from m_numStartingLives plus the
        /// blade's extra lives.
        /// </summary>
        [SerializeField] private int m_numMissesToFail = 3;
        /// <summary>
        /// Chance from 0 to 1, rolled separately for each object a slice ray hits; the default 0.2
        /// makes about one in five slices critical.
        /// </summary>
        [SerializeField] private float m_chanceForCriticalSlice = 0.2f;
        private static KatanaMinigame m_instance;
        [SerializeField] private GameObject m_failureExplosionPrefab;

        [SerializeField] private BladeProperties[] m_bladeLevels;
        [SerializeField] private ObjectThrowOrigin[] m_objectThrowOrigins;
        [SerializeField] private OrbSpawnProperties[] m_orbSpawnProperties;
        [SerializeField] private RectTransformOscillator m_backgroundOscillator;
        [SerializeField] private float m_minTimePerThrow = 1.5f;
        [SerializeField] private float m_maxTimePerThrow = 2.5f;
        [SerializeField] private int m_minNumObjectsPerThrow = 2;
        [SerializeField] private int m_maxNumObjectsPerThrow = 5;
        [SerializeField] private int m_maxNumBombsPerThrow = 1;
        [SerializeField] private int m_minNumBombsPerThrow;
        [SerializeField] private LayerMask m_throwableObjectLayerMask;
        [SerializeField] private GameObject m_comboPrefab;
        [SerializeField] private GameObject m_bombHitPrefab;
        [SerializeField] private GameObject m_criticalHitPrefab;
        [SerializeField] private Sprite m_katanaBadgeSprite;
        [SerializeField] private GameObject m_blastPrefab;
        [SerializeField] private float m_slowMotionSpeedModifier = 0.33f;
        [SerializeField] private float m_slowMotionDuration = 5f;
        [SerializeField] private float m_throwableObjectsDestroyLine = 5f;
        /// <summary>
        /// When true, the throw timer is held until every thrown object has left m_thrownObjects,
        /// so throw turns never overlap.
        /// </summary>
        [SerializeField] private bool m_suppressThrowsUntilAllClear = true;
        [SerializeField] private int m_numStartingLives = 3;
        [SerializeField] private Material m_lineMaterial;

        private GameObject m_katanaBlastButtonParticles;
        private List<Vector3> m_linePoints;
        private HealthDisplay m_healthDisplay;
        private float m_timeUntilNextThrow;
        private List<GameObject> m_thrownObjects;
        private List<GameObject> m_gibs;
        private List<GameObject> m_normalObjects;
        private List<GameObject> m_bombObjects;
        private bool m_prevMouseDown;
        private bool m_isMouseDown;
        private Vector2 m_prevMousePosition;
        private int m_currentThrow;
        private int m_numCutsSinceLastThrow;
        private int m_currentCombo;
        private int m_currentSlowMotionCombo;
        private int m_numLives = 3;
        private int m_numObjectsThrown;
        private int m_numOrbsSliced;
        private int m_numSpecialOrbsSliced;
        private int m_numOrbsBlasted;
        private int m_numPointsFromFastOrbs;
        private int m_numPointsFromSlowOrbs;
        private int m_numPointsFromRegularOrbs;
        private int m_numCriticalSlices;
        private int m_maxLives = 3;
        private List<ObjectThrowOrigin> m_originsLeft;
        /// <summary>
        /// Rises by one per slice and is compared against m_meterMax; with the default of 15,
        /// fifteen slices fill it.
        /// </summary>
        private float m_meterLevel;
        /// <summary>
        /// Factor applied to each slice score before flooring; Start keeps it at 1 or above.
        /// </summary>
        private float m_currentMultiplierLevel = 1f;
        /// <summary>
        /// Counts down in Update while positive; reaching zero resets the multiplier to the blade's
        /// value.
        /// </summary>
        private float m_multiplierCooldown;
        private float m_meterMax = 15f;
        private float m_multiplierBaseDuration = 5f;
        private float m_slowMotionDurationLeft;
        /// <summary>
        /// Guard that limits life loss from fallen objects to one per throw turn.
        /// </summary>
        private bool m_hasOrbFallenThisTurn;
        private BladeProperties m_currentBladeProperties;
        private string[] m_swordWhips = new string[]{ "sfx_sword_whip_1", "sfx_sword_whip_2", "sfx_sword_whip_3", "sfx_sword_whip_4" };
        /// <summary>
        /// Loaded once in Awake and filtered on every throw turn.
        /// </summary>
        private ThrowPattern[] m_throwPatterns;

        /// <summary>
        /// Throws queued by the current pattern, each waiting out its own delay in FixedUpdate.
        /// </summary>
        private List<PendingThrow> m_pendingThrows;
        private float m_timeUntilSwordCanWhip;
        private Vectrosity.VectorLine m_slash;

        /// <summary>
        /// One queued throw: the prefab, seconds left before launch, and an origin index. A
        /// negative ForcedIndex means a random origin.
        /// </summary>
        private class PendingThrow {
            private GameObject m_objectToThrow;
            private float m_timeLeft;
            private int m_forcedIndex;

            public PendingThrow() { }

            public GameObject ObjectToThrow { get { return m_objectToThrow; } set { m_objectToThrow = value; } }
            public float TimeLeft { get { return m_timeLeft; } set { m_timeLeft = value; } }
            public int ForcedIndex { get { return m_forcedIndex; } set { m_forcedIndex = value; } }
        }

        /// <summary>
        /// Counts from 1 in m_bladeLevels order; IndexOf gives 0 for the first entry, so that blade
        /// reports level 1.
        /// </summary>
        public override int ItemLevel {
            get {
                return System.Array.IndexOf(m_bladeLevels, BladePropertiesForMissionsCompleted) + 1;
            }
        }

        public override string ItemName {
            get {
                return Locale.Instance.GetString(m_currentBladeProperties.NameId);
            }
        }

        public static KatanaMinigame Instance {
            get {
                return m_instance;
            }
        }

        /// <summary>
        /// Walks the levels in order and keeps the last one whose requirement is met, stopping at
        /// the first it cannot afford, so the array must be sorted by RequiredCompleteMissions.
        /// With requirements 0, 3, 6 and 4 missions completed, it returns the second entry. If no
        /// requirement is met it still returns the first entry.
        /// </summary>
        public BladeProperties BladePropertiesForMissionsCompleted {
            get {
                int numCompletedMissions = MissionManager.Instance.GetCompletedMissionsForMinigameType(MinigameType).Count;
                BladeProperties bladeProperties = m_bladeLevels[0];
                for (int i = 0, iend = m_bladeLevels.Length; i < iend; i++) {
                    BladeProperties item = m_bladeLevels[i];
                    if (item.RequiredCompleteMissions > numCompletedMissions) {
                        break;
                    } else {
                        bladeProperties = item;
                    }
                }
                return bladeProperties;
            }
        }

        /// <summary>
        /// Every score change is pushed to the score missions. The perfect-run mission is updated
        /// only while no life has been lost.
        /// </summary>
        public override int Score {
            set {
                base.Score = value;
                MissionManager.Instance.SetMissionValue("katanaScore100", Score);
                MissionManager.Instance.SetMissionValue("katanaScore500", Score);
                MissionManager.Instance.SetMissionValue("katanaScore10000", Score);
                if (NumLives == MaxLives) {
                    MissionManager.Instance.SetMissionValue("katanaScore1000Perfect", Score);
                }
            }
        }

        /// <summary>
        /// Refreshes the health display on every change. The display is found only in
        /// OnTutorialClose, so changes made earlier are stored but not shown until then.
        /// </summary>
        public int NumLives {
            get {
                return m_numLives;
            }
            set {
                m_numLives = value;
                if (m_healthDisplay != null) {
                    m_healthDisplay.UpdateHealth(NumLives, MaxLives);
                }
            }
        }

        public int MaxLives {
            get {
                return m_maxLives;
            }
            set {
                m_maxLives = value;
                if (m_healthDisplay != null) {
                    m_healthDisplay.UpdateHealth(NumLives, MaxLives);
                }
            }
        }

        /// <summary>
        /// Updates the UI meter as a fraction of m_meterMax. At or above the max it makes the blast
        /// button opaque, shows its particles and makes it interactable; below the max it dims it
        /// to half alpha and disables it. The setter needs KatanaUi.Instance and the particles
        /// object to exist.
        /// </summary>
        public float MeterLevel {
            get {
                return m_meterLevel;
            }
            set {
                m_meterLevel = value;
                if (MinigameUiPanel.Instance != null) {
                    MinigameUiPanel.Instance.MinigameMeter.SetFill(m_meterLevel / m_meterMax);
                }
                if (MeterLevel >= m_meterMax) {
                    Image blastImage = KatanaUi.Instance.BlastButton.GetComponent<Image>();
                    blastImage.color = new Color(1f, 1f, 1f, 1f);
                    m_katanaBlastButtonParticles.SetActive(true);
                    Button blastButton = blastImage.GetComponent<Button>();
                    blastButton.interactable = true;
                } else {
                    Image blastImage = KatanaUi.Instance.BlastButton.GetComponent<Image>();
                    blastImage.color = new Color(1f, 1f, 1f, 0.5f);
                    m_katanaBlastButtonParticles.SetActive(false);
                    Button blastButton = blastImage.GetComponent<Button>();
                    blastButton.interactable = false;
                }
            }
        }

        /// <summary>
        /// The blade is chosen before lives and the multiplier are set, because both read its
        /// properties. MaxLives is assigned before NumLives so the display gets a matching pair.
        /// </summary>
        protected override void Start() {
            base.Start();
            m_pendingThrows = new List<PendingThrow>();
            m_currentBladeProperties = BladePropertiesForMissionsCompleted;
            Score = 0;
            MaxLives = m_numStartingLives + m_currentBladeProperties.NumExtraLives;
            NumLives = MaxLives;
            m_thrownObjects = new List<GameObject>();
            m_gibs = new List<GameObject>();
            m_originsLeft = new List<ObjectThrowOrigin>();
            m_normalObjects = new List<GameObject>();
            m_bombObjects = new List<GameObject>();
            // Clamped so a blade with a multiplier below 1 cannot lower slice scores at the start.
            m_currentMultiplierLevel = Mathf.Max(1f, m_currentBladeProperties.ScoreMultiplier);
            AudioManager.Instance.PlayMusic("music_impact_allegretto", 1f, true, 1f);

            // Pools are created before any effect is spawned through
            // PoolManager.Instance.Instantiate in the show methods and Blast.
            PoolManager.Instance.CreatePool(m_blastPrefab, MaxLineLength);
            PoolManager.Instance.CreatePool(m_comboPrefab, MaxLineLength);
            PoolManager.Instance.CreatePool(m_criticalHitPrefab, MaxLineLength);
            PoolManager.Instance.CreatePool(m_bombHitPrefab, MaxLineLength);
            PoolManager.Instance.CreatePool(m_currentBladeProperties.BladeLineRendererPrefab, 1);

            // Looked up by name in the scene; when the object is found it starts hidden.
            m_katanaBlastButtonParticles = GameObject.Find("KatanaBlastButtonParticles");
            if (m_katanaBlastButtonParticles != null) {
                m_katanaBlastButtonParticles.SetActive(false);
            }
            // Set last so the blast button starts in its disabled, dimmed state once the particles
            // object is known.
            MeterLevel = 0f;
        }

        /// <summary>
        /// The SliceableObject events are static, so handlers are attached here and detached in
        /// OnDisable to stop a disabled minigame from still receiving slices.
        /// </summary>
        protected override void OnEnable() {
            base.OnEnable();
            SliceableObject.Spawn += OnSliceableObjectSpawn;
            SliceableObject.Despawn += OnSliceableObjectDespawn;
            SliceableObject.Slice += OnSliceOrb;
            SliceableObject.Hit += OnHitOrb;
            SliceableObject.CriticalSlice += OnCriticalSliceOrb;
        }

        protected override void OnDisable() {
            base.OnDisable();
            SliceableObject.Spawn -= OnSliceableObjectSpawn;
            SliceableObject.Despawn -= OnSliceableObjectDespawn;
            SliceableObject.Slice -= OnSliceOrb;
            SliceableObject.Hit -= OnHitOrb;
            SliceableObject.CriticalSlice -= OnCriticalSliceOrb;
        }

        /// <summary>
        /// Slicing a bomb ends the run through OnSliceBomb and zeroes both combos. It then still
        /// goes through the scoring and mission steps below, but with a combo of zero, so no combo
        /// popup appears. A normal object raises the combo, and also the slow-motion combo while
        /// slow motion is active.
        /// </summary>
        void OnSliceOrb(SliceableObject sliceableObject) {
            if (sliceableObject.IsBomb) {
                OnSliceBomb();
                m_currentCombo = 0;
                m_currentSlowMotionCombo = 0;
                ShowBombPenaltyAtObject(sliceableObject.gameObject);
            } else {
                if (m_slowMotionDurationLeft > 0f) {
                    m_currentSlowMotionCombo += 1;
                }
                m_currentCombo += 1;
            }
            m_numCutsSinceLastThrow++;
            MissionManager.Instance.SetMissionValue("katanaCombo6", m_currentCombo);
            MissionManager.Instance.SetMissionValue("katanaCombo6SlowMotion", m_currentSlowMotionCombo);
            if (m_currentCombo > 1) {
                ShowComboAtObject(sliceableObject.gameObject);
            }
            // A token and points are mutually exclusive: with ChanceForTokens 0.25, a roll under
            // 0.25 grants TokenYield tokens and adds no score.
            float chanceForToken = UnityEngine.Random.Range(0f, 1f);
            bool givesToken = chanceForToken < sliceableObject.ChanceForTokens;
            if (givesToken) {
                GameTracker.Instance.NumTokens += sliceableObject.TokenYield;
            } else {
                // Example: an object worth 7 with multiplier 1.5 gives floor(10.5) = 10 points.
                Score += Mathf.FloorToInt(sliceableObject.Score * m_currentMultiplierLevel);
            }
            MeterLevel += 1;
            // Objects flagged FillMeter jump the meter straight to full, whatever it held before.
            if (sliceableObject.FillMeter) {
                MeterLevel = m_meterMax;
            }
            // Only a cooldown that is already running is refreshed to the full duration; this does
            // not start one.
            if (m_multiplierCooldown > 0f) {
                m_multiplierCooldown = m_multiplierBaseDuration;
            }
            if (MeterLevel >= m_meterMax) {
                OnMeterFill();
            }
            m_numOrbsSliced++;
            MissionManager.Instance.IncrementMissionValue("katanaSwipe25", 1f);
            MissionManager.Instance.IncrementMissionValue("katanaSwipe50", 1f);
            MissionManager.Instance.IncrementMissionValue("katanaSwipe100", 1f);
            if (sliceableObject.IsSpecial) {
                m_numSpecialOrbsSliced++;
                MissionManager.Instance.IncrementMissionValue("katana25Special", 1f);
                MissionManager.Instance.IncrementMissionValue("katana50Special", 1f);
            } else {
                // Counts points from every non-special object, bombs included, using the same
                // floored multiplied value as the score.
                m_numPointsFromRegularOrbs += Mathf.FloorToInt(sliceableObject.Score * m_currentMultiplierLevel);
                MissionManager.Instance.SetMissionValue("katana1000NoSpecial", m_numPointsFromRegularOrbs);
            }
            if (sliceableObject.OrbType == OrbType.Rare) {
                MissionManager.Instance.SetMissionValue("katanaSwipeRare", 1f);
            }
            if (sliceableObject.OrbType == OrbType.Slow) {
                m_numPointsFromSlowOrbs += Mathf.FloorToInt(sliceableObject.Score * m_currentMultiplierLevel);
                MissionManager.Instance.SetMissionValue("katanaScore500BigOnly", m_numPointsFromSlowOrbs);
            } if (sliceableObject.OrbType == OrbType.Fast) {
                m_numPointsFromFastOrbs += Mathf.FloorToInt(sliceableObject.Score * m_currentMultiplierLevel);
                MissionManager.Instance.SetMissionValue("katanaScore500SmallOnly", m_numPointsFromFastOrbs);
            }
        }

        /// <summary>
        /// Awards per-hit points and shows them at the object's position; objects with zero
        /// ScorePerHit are ignored.
        /// </summary>
        void OnHitOrb(SliceableObject sliceableObject) {
            if (sliceableObject.ScorePerHit > 0) {
                ShowScoreAtPosition(sliceableObject.transform.position, sliceableObject.ScorePerHit);
                Score += sliceableObject.ScorePerHit;
            }
        }

        void OnCriticalSliceOrb(SliceableObject sliceableObject) {
            m_numCriticalSlices++;
            MissionManager.Instance.IncrementMissionValue("katanaCriticalHit1", 1f);
            MissionManager.Instance.IncrementMissionValue("katanaCriticalHit20", 1f);
            ShowCriticalHitAtObject(sliceableObject.gameObject);
        }

        void OnMeterFill() {

        }

        /// <summary>
        /// Every spawned object joins the live set that slow motion, blast, cleanup and the throw
        /// suppression all read.
        /// </summary>
        void OnSliceableObjectSpawn(SliceableObject sliceableObject) {
            m_thrownObjects.Add(sliceableObject.gameObject);
            m_numObjectsThrown++;
        }

        void OnSliceableObjectDespawn(SliceableObject sliceableObject) {
            m_thrownObjects.Remove(sliceableObject.gameObject);
        }

        /// <summary>
        /// Sets the static instance and loads every ThrowPattern asset under the katana resources
        /// path before Start runs.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            m_instance = this;
            m_throwPatterns = Resources.LoadAll<ThrowPattern>("Minigames/Katana/ThrowPatterns");
            m_linePoints = new List<Vector3>(MaxLineLength);
        }

        /// <summary>
        /// While paused, throw timing, cleanup and slicing stop. Button edge detection and the
        /// whip, multiplier and slow-motion timers still run.
        /// </summary>
        protected override void Update() {
            base.Update();
            if (m_isPaused == false && m_minigameStarted) {
                // The next turn is timed only after the current pattern's pending throws have all
                // launched.
                if (m_pendingThrows.Count == 0) {
                    if (m_suppressThrowsUntilAllClear == false || m_thrownObjects.Count <= 0) {
                        m_timeUntilNextThrow -= Time.deltaTime;

                        if (m_timeUntilNextThrow <= 0f) {
                            OnTimeUntilNextThrowElapse();
                            // OnTimeUntilNextThrowElapse already rolls a delay; this second roll
                            // replaces it with a fresh value.
                            RollNextThrow();
                        }
                    }
                }

                CleanUpThrownObjects();
                // Dragging is handled before the button check below, so the first drag step comes
                // one frame after OnMouseDown sets the start position.
                if (m_isMouseDown) {
                    OnMouseDrag();
                }
            }

            // Turns the held-button state into press and release edges by comparing it with the
            // last frame.
            if (m_prevMouseDown == false && Input.GetMouseButton(0)) {
                OnMouseDown();
                m_prevMouseDown = true;
                m_isMouseDown = true;
            } else if (m_prevMouseDown && Input.GetMouseButton(0) == false) {
                OnMouseUp();
                m_prevMouseDown = false;
                m_isMouseDown = false;
            }

            m_timeUntilSwordCanWhip -= Time.deltaTime;
            if (m_multiplierCooldown > 0f) {
                m_multiplierCooldown -= Time.deltaTime;
                if (m_multiplierCooldown <= 0) {
                    OnMultiplierCooldownElapse();
                }
            }
            if (m_slowMotionDurationLeft > 0f) {
                m_slowMotionDurationLeft -= Time.deltaTime;
                if (m_slowMotionDurationLeft <= 0) {
                    OnSlowMotionDurationElapse();
                }
            }
        }

        void OnMultiplierCooldownElapse() {
            m_multiplierCooldown = 0f;
            m_currentMultiplierLevel = m_currentBladeProperties.ScoreMultiplier;
        }

        /// <summary>
        /// Casts a slice from the previous world position along this frame's movement, then stores
        /// the current position. FixedUpdate measures trail distance from that same stored
        /// position.
        /// </summary>
        void OnMouseDrag() {
            Vector2 mousePosition = Input.mousePosition;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            Vector2 delta = new Vector2(mousePosition.x - m_prevMousePosition.x, mousePosition.y - m_prevMousePosition.y);
            Debug.DrawLine(m_prevMousePosition, mousePosition);
            Slice(m_prevMousePosition, delta);
            m_prevMousePosition = mousePosition;
        }

        /// <summary>
        /// Builds the visible blade trail and launches due pending throws at the fixed step.
        /// </summary>
        private void FixedUpdate() {
            if (m_isPaused == false) {
                if (m_isMouseDown) {
                    Vector2 mousePosition = Input.mousePosition;
                    mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
                    // Trims before adding, so the trail can briefly hold MaxLineLength + 1
                    // points.
                    if (m_linePoints.Count > MaxLineLength) {
                        m_linePoints.RemoveAt(0);
                    }
                    float distance = (mousePosition - m_prevMousePosition).magnitude;
                    // Fast movement adds a point; slow or no movement removes the oldest one
                    // instead, so the trail shrinks toward nothing while the pointer rests.
                    if (distance > MinLinePointDistance) {
                        // The whip sound needs more than 0.2 units of movement and at least 0.35
                        // seconds since the last whip.
                        if (distance > DistanceForSwordWhip && m_timeUntilSwordCanWhip <= 0) {
                            m_timeUntilSwordCanWhip = TimeBetweenSwordWhips;
                            AudioManager.Instance.PlaySfx(m_swordWhips.GetRandomElement(), 1f);
                        }
                        m_linePoints.Add(mousePosition);
                    } else {
                        if (m_linePoints.Count > 0) {
                            m_linePoints.RemoveAt(0);
                        }
                    }
                } else {
                    if (m_linePoints.Count > 0) {
                        m_linePoints.RemoveAt(0);
                    }
                }
                // The line is destroyed and rebuilt from the current points every fixed step
                // instead of being updated in place.
                if (m_slash != null) {
                    Vectrosity.VectorLine.Destroy(ref m_slash);
                    m_slash = null;
                }
                // More than two points are needed before a line is drawn, so a single tap shows no
                // slash.
                if (m_linePoints != null && m_linePoints.Count > 2) {
                    m_slash = new Vectrosity.VectorLine(
                        "slash",
                        m_linePoints.ToArray(),
                        m_lineMaterial,
                        175f,
                        Vectrosity.LineType.Continuous,
                        Vectrosity.Joins.Weld
                        );
                    m_slash.continuousTexture = true;
                    m_slash.Draw3D();
                }
                int pendingThrowCount = m_pendingThrows.Count;
                // Iterates backwards so removing a launched throw does not skip the entry after
                // it.
                for (int i = pendingThrowCount - 1; i >= 0; i--) {
                    var pendingThrow = m_pendingThrows[i];
                    pendingThrow.TimeLeft -= Time.deltaTime;
                    if (pendingThrow.TimeLeft <= 0) {
                        if (pendingThrow.ForcedIndex >= 0) {
                            ThrowObjectFromOrigin(pendingThrow.ObjectToThrow, m_objectThrowOrigins[pendingThrow.ForcedIndex]);
                        } else {
                            ThrowObjectFromRandomOrigin(pendingThrow.ObjectToThrow);
                        }
                        m_pendingThrows.Remove(pendingThrow);
                    }
                }
            }
        }

        /// <summary>
        /// A new press starts the trail at the pointer and resets both combos, so a combo only
        /// counts slices made in one stroke.
        /// </summary>
        void OnMouseDown() {
            Vector2 mousePosition = Input.mousePosition;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            m_prevMousePosition = mousePosition;
            m_linePoints.Add(mousePosition);
            m_currentCombo = 0;
            m_currentSlowMotionCombo = 0;
        }

        void OnMouseUp() {

        }

        /// <summary>
        /// Both points are flattened to z = 0 so the ray runs in the play plane. The ray covers
        /// exactly this frame's movement, so objects passed over between frames are still hit.
        /// </summary>
        void Slice(Vector3 start, Vector3 delta) {
            start.z = 0f;
            delta.z = 0f;
            var hits = Physics.RaycastAll(start, delta.normalized, delta.magnitude, m_throwableObjectLayerMask);
            int hitCount = hits.Length;
            for (int i = hitCount - 1; i >= 0; i--) {
                var hit = hits[i];
                var sliceableObject = hit.collider.GetComponent<SliceableObject>();
                if (sliceableObject == null) {
                    continue;
                }
                // Each hit rolls its own critical chance, so one stroke can produce a mix of
                // critical and normal slices.
                bool critical = UnityEngine.Random.Range(0f, 1f) < m_chanceForCriticalSlice;
                sliceableObject.DoSlice(critical);
            }
        }

        /// <summary>
        /// The popup is spawned from the pool, moved under the UI panel, then placed at the
        /// object's world position with unit scale, so it shows where the bomb was cut.
        /// </summary>
        void ShowBombPenaltyAtObject(GameObject gameObject) {
            GameObject bombHitInstance = PoolManager.Instance.Instantiate(m_bombHitPrefab, Vector3.zero);
            bombHitInstance.transform.SetParent(MinigameUiPanel.Instance.gameObject.transform);
            bombHitInstance.transform.position = gameObject.transform.position;
            bombHitInstance.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Shows the current combo count, which is already incremented for this slice, in a pooled
        /// popup placed under the UI panel at the sliced object.
        /// </summary>
        void ShowComboAtObject(GameObject gameObject) {
            GameObject comboNumberInstance = PoolManager.Instance.Instantiate(m_comboPrefab, Vector3.zero);
            ComboUi comboUi = comboNumberInstance.GetComponent<ComboUi>();
            comboUi.UpdateComboNumber(m_currentCombo);
            comboNumberInstance.transform.SetParent(MinigameUiPanel.Instance.gameObject.transform);
            comboNumberInstance.transform.position = gameObject.transform.position;
            comboNumberInstance.transform.localScale = Vector3.one;
        }

        void ShowCriticalHitAtObject(GameObject gameObject) {
            GameObject criticalHitInstance = PoolManager.Instance.Instantiate(m_criticalHitPrefab, Vector3.zero);
            criticalHitInstance.transform.SetParent(MinigameUiPanel.Instance.gameObject.transform);
            criticalHitInstance.transform.position = gameObject.transform.position;
            criticalHitInstance.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Any bomb slice ends the game at once: lives drop to zero, the background shakes, the
        /// drag stops, and every live object explodes and counts as blasted.
        /// </summary>
        void OnSliceBomb() {
            ShowGameOver();
            NumLives = 0;
            m_backgroundOscillator.OscillatorX = BombScreenShakeMagnitude;
            m_isMouseDown = false;
            int thrownObjectCount = m_thrownObjects.Count;
            for (int i = thrownObjectCount - 1; i >= 0; i--) {
                GameObject gameObject = m_thrownObjects[i];
                SliceableObject sliceableObject = gameObject.GetComponent<SliceableObject>();
                sliceableObject.DoExplode();
                m_numOrbsBlasted++;
            }
        }

        protected override void OnMinigameSplashDialogClose() {
            base.OnMinigameSplashDialogClose();
            PanelManager.Instance.ShowPanel("KatanaTutorialPanel");
        }

        /// <summary>
        /// Once the tutorial closes, the UI panel is shown, buttons are enabled to match the
        /// blade's abilities, and the health display is found and filled in.
        /// </summary>
        protected override void OnTutorialClose() {
            base.OnTutorialClose();
            PanelManager.Instance.ShowPanel("KatanaMinigameUiPanel");
            KatanaUi.Instance.BlastButton.SetActive(m_currentBladeProperties.BlastAvailable);
            KatanaUi.Instance.SlowMotionButton.SetActive(m_currentBladeProperties.SlowMotionAvailable);
            MinigameUiPanel.Instance.MinigameMeter.BadgeSprite.sprite = m_katanaBadgeSprite;
            MinigameUiPanel.Instance.MinigameMeter.BadgeSprite.SetNativeSize();
            TokensWidget.Instance.DisableButton();
            m_healthDisplay = FindObjectOfType<HealthDisplay>();
            m_healthDisplay.UpdateHealth(NumLives, MaxLives);
        }

        public override void StartMinigame() {
            base.StartMinigame();
            RollNextThrow();
        }

        /// <summary>
        /// Starts a throw turn. The throw counter advances even when the turn is skipped because
        /// objects are still in the air.
        /// </summary>
        void OnTimeUntilNextThrowElapse() {
            RollNextThrow();
            m_currentThrow++;
            if (m_suppressThrowsUntilAllClear && m_thrownObjects.Count > 0) {
                return;
            }
            m_hasOrbFallenThisTurn = false;
            // Lives are checked here as well, so the game ends at the next turn if they reached
            // zero.
            if (NumLives <= 0) {
                ShowGameOver();
                return;
            }
            m_numCutsSinceLastThrow = 0;
            m_currentCombo = 0;
            m_currentSlowMotionCombo = 0;

            // The origin pool is refilled each turn, so random throws within a turn use distinct
            // origins until all have been used.
            ReloadRandomOrigins();
            WeightedArray<ThrowPattern> validThrowPatterns = new WeightedArray<ThrowPattern>();
            for (int i = 0, iend = m_throwPatterns.Length; i < iend; i++) {
                ThrowPattern throwPattern = m_throwPatterns[i];
                if (!throwPattern.Active) {
                    continue;
                }
                // A bound of -1 means that side has no limit. Example: min 3 and max -1 make a
                // pattern valid from the third throw onward.
                bool validLowThrowCount = m_currentThrow >= throwPattern.MinNumThrowsRequired || throwPattern.MinNumThrowsRequired == -1;
                bool validHighThrowCount = m_currentThrow <= throwPattern.MaxNumThrowsRequired || throwPattern.MaxNumThrowsRequired == -1;
                if (validLowThrowCount && validHighThrowCount) {
                    validThrowPatterns.AddItem(throwPattern, throwPattern.Chance);
                }
            }
            if (validThrowPatterns.NumChoices == 0) {
                Debug.LogError("Couldn't select any ThrowPatterns.");
            }
            // Patterns are drawn by their Chance weights. If none qualified, the error is logged
            // and the null check below skips the turn.
            ThrowPattern nextThrow = validThrowPatterns.GetRandomItem();
            if (nextThrow != null) {
                int numObjectsToThrow = nextThrow.ThrowEntries.Length;
                List<GameObject> objectsToThrow = new List<GameObject>();
                for (int i = 0; i < numObjectsToThrow; i++) {
                    objectsToThrow.Add(nextThrow.ThrowEntries[i].ObjectToThrow);
                }

                // Draws items one at a time at random into a new list. Only the objects move: each
                // entry keeps its own delay and forced origin.
                if (nextThrow.AllowShuffleObjects) {
                    List<GameObject> shuffledObjectsToThrow = new List<GameObject>();
                    while (objectsToThrow.Count > 0) {
                        int pickIndex = UnityEngine.Random.Range(0, objectsToThrow.Count);
                        shuffledObjectsToThrow.Add(objectsToThrow[pickIndex]);
                        objectsToThrow.Remove(objectsToThrow[pickIndex]);
                    }
                    objectsToThrow = shuffledObjectsToThrow;
                }

                for (int i = 0; i < numObjectsToThrow; i++) {
                    ThrowPatternThrowEntry throwPatternEntry = nextThrow.ThrowEntries[i];
                    PendingThrow pendingThrow = new PendingThrow();
                    pendingThrow.ForcedIndex = throwPatternEntry.ForcedOriginIndex;
                    pendingThrow.ObjectToThrow = objectsToThrow[i];
                    pendingThrow.TimeLeft = throwPatternEntry.Delay;
                    m_pendingThrows.Add(pendingThrow);
                }
            }
        }

        /// <summary>
        /// Picks a delay between the configured minimum and maximum seconds.
        /// </summary>
        void RollNextThrow() {
            m_timeUntilNextThrow = UnityEngine.Random.Range(m_minTimePerThrow, m_maxTimePerThrow);
        }

        /// <summary>
        /// The hidden-blade and exact-score missions are recorded before the base class ends the
        /// game.
        /// </summary>
        public override void EndMinigame(bool won = true) {
            PanelManager.Instance.HidePanel("KatanaMinigameUiPanel", false);
            // This mission fires only when the final score is exactly 1000.
            if (Score == 1000) {
                MissionManager.Instance.SetMissionValue("katanaFail1000", 1f);
            }
            // Counts as unlocking all blades when the current blade is the last entry in
            // m_bladeLevels.
            if (m_currentBladeProperties == m_bladeLevels[m_bladeLevels.Length - 1]) {
                MissionManager.Instance.SetMissionValue("katanaUnlockAllBlades", 1f);
            }
            base.EndMinigame(won);
        }

        void ReloadRandomOrigins() {
            m_originsLeft.Clear();
            for (int i = 0, iend = m_objectThrowOrigins.Length; i < iend; i++) {
                m_originsLeft.Add(m_objectThrowOrigins[i]);
            }
        }

        /// <summary>
        /// Draws origins without replacement and refills the pool when it runs out. New objects
        /// launched during slow motion get the same speed factor as those already in the air.
        /// </summary>
        void ThrowObjectFromRandomOrigin(GameObject objectPrefab) {
            if (m_originsLeft.Count == 0) {
                ReloadRandomOrigins();
            }
            ObjectThrowOrigin randomOrigin = m_originsLeft[UnityEngine.Random.Range(0, m_originsLeft.Count)];
            m_originsLeft.Remove(randomOrigin);
            GameObject throwObject = randomOrigin.ThrowObject(objectPrefab);
            if (m_slowMotionDurationLeft > 0f) {
                SliceableObject sliceableObject = throwObject.GetComponent<SliceableObject>();
                sliceableObject.SpeedModifier *= m_slowMotionSpeedModifier;
            }
        }

        void ThrowObjectFromOrigin(GameObject objectPrefab, ObjectThrowOrigin objectThrowOrigin) {
            GameObject throwObject = objectThrowOrigin.ThrowObject(objectPrefab);
            if (m_slowMotionDurationLeft > 0f) {
                SliceableObject sliceableObject = throwObject.GetComponent<SliceableObject>();
                sliceableObject.SpeedModifier *= m_slowMotionSpeedModifier;
            }
        }

        /// <summary>
        /// The index must be within m_objectThrowOrigins; there is no range check.
        /// </summary>
        ObjectThrowOrigin GetObjectThrowOrigin(int index) {
            return m_objectThrowOrigins[index];
        }

        /// <summary>
        /// Objects at or below the destroy line are destroyed. Only the first non-bomb to fall in a
        /// turn costs a life, so a turn loses at most one life however many objects drop.
        /// </summary>
        void CleanUpThrownObjects() {
            int thrownObjectsCount = m_thrownObjects.Count;
            // This loop does not remove entries from m_thrownObjects; in this class only
            // OnSliceableObjectDespawn does that.
            for (int i = thrownObjectsCount - 1; i >= 0; i--) {
                GameObject gameObject = m_thrownObjects[i];
                if (gameObject.transform.position.y <= m_throwableObjectsDestroyLine) {
                    SliceableObject sliceableObject = gameObject.GetComponent<SliceableObject>();
                    if (m_hasOrbFallenThisTurn == false && sliceableObject.IsBomb == false) {
                        m_hasOrbFallenThisTurn = true;
                        NumLives--;
                        if (NumLives <= 0) {
                            GameObject explosion = (GameObject)Instantiate(m_failureExplosionPrefab, Vector3.zero, Quaternion.identity);
                            ShowGameOver();
                        }
                    }
                    Destroy(gameObject);
                }
            }

            // Unlike thrown objects, gibs are removed from their list here as they are destroyed.
            int gibsCount = m_gibs.Count;
            for (int i = gibsCount - 1; i >= 0; i--) {
                GameObject gameObject = m_gibs[i];
                if (gameObject.transform.position.y <= m_throwableObjectsDestroyLine) {
                    Destroy(gameObject);
                    m_gibs.Remove(gameObject);
                }
            }
        }

        /// <summary>
        /// Needs a blade with blast and a full meter. The meter is emptied after the blast, which
        /// also dims the button again.
        /// </summary>
        public void OnDesireBlast() {
            if (m_currentBladeProperties.BlastAvailable == false) {
                return;
            }
            if (MeterLevel < m_meterMax) {
                return;
            }
            Blast();
            MeterLevel = 0f;
        }

        public void OnDesireSlowMotion() {
            StartSlowMotion();
        }

        /// <summary>
        /// A second request during slow motion is ignored, so the factor is never applied twice to
        /// the same object.
        /// </summary>
        public void StartSlowMotion() {
            if (m_slowMotionDurationLeft > 0) {
                return;
            }
            m_slowMotionDurationLeft = m_slowMotionDuration;
            int thrownObjectsCount = m_thrownObjects.Count;
            for (int i = thrownObjectsCount - 1; i >= 0; i--) {
                GameObject gameObject = m_thrownObjects[i];
                SliceableObject sliceableObject = gameObject.GetComponent<SliceableObject>();
                sliceableObject.SpeedModifier *= m_slowMotionSpeedModifier;
            }
        }

        /// <summary>
        /// Divides by the same factor to undo it. Example: with 0.33, a modifier of 1 becomes 0.33
        /// and returns to 1. Objects thrown during slow motion are restored too, because they are
        /// in the same list.
        /// </summary>
        void OnSlowMotionDurationElapse() {
            m_slowMotionDurationLeft = 0;
            int thrownObjectsCount = m_thrownObjects.Count;
            for (int i = thrownObjectsCount - 1; i >= 0; i--) {
                GameObject gameObject = m_thrownObjects[i];
                SliceableObject sliceableObject = gameObject.GetComponent<SliceableObject>();
                sliceableObject.SpeedModifier /= m_slowMotionSpeedModifier;
            }
        }

        /// <summary>
        /// Explodes every live object, counts them toward the blast mission, and spawns the pooled
        /// blast effect centred on this object.
        /// </summary>
        public void Blast() {
            int thrownObjectCount = m_thrownObjects.Count;
            for (int i = thrownObjectCount - 1; i >= 0; i--) {
                GameObject gameObject = m_thrownObjects[i];
                SliceableObject sliceableObject = gameObject.GetComponent<SliceableObject>();
                sliceableObject.DoExplode();
                m_numOrbsBlasted++;
            }
            MissionManager.Instance.SetMissionValue("katanaBlast10", m_numOrbsBlasted);
            GameObject blast = PoolManager.Instance.Instantiate(m_blastPrefab, Vector3.zero);
            blast.transform.SetParent(transform);
            blast.transform.localPosition = Vector3.zero;
            blast.transform.localScale = Vector3.one;
        }

        public override void PauseGame() {
            base.PauseGame();
        }

        /// <summary>
        /// Clearing both flags makes a button still held at resume register as a fresh press, so no
        /// drag stroke carries over from before the pause.
        /// </summary>
        public override void ResumeGame() {
            base.ResumeGame();
            m_prevMouseDown = false;
            m_isMouseDown = false;
        }

        /// <summary>
        /// Draws the destroy line in the editor from x = -10 to 10 at the configured height.
        /// </summary>
        void OnDrawGizmos() {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(-10, m_throwableObjectsDestroyLine, 0), new Vector3(10, m_throwableObjectsDestroyLine, 0));
        }

        /// <summary>
        /// Pools are torn down when a new scene loads, so pooled objects are not kept across
        /// scenes.
        /// </summary>
        public void OnLevelWasLoaded(int level) {
            PoolManager.Instance.DestroyAllPools();
        }

        /// <summary>
        /// Clears the static instance only if it still points here, so a newer instance is not
        /// cleared.
        /// </summary>
        public override void OnDestroy() {
            base.OnDestroy();
            if (m_instance == this) {
                m_instance = null;
            }
        }
    }
}
