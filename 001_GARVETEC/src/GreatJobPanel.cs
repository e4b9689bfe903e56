/*
 * Plays a great-job sound each time the panel is enabled and raises a static event when its
 * animator reports that the animation has finished.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class GreatJobPanel : MonoBehaviour 
	{
		public delegate void AnimationCompleteHandler();
		public static event AnimationCompleteHandler AnimationComplete;
		
		public GreatJobPanel()
		{
			
		}
		
		private void OnEnable()
		{
			AudioManager.Instance.PlaySfx("ui_great_job_1");
		}
		
		// called via animator.
		public void OnAnimationComplete()
		{
			if(AnimationComplete != null)
			{
				AnimationComplete();
			}
		}
	}
}
