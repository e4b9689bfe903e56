/*
 * Manages the UI panels under this transform. Start instantiates the prefab list as children,
 * collects each direct child with a CanvasGroup, hides them all at once, then shows the initial
 * panels by name. Panels are looked up by GameObject name, so that name must match the string
 * callers pass. Showing a panel activates it and moves it last among its siblings, which draws it
 * on top. Hiding either triggers an "exit" animation or deactivates the panel at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARVETEC
{
	public class PanelManager : MonoBehaviour
	{
		/// <summary>
		/// Start shows each entry by its name, so each must match a panel child's name; for
		/// instantiated panels that is the prefab's name.
		/// </summary>
		[SerializeField] private GameObject[] m_initialPanels;
		[SerializeField] private GameObject[] m_panelPrefabs;
		
		private static PanelManager m_instance;
		/// <summary>
		/// This holds only direct children of this transform that have a CanvasGroup, and
		/// FindAllPanels rebuilds it after instantiation.
		/// </summary>
		private List<CanvasGroup> m_panels = new List<CanvasGroup>();
		
		public static PanelManager Instance
		{
			get
			{
				return m_instance;
			}
		}

		void Awake()
		{
			// The first instance wins; a later one keeps running but can't be reached through
			// Instance.
			if(m_instance != null)
				return;

			m_instance = this;
		}

		void Start()
		{
			//// instantiate panels
			for(int i = 0, length = m_panelPrefabs.Length; i < length; ++i)
			{
				GameObject panelPrefab = m_panelPrefabs[i];
				if(panelPrefab == null)
				{
					Debug.LogWarning("PanelManager is being told to instantiate a null prefab;  Remove this entry from the array");
					continue;
				}
			
				// Deactivating the prefab first makes the copy start inactive, so its Awake and
				// OnEnable wait until it is shown.
				panelPrefab.SetActive(false);
				GameObject panel = (GameObject)Instantiate(panelPrefab);
				// This strips the "(Clone)" suffix Instantiate adds, so a lookup like
				// ShowPanel("OptionsPanel") finds the copy by its prefab name.
				panel.name = m_panelPrefabs[i].name;
				panel.transform.SetParent(transform);
				panel.transform.localPosition = Vector3.zero;
				panel.transform.localScale = Vector3.one;

				RectTransform panelRectTransform = panel.transform as RectTransform;
				// Zero offsets make the panel fill this rect when its anchors stretch across the
				// parent.
				panelRectTransform.offsetMin = Vector2.zero;
				panelRectTransform.offsetMax = Vector2.zero;
			}

			FindAllPanels();
			// An instant hide skips the exit animations, so nothing plays at scene start.
			HideAllPanels(true);
			for(int i = 0, length = m_initialPanels.Length; i < length; ++i)
			{
				GameObject panel = m_initialPanels[i];
				ShowPanel(panel.name);
			}
		}

		void Update()
		{
		}

		void FindAllPanels()
		{
			m_panels = new List<CanvasGroup>();
			CanvasGroup[] canvasGroups = GetComponentsInChildren<CanvasGroup>(true);
			for(int i = 0, length = canvasGroups.Length; i < length; ++i)
			{
				CanvasGroup canvasGroup = canvasGroups[i];
				// CanvasGroups nested inside a panel are skipped; only direct children count as
				// panels.
				if(canvasGroup.transform.parent != transform)
					continue;

				m_panels.Add(canvasGroup);
			}
		}

		public void HideAllPanels(bool instant = false)
		{
			for(int i = 0, length = m_panels.Count; i < length; ++i)
			{
				CanvasGroup canvasGroup = m_panels[i];
				HidePanel(canvasGroup, instant);
			}
		}

		public GameObject ShowPanel(string name)
		{
			for(int i = 0, length = m_panels.Count; i < length; ++i)
			{
				CanvasGroup canvasGroup = m_panels[i];
				// The first panel with a matching name wins. If none match, the method logs a
				// warning and returns null.
				if(canvasGroup.name == name)
				{
					ShowPanel(canvasGroup);
					return canvasGroup.gameObject;
				}
			}
			
			Debug.LogWarning("Panel by name of " + name + " was not found!");
			return null;
		}
		
		public GameObject ShowPanel(GameObject gameObject)
		{
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
			return ShowPanel(canvasGroup);
		}

		public GameObject ShowPanel(CanvasGroup canvasGroup)
		{
			canvasGroup.gameObject.SetActive(true);
			// In a UI canvas the last sibling renders on top, so the most recently shown panel
			// covers the others.
			canvasGroup.gameObject.transform.SetAsLastSibling();
			return canvasGroup.gameObject;
		}

		public void HidePanel(string name, bool instant = false)
		{
			for(int i = 0, length = m_panels.Count; i < length; ++i)
			{
				CanvasGroup canvasGroup = m_panels[i];
				if(canvasGroup.name == name)
				{
					HidePanel(canvasGroup, instant);
					return;
				}
			}

			Debug.LogWarning("Panel by name of " + name + " was not found!");
		}
		
		public void HidePanel(GameObject gameObject, bool instant = false)
		{
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
			HidePanel(canvasGroup, instant);
		}

		public void HidePanel(CanvasGroup canvasGroup, bool instant = false)
		{
			Animator animator = canvasGroup.GetComponent<Animator>();
			// With an Animator, the panel stays active after this call until something else
			// deactivates it, and GetNumActivePanels still counts it until then.
			if(instant == false && animator != null)
			{
				animator.SetTrigger("exit");
			}
			else
			{
				canvasGroup.gameObject.SetActive(false);
			}
		}

		public int GetNumActivePanels()
		{
			int numActive = 0;
			for(int i = 0, length = m_panels.Count; i < length; ++i)
			{
				// activeSelf ignores the parent's state, so a panel counts as active even when
				// this manager's object is inactive.
				if(m_panels[i].gameObject.activeSelf)
					numActive++;
			}
			return numActive;
		}

		void OnDestroy()
		{
			if(m_instance == this)
				m_instance = null;
		}
	}
}
