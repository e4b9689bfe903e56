/*
 * Relays the blast button to the minigame and exposes that button so the minigame can show it.
 * Awake publishes this component as the static Instance, and clicks go to
 * WonderWomanMinigame.Instance, which makes the player blast.
 */
using UnityEngine;

namespace GARVETEC.Minigames.WonderWoman
{
    public class WonderWomanUi : MonoBehaviour
    {
        public GameObject BlastButton
        {
            get
            {
                return m_blastButton;
            }
        }

        public static WonderWomanUi Instance
        {
            get
            {
                return m_instance;
            }
        }

        void Awake()
        {
            m_instance = this;
        }

        public void OnBlastButtonClick()
        {
            WonderWomanMinigame.Instance.OnDesireBlast();
        }

        static WonderWomanUi m_instance;

        [SerializeField]
        GameObject m_blastButton;
    }
}
