/*
 * Turns a GUI button into a camera control. Pushing darkens it and passes its CameraMovement to
 * MouseOrbitImproved.Move, unless the action is reset. Releasing restores the colour, and clicking
 * a reset button calls MouseOrbitImproved.Reset.
 */
using UnityEngine;

public class ViewController : MonoBehaviour {

	public CameraMovement action;
	
	private Color normalColor;
	private Color selectedColor;
	
	
	// Use this for initialization
	void Start () {
		
		//button listener
		GUIWrapper btn = gameObject.GetComponent<GUIWrapper>();
		btn.listener = new RotateButtonListener(this);
	
		normalColor = btn.color;
		// Example: (0.8, 0.6, 0.4) becomes (0.55, 0.35, 0.15); alpha is unchanged.
		selectedColor = new Color(btn.color.r - 0.25f,btn.color.g - 0.25f,btn.color.b - 0.25f,btn.color.a);
	}
	
	void Update () {
	
	}
	
	//listener class
	class RotateButtonListener: OnGUITapListener
	{
		private ViewController parent;
		
		public RotateButtonListener(ViewController _p)
		{
			parent = _p;
		}
		
	
		public void onClickButton(GUIWrapper button)
		{
		
			if(parent.action == CameraMovement.reset)
			{
				MouseOrbitImproved.Reset();
			}
			
			
		}
		
			
		public void onPushButton(GUIWrapper button)
		{
			button.SetColor = parent.selectedColor;
			
			if(parent.action != CameraMovement.reset)
			{
				MouseOrbitImproved.Move(parent.action);
			}
		}
		
		public void onReleaseButton(GUIWrapper button)
		{
			button.SetColor = parent.normalColor;
		}
			
	}
}
