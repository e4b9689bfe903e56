/*
 * Describes one photo editor item as a ScriptableObject: a localization key, a category,
 * comma-separated tags, a thumbnail, a token cost, and arrays of image, background, frame and
 * filter definitions. PhotoAssetManager queries these fields to list and filter items.
 * InstantiateThumbnail builds the picker entry, optionally with a PhotoAssetButton.
 * InstantiatePhotoAsset builds the editable object under one draggable root, adding backgrounds
 * first and then images.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// Photo asset prefab class
    /// </summary>
    public class PhotoAsset : ScriptableObject
    {
        /// <summary>
        /// Classification
        /// </summary>
        [SerializeField]
        [Header("Classification")]
        private string m_nameId;
        public string NameId
        {
            get { return m_nameId; }
        }
        /// <summary>
        /// Looked up on every read, with m_nameId as the key into Locale.Instance; NameId returns
        /// the raw key.
        /// </summary>
        public string Name
        {
            get { return Locale.Instance.GetString(m_nameId); }
        }

        [SerializeField]
        private string m_category;
        /// <summary>
        /// PhotoAssetManager.GetPhotoAssets and the analytics switch in PhotoAssetButton compare
        /// this as an exact, case-sensitive string; the switch expects "heroes", "props", "effects"
        /// or "frames".
        /// </summary>
        public string Category
        {
            get {
                return m_category;
            }
        }

        [SerializeField]
        private string m_commaDelimitedFilters;
        /// <summary>
        /// Tags are split on commas without trimming, so "hat, red" yields " red" with a leading
        /// space, which does not match "red".
        /// </summary>
        public string CommaDelimitedFilters
        {
            get { return m_commaDelimitedFilters; }
        }

        /// <summary>
        /// Thumbnail
        /// </summary>
        [Header("Thumbnail")]
        [SerializeField]
        private Sprite m_thumbnail = null;
        public Sprite Thumbnail
        {
            get { return m_thumbnail; }
        }

        /// <summary>
        /// Components
        /// </summary> 
        [SerializeField]
        [Header("Components")]
        private ImageDefinition[] m_imageDefinitions = null;
        public ImageDefinition[] ImageDefinitions
        {
            get { return m_imageDefinitions; }
        }

        [SerializeField]
        private BackgroundDefinition[] m_backgroundDefinitions = null;
        public BackgroundDefinition[] BackgroundDefinitions
        {
            get { return m_backgroundDefinitions; }
            set { m_backgroundDefinitions = value; }
        }

        [SerializeField]
        private FrameDefinition[] m_frameDefinitions = null;
        public FrameDefinition[] FrameDefinitions
        {
            get { return m_frameDefinitions; }
        }

        [SerializeField]
        private FilterDefinition[] m_filterDefinitions = null;
        public FilterDefinition[] FilterDefinitions
        {
            get { return m_filterDefinitions; }
        }

        public bool ContainsFilter (string requiredFilter)
        {
            // Each piece is compared exactly and case-sensitively, and every comparison is logged.
            // For tags "hat,red" and "red", the second piece matches and the method returns true.
            // An empty tag string gives one empty piece, which matches "".
            string[] filters = m_commaDelimitedFilters.Split(',');

            int len = filters.Length;
            for (int i = 0; i < len; ++i)
            {
                string filter = filters[i];
                Debug.Log(filter + "::" + requiredFilter);
                if (filter == requiredFilter)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Counts the required entries that the asset's tags hold; a repeated tag of the asset
        /// counts once. An empty requiredFilters still returns false, because the count is only
        /// checked after a match.
        /// </summary>
        public bool ContainsFilters(string[] requiredFilters)
        {
            int numFoundFilters = 0;
            string[] filters = m_commaDelimitedFilters.Split(',');

            int len = filters.Length;
            int reqLen = requiredFilters.Length;
            for (int i = 0; i < len; ++i)
            {
                string filter = filters[i];
                for(int j = 0; j < reqLen; ++j)
                {
                    string reqFilter = requiredFilters[j];
                    // IndexOf finds a tag's first position, so only its first occurrence counts.
                    // With tags "hat,hat" and required {"hat","red"}, index 0 counts, index 1 is
                    // skipped, and the result is false. Repeated required entries each count, so
                    // {"hat","hat"} against the tag "hat" reaches 2 and returns true.
                    if (filter == reqFilter && System.Array.IndexOf(filters, filter) == i)
                    {
                        numFoundFilters++;
                        // Returns as soon as enough matches are seen. For example, tags
                        // "hat,red,big" with required {"red","big"} reach 2 at "big".
                        if (numFoundFilters >= requiredFilters.Length)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

         /// <summary>
        /// Costs
        /// </summary>
        [Header("Cost")]
        [SerializeField]
        private int m_tokenCost = 0;
        /// <summary>
        /// Price in tokens. PhotoAssetManager sorts by it, and PhotoAssetButton shows it and
        /// compares the player's tokens against it.
        /// </summary>
        public int TokenCost
        {
            get { return m_tokenCost; }
        }


        //instantiates a thumbnail with a button AND LOCK ICON
        public GameObject InstantiateThumbnail(bool withButton = true)
        {
            // Named after the asset object itself, not after the localized Name.
            GameObject newGo = new GameObject(name);
            
            //then the image, needs to be first so the button doesn't take over as the root
            Image img = newGo.AddComponent<Image>();
            img.sprite = this.Thumbnail;
            img.preserveAspect = true;
            
            //then the button
            if (withButton)
            {
                PhotoAssetButton photoButt = newGo.AddComponent<PhotoAssetButton>();
                photoButt.PhotoAsset = this;
            }

            CanvasGroup canvasGroup = newGo.AddComponent<CanvasGroup>();
            EventTrigger newEvtObj = newGo.AddComponent<EventTrigger>();

            return newGo;
        }

        public GameObject InstantiatePhotoAsset()
        {
            // Children are added in array order, backgrounds before images. Images therefore come
            // later among the siblings and draw over the backgrounds in UI ordering.
            GameObject newGo = new GameObject(name);
            if (m_backgroundDefinitions != null)
            {
                int len = m_backgroundDefinitions.Length;
                for (int i = 0; i < len; ++i)
                {
                    BackgroundDefinition backgroundDefinition = m_backgroundDefinitions[i];

                    GameObject childGo = backgroundDefinition.InstantiateBackground();
                    childGo.transform.SetParent(newGo.transform);
                    // The offset becomes the child's local x and y inside the root, with z at 0.
                    // It is set after SetParent, so it is measured in the root's space.
                    childGo.transform.localPosition = new Vector3(backgroundDefinition.Offset.x, backgroundDefinition.Offset.y, 0.0f);
                }
            }


            if (m_imageDefinitions != null)
            {
                int len = m_imageDefinitions.Length;
                for (int i = 0; i < len; ++i)
                {
                    ImageDefinition imageDefinition = m_imageDefinitions[i];

                    GameObject childGo = imageDefinition.InstantiateImage();
                    childGo.transform.SetParent(newGo.transform);
                    childGo.transform.localPosition = new Vector3(imageDefinition.Offset.x, imageDefinition.Offset.y, 0.0f);
                }
            }

            // 2d collider required
            BoxCollider2D bc = newGo.AddComponent<BoxCollider2D>();
            DraggablePhotoAsset da = newGo.AddComponent<DraggablePhotoAsset>();
            da.PhotoAsset = this;
            
            //backgrounds should never need fancy controls
            if (m_backgroundDefinitions != null)
            {
                // A single background is enough to turn off rotation, mouse drag, delete and
                // selection for the whole root, images included.
                if (m_backgroundDefinitions.Length > 0)
                {
                    da.RotationGizmoAllowed = false;
                    da.AllowMouseDrag = false;
                    da.DeleteGizmoAllowed = false;
                    da.SelectAllowed = false;
                }
            }

            //Effects have no images
            if(m_imageDefinitions != null){
                // With no images and no backgrounds, as for an effect, the root would hold nothing
                // visible. A thumbnail copy without a button is parented under it instead.
                if (m_imageDefinitions.Length == 0 && m_backgroundDefinitions.Length == 0)
                {
                    GameObject thumbnailGo = this.InstantiateThumbnail(false);
                    thumbnailGo.transform.SetParent(newGo.transform);
                }
            }


            return newGo;
        }
    }
}
