using System;

#if UNITY_IPHONE
using UnityEngine;

public class F84ImagePicker : MonoBehaviour 
{
	public static Action<string> OnImagePickSucceedEvent = null;
	public static Action OnImagePickCancelledEvent;
	public static Action OnImagePickFailedEvent;
	
	
	private static F84ImagePicker s_instance;
	public static F84ImagePicker Instance {
		get {
			
			if(s_instance == null) {
                GameObject obj = new GameObject("F84ImagePicker");
                s_instance = obj.AddComponent<F84ImagePicker>();
				DontDestroyOnLoad(obj);
				
			}
			
			return s_instance;
		}
	}
	
	
	public void PickImage() {
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass ("com.f84games.f84imagepicker.F84ImagePicker");
			jc.CallStatic ("PickImage");
		}
	}

    private static string GetFileURL(string path)
    {
        return new System.Uri(path).AbsoluteUri;
    }
	
	void OnImagePickSucceed(string filePath)
	{
		
		Debug.Log ("OnImagePickSucceed::" + filePath);
		
		if(OnImagePickSucceedEvent != null)
			OnImagePickSucceedEvent(filePath);
	}
	
	void OnCaptureImageCancelled()
	{
		Debug.Log ("OnImagePickCancelled");
		if(OnImagePickCancelledEvent != null)
			OnImagePickCancelledEvent();
	}
	
	void OnCaptureImageFailed()
	{
		Debug.Log ("OnImagePickFailed");
		if(OnImagePickFailedEvent != null)
			OnImagePickFailedEvent();
	}
}
#endif
