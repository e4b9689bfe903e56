/*
 * Data asset for one costume piece: the characters allowed to use it, its category, its
 * comma-separated filter tags, its display sprites, its offset and its token cost. The filter
 * checks split the tag string on commas and compare the parts as exact strings.
 * InstantiateThumbnail builds a clickable UI thumbnail whose Button forwards clicks to a
 * CostumeItemButton bound to this item. InstantiateCostumeItem builds a plain Image at the
 * sprite's native size, which CostumeDefinition then places.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARVETEC.CostumeCreator
{
	public class CostumeItem : ScriptableObject
	{

		[SerializeField][Header("Classification")]
		private Character[] m_characters;
		[SerializeField] private string m_category;
		[SerializeField] private string m_commaDelimitedFilters;

		[SerializeField][Header("Image")]
		private Sprite m_sprite;
		[SerializeField] private Sprite m_thumbnail;
		[SerializeField] private Vector2 m_offset;

		[Header("Background ")]
		[SerializeField] private Sprite m_backgroundImage;


		[Header("Cost")]
		[SerializeField] private int m_tokenCost;

		public Character[] Characters
		{
			get{ return m_characters; }
		}
		public Vector2 Offset
		{
			get{ return m_offset; }
		}
		public Sprite Sprite
		{
			get{ return m_sprite; }
		}
		public Sprite Thumbnail
		{
			get{ return m_thumbnail; }
		}
		public Sprite BackgroundImage
		{
			get{ return m_backgroundImage; }
		}

		public string Category
		{
			get{ return m_category; }
		}
		public string CommaDelimitedFilters
		{
			get{ return m_commaDelimitedFilters; }
		}

		public bool ContainsFilter(string requiredFilter)
		{
			// The parts are not trimmed. "hat, red" splits into "hat" and " red", so
			// ContainsFilter("red") returns false. Each comparison is also written to the log.
			string[] filters = m_commaDelimitedFilters.Split(new char[] {','});
			for(int i = filters.Length, j = 0; j < i; j++)
			{
				var filter = filters[j];
				Debug.Log(filter + "::" + requiredFilter);
				if(filter == requiredFilter)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Counts the required entries that the item's filters hold; a repeated filter of the item
		/// counts once, so "a,a" with required ["a","b"] returns false. An empty required array
		/// returns false.
		/// </summary>
		public bool ContainsFilters(string[] requiredFilters)
		{
			int numFilters = 0;
			string[] filters = m_commaDelimitedFilters.Split(new char[] {','});
			int filtersLength = filters.Length;
			int requiredFiltersLength = requiredFilters.Length;
			for(int i = filtersLength, j = 0; j < i; j++)
			{
				var filter = filters[j];

				for(int k = requiredFiltersLength, l = 0; l < k; l++)
				{
					string requiredFilter = requiredFilters[l];
					// The IndexOf test counts an item filter only at its first position in the
					// split array. A repeated required entry still counts once per copy: item "a"
					// with required ["a","a"] reaches numFilters 2 and returns true.
					if(filter == requiredFilter && Array.IndexOf(filters, filter) == j)
					{
						numFilters++;
						// Returns as soon as the count reaches the number of required entries, so
						// any remaining filters are never examined.
						if(numFilters >= requiredFilters.Length)
							return true;
					}
				}
			}
			return false;
		}

		public GameObject InstantiateThumbnail()
		{
			GameObject go = new GameObject(this.name);
			Image img = go.AddComponent<Image>();
			img.sprite = this.Thumbnail;
	
			img.preserveAspect = true;

			CostumeItemButton costumeItemBtn = go.AddComponent<CostumeItemButton>();
			costumeItemBtn.CostumeItem = this;


			Button btn = go.AddComponent<Button>();
			// The click is routed through CostumeItemButton.OnClick, which decides between
			// attempting a purchase and raising the selection event.
			btn.onClick.AddListener(delegate {
				costumeItemBtn.OnClick();
			});
	
			return go;

		}

		public int TokenCost
		{
			get{ return m_tokenCost; }
		}

		public bool AvailableForCharacter(Character character)
		{
			// A null or empty character list makes the item available to every character.
			return m_characters == null || m_characters.Length <= 0 || Array.IndexOf<Character>(m_characters, character) >= 0;
		}

		public GameObject InstantiateCostumeItem()
		{
			GameObject go = new GameObject(this.name);
			Image img = go.AddComponent<Image>();
			img.sprite = this.Sprite;
			img.preserveAspect = true;
			// The object's size comes from the sprite itself; CostumeDefinition later sets the
			// scale to one.
			img.SetNativeSize();
			return go;
		}
	}
}
