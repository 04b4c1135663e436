/*
 * Builds a row of diameter buttons for the selected wheel model and colour, picks one, and loads
 * what it shows: a 3D model from an asset bundle, downloaded if not cached, or a flat picture when
 * the model has no 3D. fillDiameters creates the buttons and calls selectDiameter, which sets up
 * the position switch and calls selectPosition; that picks the size and calls setCurrentWheel to
 * start loading. Loaded bundle names are kept in loadedBundles so unloadBundles can drop all but
 * the selected one. isNewModel is true after fillDiameters and false after a user tap, and is
 * passed to CatalogManager with each load.
 */
using UnityEngine;
using System;
using System.Collections;

public class WheelVariations : MonoBehaviour {

	private static WheelVariations instance;
	public WheelVariation DiameterButtonPrefab;
	private const string texturePicDir	= "/images/viewer/";
	private const string textureExt		= ".png";
	public GUIWrapper switchPositionButton;
	public GUIWrapper positionButtonLabel;
	public Transform diameterButtons;
	private WheelVariation selectedVariation;
	private bool isNewModel	= false;
	/// <summary>
	/// Kept across diameters and models, so a position chosen once applies to later selections
	/// wherever that position exists.
	/// </summary>
	private string currentPosition = Variation.Size.ant;
	private AssetBundleInfo[] loadedBundles;
	private string [] availableDiameters;


	void Awake () {
		instance	= this;
		loadedBundles= new AssetBundleInfo[0];
	}

	public static void FillDiameters () {
		instance.fillDiameters();
	}

	public static void UnloadBundles () {
		instance.unloadBundles();
	}

	public static void UnloadAllBundles () {
		instance.unloadAllBundles();
	}

	public void unloadAllBundles () {
		foreach (AssetBundleInfo bundle in loadedBundles) {	
			AssetBundleManager.Unload(bundle.assetName, bundle.version, true);
		}
		Array.Resize(ref loadedBundles, 0);
	}
	
	public void unloadBundles () {
		bool selectedLoaded = false;
		foreach (AssetBundleInfo bundle in loadedBundles) {
			// Bundles are compared by name only; the selected one is re-added after the list is
			// cleared, so it stays loaded and tracked.
			if (bundle.assetName != selectedVariation.wheelName) {
				AssetBundleManager.Unload(bundle.assetName, bundle.version, true);
				continue;
			}
			selectedLoaded = true;
		}
		Array.Resize(ref loadedBundles, 0);
		if (selectedLoaded) {
			addLoadedBundle(new AssetBundleInfo(selectedVariation.wheelName, selectedVariation.version));
		}
	}

	public void fillDiameters () {
		WheelInfo.setInfo(string.Empty, string.Empty, string.Empty, string.Empty);
		isNewModel	= true;
		// Cleared so the first selectDiameter call below always counts as a change; if no button
		// is chosen, selectDiameter gets null, which equals this, so nothing is selected.
		selectedVariation = null;
		GUIManager.destroyChildElems (diameterButtons);
		WheelData.Model model	= WheelButtonScript.selected.getWheelModel();
		int color				= WheelButtonScript.selected.getWheelColor();
		WheelData.Color modelColor	= WheelData.getColor(model, color);
		int index				= 0;
		// Buttons are centred around zero; with 3 diameters the first sits at -200 and each next
		// is 200 further right.
		float maxWidth			= ((modelColor.diameters.Length - 1) * 200) / 2f;

		availableDiameters = new string[modelColor.diameters.Length];

		WheelVariation closestVariation = null;
		foreach (WheelData.Diameter diameter in modelColor.diameters) {
			availableDiameters[index]	= diameter.diameter.ToString() + "\"";
			WheelVariation diameterButton	= (WheelVariation)Instantiate(DiameterButtonPrefab);
			diameterButton.guiWrapper.transform.parent= diameterButtons;
			diameterButton.guiWrapper.SetPosition			= new Vector3(200 * index - maxWidth, diameterButton.guiWrapper.Position.y, diameterButton.guiWrapper.Position.z);
			diameterButton.guiWrapper.listener					= new DiameterButtonListener(this);
			diameterButton.setText(diameter.diameter.ToString());
			GUIManager.addElem(diameterButton.guiWrapper);
			diameterButton.setVariation(model.model, color, modelColor.colorName, diameter.sizes, model.has3D);
			// has3D comes from the model, so every button shares it: for a model without 3D all
			// buttons are hidden, and the picture path in setCurrentWheel lists all diameters
			// instead.
			if (!diameterButton.has3D) {
				diameterButton.guiWrapper.touchable	= false;
				RenderUtils.setVisible(diameterButton.guiWrapper, false);
			}
			// With a diameter preset in AppConfig, only the matching button stays usable and the
			// rest are dimmed to 10% alpha and made untouchable; otherwise the first diameter is
			// chosen.
			if (AppConfig.usingConfigSelection) {
				if (diameter.diameter == AppConfig.selectedDiameter) {
					closestVariation = diameterButton;
				}else{
					diameterButton.guiWrapper.touchable	= false;
					RenderUtils.setAlpha(diameterButton.guiWrapper, 0.1f);
				}
			}else{
				if (index == 0) {
					closestVariation = diameterButton;
				}
			}
			index++;
		}
		selectDiameter(closestVariation);
	}

	public void selectDiameter(WheelVariation variation){
		if (variation != selectedVariation) {
			if (selectedVariation != null){
				selectedVariation.setSelected(false);
			}
			selectedVariation	= variation;
			if (selectedVariation.switchPosition) {
				RenderUtils.setVisible(switchPositionButton, true);
				switchPositionButton.listener = new PositionButtonListener(this);
			}else{
				RenderUtils.setVisible(switchPositionButton, false);
			}
			selectPosition();
			variation.setSelected(true);
		}
	}

