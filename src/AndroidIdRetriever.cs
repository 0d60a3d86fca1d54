/*
 * Reads the Android secure setting ANDROID_ID through Unity's Java bridge. The current activity's
 * content resolver is passed to Settings.Secure.getString, and the string result is returned
 * unchanged.
 */
using UnityEngine;
public static class AndroidIdRetriever
{
    public static string Retrieve()
    {
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		var contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
		var secure = new AndroidJavaClass("android.provider.Settings$Secure");
		var android_id = secure.GetStatic<string>("ANDROID_ID");
		var ssaid = secure.CallStatic<string>("getString", contentResolver, android_id);
		return ssaid;
    }     
}
