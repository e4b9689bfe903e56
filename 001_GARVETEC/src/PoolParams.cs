/*
 * Serializable pairing of a prefab with an integer pool size, editable in the inspector.
 */
using UnityEngine;

namespace GARVETEC{

    [System.Serializable]
    public class PoolParams{
        public GameObject prefab;
        public int poolSize;
    }
}
