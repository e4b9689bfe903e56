using System;

#if UNITY_IPHONE
using UnityEngine;

public class F84CameraActivityManager : MonoBehaviour 
{
	public static Action<string> OnCaptureImageSucceedEvent = null;
	public static Action OnCaptureImageCancelledEvent;
	public static Action OnCaptureImageFailedEvent;
	
	
	private static F84CameraActivityManager s_instance;
	public static F84CameraActivityManager Instance {
		get {
			
			if(s_instance == null) {
                GameObject obj = new GameObject("F84CameraActivityManager");
                s_instance = obj.AddComponent<F84CameraActivityManager>();
				DontDestroyOnLoad(obj);
				
			}
			
			return s_instance;
		}
	}
	
	
	public void CaptureImage() {
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.f84games.F84CameraActivity");
			jc.CallStatic ("CaptureImage");
		}
	}
	
	void OnCaptureImageSucceed(string filePath)
	{
		
		Debug.Log ("OnCaptureImageSucceed::" + filePath);
		
		if(OnCaptureImageSucceedEvent != null)
			OnCaptureImageSucceedEvent(filePath);
		
	}

	void OnCaptureImageCancelled()
	{
		Debug.Log ("OnCaptureImageCancelled");
		if(OnCaptureImageCancelledEvent != null)
			OnCaptureImageCancelledEvent();
	}
	
	void OnCaptureImageFailed()
	{
		Debug.Log ("OnCaptureImageFailed");
		if(OnCaptureImageFailedEvent != null)
			OnCaptureImageFailedEvent();
	}
}
#endif
