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

        /// <summary>
        /// A weight of zero or less means the item is never picked.
        /// </summary>
        public void AddItem(T item, float weight)
        {
            if (weight < 0f) {
                weight = 0f;
            }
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
            if (m_items.Count == 0 || m_totalWeight <= 0f) {
                return default(T);
            }
            float pick = UnityEngine.Random.Range(0f, m_totalWeight);
            float cumulative = 0f;
            int lastPickable = -1;
            for (int i = 0; i < m_items.Count; i++) {
                if (m_weights[i] <= 0f) {
                    continue;
                }
                cumulative += m_weights[i];
                lastPickable = i;
                if (pick < cumulative) {
                    return m_items[i];
                }
            }
            // pick can equal the total (Random.Range includes its float maximum).
            return m_items[lastPickable];
        }
    }
}
