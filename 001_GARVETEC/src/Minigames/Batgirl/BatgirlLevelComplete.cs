/*
 * Plays the token reward animation on the level-complete screen. OnEnable reads the tokens earned
 * from BatgirlMinigame and adds any time bonus to GameTracker. It then lowers the
 * DisplayedValueOffset of every TokensTextField by the total. After a one-second delay, a burst
 * appears on the shield icon. One arcing shield then flies to the TokensWidget every 0.15 seconds,
 * one shield per token. Each shield that lands raises every offset by one, so once all have landed
 * the offsets are back where they started.
 */
using System;
using GARVETEC;
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.Minigames.Batgirl
{
    public class BatgirlLevelComplete : MonoBehaviour
    {
        private const float TimePerShieldExpel = 0.15f;
        private const float ArcScatter = 0.5f;
        private const float ArcTimeScatter = 0.65f;

        [SerializeField]
        private GameObject m_timeBonus;

        [SerializeField]
        private Text m_timeBonusValue;

        [SerializeField]
        private Text m_tokensWon;

        [SerializeField]
        private Transform m_shieldIconTransform;

        [SerializeField]
        private GameObject m_completionBurstPrefab;

        [SerializeField]
        private GameObject m_arcShieldPrefab;

		/// <summary>
		/// Holds the same value as m_numTokensWon; the displayed total and the animation both use
		/// it.
		/// </summary>
		private int totalTokensWon = 0;

        private float m_timeUntilShowActivation = 0;

        private int m_shieldsToExpel = 0;

        private float m_timeUntilExpelShield = 0;

        private TokensTextField[] m_tokensTextFields;

        private int m_numTokensWon = 0;

        private void Start()
        {

        }

        void OnEnable()
        {
			totalTokensWon = BatgirlMinigame.Instance.LastAmountOfTokensEarned;


            if (BatgirlMinigame.Instance.TimeBonusLeft > 0f)
            {
                m_timeBonus.SetActive(true);
                // Only the time bonus is credited to GameTracker here; the earned amount is read
                // but not added.
                GameTracker.Instance.NumTokens += BatgirlMinigame.TimeBonusTokenYield;
                m_timeBonusValue.text = "+" + BatgirlMinigame.TimeBonusTokenYield;
                totalTokensWon += BatgirlMinigame.TimeBonusTokenYield;
            }
            else
            {
                m_timeBonus.SetActive(false);
            }
            m_tokensWon.text = totalTokensWon.ToString();
            // Must be filled before ShowActivation, which walks this array. Only text fields
            // active at this moment are adjusted.
            m_tokensTextFields = FindObjectsOfType<TokensTextField>();
            m_numTokensWon = totalTokensWon;
            ShowActivation(1f);
            // The icon stays hidden until the delay ends, when OnShowCompletionTimeElapse shows it
            // together with the burst.
            m_shieldIconTransform.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (m_timeUntilShowActivation > 0)
            {
                m_timeUntilShowActivation -= Time.deltaTime;
                if (m_timeUntilShowActivation <= 0)
                {
                    m_timeUntilShowActivation = 0;
                    OnShowCompletionTimeElapse();
                }
            }
            // The countdown runs only while shields remain. ExpelShield restarts the timer, so
            // with 3 tokens the shields launch 0.15, 0.30 and 0.45 seconds after the burst.
            if (m_shieldsToExpel > 0 && m_timeUntilExpelShield > 0)
            {
                m_timeUntilExpelShield -= Time.deltaTime;
                if (m_timeUntilExpelShield <= 0)
                {
                    m_timeUntilExpelShield = 0;
                    ExpelShield();
                    m_shieldsToExpel--;
                }
            }
        }

        public void ShowActivation(float delay)
        {
            m_timeUntilShowActivation = delay;
            for(int i = m_tokensTextFields.Length, j = 0; j < i; j++)
            {
                // Subtracts once per activation; each landed shield adds one back through
                // OnShieldLerpComplete.
                m_tokensTextFields[j].DisplayedValueOffset -= m_numTokensWon;
            }
    
        }

        private void OnShowCompletionTimeElapse()
        {
            // With zero tokens no shields launch, though the burst still appears.
            m_shieldsToExpel = m_numTokensWon;
            m_timeUntilExpelShield = TimePerShieldExpel;
            m_shieldIconTransform.gameObject.SetActive(true);

            GameObject go = (GameObject) Instantiate(m_completionBurstPrefab);
            go.transform.SetParent(m_shieldIconTransform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            Transform[] transforms = go.GetComponentsInChildren<Transform>();
            for(int i = transforms.Length, j = 0; j < i; j++)
            {
                Transform transform = transforms[j];
                // Every transform in the burst, including its root, is moved to the "Particles"
                // layer.
                transform.gameObject.layer = LayerMask.NameToLayer("Particles");
            }
        }

        private void ExpelShield()
        {
			
            // A TokensWidget must exist in the scene when each shield launches, since its position
            // is the arc's end point.
            TokensWidget tokensWidget = FindObjectOfType<TokensWidget>();
            Vector3 startPos = m_shieldIconTransform.position;
            GameObject go = (GameObject) Instantiate(m_arcShieldPrefab, startPos, Quaternion.identity);
            go.transform.SetParent(tokensWidget.transform.parent);
            HorizontalArcLerp hal = go.GetComponent<HorizontalArcLerp>();
            hal.StartPosition = startPos;
            hal.EndPosition = tokensWidget.transform.position;
            // Duration varies by up to ±0.65 seconds and arc height by up to ±0.5, so shields can
            // land in a different order from the one they launched in.
            hal.Duration += UnityEngine.Random.Range(-ArcTimeScatter,ArcTimeScatter);
            hal.ArcHeight += UnityEngine.Random.Range(-ArcScatter,ArcScatter);
            // The counters rise only as each arc finishes, not when it launches.
            hal.OnComplete = OnShieldLerpComplete;
            go.transform.localScale = Vector3.one;
            m_timeUntilExpelShield = TimePerShieldExpel;

            AudioManager.Instance.PlaySfx("sfx_shield_earn_1", 1f);
        }

        private void OnShieldLerpComplete()
        {
            for(int i = m_tokensTextFields.Length, j = 0; j < i; j++)
            {
                m_tokensTextFields[j].DisplayedValueOffset++;
            }
        }
    }
}
