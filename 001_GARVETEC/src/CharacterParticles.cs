/*
 * Turns on the particle object of every pair whose character list contains the given character and
 * turns off all the others.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARVETEC
{
	public class CharacterParticles : MonoBehaviour 
	{
		[System.Serializable]
		private struct ParticleCharactersPair 
		{
			public List<Character> m_characters;
			public GameObject m_particles;
		}

		[SerializeField]
		private List<ParticleCharactersPair> m_characterPairs;
		
		public CharacterParticles()
		{
			
		}

		public void SetCharacter(Character character)
		{
			int numPairs = m_characterPairs.Count;

			for(int i = 0; i < numPairs; ++i)
			{
				ParticleCharactersPair pair = m_characterPairs[i];

				int numCharacters = pair.m_characters.Count;
				bool found = false;

				// The loop keeps going after a match, so a character listed in several pairs
				// activates the particle object of each of them.
				for(int j = 0; j < numCharacters; ++j)
				{
					if(pair.m_characters[j] == character)
					{
						found = true;
					}
				}

				pair.m_particles.SetActive(found);
			}
		}
	}
}
