/*
 * Holds a base sprite and a list of costume items, and builds a UI object tree from them.
 * EquipCostumeItem keeps at most one item per category by replacing any item that shares the new
 * item's category. InstantiateCostume creates a root named after this asset. The root gets an
 * Image for the base sprite, and each item that has a sprite becomes a child placed at that item's
 * offset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARVETEC.CostumeCreator
{
	public class CostumeDefinition : ScriptableObject
	{

		[SerializeField]
		private Sprite m_base;

		[SerializeField] private List<CostumeItem> m_costumeItems = new List<CostumeItem>();

		public List<CostumeItem> CostumeItems
		{
			get{ return m_costumeItems; }
		}

		public void EquipCostumeItem(CostumeItem costumeItemToEquip)
		{
			// The loop bound is taken before any removal. The break stops the loop right after
			// removing, so it never reads past the shortened list. Equipping a second hat removes
			// the first hat, and the new one is appended at the end of the list.
			for(int i = m_costumeItems.Count, j=0; j < i; j++)
			{
				CostumeItem costumeItem = m_costumeItems[j];
				if(costumeItem.Category == costumeItemToEquip.Category)
				{
					m_costumeItems.Remove(costumeItem);
					break;
				}
			}
			m_costumeItems.Add(costumeItemToEquip);
		}

		public CostumeItem GetCostumeItemByCategory(string category)
		{
			for(int i = m_costumeItems.Count, j=0; j < i; j++)
			{
				CostumeItem costumeItem = m_costumeItems[j];
				if(costumeItem.Category == category)
				{
					return costumeItem;
				}
			}
			// Returns null when no item has this category, including when the list is empty.
			return null;
		}

		public GameObject InstantiateCostume()
		{
			GameObject go = new GameObject();
			go.name = name;

			// Without a base sprite the root has no Image, but the items are still parented to it.
			if(m_base != null)
			{
				var img = go.AddComponent<UnityEngine.UI.Image>();
				img.sprite = m_base;
				img.SetNativeSize();
			}
			for(int i = m_costumeItems.Count, j = 0; j < i; j++)
			{
				CostumeItem costumeItem = m_costumeItems[j];
				// Items without a sprite are skipped, so they add no child object.
				if(costumeItem.Sprite != null)
				{
					GameObject costumeGo = costumeItem.InstantiateCostumeItem();
					costumeGo.transform.SetParent(go.transform);
					// Only the x and y of the offset are used; z is always zero relative to the
					// root.
					costumeGo.transform.localPosition = new Vector3(costumeItem.Offset.x, costumeItem.Offset.y, 0f);
					costumeGo.transform.localScale = new Vector3(1f,1f,1f);
				}
			}
			return go;
		}

		// Use this for initialization
		void Start()
		{
	
		}
	
		// Update is called once per frame
		void Update()
		{
	
		}

	}
}
