/*
 * Walks the user through choosing a car, model, type and rim diameter, then captures a still
 * camera frame and shows the wheels that fit on it. Progress lives in static flags, ids and
 * labels, so it outlives any one Configurator instance until Init resets it. Each click in
 * buttonCLicked updates that state and refills selectionStrings from CarData, and createButtons
 * then destroys and rebuilds the whole GUI from the flags. Once a diameter is chosen the AR
 * component runs; accepting triggers a GUIScreenCapture event whose listener stores the frame,
 * queries WheelData and rebuilds with wheel buttons. A static instance lets wheel buttons reach
 * the live component, and sharing captures once more and passes the pixels on.
 */
using UnityEngine;

/**
 * Esta clase tiene la funcion de configurar los botones que solicitaran los modelos de coches disponibles
 * en la base de datos.
 * Una vez seleccionado el coche, pide los modelos de ruedas disponibles en la base de datos.
 * Cuando se ha seleccionado un model cambia la imagen actual por el modelo seleccionado, cambiando de esta manera la rueda 
 * del coche seleccionado.
 **/
public class Configurator : MonoBehaviour
{
	/// <summary>
	/// Values are negative so they never collide with list button ids, which are list indices
	/// starting at 0.
	/// </summary>
	public enum MenuConfigurator
	{
		BACK = -1,
		TAKE_PHOTO = -2,
		HOME = -3,
		SHARE = -4,
		ZOOM_IN = -5,
		ZOOM_OUT = -6,
        CATALOG = -7,
	}
    /// <summary>
    /// Labels of the step being shown; a label's index is the id of its button, and buttonCLicked
    /// uses that id to read the label back.
    /// </summary>
    private string[] selectionStrings;
	
	/// <summary>
	/// Set in the order car, model, type, diameter, photo; the first unset flag decides which step
	/// a list click fills and which step BACK undoes.
	/// </summary>
	private static bool bSelectedCar = false;
	private static bool bSelectedModel = false;
	private static bool bSelectedType = false;
	private static bool bSelectedDiameter = false;
	private static bool bSelectedPhoto = false;
	
	/// <summary>
	/// Indices into the lists CarData returned at each step, passed back to later CarData queries.
	/// </summary>
	private static int idCar;
	private static int idModel;
	private static int idType;
    private static int idDiameter;
	
	/// <summary>
	/// Filled by the screenshot listener; colors is a flat ordered list of matching colours that is
	/// walked in step with each model's own colour list.
	/// </summary>
	private static WheelData.Model[] models;
	private static WheelData.Color[] colors;
	
	private GUIWrapper buttonWebCam;
	private QCARBehaviour QCARBehaviourComponent;
	/// <summary>
	/// Created once at screen size on the first capture and overwritten in place by later captures.
	/// </summary>
	private static Texture2D screenshot;
	
	public GUIManager GUIManagerPrefab;
	public GUIWrapper topBarPrefab;
	public GUIWrapper topTitlePrefab;
	public GUIWrapper bottomBarPrefab;
	public GUIWrapper bottomTextPrefab;
	public GUIWrapper groupCarPrefab;
	public GUIWrapper buttonCarPrefab;
	public GUIWrapper homePrefab;
	public GUIWrapper backPrefab;
	public GUIWrapper takePrefab;
	public GUIWrapper shareIOSPrefab;
	public GUIWrapper shareAndroidPrefab;
	public GUIWrapper groupWheelPrefab;
	public GUIWrapper buttonWheelPrefab;
	public GUIWrapper baseCarPrefab;
	public GUIWrapper cameraPrefab;
	public GUIWrapper wheelAntPrefab;
	public GUIWrapper wheelPosPrefab;
	public GUIWrapper zoomPrefab;
    public GUIWrapper catalogPrefab;
	public GUIWrapper logoPrefab;
	public Loading loadingPrefab;
	
