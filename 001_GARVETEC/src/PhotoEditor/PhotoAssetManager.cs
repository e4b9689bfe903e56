/*
 * Keeps the photo asset list in a lazily created singleton. Start replaces the serialized list
 * with every PhotoAsset under Resources/PhotoAssets, sorted by token cost; queries made before
 * Start see the inspector list instead. The getters return new lists filtered by name, by
 * category, by one tag, or by all of several tags, and leave tag matching to PhotoAsset.
 */
using System;
using GARVETEC.PhotoEditor;
using System.Collections.Generic;
using UnityEngine;

namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// Photo Asset Manager
    /// </summary>
    public class PhotoAssetManager : MonoBehaviour
    {
        #region singleton
        private static PhotoAssetManager m_instance;
        public static PhotoAssetManager Instance
        {
            get
            {
                // When there is no live instance, the prefab is loaded and instantiated. Awake
                // runs during Instantiate and already sets m_instance, and copying the prefab's
                // name drops the "(Clone)" suffix.
                if (m_instance == null)
                {
                    var prefab = Resources.Load<GameObject>("Prefabs/Managers/PhotoAssetManager");
                    m_instance = ((GameObject)Instantiate(prefab)).GetComponent<PhotoAssetManager>();
                    m_instance.name = prefab.name;
                }
                return m_instance;
            }
        }
        #endregion singleton

        [SerializeField]
        private List<PhotoAsset> m_photoAssets = null;
        public List<PhotoAsset> PhotoAssets
        {
            get { return m_photoAssets; }
        }
        
        void Awake()
        {
            // The most recently awakened manager becomes the instance, replacing any earlier
            // reference.
            m_instance = this;
        }

        // Use this for initialization
        void Start()
        {
            m_photoAssets = new List<PhotoAsset>(Resources.LoadAll<PhotoAsset>("PhotoAssets"));
            m_photoAssets.Sort(this.PhotoAssetComparison);
        }

        private int PhotoAssetComparison(PhotoAsset a, PhotoAsset b)
        {
            // Nulls compare equal to anything. Costs 10, 0, 5 sort to 0, 5, 10; List.Sort is not
            // stable, so assets with equal cost have no guaranteed order.
            if (a == null || b == null)
            {
                return 0;
            }

            if (a.TokenCost < b.TokenCost)
            {
                return -1;
            }
            else if(a.TokenCost > b.TokenCost)
            {
                return 1;
            }

            return 0;
        }

        #region getters
        /// <summary>
        /// Get Photoasset with name
        /// </summary>
        /// <returns>photo asset</returns>
        /// <param name="name">name of asset as seen in resources/PhotoAssets folder</param>
        public PhotoAsset GetPhotoAsset(string name)
        {
            // Matches the asset object's name case-sensitively and returns the first match, or
            // null when none matches.
            int len = m_photoAssets.Count;
            for (int i = 0; i < len; ++i)
            {
                PhotoAsset pa = m_photoAssets[i];
                if (pa.name == name)
                {
                    return pa;
                }
            }

            return null;
        }

        //returns all assets
        public List<PhotoAsset> GetPhotoAssets()
        {
            // Returns a new list, so callers can add or remove entries without changing the
            // manager's list; the asset objects themselves are shared.
            List<PhotoAsset> assets = new List<PhotoAsset>();
            int len = m_photoAssets.Count;

            for (int i = 0; i < len; ++i)
            {
                PhotoAsset pa = m_photoAssets[i];
                assets.Add(pa);
            }

            return assets;
        }

        //returns all assets with a certain category (heroes, props, effects, frames)
        public List<PhotoAsset> GetPhotoAssets(string category)
        {
            List<PhotoAsset> allPhotoAssets = GetPhotoAssets();
            List<PhotoAsset> categorizedPhotoAssets = new List<PhotoAsset>();

            int len = allPhotoAssets.Count;

            for (int i = 0; i < len; ++i)
            {
                PhotoAsset pa = allPhotoAssets[i];
                if (pa.Category != category)
                {
                    continue;
                }
                categorizedPhotoAssets.Add(pa);
            }

            return categorizedPhotoAssets;
        }

        //returns all assets that contain a specific filter
        //Needs to be EXACT match of the filter
        public List<PhotoAsset> GetPhotoAssets(string category, string containsFilter)
        {
            // Each ContainsFilter call logs every comparison, so this query writes one console
            // line per tag of every asset in the category.
            List<PhotoAsset> categorizedPhotoAssets = GetPhotoAssets(category);
            List<PhotoAsset> filteredPhotoAssets = new List<PhotoAsset>();

            int len = categorizedPhotoAssets.Count;

            for (int i = 0; i < len; ++i)
            {
                PhotoAsset pa = categorizedPhotoAssets[i];

                if (pa.ContainsFilter(containsFilter) == false)
                {
                    continue;
                }

                filteredPhotoAssets.Add(pa);
            }


            return filteredPhotoAssets;
        }

        public List<PhotoAsset> GetCostumeItems(string category, string[] containsFilters)
        {
            // Keeps only assets that hold every entry of containsFilters. An empty array keeps
            // none, because ContainsFilters never returns true for it.
            List<PhotoAsset> categorizedPhotoAssets = GetPhotoAssets(category);
            List<PhotoAsset> filteredPhotoAssets = new List<PhotoAsset>();

            int len = categorizedPhotoAssets.Count;

            for (int i = 0; i < len; ++i)
            {
                PhotoAsset pa = categorizedPhotoAssets[i];

                if (pa.ContainsFilters(containsFilters) == false)
                {
                    continue;
                }

                filteredPhotoAssets.Add(pa);
            }

            return filteredPhotoAssets;
        }

        #endregion getters

        // Update is called once per frame
        void Update()
        {

        }

        void OnDestroy()
        {
            // Only the current instance clears the reference, so destroying an older duplicate
            // leaves the live one registered.
            if (m_instance == this)
            {
                m_instance = null;
            }
        }
    }
}
