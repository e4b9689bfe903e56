/*
 * Deactivates its own object when the fade animation calls the animation event below.
 */
using UnityEngine;

namespace GARVETEC
{
	public class PopupDialog : MonoBehaviour
	{
		void Start()
		{
			
		}
		
		void Update()
		{
			
		}

		//// ANIMATION EVENTS

		public void OnFadeAnimationComplete()
		{
			gameObject.SetActive(false);
		}
	}
}
