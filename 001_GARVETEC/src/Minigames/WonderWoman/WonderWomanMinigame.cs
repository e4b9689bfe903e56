/*
 * Runs the shield-blocking minigame: it spawns the player prefab, fires pooled projectiles at her
 * from random angles on a random timer that shortens over time, and tracks lives, score and
 * mission counters. Player events arrive through static events that are subscribed in OnEnable and
 * removed in OnDisable. The shield level is worked out again on every read from how many missions
 * of this minigame type are complete, and both the item level and the item name come from it.
 * Closing the splash dialog shows the tutorial panel, and closing the tutorial shows the game UI
 * and finds the health display. Update spawns projectiles only while the minigame has started and
 * is not paused.
 */
using System;
using System.Collections.Generic;
using GARVETEC.Minigames.Missions;
using UnityEngine;
using Random = UnityEngine.Random;
using GameFramework;

namespace GARVETEC.Minigames.WonderWoman
{
    public class WonderWomanMinigame : Minigame
    {
        public override int ItemLevel
        {
            get
            {
                // Gives a one-based level. If the current shield is the second array entry,
                // IndexOf returns 1 and the level is 2.
                return Array.IndexOf<ShieldProperties>(m_shieldLevels, CurrentShieldProperties) + 1;
            }
        }

        public override string ItemName
        {
            get
            {
                return Locale.Instance.GetString(CurrentShieldProperties.NameId);
            }
        }

        public override int Score
        {
            get
            {
                return base.Score;
            }
            set
            {
                // Every score change, including the reset to 0 in Start, reports the same value to
                // all four score missions.
                base.Score = value;

                MissionManager.Instance.SetMissionValue("wonderWomanScore100", this.Score);
                MissionManager.Instance.SetMissionValue("wonderWomanScore500", this.Score);
                MissionManager.Instance.SetMissionValue("wonderWomanScore1000", this.Score);
                MissionManager.Instance.SetMissionValue("wonderWomanScore5000", this.Score);

                // The unlock-all mission is marked each time the score is set while the earned
                // shield is the last entry in the array.
                if (CurrentShieldProperties == m_shieldLevels[m_shieldLevels.Length - 1])
                {
                    MissionManager.Instance.SetMissionValue("wonderWomanUnlockAllShields", 1);
                }
            }
        }

        public ShieldProperties CurrentShieldProperties
        {
            get
            {
                // Walks the levels in array order and keeps the last one whose requirement is met,
                // stopping at the first it cannot meet, so the array must be sorted by ascending
                // requirement. For example, with requirements 0, 2 and 5 and 3 completed missions,
                // the loop keeps index 1 and breaks at index 2. The array needs at least one
                // entry, and index 0 is returned even when its requirement is not met.
                var numCompletedMissionsForMinigameType = MissionManager.Instance.GetCompletedMissionsForMinigameType(this.MinigameType).Count;

                var currentShieldProperties = m_shieldLevels[0];

                for (var i = 0; i < m_shieldLevels.Length; i++)
                {
                    var shieldLevelProperties = m_shieldLevels[i];

                    if (shieldLevelProperties.RequiredCompleteMissions > numCompletedMissionsForMinigameType)
                    {
                        break;
                    }

                    currentShieldProperties = shieldLevelProperties;
                }

                return currentShieldProperties;
            }
        }

        public static WonderWomanMinigame Instance
        {
            get
            {
                return m_instance;
            }
        }

