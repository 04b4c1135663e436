/*
 * Encodes a pixel buffer as a PNG at a fixed path in the app's temporary cache. It then passes
 * that path to the showDialog method of an Android Java class.
 */
using UnityEngine;

public class ShareScreenshotScript : MonoBehaviour {
	private static string screenshotPath = Application.temporaryCachePath + "/garlemex.png";
	
	public ShareScreenshotScript() {}

	public static void shareScreenshot(int w, int h, Color32[] buffer) {
		
		Texture2D texture = new Texture2D(w,h,TextureFormat.RGB24,false);
		// SetPixels32 needs a buffer of exactly w * h pixels.
		texture.SetPixels32(buffer);
		
		// Any earlier file at the fixed path is deleted first, so each call replaces the same
		// single file.
		if ( System.IO.File.Exists(screenshotPath) ){
			System.IO.File.Delete(screenshotPath);
		}
		
		System.IO.File.WriteAllBytes(screenshotPath, texture.EncodeToPNG());
		Destroy(texture);

		AndroidJavaObject jo = new AndroidJavaObject("com.brilevan.garlemex.ShareScreenshot");
		jo.Call("showDialog", screenshotPath);
	}
}
