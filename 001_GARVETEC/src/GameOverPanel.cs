/*
 * Passes on the end of the game-over animation through a static event; because the event is
 * static, subscribers must remove their handlers themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class GameOverPanel : MonoBehaviour 
	{
		public delegate void AnimationCompleteHandler();
		public static event AnimationCompleteHandler AnimationComplete;
		
		public GameOverPanel()
		{
			
		}

		private void Start () 
		{

		}

		private void Update () 
		{

		}

		public void OnAnimationComplete()
		{
			if(AnimationComplete != null)
			{
				AnimationComplete();
			}
		}
	}
}
