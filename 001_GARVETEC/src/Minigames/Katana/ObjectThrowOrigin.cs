/*
 * Launches prefabs from this point. ThrowObject spawns an instance with a random spin and sends it
 * upward inside an angle cone, and OnDrawGizmos draws that cone in the editor.
 */
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
		public class ObjectThrowOrigin : MonoBehaviour
		{
				/// <summary>
				/// Launch angles are degrees about the z axis, measured from straight up; positive
				/// values tilt toward negative x.
				/// </summary>
				[SerializeField] float m_minAngle = -10;
				[SerializeField] float m_maxAngle = 10;
		
				[SerializeField] float m_minLaunchVelocity = 5;
				[SerializeField] float m_maxLaunchVelocity = 10;
		
				[SerializeField] float m_minAngularVelocity = 20;
				[SerializeField] float m_maxAngularVelocity = 180;
		
				void Start ()
				{

				}

				void Update ()
				{

				}

				void OnDrawGizmos ()
				{
						Gizmos.color = Color.blue;
						Gizmos.DrawSphere (transform.position, 0.2f);
			
						// Each edge line is 2 units long and points the way ThrowObject launches
						// at the minimum or maximum angle.
						Gizmos.DrawLine (transform.position, transform.position + (Quaternion.Euler (0, 0, m_minAngle) * Vector3.up * 2));
						Gizmos.DrawLine (transform.position, transform.position + (Quaternion.Euler (0, 0, m_maxAngle) * Vector3.up * 2));

				}
		
				public GameObject ThrowObject (GameObject objectPrefab)
				{
						GameObject instance = (GameObject)Instantiate (objectPrefab, transform.position, Quaternion.Euler (0, 0, Random.Range (0f, 360f)));
			
						float launchAngle = Random.Range (m_minAngle, m_maxAngle);
						float launchVelocity = Random.Range (m_minLaunchVelocity, m_maxLaunchVelocity);
			
						// Example: angle 10 and speed 5 rotate (0, 5) to about (-0.87, 4.92).
						Vector3 launchVector = Quaternion.Euler (0, 0, launchAngle) * (Vector2.up * launchVelocity);
			
						instance.rigidbody.velocity = new Vector2 (launchVector.x, launchVector.y);
						instance.rigidbody.angularVelocity = new Vector3 (Random.Range (m_minAngularVelocity, m_maxAngularVelocity), Random.Range (m_minAngularVelocity, m_maxAngularVelocity), Random.Range (m_minAngularVelocity, m_maxAngularVelocity));
						// Roughly half the throws reverse every axis of the spin, so objects turn
						// both ways.
						bool flip = (Random.Range (0.0f, 1.0f) > 0.5f);
						if (flip) {
								instance.rigidbody.angularVelocity *= -1;
						}
						return instance;
				}
		}
}