	private GUIManager GUIManagerWrapper;
	/// <summary>
	/// Set in Awake so the static OnButtonSelected can reach the running component.
	/// </summary>
	private static Configurator instance;
	
	//AR challenge
	[HideInInspector]
	public static GUIWrapper wheelAnt;
	[HideInInspector]
	public static GUIWrapper wheelPos;
	
	private GUIWrapper groupWrapper;
	/// <summary>
	/// Labels of the chosen entries, shown together in the bottom bar.
	/// </summary>
	private static string textCar = string.Empty;
	private static string textModel = string.Empty;
	private static string textType = string.Empty;
	private static string textDiameter = string.Empty;
	
	/// <summary>
	/// Awake runs before Start, so instance is set before any button exists to call
	/// OnButtonSelected.
	/// </summary>
	void Awake()
    {
		Configurator.instance = this; //Inicializa la variable instance con la instancia actual de la clase Configurator
	}

	/**
	 * Metodo que se ejecuta al inicio de la clase.
	 * Obtiene la lista de coches disponibles en la base de datos y, mediante esa lista, crea los botones necesarios.
	 **/
	void Start ()
    {
		// Both data sets are initialised before getCars reads the car list.
		WheelData.init();
		CarData.init ();
		selectionStrings = CarData.getCars ();
		createButtons ();
		
		QCARBehaviourComponent = GetComponent<QCARBehaviour>();
	}
	
	/// <summary>
	/// Rebuilds the screen with only the logo, the two wheel overlays and the frozen photo, so the
	/// share capture contains no buttons.
	/// </summary>
	void prepareScreenShot()
    {
		if(GUIManagerWrapper != null)
        {
			Destroy(GUIManagerWrapper.gameObject);
		}
		// Destroying the old manager removes every element parented under it, so each rebuild
		// starts empty.
		GUIManagerWrapper = (GUIManager)Instantiate(GUIManagerPrefab);
		
		GUIWrapper logo = (GUIWrapper)Instantiate(logoPrefab);
		logo.transform.parent = GUIManagerWrapper.transform;
		
		//AR Challenge
		wheelAnt = (GUIWrapper)Instantiate(wheelAntPrefab);
		wheelAnt.transform.parent = GUIManagerWrapper.transform;
		// WheelButtonScript.selected is set to null after each photo and stays null when no wheel
		// fits the car; the wheels are then left hidden and the photo is shared alone.
		bool wheelSelected = WheelButtonScript.selected != null;
		if(wheelSelected) wheelAnt.SetTexture = WheelButtonScript.selected.GetTextureMed;
		wheelAnt.Visible = wheelSelected;
		WheelScript aux = wheelAnt.GetComponent<WheelScript>();
		aux.backgroundBlack.Visible = wheelSelected;
		aux.backgroundBrake.Visible = wheelSelected;
		
		wheelPos = (GUIWrapper)Instantiate(wheelPosPrefab);
		wheelPos.transform.parent = GUIManagerWrapper.transform;
		if(wheelSelected) wheelPos.SetTexture = WheelButtonScript.selected.GetTextureMed;
		wheelPos.Visible = wheelSelected;
		aux = wheelPos.GetComponent<WheelScript>();
		aux.backgroundBlack.Visible = wheelSelected;
		aux.backgroundBrake.Visible = wheelSelected;
		
		if(Configurator.screenshot != null)
        {
			buttonWebCam = (GUIWrapper)Instantiate(cameraPrefab);
			buttonWebCam.transform.parent = GUIManagerWrapper.transform;
			buttonWebCam.SetTexture = Configurator.screenshot;
		}

		// Runs after every element is parented, so the new layout is in place before the capture
		// starts.
		GUIManager.Instance.refresh();
	}
	
