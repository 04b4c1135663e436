/*
 * Runs the startup data sync scene. It reads the local car and wheel data versions and fetches a
 * remote version manifest. It downloads only the JSON files whose remote version is newer and
 * loads each file into CarData or WheelData. New wheel data also triggers a download of every
 * wheel image and 3D bundle. A PlayerPrefs flag marks a sync that must not be skipped, and Update
 * clears it and loads the main menu once iniApp is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SyncData : MonoBehaviour {
	private const string syncDataFile = "syncData";
	public const string carDataFile = "carData";
	public const string wheelDataFile = "wheelData";
	private const string dataFileExt = ".json";

	/// <summary>
	/// Static so the popup's retry button can restart the sync through initSync.
	/// </summary>
	private static SyncData instance;

	public GUIWrapper syncTitle;
	public ProgressBar progress;
	
	/// <summary>
	/// Set when either stored version is zero or negative; on such runs a failed sync cannot fall
	/// back to the menu.
	/// </summary>
	private bool firstTime;
	/// <summary>
	/// Set by Sync when it finishes or gives up, and acted on by Update in the next frame.
	/// </summary>
	private bool iniApp;

	private int carDataVersion;
	private int wheelDataVersion;

	void Awake(){
		instance = this;
	}

	void Start(){	
		Loading.Enable ( true );
		init();
	}

	void Update(){
        if (iniApp) {
			// Clearing the flag to 0 here, right before leaving, means the next launch does not
			// force a sync.
			PlayerPrefs.SetInt( ConnectionHelper.forceSyncKey, 0 );            
            ChangeSceneManager.LoadScene(AppConfig.Scenes.Mainmenu);
            iniApp = false;
        }
	}
	
	public static void initSync(){
        instance.init();
    }

	private void init()
	{
		// The progress bar stays hidden until asset downloads begin.
		RenderUtils.setVisible(progress.GetComponent<GUIWrapper>(), false);
		syncTitle.SetText = "Sincronizando Datos";

		carDataVersion = AssetRawManager.getAssetVersion(carDataFile, AssetRawManager.Type.json);
		wheelDataVersion = AssetRawManager.getAssetVersion(wheelDataFile, AssetRawManager.Type.json);
		// Example: car version 3 and wheel version 0 give firstTime true.
		firstTime = carDataVersion <= 0 || wheelDataVersion <= 0;

		// A value of 1 remains when an earlier run set the flag and did not reach Update's reset,
		// or when the retry button asked for a forced sync.
		bool forceSync = PlayerPrefs.GetInt( ConnectionHelper.forceSyncKey ) == 1;

		StartCoroutine(Sync(forceSync));
	}

	IEnumerator Sync(bool forceSync)
	{
		WWW www = new WWW("http://www.rimdealer.example/data/app/json/syncData.json");

		ConnectionHelper.iniRequest();

		while(!www.isDone){
			// With local data and no forced sync, a stall only sets iniApp, so Update moves to the
			// main menu.
			if (!ConnectionHelper.inProgress(www)) {        
            	if (firstTime || forceSync) {
            		ConnectionHelper.showPopup(PopupType.syncError);
            		throw new Exception("Timeout");   
            	}
            	iniApp = true;
            }
            yield return null;
		}
		yield return www;

		// Request errors follow the same rule: a first run or a forced sync shows the retry popup,
		// and any other run continues with local data.
		if(www.error != null){
			if (firstTime || forceSync) {
            	ConnectionHelper.showPopup(PopupType.syncError);
				throw new Exception(www.error);
			}
			iniApp = true;

		} else {
			JSONObject jo = new JSONObject(www.text);
			string data = string.Empty;
			JSONObject jsonData = null;

			// The manifest holds a version string under each data file name. Int32.Parse throws on
			// text that is not numeric.
			int carSyncVersion = Int32.Parse(jo[carDataFile]["version"].str);
			int wheelSyncVersion = Int32.Parse(jo[wheelDataFile]["version"].str);

			// Example: local car version 4 and remote version 5 give downloadCars true. An equal
			// or lower remote version keeps the local data.
			bool downloadCars = carSyncVersion > carDataVersion;
			bool downloadWheels = wheelSyncVersion > wheelDataVersion;

			// Only routine updates ask the user; first runs and forced syncs download without
			// asking. The continue button leaves for the menu from the popup, so this wait only
			// ends on confirmation.
			if ((downloadCars || downloadWheels) && !firstTime && !forceSync){
				ConnectionHelper.showPopup(PopupType.syncUpdate);
				yield return StartCoroutine(ConnectionHelper.IsSyncConfirmed());
	            // Setting the flag after confirmation means an interrupted update resumes without
	            // asking on the next launch.
	            PlayerPrefs.SetInt(ConnectionHelper.forceSyncKey, 1);
			}

			if (downloadCars){
				syncTitle.SetText = "Actualizando listado de vehículos";
				yield return StartCoroutine(AssetRawManager.downloadAssetRaw(carDataFile, carSyncVersion, AssetRawManager.Type.json, false));
				PlayerPrefs.SetInt( ConnectionHelper.forceSyncKey, 1 );            
			}

			// The second argument passes whether a fresh download happened. CarData is initialized
			// in both cases.
			data = AssetRawManager.getTextData(carDataFile, downloadCars);
			jsonData = new JSONObject(data);
			CarData.init(jsonData);

			if (downloadWheels){
				syncTitle.SetText = "Actualizando llantas";
				PlayerPrefs.SetInt( ConnectionHelper.forceSyncKey, 1 );
				yield return StartCoroutine(AssetRawManager.downloadAssetRaw(wheelDataFile, wheelSyncVersion, AssetRawManager.Type.json, false));
			}
			
			data = AssetRawManager.getTextData(wheelDataFile, downloadWheels);
			jsonData = new JSONObject(data);
			WheelData.init(jsonData);
			
			// The wheel version is stored only after every asset has downloaded. An interrupted
			// asset download therefore leaves the old version recorded.
			if (downloadWheels)
			{
				yield return StartCoroutine(downloadAssets());

                AssetRawManager.storeTempData(wheelDataFile, wheelSyncVersion);
			}

			if (downloadCars) {
				// The car version is stored last, after the wheel assets.
				AssetRawManager.storeTempData(carDataFile, carSyncVersion);
			}

			iniApp = true;			
		}
	}

	IEnumerator downloadAssets()
	{
		// Keeps the screen awake during long downloads; the main menu listener restores the system
		// setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		WheelData.Model[] models = WheelData.getAllModels ();
		
		int bundleCount = WheelData.get3DModelCount(models);
		
		int imageCount = WheelData.getModelsCount(models, false);				// AssetRaw
		// Example: if getModelsCount returns 3 for false and 2 for true, then (3 + 2) * 2 + 3 = 13
		// image slots.
		imageCount = ((imageCount + WheelData.getModelsCount(models, true)) * 2) + imageCount; 		// Thumbnails / Configurator / Viewer
		
		AssetRawInfo[] imageAssets = new AssetRawInfo[imageCount];
		AssetBundleInfo[] bundles = new AssetBundleInfo[bundleCount];
		
		int imageIndex = 0;
		int bundleIndex = 0;

		foreach ( WheelData.Model model in models ){
			foreach ( WheelData.Color color in model.colors ){
				// The name and version come from the first size of the first diameter, so each
				// color needs at least one diameter with one size.
				string imageName = model.model + "_" + color.diameters[0].sizes[0].hole + "_" + color.color;
				imageAssets[imageIndex] = new AssetRawInfo(imageName, color.diameters[0].sizes[0].version, AssetRawManager.Type.configurator);
				imageIndex++;
				imageAssets[imageIndex] = new AssetRawInfo(imageName, color.diameters[0].sizes[0].version, AssetRawManager.Type.thumbnail);
				imageIndex++;
				
				if ( model.has3D ){
					foreach( WheelData.Diameter diameter in color.diameters ){
						foreach ( WheelData.Size size in diameter.sizes ) {
							// One bundle per size, named from the model, size, hole, position and
							// color.
							string bundleName = model.model + "_" + size.size + "_" + size.hole + "_" + size.position + "_" + color.color;
							bundles[bundleIndex] = new AssetBundleInfo(bundleName, size.version);
							bundleIndex++;
						}
					}
				}
				else{
					imageAssets[imageIndex] = new AssetRawInfo(imageName, color.diameters[0].sizes[0].version, AssetRawManager.Type.viewer);
					imageIndex++;
				}
			}
		}
		
		// Bundles download before images, and each runs its own pass of the progress bar.
		yield return StartCoroutine(downloadBundles(bundles));
		yield return StartCoroutine(downloadImages(imageAssets));
	}

	IEnumerator downloadBundles(AssetBundleInfo[] bundles)
	{
		progress.init();
		progress.setProgressTitle((firstTime ? "Descargando" : "Actualizando") + " modelos en 3D");

		for(int i = 0; i < bundles.Length; i++){			
			// Progress is shown before each download: with 4 bundles the first step shows 0.25 and
			// "1 de 4".
			progress.setProgress((i + 1) / ((float)bundles.Length), (i + 1) + " de " + bundles.Length);
			yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(bundles[i].assetName, bundles[i].version));
			// Unloading each bundle right after its download means only one is loaded at a time.
			AssetBundleManager.Unload(bundles[i].assetName, bundles[i].version, true);
		}
	}
	
	IEnumerator downloadImages(AssetRawInfo[] images)
	{
		progress.init();
		progress.setProgressTitle((firstTime ? "Descargando" : "Actualizando") + " imágenes");

		for(int i = 0; i < images.Length; i++){
			progress.setProgress((i + 1) / ((float)images.Length), (i + 1) + " de " + images.Length);
			// Images pass true as the last argument, whereas the JSON data downloads in Sync pass
			// false.
			yield return StartCoroutine(AssetRawManager.downloadAssetRaw(images[i].assetName, images[i].version, images[i].type, true));
		}
	}
}
