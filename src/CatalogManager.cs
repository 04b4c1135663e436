/*
 * Base behaviour for a wheel catalog scene. onAwake stores the component in a static instance, and
 * the static wrappers forward calls to that one manager. init builds the GUI by instantiating the
 * prefabs under GUIManager.Instance, and setMode reruns init and then refreshes. A selection is
 * either a model Transform or a Texture2D. instantiateSelectedWheel replaces the shown copy, with
 * the transition effect chosen by isNewModel. Subclasses provide removeCurrentWheel and may
 * override the setup and instantiation steps.
 */
using UnityEngine;

public abstract class CatalogManager : MonoBehaviour {	
	
	private GUIManager GUIManagerInstance;
	public GUIManager GUIManagerPrefab;	
	public GUIWrapper homePrefab;	
	public WheelSelectorScript wheelSelectorPrefab;	
	public WheelVariations wheelVariationsPrefab;	
	public Loading loadingWheelPrefab;	
	public Transform wheelInfoPrefab;
	public GUIWrapper backPrefab;
	public bool   preserveVariationBundles;
    public TransitionEffect variationEffect;
    public TransitionEffect newModelEffect;
	public const string cylynderMaterialName = "CYLINDER";
	public const string hiddenMaterialName   = "Hidden-Material";

	protected CatalogMode mode;	
	protected Transform selectedProduct;	
	protected Transform currentProduct;	
	protected Transform productInstance;
	protected bool isNewModel;
	public Material hiddenMaterial;

	/// <summary>
	/// These static accessors dereference instance, so they fail before any manager has run
	/// onAwake.
	/// </summary>
	public static CatalogMode Mode{ get { return instance.mode; } set { instance.setMode(value); }}
	public static Transform SelectedProduct{ get { return instance.selectedProduct; } }
	public static Transform CurrentProduct{ get { return instance.currentProduct; } }
	public static bool IsNewModel{ set { instance.isNewModel = value; } }
	public static Material HiddenMaterial{ get { return instance.hiddenMaterial; } }

	public AudioClip[] m_sfx;
	/// <summary>
	/// Ignored while a clip is still playing, so a new effect is dropped rather than cutting off
	/// the current one.
	/// </summary>
	public static void PlaySFX(int sfx){
		if(!instance.audio.isPlaying){
			instance.audio.clip = instance.m_sfx[sfx];
			instance.audio.Play();
		}
	}
	protected Texture2D selectedProductImage;
	
	protected CatalogManager(){
	}

	private static CatalogManager instance=null;
	
	void Awake () {
		onAwake();	
	}
	
	/// <summary>
	/// WheelData.init runs before instance is assigned and before init builds the GUI. An override
	/// must still assign instance, because every static member depends on it.
	/// </summary>
	protected virtual void onAwake(){
		WheelData.init();		
		instance=this;
		init();		
	}	
    
	void Start() {		
		GUIManager.Instance.refresh();
	}
		
	public static void RemoveCurrentWheel(){
		instance.removeCurrentWheel();
	}	
	public abstract void removeCurrentWheel();

	public static void InstantiateSelectedWheel(){
		instance.instantiateSelectedWheel();			
	}
	
	/// <summary>
	/// Destroys the previous copy and its materials first. With a transition effect, the selected
	/// source is hidden and the new copy animates in; without one, the copy is placed directly.
	/// Bundles are unloaded for a new model, or on every change when preserveVariationBundles is
	/// off.
	/// </summary>
	protected virtual void instantiateSelectedWheel(){
		if(productInstance){
			RenderUtils.destroyMaterials(productInstance);
			Destroy(productInstance.gameObject);
		}
        TransitionEffect effect=isNewModel ? newModelEffect : variationEffect;
        if(effect!=TransitionEffect.none){
            RenderUtils.setVisible(selectedProduct, false);
		    productInstance = Instantiate(selectedProduct) as Transform;            
		    Transition transitionInstance=productInstance.gameObject.AddComponent("Transition") as Transition;
		    transitionInstance.startTransition(TransitionProduct.newProduct,effect);
        }else{
           productInstance = Instantiate(selectedProduct) as Transform;
        }
		currentProduct = selectedProduct;	
        if(isNewModel || !preserveVariationBundles){
            WheelVariations.UnloadBundles();
        }
	}
	