        protected void Awake()
        {
            base.Awake();

            // Publishes this component through the static Instance, which the UI button uses to
            // reach the minigame.
            m_instance = this;

            // load projectile weighted array
            m_weightedProjectiles = new WeightedArray<GameObject>();

            // Each orb prefab goes into the weighted array with its spawn chance as its weight, in
            // the order set in the inspector.
            for (var i = 0; i < m_orbSpawnProperties.Length; i++)
            {
                var orbSpawnProperty = m_orbSpawnProperties[i];
                m_weightedProjectiles.AddItem(orbSpawnProperty.OrbPrefab, orbSpawnProperty.SpawnChance);
            }

            m_rectTransformOscillator = GetComponent<RectTransformOscillator>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The handlers are static events, so they are removed in OnDisable. Otherwise a
            // disabled or destroyed minigame would keep receiving player events.
            ShieldBlockWonderWoman.BlockProjectile += OnWonderWomanBlockProjectile;
            ShieldBlockWonderWoman.Blast += OnWonderWomanBlast;
            ShieldBlockWonderWoman.Hit += OnWonderWomanHit;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            ShieldBlockWonderWoman.BlockProjectile -= OnWonderWomanBlockProjectile;
            ShieldBlockWonderWoman.Blast -= OnWonderWomanBlast;
            ShieldBlockWonderWoman.Hit -= OnWonderWomanHit;
        }

        protected override void Start()
        {
            base.Start();

            // spawn the player
            GameObject playerObject = (GameObject)Instantiate(m_playerPrefab, m_playerPosition.position, Quaternion.identity);
            // The player is named after its prefab, which drops the "(Clone)" suffix that
            // Instantiate adds, and is parented under the minigame.
            m_player = playerObject.GetComponent<ShieldBlockWonderWoman>();
            m_player.name = m_playerPrefab.name;
            m_player.transform.SetParent(transform);

            // ** SCORE **
            this.Score = 0;

            // assign lives
            m_numStartingLives += m_player.ShieldProperties.NumExtraLives;
            // The serialized starting lives are raised by the spawned player's shield bonus. For
            // example, 3 plus 2 extra lives gives 5, and that total is also the maximum passed to
            // the health display.
            m_numLives = m_numStartingLives;

            MinigameUiPanel.Instance.HideTime();

            // force player to assume scale of parent
            m_player.transform.localScale = m_playerPosition.localScale;

            m_projectiles = new List<GameObject>();

            AudioManager.Instance.PlayMusic("music_kick_shock", 1.0f, true, 1.0f);
        }

        protected override void OnMinigameSplashDialogClose()
        {
            base.OnMinigameSplashDialogClose();

            PanelManager.Instance.ShowPanel("WonderWomanTutorialPanel");
        }

        protected override void OnTutorialClose()
        {
            base.OnTutorialClose();

            PanelManager.Instance.ShowPanel("WonderWomanMinigameUiPanel");
            WonderWomanUi.Instance.BlastButton.SetActive(true);

            // The health display is looked up only here, so the hit handler depends on the
            // tutorial having been closed first.
            m_healthDisplay = FindObjectOfType<HealthDisplay>();
            m_healthDisplay.UpdateHealth(m_numLives, m_numStartingLives);
        }

        public override void StartMinigame()
        {
            base.StartMinigame();

            // Arms the first spawn countdown. Until it is set, the timer field holds its default
            // of 0.
            RollNextProjectile();
        }

        public void OnDesireBlast()
        {
            m_player.DoBlast();
        }

        private void OnWonderWomanBlast(ShieldBlockWonderWoman shieldBlockWonderWoman)
        {
            m_numBlastsUsed++;
            MissionManager.Instance.IncrementMissionValue("wonderWomanUseBlast5", 1);
        }

        private void OnWonderWomanBlockProjectile(ShieldBlockWonderWoman shieldBlockWonderWoman,
            WonderWomanProjectile projectile)
        {
            m_numProjectilesStopped++;

            MissionManager.Instance.IncrementMissionValue("wonderWomanStop25", 1);
            MissionManager.Instance.IncrementMissionValue("wonderWomanStop50", 1);
            MissionManager.Instance.IncrementMissionValue("wonderWomanStop100", 1);
        }

        private void SpawnProjectileFromRandomAngle(GameObject projectile)
        {
            SpawnProjectileFromAngle(Random.Range(0f, 360f), projectile);
        }