	/**
	 * Metodo que se encarga de crear los botones necesarios para la aplicacion.
	 **/
	void createButtons()
    {
		if(GUIManagerWrapper != null)
        {
			Destroy(GUIManagerWrapper.gameObject);
		}
		
		GUIManagerWrapper = (GUIManager)Instantiate(GUIManagerPrefab);
		
		GUIWrapper button;
		ConfigButtonScript script;
		
		GUIWrapper homeButton = (GUIWrapper)Instantiate(homePrefab);
		homeButton.transform.parent = GUIManagerWrapper.transform;
        homeButton.screenAnchor = ANCHOR.TOPRIGHT;
        homeButton.textureAnchor = ANCHOR.TOPRIGHT;
        homeButton.position.x = -40;
        homeButton.position.y = -20;
        homeButton.position.z = 6.0f;
		script = homeButton.GetComponent<ConfigButtonScript>();
		script.label.text = "Menú";
		script.id = (int)MenuConfigurator.HOME;
		
		
		if(!bSelectedPhoto)
        {
			//Si hay resultados pinta la página, en el caso de que haya un estado
			//anterior (se haya pulsado volver) tambien la pinta.
			if(selectionStrings.Length > 0)
            {
				GUIWrapper topBar = (GUIWrapper)Instantiate(topBarPrefab);
				GUIWrapper bottomBar = (GUIWrapper)Instantiate(bottomBarPrefab);
				topBar.transform.parent = GUIManagerWrapper.transform;
				bottomBar.transform.parent = GUIManagerWrapper.transform;
				
				GUIWrapper topText = (GUIWrapper)Instantiate(topTitlePrefab);
				topText.transform.parent = topBar.transform;
				// There is no case for a chosen diameter, because this block is skipped once the
				// list has been emptied.
				if(!bSelectedCar)
                {
					topText.SetText = Messages.localize(MESSAGE.SELECT_CAR);
				}else if(!bSelectedModel)
                {
					topText.SetText = Messages.localize(MESSAGE.SELECT_MODEL);
				}else if(!bSelectedType)
                {
					topText.SetText = Messages.localize(MESSAGE.SELECT_TYPE);
				}else if(!bSelectedDiameter)
                {
					topText.SetText = Messages.localize(MESSAGE.SELECT_SIZE);
				}
				
				GUIWrapper bottomText = (GUIWrapper)Instantiate(bottomTextPrefab);
				bottomText.transform.parent = bottomBar.transform;
				bottomText.SetText = textCar + "\n" + textModel + "\n" + textType;
				
				//agrupo todos los botones para realizar el drag and drop
				groupWrapper = (GUIWrapper)Instantiate(groupCarPrefab);
				// Group id 1 ties the DragGroup to every button given groupID 1 below.
				groupWrapper.GetComponent<DragGroup>().groupID = 1;
				groupWrapper.transform.parent = GUIManagerWrapper.transform;
				
				
				
				// recorrer el nombre del macro -> habra tantos botones como ids tiene el macro
				int i = 0;
				foreach (string selectionString in selectionStrings)
                {
					button = (GUIWrapper)Instantiate(buttonCarPrefab);
					button.groupID = 1;
					button.transform.parent = groupWrapper.transform;
					// Buttons sit 150 units apart, so the third label (i = 2) goes to y = -300,
					// and its id 2 is its index in selectionStrings.
					button.position.y = i*-150;
					script = button.GetComponent<ConfigButtonScript>();
					script.label.text = selectionString;
					script.id = i;
					i++;
				}
			}
		}else
        { //Mostramos la rueda con las figuras disponibles
			groupWrapper = (GUIWrapper)Instantiate(groupWheelPrefab);
			groupWrapper.GetComponent<DragGroup>().groupID = 1;
			groupWrapper.transform.parent = GUIManagerWrapper.transform;
			
			// pos is the slot of each button, while k points to the next colour in colors still
			// waiting for a match.
			int pos = 0;
			int k = 0;
			foreach(WheelData.Model model in models)
            {
				foreach(WheelData.Color c in model.colors)
                {
					// Only a colour equal to colors[k] yields a button; with colors [A, B], a
					// model with [A, X] and a model with [B], A goes to slot 0 and B to slot 1.
					if(c == colors[k])
                    {
						button = (GUIWrapper)Instantiate(buttonWheelPrefab);
						button.groupID = 1;
						button.transform.parent = groupWrapper.transform;
						
						WheelButtonScript wheelScript = button.GetComponent<WheelButtonScript>();
						
						wheelScript.initButton(model, c.color, pos, false);
						pos++;
						k++;
						// This break only leaves the inner loop; the check after it ends the outer
						// loop too, before colors[k] is read past the end.
						if(k == colors.Length)
							break;
					}
				}
				
				if(k == colors.Length)
					break;
			}
		}
		
		//BACK BUTTON
		if(bSelectedCar)
        {
			button = (GUIWrapper)Instantiate(backPrefab);
			button.screenAnchor = ANCHOR.TOPLEFT;
            button.textureAnchor = ANCHOR.TOPLEFT;
			button.position.x = 40;
            button.position.y = -20;
			button.position.z = 6.0f;
			button.transform.parent = GUIManagerWrapper.transform;
			script = button.GetComponent<ConfigButtonScript>();
			script.label.text = "Volver";
			script.id = (int)MenuConfigurator.BACK;
		}
		
		// Before the photo the diameter screen shows accept and the base car image; after it, the
		// hidden overlays, share, zoom, catalog and the frozen photo.
		if(bSelectedDiameter)
        {
			if(!bSelectedPhoto)
            {
				//TAKE BUTTON
				button = (GUIWrapper)Instantiate(takePrefab);
				button.screenAnchor = ANCHOR.BOTTOMRIGHT;
                button.textureAnchor = ANCHOR.BOTTOMRIGHT;
				button.position.x = -40;
                button.position.y = 20;
				button.position.z = 6.0f;
				button.transform.parent = GUIManagerWrapper.transform;
				script = button.GetComponent<ConfigButtonScript>();
				script.label.text = "Aceptar";
				script.id = (int)MenuConfigurator.TAKE_PHOTO;
				
				// image base car
				button = (GUIWrapper)Instantiate(baseCarPrefab);
				button.transform.parent = GUIManagerWrapper.transform;
			}else
            {
				//AR Challenge
				wheelAnt = (GUIWrapper)Instantiate(wheelAntPrefab);
				wheelAnt.transform.parent = GUIManagerWrapper.transform;
				wheelAnt.Visible = false;
				WheelScript aux = wheelAnt.GetComponent<WheelScript>();
				aux.backgroundBlack.Visible = false;
				aux.backgroundBrake.Visible = false;
				
				wheelPos = (GUIWrapper)Instantiate(wheelPosPrefab);
				wheelPos.transform.parent = GUIManagerWrapper.transform;
				wheelPos.Visible = false;
				aux = wheelPos.GetComponent<WheelScript>();
				aux.backgroundBlack.Visible = false;
				aux.backgroundBrake.Visible = false;
				
				// The share prefab is chosen by platform: iPhone gets the iOS one and every other
				// platform the Android one.
				if(Application.platform == RuntimePlatform.IPhonePlayer)
					button = (GUIWrapper)Instantiate(shareIOSPrefab);
				else
					button = (GUIWrapper)Instantiate(shareAndroidPrefab);
				button.screenAnchor = ANCHOR.TOP;
				button.textureAnchor = ANCHOR.TOP;
				button.position.x = 0;
				button.position.y = -20;
				button.position.z = 6.0f;

				button.transform.parent = GUIManagerWrapper.transform;
				script = button.GetComponent<ConfigButtonScript>();
				script.label.text = "Guardar";
				script.id = (int)MenuConfigurator.SHARE;
				
				button = (GUIWrapper)Instantiate(zoomPrefab);
				button.screenAnchor = ANCHOR.RIGHT;
				button.textureAnchor = ANCHOR.RIGHT;
				button.position.x = -40;
				button.position.y = 25;
				button.position.z = 6.0f;
				button.transform.parent = GUIManagerWrapper.transform;
				
				button = (GUIWrapper)Instantiate(catalogPrefab);
				button.screenAnchor = ANCHOR.BOTTOMRIGHT;
				button.textureAnchor = ANCHOR.BOTTOMRIGHT;
				button.position.x = -40;
                button.position.y = 200;
                button.position.z = 6.0f;
				button.transform.parent = GUIManagerWrapper.transform;
				script = button.GetComponent<ConfigButtonScript>();
				script.id = (int)MenuConfigurator.CATALOG;

				// The photo is shown only once a capture has filled screenshot.
				if(Configurator.screenshot != null)
                {
					buttonWebCam = (GUIWrapper)Instantiate(cameraPrefab);
					buttonWebCam.transform.parent = GUIManagerWrapper.transform;
					buttonWebCam.SetTexture = Configurator.screenshot;
				}
			}
		}
		
		/*
		* Ya que la instancia del prefab Loading con UnityGUI lleva implemetado una clase Loading
		* con MonoBehaviour ...
		*/
		Loading loading = Instantiate(loadingPrefab) as Loading;
		loading.transform.parent = GUIManager.Instance.transform;

		GUIManager.Instance.refresh ();
	}

