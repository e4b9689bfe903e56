/*
 * Holds the katana minigame's two ability buttons and forwards their clicks to
 * KatanaMinigame.Instance. Awake registers the latest awakened copy as the static Instance.
 */
using UnityEngine;

namespace GARVETEC.Minigames.Katana
{
	public class KatanaUi : MonoBehaviour
	{
		static KatanaUi m_instance;

		[SerializeField] GameObject m_slowMotionButton;
		[SerializeField] GameObject m_blastButton;

		public GameObject SlowMotionButton
		{
			get
			{
				return m_slowMotionButton;
			}
		}

		public GameObject BlastButton
		{
			get
			{
				return m_blastButton;
			}
		}
		
		public static KatanaUi Instance
		{
			get
			{
				return m_instance;
			}
		}
		
		void Awake()
		{
			// Each Awake overwrites the static reference, so with several copies the last one to
			// wake wins.
			m_instance = this;
		}

		public void OnBlastButtonClick()
		{
			KatanaMinigame.Instance.OnDesireBlast ();
		}

		public void OnSlowMotionButtonClick()
		{
			KatanaMinigame.Instance.OnDesireSlowMotion();
		}
	}
}