	public void selectPosition(){
		selectedVariation.setSize(currentPosition);
		if (selectedVariation.switchPosition) {
			// The button is labelled with the position it would switch to: while POS is selected,
			// it shows the ANT position's name.
			string buttonLabel	= selectedVariation.selectedPosition == Variation.Size.pos ? selectedVariation.getPositionName(Variation.Size.ant):selectedVariation.getPositionName(Variation.Size.pos);
			positionButtonLabel.SetText	= buttonLabel;
		}
		setCurrentWheel();
	}

	public void switchPosition(){
		currentPosition	= currentPosition == Variation.Size.ant ? Variation.Size.pos : Variation.Size.ant;
		selectPosition();
	}

	public void setCurrentWheel(){
		CatalogManager.IsNewModel	= isNewModel;
		// Loading is switched on here, and both tap listeners ignore taps while it is on.
		Loading.Enable(true);
		if (selectedVariation.has3D) {
			AssetBundle asset = AssetBundleManager.getAssetBundle(selectedVariation.wheelName, selectedVariation.version);
			if (asset){
				StartCoroutine (LoadWheelAsync(asset));
			}else{
				StartCoroutine (DownloadAB());				
			}
		}else{
			RenderUtils.setVisible(switchPositionButton, false);
			loadTexturePic();
		}
	}

	private IEnumerator DownloadAB () {
		// Waits for the download coroutine to finish before reading the bundle back from the
		// manager's cache.
		yield return StartCoroutine (AssetBundleManager.downloadAssetBundle(selectedVariation.wheelName, selectedVariation.version));
		AssetBundle currentAsset = AssetBundleManager.getAssetBundle(selectedVariation.wheelName, selectedVariation.version);
		StartCoroutine (LoadWheelAsync(currentAsset));
	}

	public void loadWheel(AssetBundle wheelAsset){
		GameObject wheel					= wheelAsset.Load(selectedVariation.wheelName) as GameObject;
		WheelInfo.setInfo(selectedVariation.modelName, selectedVariation.selectedSizeName, selectedVariation.selectedPosition == Variation.Size.pos ?  selectedVariation.selectedPosition : string.Empty, selectedVariation.colorName);
		addLoadedBundle(new AssetBundleInfo(selectedVariation.wheelName, selectedVariation.version));
		CatalogManager.IsNewModel			= isNewModel;
		CatalogManager.SetSelected(wheel.transform);
	}

	private IEnumerator LoadWheelAsync(AssetBundle wheelAsset){
		AssetBundleRequest request		= wheelAsset.LoadAsync(selectedVariation.wheelName, typeof(GameObject));
		yield return request;
		// The current wheel is removed only after the asynchronous load completes, so it stays on
		// screen while loading.
		CatalogManager.RemoveCurrentWheel();
		GameObject wheel				= request.asset as GameObject;
		// For the position, the code itself is passed, and only when it is POS; otherwise the text
		// gets no bracket.
		WheelInfo.setInfo(selectedVariation.modelName, selectedVariation.selectedSizeName, selectedVariation.selectedPosition == Variation.Size.pos ?  selectedVariation.selectedPosition : string.Empty, selectedVariation.colorName);
		addLoadedBundle(new AssetBundleInfo(selectedVariation.wheelName, selectedVariation.version));
		CatalogManager.IsNewModel						= isNewModel;
		CatalogManager.SetSelected(wheel.transform);
	
	}

	public void loadTexturePic(){
		// The picture name is model_hole_color, so it does not depend on the chosen diameter's
		// size or position.
		string wheelName			= selectedVariation.modelName + "_" + selectedVariation.hole + "_" + selectedVariation.color;
		CatalogManager.RemoveCurrentWheel();
		Texture2D wheel		= AssetRawManager.getAssetTexture(wheelName, AssetRawManager.Type.viewer);
		WheelInfo.setInfo(selectedVariation.modelName, selectedVariation.colorName, availableDiameters);

		CatalogManager.SetSelected(wheel);
	}

	private class DiameterButtonListener : OnGUITapListener{
		private WheelVariations parent;
		public DiameterButtonListener(WheelVariations _p){
			parent = _p;
		}
		public void onClickButton(GUIWrapper button){
			if (!Loading.isEnabled()) {
				// A diameter tap is not a new model, so the next load passes IsNewModel as false.
				parent.isNewModel	= false;
				parent.selectDiameter(button.GetComponent<WheelVariation>());
			}
		}
		public void onPushButton(GUIWrapper button){}
		public void onReleaseButton(GUIWrapper button){}
	}

	private class PositionButtonListener : OnGUITapListener{
		private WheelVariations parent;
		public PositionButtonListener(WheelVariations _p){
			parent = _p;
		}
		public void onClickButton(GUIWrapper button){
			if (!Loading.isEnabled()) {
				parent.isNewModel	= false;
				parent.switchPosition();
			}
		}
		public void onPushButton(GUIWrapper button){}
		public void onReleaseButton(GUIWrapper button){}
	}

	/// <summary>
	/// Removes duplicates by asset name only, and grows the array by one for each new bundle.
	/// </summary>
	private void addLoadedBundle(AssetBundleInfo bundle){
		bool exists = false;
		foreach (AssetBundleInfo b in loadedBundles) {
			if (bundle.assetName == b.assetName) {
				exists = true;
			}
		}

		if (!exists) {
			Array.Resize (ref loadedBundles, loadedBundles.Length + 1);
			loadedBundles [loadedBundles.Length - 1] = bundle;
		}

	}

}
