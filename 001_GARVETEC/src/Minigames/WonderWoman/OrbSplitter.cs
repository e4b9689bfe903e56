using UnityEngine;


namespace GARVETEC.Minigames.WonderWoman {
	/// <summary>
	/// Replaces its orb after a set time with the child orbs in m_orbSplitData, then destroys
	/// itself.
	/// </summary>
	public class OrbSplitter : MonoBehaviour {
		private WonderWomanProjectile m_projectile;

		[SerializeField]
		private OrbSplitData[] m_orbSplitData;
		[SerializeField]
		private float m_timeUntilSplit = 5.0f;

		void Start () {
			m_projectile = GetComponent<WonderWomanProjectile>();
		}

		void Update () {

		}

		void FixedUpdate () {
			// Counts down only in FixedUpdate, so a split waits for physics steps, and not while
			// the minigame is paused and the orb frozen.
			if (Minigame.Instance.Paused) {
				return;
			}
			m_timeUntilSplit -= Time.deltaTime;
			if (m_timeUntilSplit <= 0.0f) {
				OnSplitTimeElapse();
			}
		}

		void OnSplitTimeElapse () {
			int numSplitData = m_orbSplitData.Length;
			for (int splitDataIndex = 0; splitDataIndex < numSplitData; splitDataIndex++) {
				OrbSplitData orbSplitData = m_orbSplitData[splitDataIndex];

				GameObject orbPrefab = orbSplitData.OrbPrefab;
				Vector3 spawnPosition = transform.position;
				// Taken from the pool, so the child's Explode can return it there.
				GameObject orbObject = PoolManager.Instance.Instantiate(orbPrefab, spawnPosition, Quaternion.identity);
				WonderWomanProjectile orbProjectile = orbObject.GetComponent<WonderWomanProjectile>();

				Quaternion rotation = transform.rotation;
				rotation = Quaternion.Euler(0.0f, 0.0f, rotation.z + orbSplitData.AngleOffset);

				// Each child keeps the parent's direction, turned by the rotation, but moves at
				// its own Speed.
				orbObject.rigidbody2D.velocity = ((Vector2) (rotation * rigidbody2D.velocity).normalized) * orbProjectile.Speed;
				orbObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotation.z);
			}

			// Destroy waits for the end of the frame; disabled, the splitter does not split again in
			// a later physics step of this frame.
			enabled = false;
			Destroy(gameObject);
		}
	}
}
