#if UNITY_IPHONE
using System.Runtime.InteropServices;

public class F84Utilities
{
	[DllImport("__Internal")]
	private static extern string _GARVETEC_GetLocale();

	public static string GetLocale() {
		return "en_US";
	}
}
#endif
