/*
 * Runs the catalog in 3D-viewer mode, where a selection shows either as a flat picture or as a 3D
 * instance that MouseOrbitImproved orbits. instantiateSelectedWheel uses the picture when
 * selectedProductImage is set and hides the camera-controller buttons. Otherwise it instantiates
 * the model, shows the controls and restarts the orbit for a new model. freeAssets destroys the
 * previous product and picture texture unless a variation change preserves bundles. init builds
 * the back button, picture, viewer and controller GUI, and the other methods rely on those
 * instances.
 */
using UnityEngine;

public class Viewer3DManager : CatalogManager {

    public Transform Viewer3DPrefab;
    public Transform CameraControllerPrefab;

    public GUIWrapper wheelPicture;
	
	private static Viewer3DManager instance;

    protected override void onAwake()
    {
        base.onAwake();
        instance = this;
		
    }
    	
    protected override void instantiateSelectedWheel()
    {
        Loading.Disable();

        if (selectedProductImage != null)
        {
            wheelPicture.enabled = true;
            // On the picture path, the old 3D instance and assets are freed before the picture
            // replaces them.
            if (productInstance)	Destroy(productInstance.gameObject);
            freeAssets();
            enable3D(false);

            wheelPicture.SetTexture = selectedProductImage;

			TransitionEffect transitionEffect = isNewModel ? newModelEffect : variationEffect;

			if(transitionEffect != TransitionEffect.none)
			{
				// Hidden before the Transition starts on the picture.
				wheelPicture.Visible = false;
				Transition t = wheelPicture.gameObject.AddComponent("Transition") as Transition;
				t.startTransition(TransitionProduct.newProduct, transitionEffect);
			}
			
			// Bundles are unloaded for a new model, or for any change when
			// preserveVariationBundles is off, the same rule freeAssets uses.
			if(isNewModel || !preserveVariationBundles)	WheelVariations.UnloadBundles();
			
			
        }
        else if (selectedProduct != currentProduct)
        {
            // Reached only when the selection differs from currentProduct; picking the same model
            // again keeps the current instance.
            freeAssets();
            enable3D(true);
            base.instantiateSelectedWheel();
            // Placed at the local origin of this object's parent, where the orbit camera finds it
            // through CurrentProduct.
            productInstance.parent = this.transform.parent;
            productInstance.localPosition = Vector3.zero;

            if (isNewModel) MouseOrbitImproved.Restart();
        }
    }
	
	public override void removeCurrentWheel ()
	{
		if((productInstance) || (selectedProductImage))
		{
			TransitionEffect transitionEffect = isNewModel ? newModelEffect : variationEffect;
			if(transitionEffect != TransitionEffect.none)
			{
				Transition t = null;
				// The 3D instance takes priority over the picture.
				if(productInstance)	t = productInstance.gameObject.AddComponent("Transition") as Transition;
				else if(selectedProductImage) t = wheelPicture.gameObject.AddComponent("Transition") as Transition;
				t.startTransition(TransitionProduct.oldProduct, transitionEffect);
			}
		}
	}


    public override void init()
    {
        mode = CatalogMode.viewer3D;

        base.init();

        if(AppConfig.models != null)
        {
            // The back button appears only when AppConfig.models is set, anchored top-left at
            // offset (180, -20).
            GUIWrapper wr = (GUIWrapper)Instantiate(backPrefab);
			wr.screenAnchor = ANCHOR.TOPLEFT;
			wr.textureAnchor = ANCHOR.TOPLEFT;
			wr.position.x = 180;
			wr.position.y = -20;
			wr.position.z = 6;
            wr.transform.parent = GUIManager.Instance.transform;  
        }

        // The field now holds the scene clone, so later calls act on the copy and not the prefab.
        wheelPicture = (GUIWrapper)GUIWrapper.Instantiate(wheelPicture);
        wheelPicture.transform.parent = GUIManager.Instance.transform;
        wheelPicture.enabled = false;

        Transform tr = (Transform)Instantiate(Viewer3DPrefab);
        tr.parent = GUIManager.Instance.transform;
       
        //camera controllers
        CameraControllerPrefab = (Transform)Instantiate(CameraControllerPrefab);
        // The field likewise now holds the instance, and enable3D toggles the GUIWrappers under
        // it.
        CameraControllerPrefab.parent = GUIManager.Instance.transform;

    }

    private void enable3D(bool enable)
    {
        GUIWrapper[] gws = CameraControllerPrefab.GetComponentsInChildren<GUIWrapper>();
        foreach (GUIWrapper w in gws)
        {
            w.Visible = enable;
        }

        wheelPicture.Visible = !enable;
    }

    private void freeAssets()
    {
		if(isNewModel || !preserveVariationBundles)
		{
        	// The true argument lets DestroyImmediate remove assets as well as scene objects.
        	if (currentProduct != null) DestroyImmediate(currentProduct.gameObject, true);
        	currentProduct = null;
        	if (wheelPicture.getTexture() != null) DestroyImmediate(wheelPicture.getTexture(), true);
		}
    }
}
