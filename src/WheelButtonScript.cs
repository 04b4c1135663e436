/*
 * Drives one wheel thumbnail button in a list. initButton stores the model and colour, derives the
 * wheel name and hole, and places the button; Start then hooks up tap handling and loads the
 * thumbnail. The static selected field is shared by all buttons, so a tap unselects the previous
 * button. A vertical list reports the choice to WheelSelectorScript, while a horizontal one loads
 * the medium texture and notifies Configurator. The selected button pulses its scale every frame.
 */
using UnityEngine;

public class WheelButtonScript : MonoBehaviour {



	private const string textureDir		= "/images/small/";
	private const string textureMedDir	= "/images/medium/";
	private const string textureExt		= ".png";
	private string wheelName;
	private WheelData.Model		wheelModel;
	private int wheelColor;
	private GUIWrapper background;
	private Texture textureMed;
	private int index;
	private bool vertical;
	private int hole;
	private float startTime	= 0;
	private float animTime	= 0.7f;

	public static WheelButtonScript selected	= null;
	/// <summary>
	/// Must run before Start, which uses the background wrapper set here.
	/// </summary>
	public void initButton(WheelData.Model model, int color, int index, bool vertical){
		wheelModel		= model;
		wheelColor		= color;
		this.vertical	= vertical;
		setWheelName();
		background		= GetComponent<GUIWrapper>();
		this.index		= index;
		setPosition(index);
	}


	

	public void onClickButton(){
		if (selected == null || AppConfig.indexModelSelected != index) { 
			if (selected != null)
				selected.unselect();
			selected = this;

			AppConfig.indexModelSelected = index;
			if (vertical) {
				WheelSelectorScript.OnButtonSelected();
			}	else {
				loadTextureMed();
			}
		}
	}

	public void unselect(){
		textureMed				= null;
		background.SetScale		= new Vector2(1,1);
	}

	public void setPosition(int index){
		this.index = index;
		// Buttons sit 150 apart, starting from -25: index 2 gives -325, which is used as y in a
		// vertical list and negated to x = 325 in a horizontal one.
		float position		= index * -150 - 25;

		Vector3 vector		= new Vector3 (vertical ? background.Position.x : -position, vertical ? position : background.Position.y, background.Position.z);

		background.position	= vector;
	}
	public int getIndex(){
		return index;
	}
	public void setTexture()
	{
		string _name					= wheelModel.model + "_" + hole + "_" + wheelColor;
		background.SetTexture			= AssetRawManager.getAssetTexture(_name, AssetRawManager.Type.thumbnail);
	}
	public void loadTextureMed()
	{
		string _name						= wheelModel.model + "_" + hole + "_" + wheelColor;
		textureMed		= AssetRawManager.getAssetTexture(_name, AssetRawManager.Type.configurator);
		
		Configurator.OnButtonSelected(this);
	}
	
	public void setWheelName()
	{
		string model		= wheelModel.model;
		WheelData.Color color		= WheelData.getColor(wheelModel, wheelColor);
		string size					= color.diameters[0].sizes[0].size;
		string position				= color.diameters[0].sizes[0].position;
		// setTexture and loadTextureMed build their names from this hole, so this must run before
		// them; only the first size of the first diameter is read.
		hole 							= color.diameters[0].sizes[0].hole;
		wheelName					= model+"_"+size+"_"+hole+"_"+position+"_"+wheelColor;
	}
	
	public string getWheelName()
	{
		return wheelName;
	}
	
	public int getWheelColor()
	{
		return wheelColor;
	}
	
	public WheelData.Model getWheelModel()
	{
		return wheelModel;
	}

	void Start(){

		background.listener	= new WheelButtonListener(this);
		startTime			= Time.realtimeSinceStartup;
		// Read resource to load the proper texture (image).
		setTexture();
		
		if (AppConfig.indexModelSelected == index) {
			onClickButton ();
		}
	}

	void Update () {
		if (selected == this) {
			float time	= Time.realtimeSinceStartup - startTime;
			// Real time is used so the pulse ignores time scale. t runs from 0 to 1 every 0.7 s,
			// and scale rises from 0.5 to 0.625 until t = 0.5, then falls back, giving a size
			// between 0.9 and 1.025.
			time		= time % animTime  / animTime;
			float scale	= time > 0.5 ? 0.5f + (1 - time) * 0.25f : 0.5f + (time * 0.25f);
			background.SetScale		= new Vector2(scale + 0.4f,scale + 0.4f);
		}
	}

	public Texture GetTextureMed	{ 
		get { return textureMed; }
	}
	
	private class WheelButtonListener :  OnGUITapListener{
		private WheelButtonScript parent;
		public WheelButtonListener(WheelButtonScript _p){
			parent = _p;
		}
		public void onClickButton(GUIWrapper button){
			parent.onClickButton ();
		}
		public void onPushButton(GUIWrapper button){}
		public void onReleaseButton(GUIWrapper button){}
	}
}