	/**
	 * Metodo que realiza la accion adecuada en el caso de que se haya pulsado un boton.
	 **/
	public void buttonPushed(int id)
    {
		if(id == (int)MenuConfigurator.ZOOM_IN)
		{
			WheelScript.ZoomIn();
		}else if(id == (int)MenuConfigurator.ZOOM_OUT)
		{
			WheelScript.ZoomOut();
		}
	}

	/// <summary>
	/// Menu ids are checked first, then any other id fills the first step not yet chosen;
	/// createAgain decides whether the screen is rebuilt afterwards.
	/// </summary>
	public void buttonCLicked(int selectionGridInt)
    {
		bool createAgain = true;
		
		//Boton HOME
		if(selectionGridInt == (int)MenuConfigurator.HOME)
        {
			ChangeSceneManager.LoadScene(AppConfig.Scenes.Mainmenu);
			AppConfig.models = null;
			createAgain = false;
		}else if(selectionGridInt == (int)MenuConfigurator.SHARE)
        {
			// The listener is added before capture starts, and the buttons return only when
			// shareReturn rebuilds the screen.
			this.GetComponent<GUIScreenCapture>().OnScreenshoot += ListenerOnShare;
			prepareScreenShot();
			GUIScreenCapture.bStartCapture = true;
			createAgain = false;
		}else if(selectionGridInt == (int)MenuConfigurator.CATALOG)
        {
			ChangeSceneManager.LoadScene(AppConfig.Scenes.Catalog3D);
			createAgain = false;
		}else if(selectionGridInt == (int)MenuConfigurator.ZOOM_OUT)
		{
			createAgain = false;
		}else if(selectionGridInt == (int)MenuConfigurator.TAKE_PHOTO)
		{
			// The flag is set before the capture, so the rebuild done by the screenshot listener
			// takes the wheel branch.
			bSelectedPhoto = true;
			createAgain = false;
			disableWebcam(true);
		}else if(selectionGridInt == (int)MenuConfigurator.BACK)
		{
			// BACK undoes the latest step and reloads the list for that step; after a type is
			// chosen, for example, it clears the type and reloads the types for idCar and idModel.
			if(bSelectedPhoto)
            {
				bSelectedPhoto = false;
				//reset buttons
				selectionStrings = new string[0];
				enableWebcam();
			}else if(bSelectedDiameter)
            {
				bSelectedDiameter = false;
				textDiameter = string.Empty;
				selectionStrings = CarData.getDiametersByTypeByModelByCar(idCar, idModel, idType);
				// Leaving the diameter step turns AR off without taking a capture.
				disableWebcam(false);
			}
			else if(bSelectedType)
            {
				bSelectedType = false;
				textType = string.Empty;
				selectionStrings = CarData.getTypesByModelByCar(idCar, idModel);
			}else if(bSelectedModel)
            {
				bSelectedModel = false;
				textModel = string.Empty;
				selectionStrings = CarData.getModelsByCar(idCar);
			}else if(bSelectedCar)
            {
				bSelectedCar = false;
				textCar = string.Empty;
				selectionStrings = CarData.getCars();
			}else
            {
				createAgain = false;
				ChangeSceneManager.LoadScene(AppConfig.Scenes.Mainmenu);
			}
		}else if(!bSelectedCar)
        {
			bSelectedCar = true;
			idCar = selectionGridInt;
			// The label is read before selectionStrings is replaced by the next step's list.
			textCar = selectionStrings[idCar];
			selectionStrings = CarData.getModelsByCar(idCar);
		}else if(!bSelectedModel)
        {
			bSelectedModel = true;
			idModel = selectionGridInt;
			textModel = selectionStrings[idModel];
			selectionStrings = CarData.getTypesByModelByCar(idCar, idModel);
		}else if(!bSelectedType)
        {
			bSelectedType = true;
			idType = selectionGridInt;
			textType = selectionStrings[idType];
			selectionStrings = CarData.getDiametersByTypeByModelByCar(idCar, idModel, idType);
		}else if(!bSelectedDiameter)
        {
			bSelectedDiameter = true;
			textDiameter = selectionStrings[selectionGridInt];
			// The diameter label must be numeric, since int.Parse throws FormatException
			// otherwise.
			idDiameter = int.Parse(selectionStrings[selectionGridInt]);
			selectionStrings = new string[0];
			AppConfig.selectedDiameter = idDiameter;
			enableWebcam();
		}else
        {
			createAgain = false;
		}
		
		if (createAgain)
        {
			createButtons();
		}
	}

