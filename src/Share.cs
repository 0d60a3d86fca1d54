/*
 * Opens the Android share sheet through a Java plugin class, which is only available on Android.
 */
using UnityEngine;

public static class Share  {
	public static void OpenShareDialog(string title, string text, Texture2D image = null)
	{
		AndroidJavaClass jc = new AndroidJavaClass ("net.agasper.unitysharingplugin.Sharing");
		if (image != null) {
			byte[] bytes = image.EncodeToPNG();
			// The PNG is written to the path the plugin gives before Share is called, and the last
			// argument tells the plugin whether an image is attached.
			System.IO.File.WriteAllBytes(jc.CallStatic<string>("GetImagePath"), bytes);
		}

		jc.CallStatic ("Share", title, text, (image!=null) ? 1 : 0);
	}
}
