#if UNITY_IPHONE
using System;
using System.Runtime.InteropServices;

using UnityEngine;

namespace GARVETEC
{
	public class F84SaveToCameraRoll
	{
		[DllImport("__Internal")]
		private static extern void _GARVETEC_SavePNGToCameraRoll(string path);

		public static void SavePNGToCameraRoll(string path)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_GARVETEC_SavePNGToCameraRoll(path);
			}
			else if (Application.platform == RuntimePlatform.Android)
			{
                // The phone's file system root: unset on a phone, a writable folder on the device stand-in.
                string deviceRoot = Environment.GetEnvironmentVariable("UNITY_DEVICE_ROOT") ?? "";
                string externalStorage = deviceRoot + "/storage/emulated/0/DCIM/";
                if (!System.IO.Directory.Exists(externalStorage))
                    externalStorage = deviceRoot + "/mnt/sdcard/DCIM/";
                externalStorage = externalStorage + "DCSHG/";

				string destFile = externalStorage + "DCSHG-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png";

				if (!System.IO.Directory.Exists(externalStorage))
				{
					System.IO.Directory.CreateDirectory(externalStorage);
				}
			
				System.IO.File.Move(path, destFile);

				AndroidJavaClass mediaRefresher = new AndroidJavaClass ("com.f84games.MediaRefresher");
				mediaRefresher.CallStatic ("RefreshMedia", destFile);

				F84AlertView.Show("Photo Saved!", "You can find it in your Gallery", "", "Dismiss");
			}
		}
	}
}
#endif
