/*
 * Inspector-set pair of an orb prefab and its spawn chance, which defaults to 1; both are
 * read-only to code.
 */
using System;
using UnityEngine;


namespace GARVETEC.Minigames.WonderWoman {
	[Serializable]
	public class OrbSpawnProperties {
		[SerializeField]
		private GameObject m_orbPrefab;
		[SerializeField]
		private float m_spawnChance = 1.0f;

		public float SpawnChance {
			get { return m_spawnChance; }
		}

		public GameObject OrbPrefab {
			get { return m_orbPrefab; }
		}
	}
}
