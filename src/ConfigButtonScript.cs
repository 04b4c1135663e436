/*
 * Connects a GUI button to the configurator through a listener installed in Start. When the main
 * camera carries a Configurator, clicks and presses are forwarded by button id. Otherwise a click
 * handles HOME, BACK and SHARE itself. Pressing tints the button and releasing restores its
 * colour.
 */
using UnityEngine;

public class ConfigButtonScript : MonoBehaviour {
	
	public GUIWrapper label;
	public int id;
	
	private Color defaultColor;
	
	// Use this for initialization
	void Start () {
		transform.GetComponent<GUIWrapper>().listener=new ItemButtonListener(this);
		// Captured once so that onReleaseButton can restore it after either tint.
		defaultColor=GetComponent<GUIWrapper>().color;
	}
	
	private class ItemButtonListener:OnGUITapListener{
		private ConfigButtonScript parent;
		
		public ItemButtonListener(ConfigButtonScript _p){
			parent=_p;
		}
		
		/// <summary>
		/// Without a Configurator, only HOME, BACK and SHARE respond. SHARE finds the object named
		/// CatalogManager and starts its ARManager capture.
		/// </summary>
		public void onClickButton(GUIWrapper button){				
			Configurator configurator=Camera.mainCamera.GetComponent<Configurator>();
			if(configurator==null){
				if(parent.id==(int)Configurator.MenuConfigurator.HOME){
					ChangeSceneManager.LoadScene(AppConfig.Scenes.Mainmenu);	
				}else if(parent.id==(int)Configurator.MenuConfigurator.BACK){
					ChangeSceneManager.LoadScene(AppConfig.Scenes.Configurator);	
				}else if(parent.id==(int)Configurator.MenuConfigurator.SHARE){
					ARManager ar = GameObject.Find("CatalogManager").GetComponent<ARManager>();
					ar.startCapture();				
				}
			}else{
				configurator.buttonCLicked(parent.id);	
			}
		}
		
		public void onPushButton(GUIWrapper button){
			Configurator configurator=Camera.mainCamera.GetComponent<Configurator>();
			if(configurator!=null){
				configurator.buttonPushed(parent.id);
			}
			// Zoom buttons darken by 0.25 per channel while pressed and all others brighten by
			// 0.25, with alpha unchanged. For example, a channel of 0.5 becomes 0.25 or 0.75.
			if(parent.id == (int)Configurator.MenuConfigurator.ZOOM_IN || parent.id == (int)Configurator.MenuConfigurator.ZOOM_OUT){
				button.SetColor=new Color(parent.defaultColor.r - 0.25f,parent.defaultColor.g - 0.25f,parent.defaultColor.b - 0.25f,parent.defaultColor.a);
			}else{
				button.SetColor=new Color(parent.defaultColor.r + 0.25f,parent.defaultColor.g + 0.25f,parent.defaultColor.b + 0.25f,parent.defaultColor.a);
			}		
		}
		public void onReleaseButton(GUIWrapper button){
			button.SetColor=parent.defaultColor;
		}
	}
}