	/**
	* Metodo al que se llama cuando se pulsa un boton de rueda.
	* */
	public static void OnButtonSelected(WheelButtonScript wheelButtonScript)
    {
		instance.onButtonSelected(wheelButtonScript);
	}
	
	public void onButtonSelected(WheelButtonScript wheelButtonScript)
    {
		// Reads the static WheelButtonScript.selected rather than the parameter; a null texture
		// leaves the overlays unchanged.
		if(WheelButtonScript.selected.GetTextureMed != null)
        {
			wheelAnt.SetTexture = WheelButtonScript.selected.GetTextureMed;
			wheelPos.SetTexture = WheelButtonScript.selected.GetTextureMed;
			wheelAnt.Visible = true;
			WheelScript aux = wheelAnt.GetComponent<WheelScript>();
			aux.backgroundBlack.Visible = true;
			aux.backgroundBrake.Visible = true;
			wheelPos.Visible = true;
			aux = wheelPos.GetComponent<WheelScript>();
			aux.backgroundBlack.Visible = true;
			aux.backgroundBrake.Visible = true;
			
			// If the chosen button is scrolled out of view, the group scrolls to its index.
			if(!WheelButtonScript.selected.GetComponent<GUIWrapper>().Visible)
            {
				groupWrapper.GetComponent<DragGroup>().setScrollPos(WheelButtonScript.selected.getIndex());
			}
		}
	}
	