	public static void SetSelected(Transform wheel){
		instance.setSelected(wheel);
	}
	/// <summary>
	/// The flag is computed before selectedProduct changes, because it depends on the previous
	/// selection. The wheel is instantiated at once when no effect is set, or when neither a model
	/// nor an image was selected before. Otherwise the selection is only recorded for a later
	/// InstantiateSelectedWheel.
	/// </summary>
	private void setSelected(Transform wheel){
        TransitionEffect effect=isNewModel ? newModelEffect : variationEffect;
        bool instanciate = effect==TransitionEffect.none || 
        									(!selectedProduct && !selectedProductImage);
		selectedProduct = wheel;	
		selectedProductImage = null;
		if(instanciate){
			instantiateSelectedWheel();
        }
	}
    
	public static void SetSelected(Texture2D wheel){
		instance.setSelected(wheel);
	}
	/// <summary>
	/// Same rule as the Transform overload, but storing an image clears the model selection, so
	/// only one of the two is set.
	/// </summary>
	private void setSelected(Texture2D wheel){
		TransitionEffect effect=isNewModel ? newModelEffect : variationEffect;
        bool instanciate = effect==TransitionEffect.none || 
        									(!selectedProduct && !selectedProductImage);
		selectedProductImage = wheel;
		selectedProduct = null;
		if(instanciate){
			instantiateSelectedWheel();
		}
	}
 	
	public void setMode(CatalogMode mode){
		this.mode=mode;
		init();
		GUIManager.Instance.refresh();
	}
	
	/// <summary>
	/// Destroys the earlier GUIManager copy first, so repeated calls from setMode do not stack
	/// GUIs.
	/// </summary>
	public virtual void init(){
		
		if(GUIManagerInstance!=null){
			Destroy(GUIManagerInstance.gameObject);
		}
			
		GUIManagerInstance=Instantiate(GUIManagerPrefab) as GUIManager;
		
		GUIWrapper home= Instantiate(homePrefab) as GUIWrapper;
		home.screenAnchor=ANCHOR.TOPRIGHT;
		home.textureAnchor=ANCHOR.TOPRIGHT;	
		home.position.x=-40;
		home.position.y=-20;	
		home.position.z=6;
		home.transform.parent=GUIManager.Instance.transform;

		home.listener=new CatalogButtonListener(this);

		WheelSelectorScript wheelSelector=Instantiate(wheelSelectorPrefab) as WheelSelectorScript;
		wheelSelector.transform.parent=GUIManager.Instance.transform;
		
		WheelVariations wheelVariations=Instantiate(wheelVariationsPrefab) as WheelVariations;	
		
		Transform wheelInfo=Instantiate(wheelInfoPrefab) as Transform;
		wheelInfo.transform.parent=GUIManager.Instance.transform;
		
		wheelVariations.transform.parent=GUIManager.Instance.transform;
		
		Loading loading = Instantiate(loadingWheelPrefab) as Loading;
		loading.transform.parent=GUIManager.Instance.transform;	
	}
	
	/// <summary>
	/// A click on the button returns to the main menu; push and release need no action.
	/// </summary>
	protected class CatalogButtonListener:OnGUITapListener{
		
		private CatalogManager catalogManager;
		public CatalogButtonListener(CatalogManager catalog){
			catalogManager=catalog;
		}
		public void onClickButton(GUIWrapper button){	
			ChangeSceneManager.LoadScene(AppConfig.Scenes.Mainmenu);
		}
		public void onPushButton(GUIWrapper button){	
		}
		public void onReleaseButton(GUIWrapper button){
		}
	}
}