        private void SpawnProjectileFromAngle(float angle, GameObject projectilePrefab)
        {
            // Places the spawn point on a circle of m_projectileSpawnDistance around the player's
            // center. Angle 0 puts it straight above, and angle 90 rotates up to the left, giving
            // a point 9 units left of center with the default distance.
            Vector3 projectilePosition = m_player.CenterTransform.position + Quaternion.Euler(0, 0, angle) * Vector3.up * m_projectileSpawnDistance;

            // take the projectile from the pool
            GameObject projectileObject = PoolManager.Instance.Instantiate(projectilePrefab, projectilePosition, Quaternion.identity);
            projectileObject.transform.SetParent(transform);

            // add to list
            m_projectiles.Add(projectileObject);

            // rotate towards WonderWoman
            Vector3 projectileDirection = (m_player.CenterTransform.position - projectilePosition).normalized;

            // miss angle if necessary
            float missAngle = Random.Range(MinAngleScatter, MaxAngleScatter);
            projectileDirection = Quaternion.Euler(0, 0, missAngle) * projectileDirection;

            WonderWomanProjectile wonderWomanProjectile = projectileObject.GetComponent<WonderWomanProjectile>();
            wonderWomanProjectile.MissAngle = missAngle;

            // apply initial velocity
            projectileObject.rigidbody2D.velocity = (Vector2)projectileDirection * wonderWomanProjectile.Speed;
        }

        private void RollNextProjectile()
        {
            // Picks a delay inside the current window. The window starts at 2.5 to 3.5 seconds and
            // narrows as Update lowers both bounds.
            m_timeUntilNextProjectile = Random.Range(m_minTimeUntilSpawnProjectile, m_maxTimeUntilSpawnProjectile);
        }

        protected override void Update()
        {
            base.Update();

            if (!m_isPaused && m_minigameStarted)
            {
                // Counts down real frame time. When it reaches zero, one projectile spawns and a
                // new delay is drawn.
                m_timeUntilNextProjectile -= Time.deltaTime;

                if (m_timeUntilNextProjectile <= 0)
                {
                    GameObject projectilePrefab = GetRandomProjectilePrefab();

                    SpawnProjectileFromRandomAngle(projectilePrefab);

                    RollNextProjectile();
                }

                // Both bounds drop by 0.025 per second of play. The lower bound reaches its 0.5
                // clamp after 80 seconds, and the upper bound after 120 seconds.
                m_minTimeUntilSpawnProjectile -= m_minTimeUntilSpawnProjectileDecrement * Time.deltaTime;
                m_maxTimeUntilSpawnProjectile -= m_maxTimeUntilSpawnProjectileDecrement * Time.deltaTime;

                if (m_minTimeUntilSpawnProjectile < m_minTimeUntilSpawnProjectileClamp)
                {
                    m_minTimeUntilSpawnProjectile = m_minTimeUntilSpawnProjectileClamp;
                }

                // The upper bound is clamped to the same floor as the lower one, so once both are
                // reached the delay is always 0.5 seconds.
                if (m_maxTimeUntilSpawnProjectile < m_minTimeUntilSpawnProjectileClamp)
                {
                    m_maxTimeUntilSpawnProjectile = m_minTimeUntilSpawnProjectileClamp;
                }
            }
        }

        private GameObject GetRandomProjectilePrefab()
        {
            // Returns null when no orb spawn properties were configured, because there is nothing
            // to pick from.
            if (m_weightedProjectiles.NumChoices == 0)
            {
                return null;
            }

            return m_weightedProjectiles.GetRandomItem();
        }