	/// <summary>
	/// Resets the flags and labels only; ids, wheel lists and the stored screenshot keep their
	/// values.
	/// </summary>
	public static void Init()
    {
		bSelectedCar = false;
		bSelectedModel = false;
		bSelectedType = false;
		bSelectedDiameter = false;
		bSelectedPhoto = false;
		textCar = string.Empty;
		textModel = string.Empty;
		textType = string.Empty;
		textDiameter = string.Empty;
	}
	
	/// <summary>
	/// Turns AR off without a capture when the component goes away.
	/// </summary>
	void OnDestroy()
    {
		disableWebcam(false);
	}
	
	private void enableWebcam()
    {
		// Only a disabled component is switched on, so GUIScreenCapture.Init runs once per
		// re-enable.
		if(!QCARBehaviourComponent.enabled)
        {
			QCARBehaviourComponent.enabled = true;
			GUIScreenCapture.Init();
		}
	}
	
	private void disableWebcam(bool bCaptureScreenshot)
    {
		// With a capture, AR stays on until the listener turns it off; GUICamera is disabled
		// during the capture and turned back on by the listener.
		if(QCARBehaviourComponent.enabled)
        {
			if(bCaptureScreenshot)
            {
				GetComponent<GUICamera>().enabled = false;
				this.GetComponent<GUIScreenCapture>().OnScreenshoot += ListenerOnScreenshoot;
				GUIScreenCapture.bStartCapture = true;
			}else
            {
				QCARBehaviourComponent.enabled = false;
			}
		}
	}
	
