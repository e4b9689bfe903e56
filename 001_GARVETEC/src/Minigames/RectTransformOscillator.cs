using UnityEngine;

namespace GARVETEC.Minigames {
	/// <summary>
	/// Setting OscillatorX shakes the object sideways by that much, dying down to rest over
	/// m_duration. Works in anchored units on a RectTransform, local units otherwise.
	/// </summary>
	public class RectTransformOscillator : MonoBehaviour {

		[SerializeField]
		private float m_duration = 0.5f; // seconds
		[SerializeField]
		private float m_frequency = 12.0f; // shakes per second

		private float m_amplitude;
		private float m_time;
		private float m_appliedOffset;

		public float OscillatorX {
			set {
				m_amplitude = value;
				m_time = 0.0f;
			}
		}

		void Update () {
			if (m_amplitude == 0.0f) {
				return;
			}

			m_time += Time.deltaTime;
			float offset = 0.0f;
			if (m_time < m_duration) {
				float decay = 1.0f - m_time / m_duration;
				offset = m_amplitude * decay * (float)System.Math.Sin(2.0 * System.Math.PI * m_frequency * m_time);
			}
			else {
				m_amplitude = 0.0f;
			}

			// Only the change in offset is applied, so the object ends where it started and other
			// moves made meanwhile are kept.
			MoveX(offset - m_appliedOffset);
			m_appliedOffset = offset;
		}

		private void MoveX (float dx) {
			RectTransform rectTransform = transform as RectTransform;
			if (rectTransform != null) {
				Vector3 position = rectTransform.anchoredPosition3D;
				position.x += dx;
				rectTransform.anchoredPosition3D = position;
			}
			else {
				Vector3 position = transform.localPosition;
				position.x += dx;
				transform.localPosition = position;
			}
		}
	}
}
