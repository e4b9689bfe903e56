using System;
using System.Collections.Generic;
using UnityEngine;
namespace GARVETEC {
    /// <summary>
    /// String table for one language, an asset at Resources/Locale/&lt;locale&gt; chosen by
    /// F84Utilities.GetLocale().
    /// </summary>
    public class Locale : ScriptableObject {
        [Serializable]
        public class Entry {
            public string Key;
            public string Value;
        }
        [SerializeField] List<Entry> m_entries = new List<Entry>();
        Dictionary<string, string> m_strings;
        static Locale m_instance = null;
        public static Locale Instance {
            get {
                if(m_instance == null) {
                    m_instance = Resources.Load<Locale>("Locale/" + F84Utilities.GetLocale());
                }
                return m_instance;
            }
        }
        /// <summary>
        /// An unknown id comes back unchanged (and a null id as an empty string), so callers can
        /// always ToUpper or Replace the result.
        /// </summary>
        public string GetString(string id) {
            if(id == null) {
                return string.Empty;
            }
            if(m_strings == null) {
                m_strings = new Dictionary<string, string>();
                foreach(Entry entry in m_entries) {
                    m_strings[entry.Key] = entry.Value;
                }
            }
            string value;
            if(m_strings.TryGetValue(id, out value)) {
                return value;
            }
            return id;
        }
    }
}
