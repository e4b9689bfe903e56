/*
 * Controls one pooled projectile: its flight, facing, pausing, bounces off screen edges,
 * collisions and its final explosion. Block, token, score, blast and critical-hit results go out
 * through static events, so listeners hear from every projectile. Each live projectile also
 * listens for the player's blast, which explodes all of them at once. Explode always ends by
 * returning the object to the pool. The trail child is detached there and put back in Update after
 * the next enable.
 */
using System;
using GARVETEC.Minigames.Missions;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GARVETEC.Minigames.WonderWoman
{
    public class WonderWomanProjectile : MonoBehaviour
    {
        public static event BlockHandler Block;

        public static event CriticalHitHandler CriticalHit;

        public static event YieldTokensHandler YieldTokens;

        public static event YieldScoreHandler YieldScore;

        public static event BlastHandler Blast;

        public delegate void BlockHandler(WonderWomanProjectile wonderWomanProjectile);

        public delegate void CriticalHitHandler(WonderWomanProjectile wonderWomanProjectile);

        public delegate void YieldScoreHandler(WonderWomanProjectile wonderWomanProjectile, int score);

        public delegate void YieldTokensHandler(WonderWomanProjectile wonderWomanProjectile, int numTokens);

        public delegate void BlastHandler(WonderWomanProjectile wonderWomanProjectile);

        public float MissAngle
        {
            get
            {
                return m_missAngle;
            }
            set
            {
                m_missAngle = value;
            }
        }

        public bool GiveBlastOnBlock
        {
            get
            {
                return m_giveBlastOnBlock;
            }
        }

        public float MeterFillOnBlock
        {
            get
            {
                return m_meterFillOnBlock;
            }
            set
            {
                m_meterFillOnBlock = value;
            }
        }

        public float Speed
        {
            get
            {
                return m_speed;
            }
            set
            {
                m_speed = value;
            }
        }

        public int BaseBlockScore
        {
            get
            {
                return m_blockScore;
            }
            set
            {
                m_blockScore = value;
            }
        }

        public int BlockScore
        {
            // The score with both multipliers added together. For example, 50 × (1.5 + 1) floors
            // to 125. Explode does not use this property: it scales m_blockScore by its own
            // multiplier argument.
            get
            {
                return (Mathf.FloorToInt(m_blockScore * (m_blastScoreMultiplier + m_additionalMultiplier)));
            }
        }

        public float BlastScoreMultiplier
        {
            get
            {
                return m_blastScoreMultiplier;
            }
            set
            {
                m_blastScoreMultiplier = value;
            }
        }

        public int AdditionalMultiplier
        {
            get
            {
                return m_additionalMultiplier;
            }
            set
            {
                m_additionalMultiplier = value;
            }
        }

        public OrbType OrbType
        {
            get
            {
                return m_orbType;
            }
        }

        private void Start()
        {
            // Big orbs and any type not listed use the first shot sound, and Small orbs use the
            // second.
            switch (m_orbType)
            {
                case OrbType.Big:
                default:
                    AudioManager.Instance.PlaySfx("sfx_laser_shot_1");
                    break;
                case OrbType.Small:
                    AudioManager.Instance.PlaySfx("sfx_laser_shot_2");
                    break;
            }
        }

        void OnEnable()
        {
            Minigame.Pause += OnPause;
            Minigame.Resume += OnResume;

            ShieldBlockWonderWoman.Blast += OnBlast;

            // Clearing the flag makes the next Update reattach and restart the trail, which
            // Explode detached the last time this object was used.
            m_hasReactivatedTrail = false;
        }

        void OnDisable()
        {
            Minigame.Pause -= OnPause;
            Minigame.Resume -= OnResume;

            ShieldBlockWonderWoman.Blast -= OnBlast;
        }

        void OnPause(Minigame minigame)
        {
            // Saves the motion and makes the body kinematic so it stops moving during the pause.
            // OnResume turns physics back on before restoring the saved velocities.
            m_savedVelocity = rigidbody2D.velocity;
            m_savedAngularVelocity = rigidbody2D.angularVelocity;

            rigidbody2D.isKinematic = true;
        }

        void OnResume(Minigame minigame)
        {
            rigidbody2D.isKinematic = false;

            rigidbody2D.velocity = m_savedVelocity;
            rigidbody2D.angularVelocity = m_savedAngularVelocity;
        }

        private void OnBlast(ShieldBlockWonderWoman shieldBlockWonderWoman)
        {
            // Only Rare orbs complete the critical-hit mission and raise CriticalHit. Every orb
            // then raises Blast and explodes.
            if (m_orbType == OrbType.Rare)
            {
                #region Missions
                MissionManager.Instance.SetMissionValue("wonderWomanCriticalHitRare", 1);
                #endregion

                if (CriticalHit != null)
                {
                    CriticalHit(this);
                }
            }

            if (Blast != null)
            {
                Blast(this);
            }

            // Blast explosions always give score or tokens, with the score scaled by this orb's
            // blast multiplier.
            Explode(true, m_blastScoreMultiplier);

        }

        private void Update()
        {
            if (rigidbody2D.velocity.magnitude > 0)
            {
                // Turns the sprite to face its direction of travel. The x and y parts of the
                // quaternion are zeroed so only the rotation about the screen axis is kept.
                Quaternion newRotation = Quaternion.LookRotation(rigidbody2D.velocity, Vector3.back);
                newRotation.x = 0;
                newRotation.y = 0;
                transform.rotation = newRotation;
            }

            if (!m_hasReactivatedTrail)
            {
                if (m_trail != null)
                {
                    ParticleSystem particleSystem = m_trail.GetComponent<ParticleSystem>();

                    // Brings the detached trail back under the projectile at its center. It is
                    // then restarted and cleared so no particles from the last flight remain.
                    m_trail.transform.SetParent(transform);
                    m_trail.transform.localPosition = Vector3.zero;

                    particleSystem.Simulate(0.0f, true, true);
                    particleSystem.Clear();
                    particleSystem.Play(true);
                }

                // Set even when there is no trail, so this block runs only once per enable.
                m_hasReactivatedTrail = true;
            }
        }

        void FixedUpdate()
        {
            Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
            viewportPosition.z = 0;

            Vector3 velocity = rigidbody2D.velocity;

            // Check to see if this projectile is moving towards + X..and has reached the end of the viewport in the +X range
            if (viewportPosition.x > 0.98f && velocity.x > 0)
            {
                OnRicochet();
            }
                // Check to see if this projectile is moving towards - X..and has reached the end of the viewport in the -X range
            else if (viewportPosition.x < 0.02f && velocity.x < 0)
            {
                OnRicochet();
            }

            // Read again: a ricochet above has already turned the projectile toward her.
            velocity = rigidbody2D.velocity;

            if (viewportPosition.y > 0.89f && velocity.y > 0)
            {
                OnRicochet();
            }
            else if (viewportPosition.y < 0.02f && velocity.y < 0)
            {
                OnRicochet();
            }
        }

        void OnRicochet()
        {
            // Aims straight back at the player's center, found by scene search, and halves the
            // stored miss angle on each bounce. For example, 40 degrees becomes 20 and then 10, so
            // every ricochet steers closer to her, while the speed stays the same.
            ShieldBlockWonderWoman shieldBlockWonderWoman = FindObjectOfType<ShieldBlockWonderWoman>();

            Vector3 projectilePosition = transform.position;
            Vector3 shieldPosition = shieldBlockWonderWoman.CenterTransform.position;

            Vector3 projectileToCenterVector = shieldPosition - projectilePosition;

            Vector3 hitDirection = projectileToCenterVector.normalized;

            MissAngle /= 2;

            hitDirection = Quaternion.Euler(0, 0, MissAngle) * hitDirection;

            rigidbody2D.velocity = (Vector2)hitDirection * Speed;

            AudioManager.Instance.PlaySfx("sfx_laser_ricochet_1");
        }

        private void OnCollisionEnter2D(Collision2D collision2d)
        {
            ShieldBlockWonderWoman shieldBlockWonderWoman = collision2d.collider.GetComponent<ShieldBlockWonderWoman>();
            BlockArrow blockArrow = collision2d.collider.GetComponent<BlockArrow>();

            // The player is checked first. Hitting her reports the hit and explodes without score,
            // hitting a block arrow raises Block and explodes with score, and any other collider
            // is ignored.
            if (shieldBlockWonderWoman != null)
            {
                shieldBlockWonderWoman.OnHit();

                Explode(false);
            }
            else if (blockArrow != null)
            {
                if (Block != null)
                {
                    Block(this);
                }

                Explode(true);
            }
        }

        public void Explode(bool withScore = true, float multiplier = 1)
        {
            if (withScore)
            {
                // With a token chance, one roll decides between tokens and score, never both. At
                // 0.1, about one explosion in ten pays out 3 tokens. A chance of 0 always gives
                // score.
                if (m_chanceForTokens > 0.0f)
                {
                    bool gaveTokens = Random.Range(0, 1.0f) < m_chanceForTokens;

                    if (gaveTokens)
                    {
                        Debug.Log("WON " + m_tokenYield + " TOKENS!");

                        GameTracker.Instance.NumTokens += m_tokenYield;

                        if (YieldTokens != null)
                        {
                            YieldTokens(this, m_tokenYield);
                        }
                    }
                    else
                    {
                        if (YieldScore != null)
                        {
                            YieldScore(this, Mathf.FloorToInt(m_blockScore * multiplier));
                        }
                    }
                }
                else
                {
                    if (YieldScore != null)
                    {
                        YieldScore(this, Mathf.FloorToInt(m_blockScore * multiplier));
                    }
                }

                if (m_blockedEffectPrefab != null)
                {
                    // The effect is parented to the projectile's parent, not to the projectile, so
                    // it stays in the scene after this object goes back to the pool.
                    GameObject blockEffect = (GameObject)Instantiate(m_blockedEffectPrefab);
                    blockEffect.transform.position = transform.position;
                    blockEffect.transform.SetParent(transform.parent);
                }
            }
            else
            {
                if (m_hitEffectPrefab != null)
                {
                    GameObject hitEffect = (GameObject)Instantiate(m_hitEffectPrefab);
                    hitEffect.transform.position = transform.position;
                    hitEffect.transform.SetParent(transform.parent);
                }
            }

            if (m_trail == null)
            {
                // The trail is found by its child name when it was not assigned in the inspector.
                Transform trailTransform = transform.FindChild("Trail");

                if (trailTransform != null)
                {
                    m_trail = trailTransform.gameObject;
                }
            }

            if (m_trail != null)
            {
                // The trail is moved off the projectile before the pool takes it, and its emission
                // is stopped so that particles already in the air can finish on their own.
                m_trail.transform.SetParent(transform.parent);

                ParticleSystem particleSystem = m_trail.GetComponent<ParticleSystem>();
                particleSystem.Stop(true);

                m_hasReactivatedTrail = false;
            }

            PoolManager.Instance.ReturnToPool(gameObject);
        }

        /// <summary>
        /// In degrees. It is set at spawn and halved on every ricochet.
        /// </summary>
        float m_missAngle;
        const float MissAngleDecay = 0.5f;

        [SerializeField]
        float m_speed = 10.0f;

        [SerializeField]
        int m_blockScore = 50;

        [SerializeField]
        float m_blastScoreMultiplier = 1.0f;

        [SerializeField]
        float m_meterFillOnBlock = 1.0f;

        /// <summary>
        /// A probability from 0 to 1, compared against a uniform roll in Explode.
        /// </summary>
        [SerializeField]
        float m_chanceForTokens = 0.1f;

        [SerializeField]
        int m_tokenYield = 3;

        [SerializeField]
        GameObject m_blockedEffectPrefab;

        [SerializeField]
        GameObject m_hitEffectPrefab;

        [SerializeField]
        int m_additionalMultiplier;

        [SerializeField]
        bool m_giveBlastOnBlock;

        [SerializeField]
        OrbType m_orbType;

        [SerializeField]
        GameObject m_trail;

        Vector3 m_savedVelocity;
        float m_savedAngularVelocity;
        bool m_hasReactivatedTrail;
    }
}
