/*
 * Declares a Unity component whose Start and Update hooks contain no code.
 */
using UnityEngine;

namespace GARVETEC
{
public class TimeCycleManager : MonoBehaviour {

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}

}
