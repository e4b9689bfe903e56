/*
 * Serialized, read-only holder for one FilterType; PhotoAssetButton handles assets that carry any
 * of these as filters.
 */
using UnityEngine;
using System;

namespace GARVETEC.PhotoEditor
{
    [System.Serializable]
    public class FilterDefinition
    {

        //filter type
        [SerializeField]
        private FilterType m_filterType;
        public FilterType FilterType
        {
            get { return m_filterType; }
        }

    }
}
