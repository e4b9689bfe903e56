/*
 * Sits on a thumbnail made by CostumeItem.InstantiateThumbnail, and its CostumeItem must be set
 * before Start runs. Start asks GameTracker whether the item is unlocked; if it is not, Start adds
 * a lock icon showing the token cost. Clicking a locked item attempts a purchase, and clicking an
 * unlocked one raises the static Click event. The lock icon is removed when GameTracker reports a
 * purchase of this same item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.CostumeCreator
{
	public class CostumeItemButton : MonoBehaviour
	{

		public delegate void CostumeItemButtonClickHandler(CostumeItemButton button);
		/// <summary>
		/// The event is static, so a single subscriber hears clicks from every button.
		/// </summary>
		public static event CostumeItemButtonClickHandler Click;

		private CostumeItem m_costumeItem;
		public CostumeItem CostumeItem
		{
			get{ return m_costumeItem; }
			set{ m_costumeItem = value; }
		}

		private GameObject m_lockIcon;

		// Use this for initialization
		void Start()
		{

			if(!GameTracker.Instance.IsCostumeItemUnlocked(this.CostumeItem))
			{
				m_lockIcon = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Ui/LockIcon"));
				m_lockIcon.transform.SetParent(this.transform);
				m_lockIcon.transform.localPosition = new Vector3(0f,-45f,0f);
				m_lockIcon.transform.localScale = Vector3.one;

				// The LockIcon prefab must have a Text somewhere under it to hold the cost.
				Text text = m_lockIcon.GetComponentInChildren<Text>();
				text.text = this.CostumeItem.TokenCost.ToString();

			}

		}

		// Update is called once per frame
		void Update()
		{
	
		}

		void OnEnable()
		{
			// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
			// button from receiving purchase notices.
			GameTracker.CostumeItemPurchase += OnCostumeItemPurchase;
		}

		void OnDisable()
		{
			GameTracker.CostumeItemPurchase -= OnCostumeItemPurchase;
		}

		public void OnClick()
		{			

			if(!GameTracker.Instance.IsCostumeItemUnlocked(m_costumeItem))
			{
				// The call returns here whether or not the purchase succeeds, so the click that
				// buys an item does not raise Click.
				OnPurchaseCostumeItemYesClick();
				return;
			}
			if(Click != null)
				Click.Invoke(this);
		}

		void OnPurchaseCostumeItemYesClick()
		{

			Debug.Log("OnPurchasePhotoAssetYesClick");
			if(GameTracker.Instance.PurchaseCostumeItem(this.CostumeItem))
			{

			}
		}

		void OnPurchaseCostumeItemNoClick()
		{
			Debug.Log("OnPurchasePhotoAssetNoClick");
		}

		void OnCostumeItemPurchase(CostumeItem costumeItem)
		{
			// Compares the asset references, so only the button showing the purchased item removes
			// its lock icon.
			if(costumeItem == m_costumeItem)
			{
				Destroy(m_lockIcon);
			}
		}
	}
}
