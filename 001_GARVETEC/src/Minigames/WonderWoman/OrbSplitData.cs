/*
 * Inspector-set pair of an orb prefab and an angle offset; the splitter adds AngleOffset to each
 * child orb's rotation.
 */
using System;
using UnityEngine;

namespace GARVETEC.Minigames.WonderWoman {
	[Serializable]
	public class OrbSplitData {
		[SerializeField]
		private GameObject m_orbPrefab;
		[SerializeField]
		private float m_angleOffset;

		public GameObject OrbPrefab {
			get { return m_orbPrefab; }
		}

		public float AngleOffset {
			get { return m_angleOffset; }
		}
	}
}
