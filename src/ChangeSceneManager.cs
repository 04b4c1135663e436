/*
 * Switches scenes for the whole app. LoadScene starts a single asynchronous level load and shows
 * the loading indicator, and Update maps the Escape key to a back action for each scene. Once a
 * change is under way, the newSceneRequested flag blocks further loads and Escape handling.
 */
using UnityEngine;

public class ChangeSceneManager : MonoBehaviour {	
	private static ChangeSceneManager instance;	
	private ExitPopup popup;
	private bool newSceneRequested=false;
	void Awake(){
		instance=this;
	}
	
	void Update(){
		
		if(!newSceneRequested && Input.GetKeyDown(KeyCode.Escape)) {
			// In Catalog3D, Escape goes to the configurator when AppConfig.models is set and to
			// the main menu otherwise. The configurator handles it as its own BACK button, the
			// main menu opens the exit popup, and Terms quits.
			switch(Application.loadedLevel){
				case (int) AppConfig.Scenes.Catalog3D:{
					if(AppConfig.models!=null){
						LoadScene(AppConfig.Scenes.Configurator);
					}else{
						LoadScene(AppConfig.Scenes.Mainmenu);					
					}
					break;
				}					
				case (int) AppConfig.Scenes.CatalogRA:{
					LoadScene(AppConfig.Scenes.Mainmenu);					
					break;
				}
				case (int) AppConfig.Scenes.Configurator:{
					Configurator configurator=Camera.mainCamera.GetComponent<Configurator>();
					configurator.buttonCLicked((int)Configurator.MenuConfigurator.BACK);
					break;
				}
				case (int) AppConfig.Scenes.Mainmenu:{
					showExitPopup();
					break;
				}	
				case (int) AppConfig.Scenes.Terms:{
					Application.Quit();
					break;
				}													
			}			
		}	
	}
	
	/// <summary>
	/// The popup is built once from the popupWindow resource; later calls only show it again.
	/// </summary>
	private void showExitPopup(){
		if(popup==null){
			GameObject windowObject=Instantiate(Resources.Load("popupWindow")) as GameObject;	
			popup=windowObject.AddComponent<ExitPopup>();
			popup.setPopup();
		}else{
			popup.setVisible(true);
		}
	}
	
	/// <summary>
	/// Catalog scenes unload all variation bundles before the switch. The flag is set before the
	/// load starts, so repeated calls do nothing.
	/// </summary>
	public static void LoadScene(AppConfig.Scenes scene){
		if(!instance.newSceneRequested){	
			switch (Application.loadedLevel) {
			case (int)AppConfig.Scenes.Catalog3D:
			case (int)AppConfig.Scenes.CatalogRA:{
				WheelVariations.UnloadAllBundles();
				break;
			}	
			case (int)AppConfig.Scenes.Configurator:{
				break;
			}
			case (int)AppConfig.Scenes.Mainmenu:{
				break;
			}
			case (int)AppConfig.Scenes.Terms:{
				break;
			}
			}
			instance.newSceneRequested=true;
			Application.LoadLevelAsync((int)scene);
			Loading.Enable(true);
		}
	}
}
