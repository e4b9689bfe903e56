/*
 * Models a thrown target that the player cuts. Each slice counts hit points down; a non-fatal hit
 * bounces the object and holds it near one spot, and the last hit bursts it into gib pieces and
 * destroys it. Static events announce spawn, hit, slice, critical slice, explosion and despawn for
 * every object, passing the instance. The speed modifier scales spin and mass in Awake and
 * velocity in Start. During a minigame pause the body is made kinematic with its motion saved, and
 * an optional fuse started by a hit counts down only while the game runs.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;

namespace GARVETEC.Minigames.Katana
{
	public class SliceableObject : MonoBehaviour
	{
		/// <summary>
		/// Seconds after a non-fatal hit during which DoSlice ignores further cuts.
		/// </summary>
		const float GracePeriodOnSlice = 0.1f;
		const float VelocityYOnSlice = 3.0f;
		/// <summary>
		/// A second hit within this many seconds snaps the object back to where the earlier hit was
		/// recorded.
		/// </summary>
		const float SliceHoldPositionLifetime = 0.35f;
		
		[SerializeField] OrbType m_orbType;
		
		[SerializeField] int m_numHitPoints = 1;
		[SerializeField] float m_lifetimeOnHit = -1;
	
		[SerializeField] GameObject m_explosionEffectPrefab;
		[SerializeField] GameObject m_hitEffectPrefab;
        [SerializeField]
        GameObject[] m_gibs;
		
		[SerializeField] float m_minExplosionPower = 2.0f;
		[SerializeField] float m_maxExplosionPower = 3.0f;
		
		[SerializeField] float m_speedModifier = 1.0f;
		
		[SerializeField] int m_score = 50;
		[SerializeField] int m_scorePerHit = 0;

		[SerializeField] int m_tokenYield = 3;
        [SerializeField] bool m_isBomb = false;
        [SerializeField] bool m_fillMeter = false;

		[SerializeField] float m_chanceForTokens;

        [SerializeField]
        bool m_isSpecial = false;
		
		/// <summary>
		/// Starts at 0.35 rather than zero, so a newly spawned object ignores slices for its first
		/// 0.35 seconds.
		/// </summary>
		float m_sliceGrace = 0.35f;
		
		string[] m_swordSwings = new string[] { "sfx_sword_hit_1", "sfx_sword_hit_2", "sfx_sword_hit_3" };
		
		Vector3 m_sliceHoldPosition;
		float m_sliceHoldPositionLifetime;
		
		float m_lifetime = -1.0f;
		
		Vector3 m_savedVelocity;
		Vector3 m_savedAngularVelocity;
		
		bool m_hasStarted = false;

        #region Properties
        public bool IsSpecial { get { return m_isSpecial; } set { m_isSpecial = value; } }

        public OrbType OrbType { get { return m_orbType; } set { m_orbType = value; } }

        public int HitPoints { get { return m_numHitPoints; } set { m_numHitPoints = value; } }

        public float ChanceForTokens { get { return m_chanceForTokens; } set { m_chanceForTokens = value; } }

		public int TokenYield
		{
			get
			{
				return m_tokenYield;
			}
		}

        public int Score { get { return m_score; } set { m_score = value; } }

        public int ScorePerHit { get { return m_scorePerHit; } set { m_scorePerHit = value; } }

        public bool FillMeter
		{
			get
			{
				return m_fillMeter;
			}
		}
		
		public bool IsBomb
		{
			get
			{
				return m_isBomb;
			}
		}
		
		public GameObject ExplosionEffectPrefab
		{
			get
			{
				return m_explosionEffectPrefab;
			}
		}

		public float SpeedModifier
		{
			get
			{
				return m_speedModifier;
			}
			// Undoes the old factor before applying the new one so the factors never compound:
			// going from 1 to 2 turns an angular velocity of 10 into 10 / 1 * 2 = 20, and setting
			// 1 again gives 10. Velocity is only touched once Start has scaled it.
			set
			{
				rigidbody.angularVelocity /= m_speedModifier;

				rigidbody.mass /= m_speedModifier;
                if (m_hasStarted)
                {
				    rigidbody.velocity /= m_speedModifier;
                }

				m_speedModifier = value;
				
				rigidbody.angularVelocity *= m_speedModifier;

				rigidbody.mass *= m_speedModifier;
                if (m_hasStarted)
                {
				    rigidbody.velocity *= m_speedModifier;
                }
			}
		}
        #endregion

		/// <summary>
		/// Static events, so each subscriber hears every sliceable object and must use the argument
		/// to tell them apart.
		/// </summary>
		public static event SpawnHandler Spawn;
		public delegate void SpawnHandler (SliceableObject sliceableObject);

		public static event DespawnHandler Despawn;
		public delegate void DespawnHandler (SliceableObject sliceableObject);
		
		public static event SliceHandler Slice;
		public delegate void SliceHandler (SliceableObject sliceableObject);

		public static event CriticalSliceHandler CriticalSlice;
		public delegate void CriticalSliceHandler (SliceableObject sliceableObject);

		public static event ExplodeHandler Explode;
		public delegate void ExplodeHandler (SliceableObject sliceableObject);

		public static event HitHandler Hit;
		public delegate void HitHandler (SliceableObject sliceableObject);

		void Awake ()
		{
			if (Spawn != null) {
				// Raised from Awake, which runs during instantiation, so listeners see the object
				// before code after the Instantiate call sets its motion.
				Spawn (this);
			}

			rigidbody.angularVelocity *= m_speedModifier;
			rigidbody.mass *= m_speedModifier;
		}

		void Start ()
		{
			// Velocity is scaled here rather than in Awake because throwers set it right after
			// Instantiate, when Awake has already run.
			rigidbody.velocity *= m_speedModifier;
			m_hasStarted = true;
		}

		void Update ()
		{
			if (m_sliceGrace > 0.0f) {
				m_sliceGrace -= Time.deltaTime;
				if (m_sliceGrace < 0.0f) {
					m_sliceGrace = 0.0f;
				}
			}

			if (m_sliceHoldPositionLifetime > 0) {
				m_sliceHoldPositionLifetime -= Time.deltaTime;
				if (m_sliceHoldPositionLifetime <= 0) {
					m_sliceHoldPositionLifetime = 0;
				}
			}

			// The fuse waits while the minigame is paused, as the frozen body does.
			if (m_lifetime > 0 && !Minigame.Instance.Paused) {
				m_lifetime -= Time.deltaTime;
				if (m_lifetime <= 0) {
					DoExplode ();
				}
			}
		}

		void OnEnable ()
		{
			Minigame.Pause += OnPause;
			Minigame.Resume += OnResume;
		}
		
		void OnDisable ()
		{
			Minigame.Pause -= OnPause;
			Minigame.Resume -= OnResume;
		}

		void OnPause (Minigame minigame)
		{
			m_savedVelocity = rigidbody.velocity;
			m_savedAngularVelocity = rigidbody.angularVelocity;
			
			// A kinematic body ignores physics, so the object freezes until OnResume puts the
			// saved motion back.
			rigidbody.isKinematic = true;
		}
		
		void OnResume (Minigame minigame)
		{
			rigidbody.isKinematic = false;
			rigidbody.velocity = m_savedVelocity;
			rigidbody.angularVelocity = m_savedAngularVelocity;
		}

		public void DoSlice (bool critical = false)
		{

			if (m_sliceGrace > 0.0f) {
				return;
			}
			
			// A hit point count of -1 is never decremented and always takes the hit branch below,
			// so such an object cannot be finished here, not even by a critical slice.
			if (HitPoints != -1) {
				m_numHitPoints -= 1;
			}
			
			// Only a hit with no fuse running starts the fuse; later hits do not reset it.
			if (m_lifetimeOnHit > 0 && m_lifetime <= 0) {
				m_lifetime = m_lifetimeOnHit;
			}
			
			
			// Example: 3 hit points drop to 2 and then 1 through the hit branch, and the third
			// slice reaches 0 and finishes the object; a critical slice finishes it at once.
			if (HitPoints != -1 && (m_numHitPoints <= 0 || critical)) {
				if (Slice != null) {
					Slice (this);
				}
				
				if (m_orbType == OrbType.Bomb) {
					AudioManager.Instance.PlaySfx ("sfx_sword_explosion", 1.0f);
				} else {
					AudioManager.Instance.PlaySfx (m_swordSwings.GetRandomElement ());
				}
			
				if (critical && CriticalSlice != null) {
					CriticalSlice (this);
				}
			
				// Order: Slice, sound, CriticalSlice, then DoExplode, which raises Explode before
				// destroying the object; Despawn follows from OnDestroy.
				DoExplode ();
			} else {
				m_sliceGrace = GracePeriodOnSlice;
				// The first hit records the position; a follow-up inside the hold window snaps
				// back to it, so rapid hits keep the object in place. Each hit restarts the
				// window.
				if (m_sliceHoldPositionLifetime <= 0) {
					m_sliceHoldPosition = transform.position;
				} else {
					transform.position = m_sliceHoldPosition;
				}
				m_sliceHoldPositionLifetime = SliceHoldPositionLifetime;
			
			
				rigidbody.velocity = new Vector3 (0, VelocityYOnSlice, 0);
				transform.rotation = Quaternion.Euler (new Vector3 (Random.Range (0f, 360f), Random.Range (0f, 360f), Random.Range (0f, 360f)));
			
				rigidbody.angularVelocity *= -1;
			
				if (m_hitEffectPrefab != null) {
					GameObject hitEffect = (GameObject)Instantiate (m_hitEffectPrefab);
					hitEffect.transform.position = transform.position;
					hitEffect.transform.SetParent (transform.parent);
				}
			
				if (Hit != null) {
					Hit (this);
				}
			
				AudioManager.Instance.PlaySfx (m_swordSwings.GetRandomElement ());
			}
		}

		public void DoExplode ()
		{
			int numPieces = m_gibs.Length;
			
			float oldAngle = 0.0f;
			for (int i = 0; i < numPieces; ++i) {
				GameObject newPiece = (GameObject)Instantiate (m_gibs [i]);
				newPiece.transform.localScale = transform.localScale;
				
				float explosionPower = Random.Range (m_minExplosionPower, m_maxExplosionPower);
				
				float angle = Random.Range (0f, 360f);
				// With exactly two pieces they fly apart: a first angle of 30 degrees sends the
				// second piece at 210.
				if (numPieces == 2 && i == 1) {
					angle = oldAngle + 180;
				}
				oldAngle = angle;
				Vector2 velocityDirection = (Quaternion.Euler (0, 0, angle) * Vector2.up);
				
				newPiece.rigidbody.velocity = velocityDirection * explosionPower;
				// Pieces inherit the parent's velocity on top of the burst, so they keep drifting
				// the same way.
				newPiece.rigidbody.velocity += rigidbody.velocity;
				newPiece.rigidbody.angularVelocity = rigidbody.angularVelocity * Random.Range (0.5f, 2);
				
				newPiece.transform.rotation = Quaternion.Euler (0, 0, Random.Range (-180f, 180f));
				
				if (i == 0) {
					newPiece.transform.position = transform.position + new Vector3 (0, 0.3f, 0);
				} else {
					newPiece.transform.position = transform.position + new Vector3 (0, -0.3f, 0);
				}

			}
			
			if (Explode != null) {
				Explode (this);
			}
			
			if (m_explosionEffectPrefab != null) {
				GameObject explosionEffect = (GameObject)Instantiate (m_explosionEffectPrefab);
				explosionEffect.transform.position = transform.position;
				explosionEffect.transform.SetParent (transform.parent);
			}
			
			Destroy (gameObject);
		}
		
		void OnDestroy ()
		{
			if (Despawn != null) {
				Despawn (this);
			}
		}
}
}
