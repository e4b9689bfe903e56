using System;

#if UNITY_IPHONE
using UnityEngine;

public class F84AlertView : MonoBehaviour
{
	public static Action OnAlertViewYes;
	public static Action OnAlertViewNo;


	private static F84AlertView s_instance;
	
	public static void Show(string title, string message, string positiveButton, string negativeButton)
	{
		if(s_instance == null)
		{
			GameObject obj = new GameObject("F84AlertView");
			DontDestroyOnLoad(obj);
			
			s_instance = obj.AddComponent<F84AlertView>();
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.f84games.F84AlertView");
			jc.CallStatic ("ShowAlert", title, message, positiveButton, negativeButton);
		}
	}

	private void OnAlertViewDismissed(string param)
	{	
		if(param == "1")
		{
			if(OnAlertViewYes != null)
				OnAlertViewYes ();
		}
		else
		{
			if(OnAlertViewNo != null)
				OnAlertViewNo();
		}
	}

}
#endif
