/*
 * Spawns fireworks at random screen positions on a fixed interval. Each time m_timePerFireworks
 * elapses, it instantiates m_numFireworksPerBurst copies of the prefab as children of this object,
 * until m_numFireworks bursts have fired. All timing comes from one countdown in Update, and the
 * countdown stops for good once it is set to zero.
 */
using System;
using UnityEngine;

namespace GARVETEC
{
    public class FullScreenFireworks : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_fireworkPrefab;

        private float m_timeUntilNextFirework = 0f;

        [SerializeField]
        private float m_timePerFireworks = 1f;

        [SerializeField]
        private int m_numFireworks = 5;

        [SerializeField]
        private int m_numFireworksPerBurst = 2;


        // Use this for initialization
        void Start()
        {
            // The first burst waits a full interval rather than firing on the first frame.
            m_timeUntilNextFirework = m_timePerFireworks;
        }

        // Update is called once per frame
        void Update()
        {
            if (m_timeUntilNextFirework > 0)
            {
                m_timeUntilNextFirework -= Time.deltaTime;
                if (m_timeUntilNextFirework <= 0)
                {
                    // Post-decrement: with 5, the first five expiries see 5, 4, 3, 2 and 1 and
                    // fire. The sixth expiry sees 0, leaves the count at -1 and zeroes the timer,
                    // so Update stops counting.
                    if(m_numFireworks-- > 0)
                    {
                        // Adding the interval instead of resetting it carries any overshoot from a
                        // long frame into the next interval, so bursts do not drift later over
                        // time.
                        m_timeUntilNextFirework += m_timePerFireworks;
                        OnFireworkTimeElapse();
                    }else
                    {
                        m_timeUntilNextFirework = 0f;
                    }
                }
            }
        }

        private void OnFireworkTimeElapse()
        {
            for(int i = 0; i < m_numFireworksPerBurst; i++)
            {
                // The random point is in viewport space, 0 to 1 on each axis, and is converted
                // through Camera.main, which must exist when a burst fires.
                Vector3 veiwportPoint = new Vector3(UnityEngine.Random.Range(0,1f), UnityEngine.Random.Range(0,1f));
                veiwportPoint = Camera.main.ViewportToWorldPoint(veiwportPoint);
                veiwportPoint.z = -25f; //in front of the camera
                GameObject go = (GameObject)Instantiate(m_fireworkPrefab, veiwportPoint, Quaternion.identity);
                go.transform.SetParent(this.transform);
            }
        }

    }
}
