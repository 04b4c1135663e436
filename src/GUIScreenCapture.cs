using UnityEngine;
using System.Collections;

public class GUIScreenCapture : MonoBehaviour
{
	
	public delegate void EventHandler ();
	
	public static bool bStartCapture = false;
	public static Texture2D screenshot;
			
	public event EventHandler OnScreenshoot;
	
	public static void Init()
	{
		if (screenshot != null)
		{
			Destroy(screenshot);
			screenshot = null;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (bStartCapture)
		{
			bStartCapture = false;
			StartCoroutine(ScreenshootCapture());
		}
	}
	
	IEnumerator ScreenshootCapture ()
	{		
		// Pixels are read only after the frame has finished rendering, so the capture includes the
		// GUI.
		yield return new WaitForEndOfFrame();
		
	    // Create a texture the size of the screen, RGB24 format
		if (screenshot==null)
		{
			// The texture is made only once at the screen size of that moment; Init must destroy
			// it after a resolution change.
			screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			screenshot.filterMode = FilterMode.Bilinear;
			screenshot.wrapMode = TextureWrapMode.Clamp;
		}
	 
	    // Read screen contents into the texture
	    screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
	    screenshot.Apply();
		
		yield return 0;
		
		// Nobody may be waiting for the capture.
		if (OnScreenshoot != null)
			OnScreenshoot();
	}

}
