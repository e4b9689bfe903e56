/*
 * One step of a throw pattern: the prefab to throw, a delay value and a forced origin index
 * defaulting to -1, all set in the inspector and exposed read-only.
 */
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
		[System.Serializable]
		public class ThrowPatternThrowEntry
		{
				[SerializeField] GameObject m_objectToThrow;
				[SerializeField] float m_delay;
		
				[SerializeField] int m_forcedOriginIndex = -1;
		
				public GameObject ObjectToThrow {
						get {
								return m_objectToThrow;
						}
				}
		
				public float Delay {
						get {
								return m_delay;
						}
				}
		
				public int ForcedOriginIndex {
						get {
								return m_forcedOriginIndex;
						}
				}
		}
}
