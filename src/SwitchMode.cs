/*
 * Wires two GUI buttons to set CatalogManager.Mode to AR or the 3D viewer. Each listener stores
 * its own mode and assigns Mode only when it differs, so pressing the active mode's button does
 * nothing.
 */
using UnityEngine;

public class SwitchMode : MonoBehaviour {
	
	public GUIWrapper ARButton;
	public GUIWrapper View3DButton;
	
	// Use this for initialization
	void Start () {
		ARButton.listener = new SwitchButtonListener(CatalogMode.AR);
		View3DButton.listener = new SwitchButtonListener(CatalogMode.viewer3D);
	}
	
	private class SwitchButtonListener : OnGUITapListener
	{
		private CatalogMode catalogMode;
		public SwitchButtonListener(CatalogMode mode)
		{
			catalogMode = mode;
		}
		
		public void onClickButton(GUIWrapper button)
		{
			if(CatalogManager.Mode != catalogMode)
			{
				CatalogManager.Mode = catalogMode;
			}
			
		}
		
		public void onPushButton(GUIWrapper button){}
		
		public void onReleaseButton(GUIWrapper button){}
	
	}
}
