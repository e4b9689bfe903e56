/*
 * Serializable inspector pair of an orb prefab and its spawn chance, which defaults to 1; code can
 * read both but not change them.
 */
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
	[System.Serializable]
	public class OrbSpawnProperties
	{
		[SerializeField] GameObject m_orbPrefab;
		[SerializeField] float m_spawnChance = 1.0f;

		public float SpawnChance
		{
			get
			{
				return m_spawnChance;
			}
		}
		
		public GameObject OrbPrefab
		{
			get
			{
				return m_orbPrefab;
			}
		}
	}
}