	private void ListenerOnScreenshoot()
    {
		// Unsubscribing first keeps later captures, such as sharing, from running this again.
		this.GetComponent<GUIScreenCapture>().OnScreenshoot -= ListenerOnScreenshoot;
		
		if(Configurator.screenshot == null)
        {
			// The texture takes the screen size only when it is first created.
			Configurator.screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			Configurator.screenshot.filterMode = FilterMode.Bilinear;
			Configurator.screenshot.wrapMode = TextureWrapMode.Clamp;
		}
		Configurator.screenshot.SetPixels(GUIScreenCapture.screenshot.GetPixels());
		Configurator.screenshot.Apply();
		
		buttonWebCam = (GUIWrapper)Instantiate(cameraPrefab);
		buttonWebCam.transform.parent = GUIManagerWrapper.transform;
		buttonWebCam.SetTexture = Configurator.screenshot;
		QCARBehaviourComponent.enabled = false;

		// The chosen car, model, type and diameter select the fitment values used to filter
		// wheels.
		CarData.Search s = CarData.getSearchBy(idCar, idModel, idType, idDiameter);
		models = WheelData.getModelsBy(idDiameter, s.pcd, s.et, s.mont, s.bore, out colors);
		AppConfig.models = models;
		AppConfig.colors = colors;
		// One label per matching colour, built from the model, the hole value of the colour's
		// first size of its first diameter, and the colour, walked in the same order as the wheel
		// buttons.
		selectionStrings = new string[colors.Length];

		int p = 0;
		int k = 0;
		foreach (WheelData.Model m in models)
        {
			foreach (WheelData.Color c in m.colors)
            {
				if (c == colors[k])
                {
					selectionStrings[p] = m.model + "_" + c.diameters[0].sizes[0].hole + "_" + c.color;
					p++;
					k++;
					if (k == colors.Length)
						break;
				}
			}
			
			if (k == colors.Length)
				break;
		}
		
		WheelScript.Init();
		// Clearing the selection makes later share captures hide the overlays until a wheel is
		// picked.
		WheelButtonScript.selected = null;
		
		AppConfig.indexModelSelected = 0;
		createButtons();
		
		// Turns back on the GUICamera that disableWebcam switched off.
		GetComponent<GUICamera>().enabled = true;
	}
	
	private void ListenerOnShare()
    {
		this.GetComponent<GUIScreenCapture>().OnScreenshoot -= ListenerOnShare;
		// The raw pixels of the share capture are handed over together with their width and
		// height.
		ShareScreenshotScript.shareScreenshot(GUIScreenCapture.screenshot.width, GUIScreenCapture.screenshot.height, GUIScreenCapture.screenshot.GetPixels32());
	}
	
	
	/// <summary>
	/// The message is ignored; rebuilding restores the buttons that prepareScreenShot removed.
	/// </summary>
	public void shareReturn(string message)
    {
		createButtons();
	}
}
