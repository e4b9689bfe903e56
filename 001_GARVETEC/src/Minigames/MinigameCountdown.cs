/*
 * Runs an on-screen countdown. Once entered, it waits m_countdownDelay seconds, then lowers
 * m_countdownTime each frame, writes the rounded-up seconds to the text and plays a tick at each
 * whole-second change. At zero it raises the static CountdownEnd event and triggers the exit
 * animation. Minigame Pause and Resume freeze both the counting and the Animator, and
 * OnExitAnimationComplete destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.Minigames {
	public class MinigameCountdown : MonoBehaviour {

		public delegate void CountdownEndHandler (MinigameCountdown minigameCountdown);
		public static event CountdownEndHandler CountdownEnd;

		[SerializeField]
		private Text m_countdownText;
		[SerializeField]
		private float m_countdownDelay = 2.0f;
		[SerializeField]
		private float m_countdownTime = 3.0f; // seconds
		/// <summary>
		/// Set only by OnEnterAnimationComplete; until then Update returns early, so neither the
		/// delay nor the countdown starts.
		/// </summary>
		private bool m_hasEntered;
		private bool m_isPaused;

		void Start () {

		}

		void OnEnable () {
			Minigame.Pause += OnMinigamePause;
			Minigame.Resume += OnMinigameResume;
		}

		void OnDisable () {
			Minigame.Pause -= OnMinigamePause;
			Minigame.Resume -= OnMinigameResume;
		}

		void OnMinigamePause (Minigame minigame) {
			// A speed of 0 freezes the Animator while m_isPaused stops Update, so the delay and
			// the countdown both hold their values.
			Animator animator = GetComponent<Animator>();
			animator.speed = 0.0f;
			m_isPaused = true;
		}

		void OnMinigameResume (Minigame minigame) {
			Animator animator = GetComponent<Animator>();
			animator.speed = 1.0f;
			m_isPaused = false;
		}

		void Update () {
			if (m_isPaused) {
				return;
			}

			if (!m_hasEntered) {
				return;
			}

			if (m_countdownDelay > 0.0f) {
				m_countdownDelay -= Time.deltaTime;
				// When the delay crosses zero in this frame, the same frame goes on into the
				// countdown; the overshoot is dropped, not carried into it.
				if (m_countdownDelay < 0.0f) {
					m_countdownDelay = 0.0f;
				}
				else {
					return;
				}
			}

			float previousCountdownTime = m_countdownTime;
			m_countdownTime -= Time.deltaTime;
			m_countdownText.text = Mathf.Ceil(m_countdownTime).ToString();

			// A tick fires when the rounded-up value changes. Starting from 3.0, a frame that ends
			// at 1.98 turns Ceil from 2... no change; a frame going from 2.01 to 1.98 turns Ceil
			// from 3 to 2 and ticks. Reaching zero is left to the end branch below.
			if (m_countdownTime > 0 && Mathf.Ceil(m_countdownTime) != Mathf.Ceil(previousCountdownTime)) {
				// Countdown Tick
				OnCountdownTick();
			}

			// Requiring previousCountdownTime above zero makes this branch run only in the frame
			// that crosses zero, even though later frames keep lowering the time.
			if (m_countdownTime <= 0 && previousCountdownTime > 0) {
				if (CountdownEnd != null) {
					CountdownEnd(this);
				}

				Animator animator = GetComponent<Animator>();
				animator.SetTrigger("exit");
				AudioManager.Instance.PlaySfx("sfx_countdown_tick", 1.0f);
			}
		}

		void OnCountdownTick () {
			Animator animator = GetComponent<Animator>();
			animator.SetTrigger("tick");
			AudioManager.Instance.PlaySfx("sfx_countdown_tick", 1.0f);
		}

		public void OnEnterAnimationComplete() {
			m_hasEntered = true;
			AudioManager.Instance.PlaySfx("sfx_countdown_tick", 1.0f);
		}

		public void OnExitAnimationComplete () {
			Destroy(this.gameObject);
		}
	}
}
