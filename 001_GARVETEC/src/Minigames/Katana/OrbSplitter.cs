/*
 * Splits a sliceable projectile into orbs: when the SliceableObject on the same object raises the
 * static Slice event, one instance of each configured orb prefab spawns at its position with a
 * random outward velocity, an optional explosion effect is placed there, and the object is
 * destroyed.
 */
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
    [System.Serializable]
    public class OrbSplitData
    {
        [SerializeField]
        GameObject m_orbPrefab;

        public GameObject OrbPrefab
        {
            get
            {
                return m_orbPrefab;
            }
        }
    }
	
	public class OrbSplitter : MonoBehaviour
	{
		SliceableObject m_projectile;

        [SerializeField]
        OrbSplitData[] m_orbSplitData;
		[SerializeField] float m_explodePower = 2;

		void Start ()
		{
			m_projectile = GetComponent<SliceableObject> ();
		}

		void OnEnable ()
		{
			SliceableObject.Slice += OnOrbSlice;
		}

		void OnDisable ()
		{
			SliceableObject.Slice -= OnOrbSlice;
		}

		void OnOrbSlice (SliceableObject sliceableObject)
		{
			// Slice is static and fires for every sliceable object, so the handler ignores all but
			// its own.
			if (sliceableObject != m_projectile) {
				return;
			}

			for (int i = 0, length = m_orbSplitData.Length; i < length; i++) {
                OrbSplitData orbSplitData = m_orbSplitData[i];

                GameObject orbPrefab = orbSplitData.OrbPrefab;

                Vector3 position = transform.position;

				GameObject instance = (GameObject)Instantiate (orbPrefab, position, Quaternion.identity);

                // Random x and y in [-1, 1] are normalized, so the speed is m_explodePower, for
                // example 2 units per second, whatever direction comes out.
                Vector3 dir = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
                Vector3 vel = dir * m_explodePower;

				instance.rigidbody.velocity = vel;
			}

            if (sliceableObject.ExplosionEffectPrefab != null)
            {
				GameObject explosionEffect = (GameObject)Instantiate (sliceableObject.ExplosionEffectPrefab);
				explosionEffect.transform.position = transform.position;
				explosionEffect.transform.SetParent (transform.parent);
			}

			Destroy (gameObject);
		}
}
}
