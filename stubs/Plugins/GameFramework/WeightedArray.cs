// Stands in for the in-house GameFramework library: WeightedArray<T>, a weighted random pick.
using System.Collections.Generic;

namespace GameFramework
{
    public class WeightedArray<T>
    {
        private readonly List<T> m_items = new List<T>();
        private readonly List<float> m_weights = new List<float>();
        private float m_totalWeight;

        public int NumChoices {
            get { return m_items.Count; }
        }

        public void AddItem(T item, float weight)
        {
            m_items.Add(item);
            m_weights.Add(weight);
            m_totalWeight += weight;
        }

        /// <summary>
        /// Each item with probability weight / total weight (UnityEngine.Random); default(T) when
        /// there is nothing to pick.
        /// </summary>
        public T GetRandomItem()
        {
            if (m_items.Count == 0) {
                return default(T);
            }
            float pick = UnityEngine.Random.Range(0f, m_totalWeight);
            float cumulative = 0f;
            for (int i = 0; i < m_items.Count - 1; i++) {
                cumulative += m_weights[i];
                if (pick < cumulative) {
                    return m_items[i];
                }
            }
            // Also when pick equals the total (Random.Range includes its float maximum).
            return m_items[m_items.Count - 1];
        }
    }
}