        public void OnWonderWomanHit(ShieldBlockWonderWoman shieldBlockWonderWoman)
        {
            // Each hit costs one life and refreshes the health display against the starting total.
            m_numLives--;

            m_healthDisplay.UpdateHealth(m_numLives, m_numStartingLives);

            // effect
            m_rectTransformOscillator.OscillatorX = ScreenShakeMagnitude;

            // When lives reach zero, an explosion is spawned at the player and the game-over flow
            // runs.
            if (m_numLives <= 0)
            {
                GameObject explosion = (GameObject)Instantiate(m_failureExplosionPrefab, m_player.transform.position, Quaternion.identity);

                ShowGameOver();
            }

            AudioManager.Instance.PlaySfx("sfx_laser_impact_1");
        }

        protected override void ShowGameOver()
        {
            base.ShowGameOver();

            // Remaining projectiles explode with score. The list is never pruned: it also holds
            // projectiles already back in the pool (inactive) and orbs that split (destroyed).
            for (var i = 0; i < m_projectiles.Count; i++)
            {
                var projectileObject = m_projectiles[i];

                if (projectileObject == null || !projectileObject.activeSelf)
                {
                    continue;
                }

                var projectile = projectileObject.GetComponent<WonderWomanProjectile>();

                // Each live projectile explodes with score at multiplier 1, so it yields score or
                // tokens just as a block would.
                projectile.Explode(true, 1.0f);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            // Draws an editor-only marker at the spawn point of the player.
            Gizmos.DrawWireSphere(m_playerPosition.transform.position, 0.25f);
        }

        public override void EndMinigame(bool won = true)
        {
            base.EndMinigame(won);

            // Hides the game UI panel after the base class has ended the minigame.
            PanelManager.Instance.HidePanel("WonderWomanMinigameUiPanel", false);
        }

        public void OnLevelWasLoaded(int level)
        {

        }

        void OnDestroy()
        {
            // Clears the static reference only if it still points at this instance, so a newer
            // instance that registered itself is left in place.
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        /// <summary>
        /// The shake amount written to the oscillator on each hit, and the range in degrees from
        /// which a projectile's miss angle is drawn.
        /// </summary>
        float ScreenShakeMagnitude = 0.2f;
        float MinAngleScatter = -45;
        float MaxAngleScatter = 45;

        [SerializeField]
        GameObject m_failureExplosionPrefab;

        [SerializeField]
        ShieldProperties[] m_shieldLevels;

        [SerializeField]
        Transform m_playerPosition;

        [SerializeField]
        GameObject m_playerPrefab;

        [SerializeField]
        OrbSpawnProperties[] m_orbSpawnProperties;

        [SerializeField]
        float m_minProjectileSpeed = 8;

        [SerializeField]
        float m_maxProjectileSpeed = 14;

        /// <summary>
        /// The spawn window bounds in seconds. Update lowers them at runtime, so the serialized
        /// values are only the starting window.
        /// </summary>
        [SerializeField]
        float m_minTimeUntilSpawnProjectile = 2.5f;

        [SerializeField]
        float m_maxTimeUntilSpawnProjectile = 3.5f;

        [SerializeField]
        float m_minTimeUntilSpawnProjectileDecrement = 0.025f;

        [SerializeField]
        float m_maxTimeUntilSpawnProjectileDecrement = 0.025f;

        [SerializeField]
        float m_minTimeUntilSpawnProjectileClamp = 0.5f;

        [SerializeField]
        int m_numStartingLives = 3;

        /// <summary>
        /// Distance in world units from the player's center at which projectiles appear.
        /// </summary>
        [SerializeField]
        float m_projectileSpawnDistance = 9.0f;
        int m_numLives = 3;

        float m_timeUntilNextProjectile;
        List<GameObject> m_projectiles;
        WeightedArray<GameObject> m_weightedProjectiles;
        ShieldBlockWonderWoman m_player;
        int m_numProjectilesStopped;
        HealthDisplay m_healthDisplay;
        int m_numBlastsUsed;
        static WonderWomanMinigame m_instance;
        RectTransformOscillator m_rectTransformOscillator;
    }
}
