/*
 * Fades out a row of logo canvas groups one after another with Go tweens, and calls a callback
 * when the last one has faded. Play starts every tween at once, but with growing delays, so each
 * logo holds, fades and is deactivated before the next one begins.
 */
using UnityEngine;

namespace GARVETEC {
    public class LogoParadePanel : MonoBehaviour {
        #region Serialized Fields

        [SerializeField] private CanvasGroup[] m_logos;
        [SerializeField] private float m_fadeOutDuration = 0.3f;
        [SerializeField] private float m_holdDuration = 0.5f;
        [SerializeField] private float m_pauseBetweenDuration = 0.5f;

        #endregion

        #region Methods

        public void Play(System.Action onComplete) {
            // The delays are staggered. With the defaults, logo 0 fades at 0.5 s, logo 1 at 0.5 +
            // 1.3 = 1.8 s and logo 2 at 3.1 s, each for 0.3 s.
            float delay = m_holdDuration;

            int count = m_logos.Length;
            for (int i = 0; i < count; ++i) {
                CanvasGroup logo = m_logos[i];
                logo.gameObject.SetActive(true);

                // Tweens the CanvasGroup's alpha to an absolute 0, not a relative one.
                FloatTweenProperty alphaProp = new FloatTweenProperty("alpha", 0.0f, false);
                GoTweenConfig config = new GoTweenConfig();
                config.easeType = GoEaseType.Linear;
                config.delay = delay;
                config.addTweenProperty(alphaProp);

                // Only the last logo's tween calls onComplete, after hiding it, so an empty array
                // never calls it.
                if (i == count - 1) {
                    config.onComplete((AbstractGoTween obj) => {
                        logo.gameObject.SetActive(false);
                        if (onComplete != null) {
                            onComplete();
                        }
                    });
                }
                else {
                    config.onComplete((AbstractGoTween obj) => {
                        logo.gameObject.SetActive(false);
                    });
                }

                Go.to(logo, m_fadeOutDuration, config);

                delay += (m_holdDuration + m_fadeOutDuration + m_pauseBetweenDuration);
            }
        }

        #endregion
    }
}
