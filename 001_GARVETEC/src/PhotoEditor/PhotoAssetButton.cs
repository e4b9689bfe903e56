/*
 * Drives one thumbnail in the item picker. Start adds a lock icon showing the token cost when the
 * asset is locked, plus a remove icon wired to OnRemoveButtonClick. Clicking a locked item opens a
 * purchase or more-tokens message. Pressing an unlocked item raises the static MouseDown event,
 * while drags on locked items pass to the parent ScrollRect. The remove icon shows only while this
 * asset is the first photo panel's last added frame or filter.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using Colorful;
using UnityEngine.UI;
namespace GARVETEC.PhotoEditor
{
    public class PhotoAssetButton : MonoBehaviour,
        IPointerDownHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void PhotoAssetButtonMouseDownHandler(PhotoAssetButton button);
        /// <summary>
        /// The event is static, so one subscription hears every button; the handler receives the
        /// pressed button and, through it, its PhotoAsset.
        /// </summary>
        public static event PhotoAssetButtonMouseDownHandler MouseDown = null;



        private PhotoAsset m_photoAsset = null;
        public PhotoAsset PhotoAsset
        {
            get { return m_photoAsset; }
            set { m_photoAsset = value; }
        }

        private GameObject m_lockIcon;
        private GameObject m_removeIcon;
        void Start()
        {
            // PhotoAsset must be set before Start runs. A locked asset gets an icon placed 45
            // units below the button's centre.
            if (!GameTracker.Instance.IsPhotoAssetUnlocked(PhotoAsset))
            {
                m_lockIcon = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Ui/LockIcon"));

                m_lockIcon.transform.SetParent(transform);
                m_lockIcon.transform.localPosition = new Vector3(0,-45,0);
                // SetParent keeps the world scale by default, so the local scale is set back to
                // one to size the icon relative to the button.
                m_lockIcon.transform.localScale = Vector3.one;

                Text t = m_lockIcon.GetComponentInChildren<Text>();
                t.text = PhotoAsset.TokenCost.ToString();
            }

            // Every button gets a remove icon, at the same spot as the lock icon;
            // UpdateRemoveButton decides whether it is visible.
            m_removeIcon = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/Ui/RemoveIcon"));

            m_removeIcon.transform.SetParent(transform);
            m_removeIcon.transform.localPosition = new Vector3(0, -45, 0);
            m_removeIcon.transform.localScale = Vector3.one;

            Button bt = m_removeIcon.GetComponentInChildren<Button>();
            bt.onClick.AddListener(() => { OnRemoveButtonClick(); });

            UpdateRemoveButton();
        }

        void OnRemoveButtonClick()
        {

            // Filters and frames are handled separately, so an asset with both kinds of definition
            // clears both. Only the first photo panel is touched.
            if (PhotoAsset.FilterDefinitions != null && PhotoAsset.FilterDefinitions.Length > 0)
            {
                //remove the effect
                var effect = GameObject.Find("MimicCamera").GetComponent<BaseEffect>();
                // GetComponent returns a single component, so each click destroys at most one
                // BaseEffect on the camera object.
                if(effect != null)
                {
                    Destroy(effect);
                }

                var lookupFilter3D = GameObject.Find("MimicCamera").GetComponent<LookupFilter3D>();
                if(lookupFilter3D != null){
                    Destroy(lookupFilter3D);
                }

                var lookupFilter = GameObject.Find("MimicCamera").GetComponent<LookupFilter>();
                if(lookupFilter != null){
                    Destroy(lookupFilter);
                }

                PhotoEditor.Instance.PhotoPanels[0].LastAddedFilter = null;
            
            }

            if (PhotoAsset.FrameDefinitions != null && PhotoAsset.FrameDefinitions.Length > 0)
            {
                Image i = PhotoEditor.Instance.PhotoPanels[0].Frame.GetComponent<Image>();
                if(i != null)
                {
                    // Only the Image component is destroyed; the Frame object itself stays.
                    Destroy(i);
                }

                PhotoEditor.Instance.PhotoPanels[0].LastAddedFrame = null;
            }

            UpdateRemoveButton();
        }

        public void ShowRemoveButton()
        {
            // Guards the calls that OnEnable makes before Start has created the icon.
            if (m_removeIcon == null)
            {
                return;
            }

            m_removeIcon.SetActive(true);
        }

        public void HideRemoveButton()
        {
            if (m_removeIcon == null)
            {
                return;
            }

            m_removeIcon.SetActive(false);
        }

        void Update()
        {
            
        }

        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps the static events from calling
            // a disabled button. On the first enable the icon does not exist yet, so Start repeats
            // the update.
            GameTracker.PhotoAssetPurchase += OnPhotoAssetPurchase;
            PhotoPanel.PhotoAssetAdd += OnAddPhotoAsset;
            UpdateRemoveButton();
        }

        void OnDisable()
        {
            GameTracker.PhotoAssetPurchase -= OnPhotoAssetPurchase;
            PhotoPanel.PhotoAssetAdd -= OnAddPhotoAsset;
        }

        #region POINTER EVENT HANDLERS
        public void OnPointerClick(PointerEventData pointerEventData)
        {
            // Clicks on unlocked assets do nothing here; unlocked buttons act through MouseDown
            // instead.
            if (GameTracker.Instance.IsPhotoAssetUnlocked(m_photoAsset) == false)
            {
                // A balance equal to the cost is enough: 5 tokens for a cost of 5 opens the
                // purchase dialog, while 4 opens the message asking for more.
                if (GameTracker.Instance.NumTokens >= m_photoAsset.TokenCost)
                {
                    MessageBoxPurchasePanel.Show(
                        Locale.Instance.GetString("PURCHASE_ITEM_HEADING"),
                        Locale.Instance.GetString("PURCHASE_ITEM_BODY"),
                        m_photoAsset.TokenCost,
                        OnPurchasePhotoAssetYesClick,
                        OnPurchasePhotoAssetNoClick
                    );
                }
                else
                {
                    MessageBoxMoreShieldsPanel.Show(
                       Locale.Instance.GetString("MORE_SHIELDS_HEADING"),
                       Locale.Instance.GetString("MORE_SHIELDS_BODY"),
                       m_photoAsset.TokenCost,
                       null
                   );
                }
            }
        }

        private void OnPurchasePhotoAssetYesClick()
        {
            // An event is recorded only when the purchase succeeds, named by category plus the
            // asset's object name; other categories record nothing. The lock icon is removed by
            // OnPhotoAssetPurchase, not here.
            if(GameTracker.Instance.PurchasePhotoAsset(PhotoAsset))
            {
                switch (PhotoAsset.Category)
                {
                    case "heroes":
                        Upsight.recordCustomEvent("ArtRoomHeroUnlocked: " + PhotoAsset.name, null);
                        break;
                    case "props":
                        Upsight.recordCustomEvent("ArtRoomPropUnlocked: " + PhotoAsset.name, null);
                        break;
                    case "effects":
                        Upsight.recordCustomEvent("ArtRoomFilterUnlocked: " + PhotoAsset.name, null);
                        break;
                    case "frames":
                        Upsight.recordCustomEvent("ArtRoomFrameUnlocked: " + PhotoAsset.name, null);
                        break;
                    
                }

            }
        }

        private void OnPurchasePhotoAssetNoClick()
        {
            Debug.Log("OnPurchasePhotoAssetNoClick");
        }

        private void OnPhotoAssetPurchase(PhotoAsset photoAsset)
        {
            // Every enabled button hears the purchase, but only the one showing the bought asset
            // drops its lock icon.
            if (photoAsset == m_photoAsset)
            {
                Destroy(m_lockIcon);
            }
        }

       
        public void OnPointerDown(PointerEventData pointerEventData)
        {
            // Locked assets raise no MouseDown, and the null check covers the case where nothing
            // has subscribed.
            if (GameTracker.Instance.IsPhotoAssetUnlocked(m_photoAsset) == false)
            {
                return;
            }

            if (MouseDown != null)
            {
                MouseDown(this);
            }
        }

        public void OnBeginDrag(PointerEventData pointerEventData)
        {
            // Unlocked buttons keep their drag events. For locked buttons the events are re-sent
            // to the nearest parent ScrollRect, so dragging over them still scrolls the list. A
            // ScrollRect must exist among the parents.
            if (GameTracker.Instance.IsPhotoAssetUnlocked(m_photoAsset))
            {
                return;
            }

            // Forwarding to scroll rect.
            var scrollRect = GetComponentInParent<ScrollRect>();
            scrollRect.SendMessage("OnBeginDrag", pointerEventData);
        }

        public void OnDrag(PointerEventData pointerEventData)
        {
            if (GameTracker.Instance.IsPhotoAssetUnlocked(m_photoAsset))
            {
                return;
            }

            // Forwarding to scroll rect.
            var scrollRect = GetComponentInParent<ScrollRect>();
            scrollRect.SendMessage("OnDrag", pointerEventData);
        }

        public void OnEndDrag(PointerEventData pointerEventData)
        {
            if (GameTracker.Instance.IsPhotoAssetUnlocked(m_photoAsset))
            {
                return;
            }

            // Forwarding to scroll rect.
            var scrollRect = GetComponentInParent<ScrollRect>();
            scrollRect.SendMessage("OnEndDrag", pointerEventData);
        }

        #endregion
        private void OnAddPhotoAsset(PhotoAsset photoAsset)
        {
            UpdateRemoveButton();
        }

        private void UpdateRemoveButton()
        {
            if (PhotoAsset == null)
            {
                HideRemoveButton();
                return;
            }

            // Frames are checked before filters. A non-null but empty definition array still
            // passes, and the match is by reference against the first panel's last added frame or
            // filter.
            if (PhotoAsset.FrameDefinitions != null && PhotoAsset == PhotoEditor.Instance.PhotoPanels[0].LastAddedFrame)
            {
                ShowRemoveButton();
            }
            else if (PhotoAsset.FilterDefinitions != null && PhotoAsset == PhotoEditor.Instance.PhotoPanels[0].LastAddedFilter)
            {
                ShowRemoveButton();
            }
            else
            {
                HideRemoveButton();
            }
        }
    }
}
