/*
 * Controls a single static loading overlay whose background is made touchable while enabled.
 * Enable shows the background at once. With showIcon true, the spinner child appears once more
 * than 0.04 s have passed and then rotates; with showIcon false it stays hidden. Disable hides
 * both.
 */
using UnityEngine;

[RequireComponent(typeof(GUIWrapper))]
public class Loading : MonoBehaviour {

	private const float delay = 0.04f;
	
	private static Loading instance;
	
	private bool enabled = false;
	private bool active = false;
	
	private float iniTime;
	
	private GUIWrapper loadingBackground;
	private GUIWrapper loadingIcon;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		loadingBackground = GetComponent<GUIWrapper>();
		// Every handler is empty, so taps on the touchable background do nothing.
		loadingBackground.listener = new LoadingListener();

	
		// The spinner must be the first child of this object.
		loadingIcon = transform.GetChild(0).GetComponent<GUIWrapper>();

		loadingBackground.Visible = false;
		loadingIcon.Visible = false;
	}
	
	void Start(){}
	
	public static bool isEnabled()
	{
		return instance.enabled;
	}
	
	public static void Enable(bool showIcon)
	{

		instance.loadingBackground.touchable = true;
		instance.loadingBackground.Visible = true;

		// active means the delay has passed; false arms the delayed reveal.
		instance.active = !showIcon;
        instance.enabled = true;
		
		instance.iniTime = Time.time;
	}
	
	public static void Disable()
	{
		instance.loadingBackground.touchable = false;
		instance.loadingBackground.Visible = false;
		

		instance.enabled = false;
		instance.loadingIcon.Visible = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(enabled)
        {
			if(!active)
			{
				if(Time.time - iniTime > delay)
				{

					loadingIcon.Visible = true;
					active = true;
				}
			}
			else
			{
				// Turns 100 degrees per second about z, independent of frame rate.
				loadingIcon.transform.Rotate(0, 0, -100*Time.deltaTime);
			}
			
		}
	}
	
	
	private class LoadingListener : OnGUITapListener
	{
		public void onClickButton(GUIWrapper button){}
		public void onPushButton(GUIWrapper button){}
		public void onReleaseButton(GUIWrapper button){}
	}
	
	
}
