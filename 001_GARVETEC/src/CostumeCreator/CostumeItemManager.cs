/*
 * Keeps one shared list of every CostumeItem asset loaded from the Resources folder
 * "CostumeItems". It answers lookups by name, by character, by category and by filter tags.
 * Instance creates the manager from a prefab on first access. Awake then records the instance and
 * replaces the serialized list with the loaded assets. The query overloads build on each other:
 * first the character filter, then the category, then one tag or a whole set of tags. Each query
 * returns a new list in load order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GARVETEC.CostumeCreator
{
	public class CostumeItemManager : MonoBehaviour
	{

		#region Attributes
		[SerializeField] private List<CostumeItem> m_costumeItems = null;
		/// <summary>
		/// OnDestroy clears this only when it still refers to the object being destroyed, so a
		/// newer manager stays registered.
		/// </summary>
		private static CostumeItemManager m_instance;

		#endregion //Attributes
		
		#region Class Definition
		public static CostumeItemManager Instance
		{
			get
			{
				if(m_instance == null)
				{
					GameObject prefab = (GameObject)Resources.Load("Prefabs/Managers/CostumeItemManager");
					// The prefab must exist at this path and carry a CostumeItemManager; otherwise
					// the cast or the GetComponent result fails here.
					m_instance = ((GameObject)Instantiate(prefab)).GetComponent<CostumeItemManager>();
					m_instance.name = prefab.name;
				}
				return m_instance;
			}
		}
		
		/// <summary>
		/// OnAwake this instance.
		/// </summary>
		void Awake()
		{
			m_instance = this;
			// Any list assigned in the inspector is replaced, so the asset folder is the only
			// source of items.
			m_costumeItems = new List<CostumeItem>(Resources.LoadAll<CostumeItem>("CostumeItems"));
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
		}

		public CostumeItem GetCostumeItem(string name)
		{
						for (int i = m_costumeItems.Count, j = 0; j < i; j++)
						{
								CostumeItem costumeItem = m_costumeItems[j];
								// Returns the first item whose asset name matches exactly, or null
								// when none does.
								if (costumeItem.name == name)
										return costumeItem;
						}				
						return null;
		}

		public List<CostumeItem> GetCostumeItems()
		{
			// Returns the live list, so a caller that changes it changes what every later query
			// sees.
			return m_costumeItems;
		}

		public List<CostumeItem> GetCostumeItems(Character character)
		{
						List<CostumeItem> costumeItems = new List<CostumeItem>();
						for (int i = m_costumeItems.Count, j = 0; j < i; j++)
						{
								CostumeItem costumeItem = m_costumeItems[j];
								// AvailableForCharacter also passes items with no character list,
								// so those appear for every character.
								if(costumeItem.AvailableForCharacter(character))
								{
									costumeItems.Add(costumeItem);
								}
						}	
						return costumeItems;			
		}

		public List<CostumeItem> GetCostumeItems(Character character, string category)
		{
			List<CostumeItem> costumeItems = GetCostumeItems(character);
			List<CostumeItem> filteredCostumeItems = new List<CostumeItem>();
			for (int i = costumeItems.Count, j = 0; j < i; j++)
			{
				CostumeItem costumeItem = costumeItems[j];
				// The category comparison is an exact string match, so differences in case or
				// spacing exclude an item.
				if (costumeItem.Category != category)
					continue;
				filteredCostumeItems.Add(costumeItem);
			}				
			return filteredCostumeItems;			
		}

		public List<CostumeItem> GetCostumeItems(Character character, string category, string containsFilter)
		{
			List<CostumeItem> costumeItems = GetCostumeItems(character, category);
			List<CostumeItem> filteredCostumeItems = new List<CostumeItem>();
			for (int i = costumeItems.Count, j = 0; j < i; j++)
			{
				CostumeItem costumeItem = costumeItems[j];
				// ContainsFilter does no trimming, so the tag must match a split part exactly,
				// including spaces.
				if(!costumeItem.ContainsFilter(containsFilter))
					continue;
				filteredCostumeItems.Add(costumeItem);
			}				
			return filteredCostumeItems;			
		}
		
		public List<CostumeItem> GetCostumeItems(Character character, string category, string[] containsFilters)
		{
			List<CostumeItem> costumeItems = GetCostumeItems(character, category);
			List<CostumeItem> filteredCostumeItems = new List<CostumeItem>();
			for (int i = costumeItems.Count, j = 0; j < i; j++)
			{
				CostumeItem costumeItem = costumeItems[j];
				// An empty containsFilters array excludes every item, because ContainsFilters
				// returns false for it.
				if(!costumeItem.ContainsFilters(containsFilters))
					continue;
				filteredCostumeItems.Add(costumeItem);
			}				
			return filteredCostumeItems;			
		}


		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{

		}

		void OnDestroy()
		{
			if(m_instance == this)
				m_instance = null;
		}
		#endregion //Class Definition

	}
}
