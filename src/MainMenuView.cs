/*
 * Controls the main menu scene. On start it frees unused assets, clears the selected model state
 * in AppConfig, initializes the Configurator and gives each of the five menu buttons a listener.
 * The menu container slides in over one second, from its scene x position to zero, using a clip
 * built at runtime. A coroutine then writes the final position once playback stops. The nested
 * listener maps each button to a scene load or an external page, and tints buttons while they are
 * pressed.
 */
using UnityEngine;
using System.Collections;

public class MainMenuView : MonoBehaviour {

	public GUIWrapper menu;
	public GUIWrapper configurator;
	public GUIWrapper catalog3d;
	public GUIWrapper catalogAR;
	public GUIWrapper help;
	public GUIWrapper info;
	public Color normalColor = Color.white;
	public Color selectedColor = Color.white;

	// Use this for initialization
	void Start () {
		
		Resources.UnloadUnusedAssets();

		// This is a request; the platform can still cap the actual rate.
		Application.targetFrameRate = 60; 
		
		AppConfig.indexModelSelected = 0;
		AppConfig.models = null;
		
		Configurator.Init();
		
		configurator.listener = new MenuButtonListener( this );
		catalog3d.listener = new MenuButtonListener( this );
		catalogAR.listener = new MenuButtonListener( this );
		help.listener = new MenuButtonListener( this );
		info.listener = new MenuButtonListener( this );

		animateMenu();
		StartCoroutine( WaitForAnimation ( animation ) );
	}

	private void animateMenu()
	{
		int i = 0;
		
		// Only x moves, from menu.position.x at time 0 to 0 at time 1. The y and z curves hold
		// their start values.
		AnimationCurve xKeyFrames = AnimationCurve.Linear(0, menu.position.x, 1, 0);
		AnimationCurve yKeyFrames = AnimationCurve.Linear(0, menu.position.y, 1, menu.position.y);
		AnimationCurve zKeyFrames = AnimationCurve.Linear(0, menu.position.z, 1, menu.position.z);
		
		AnimationClip clip = new AnimationClip();
		// Each curve targets the GUIWrapper on the child path named after the menu object,
		// relative to this object's Animation component.
		clip.SetCurve( menu.gameObject.name, typeof(GUIWrapper), "position.x", xKeyFrames);
		clip.SetCurve( menu.gameObject.name, typeof(GUIWrapper), "position.y", yKeyFrames);
		clip.SetCurve( menu.gameObject.name, typeof(GUIWrapper), "position.z", zKeyFrames);
		// i starts at 0, so the clip is always registered and played as "action1".
		animation.AddClip( clip, "action" + (++i));
		animation.Play( "action" + i );
		
	}

	/// <summary>
	/// The do-while yields at least once, which gives the clip a frame to start before isPlaying is
	/// checked.
	/// </summary>
	private IEnumerator WaitForAnimation ( Animation animation )
	{
		do
		{
			yield return null;
		} while ( animation.isPlaying );

		// Writes x = 0 through SetPosition after playback, matching the curve's end value.
		menu.SetPosition = new Vector3( 0, menu.position.y, menu.position.z );
	}
	
	private class MenuButtonListener : OnGUITapListener{
		MainMenuView parent;
		
		public MenuButtonListener ( MainMenuView _p ){
			parent = _p;
		}
		
		public void onClickButton(GUIWrapper button){

			// Restores the system sleep setting. SyncData.downloadAssets sets NeverSleep during
			// downloads.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			if ( button == parent.configurator ){
				// usingConfigSelection is true only on the configurator path; both catalog paths
				// clear it.
				AppConfig.usingConfigSelection = true;
				ChangeSceneManager.LoadScene ( AppConfig.Scenes.Configurator );

			}else if ( button == parent.catalog3d ){

				AppConfig.usingConfigSelection = false;
				ChangeSceneManager.LoadScene ( AppConfig.Scenes.Catalog3D );

			}else if ( button == parent.catalogAR ){

				AppConfig.usingConfigSelection = false;
				ChangeSceneManager.LoadScene ( AppConfig.Scenes.CatalogRA );

			}else if ( button == parent.help ){

				// The help and info buttons open pages in the system browser and stay in this
				// scene.
				Application.OpenURL("http://www.rimdealer.example/about#app3d");

			}else if ( button == parent.info ){

				Application.OpenURL("http://www.rimdealer.example");

			}
		}

		public void onPushButton(GUIWrapper button)
		{
			// Both colors default to white, so pressing shows no change unless the inspector sets
			// them.
			button.SetColor = parent.selectedColor;
		}

		public void onReleaseButton(GUIWrapper button)
		{
			button.SetColor = parent.normalColor;
		}
	}
}
