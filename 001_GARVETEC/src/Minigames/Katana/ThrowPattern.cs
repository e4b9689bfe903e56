/*
 * Asset data for one throw pattern: an array of throw entries plus minimum and maximum throw
 * counts, a chance, an active flag and a shuffle flag, read through properties; only the shuffle
 * flag can be set at runtime.
 */
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
	public class ThrowPattern : ScriptableObject
	{
		[SerializeField] ThrowPatternThrowEntry[] m_throwEntries;
		[SerializeField] int m_minNumThrowsRequired;
		[SerializeField] int m_maxNumThrowsRequired;
		[SerializeField] bool m_allowShuffleObjects;

		[SerializeField] bool m_active = true;
		/// <summary>
		/// With m_active defaulting to true, a newly created asset starts enabled with chance 1.
		/// </summary>
		[SerializeField] float m_chance = 1.0f;

		public bool Active
		{
			get
			{
				return m_active;
			}
		}

		public ThrowPatternThrowEntry[] ThrowEntries
		{
			get
			{
				return m_throwEntries;
			}
		}
		
		public int MinNumThrowsRequired
		{
			get
			{
				return m_minNumThrowsRequired;
			}
		}
		
		public int MaxNumThrowsRequired
		{
			get
			{
				return m_maxNumThrowsRequired;
			}
		}

		public float Chance
		{
			get
			{
				return m_chance;
			}
		}
		
		public bool AllowShuffleObjects
		{
			get
			{
				return m_allowShuffleObjects;
			}
			set
			{
				m_allowShuffleObjects = value;
			}
		}
	}
}
