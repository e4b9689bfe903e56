/*
 * Moves this transform in its local x and y by device tilt, easing each frame toward an offset
 * from the position it had at Awake. The accelerometer is the only input; each axis scales half
 * the screen size by the acceleration and then by both multipliers.
 */
using UnityEngine;

namespace GARVETEC
{
	public class MouseParallax : MonoBehaviour
	{
		[SerializeField] private Vector2 m_parallaxMultiplier;
		[SerializeField] private Vector2 m_accelerometerMultiplier;
		[SerializeField] private float m_lerpSpeed = 5f;
		
		private Transform m_transform;
		private Vector3 m_transformPosition;

		void Awake()
		{
			m_transform = transform;
			// The rest position is captured once and every target is measured from it, so moving
			// the object elsewhere after Awake gets pulled back toward it.
			m_transformPosition = m_transform.localPosition;
		}

		void Update()
		{
			// Example: width 1080, acceleration.x 0.2 and both x multipliers at 1 give 540 × 0.2 =
			// 108. Screen.width / 2 is integer division, so an odd width drops the half.
			Vector2 accelerometer = new Vector2(
				Screen.width / 2 * Input.acceleration.x * m_accelerometerMultiplier.x,
				Screen.height / 2 * Input.acceleration.y * m_accelerometerMultiplier.y
			);

			Vector3 targetPosition = m_transformPosition;
			targetPosition.x += accelerometer.x * m_parallaxMultiplier.x;
			targetPosition.y += accelerometer.y * m_parallaxMultiplier.y;

			// z keeps the rest depth.
			Vector3 newPosition = new Vector3(
				Mathf.Lerp(m_transform.localPosition.x, targetPosition.x, Time.deltaTime * m_lerpSpeed),
				Mathf.Lerp(m_transform.localPosition.y, targetPosition.y, Time.deltaTime * m_lerpSpeed),
				targetPosition.z
			);

			m_transform.localPosition = newPosition;
		}
	}
}
