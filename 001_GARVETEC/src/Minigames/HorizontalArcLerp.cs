using UnityEngine;

namespace GARVETEC.Minigames {
	/// <summary>
	/// Flies its object from StartPosition to EndPosition over Duration, rising ArcHeight above
	/// the straight line at the middle, then calls OnComplete and destroys the object.
	/// </summary>
	public class HorizontalArcLerp : MonoBehaviour {

		[SerializeField]
		private float m_duration = 1.0f;
		[SerializeField]
		private float m_arcHeight = 1.0f;

		private Vector3 m_startPosition;
		private Vector3 m_endPosition;
		private System.Action m_onComplete;
		private float m_time;

		public Vector3 StartPosition {
			set { m_startPosition = value; }
		}

		public Vector3 EndPosition {
			set { m_endPosition = value; }
		}

		public float Duration {
			get { return m_duration; }
			set { m_duration = value; }
		}

		public float ArcHeight {
			get { return m_arcHeight; }
			set { m_arcHeight = value; }
		}

		public System.Action OnComplete {
			set { m_onComplete = value; }
		}

		void Update () {
			m_time += Time.deltaTime;
			float t = m_duration > 0.0f ? Mathf.Min(m_time / m_duration, 1.0f) : 1.0f;

			// Straight line plus a parabola that is 0 at both ends and ArcHeight at the middle.
			transform.position = m_startPosition + (m_endPosition - m_startPosition) * t + Vector3.up * (m_arcHeight * 4.0f * t * (1.0f - t));

			if (t >= 1.0f) {
				if (m_onComplete != null) {
					m_onComplete();
				}
				Destroy(gameObject);
			}
		}
	}
}
