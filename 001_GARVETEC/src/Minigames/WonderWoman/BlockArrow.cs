/*
 * Component whose Start and Update are empty, adding no behaviour.
 */
using UnityEngine;

namespace GARVETEC.Minigames.WonderWoman {
	public class BlockArrow : MonoBehaviour {

		void Start () {

		}

		void Update () {

		}
	}
}
