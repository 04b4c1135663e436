/*
 * Runs the catalog in AR mode. On init it builds the AR, share, screenshot and logo GUI. Each
 * frame it moves the product instance onto whichever tracked ObjectMark last wrote itself into the
 * VisibleMark property. If the product leaves a mark that uses the hidden material for a mark that
 * does not, the instance is cloned again from selectedProduct, so the replaced materials are not
 * kept. Sharing runs in steps: startCapture leaves only branding visible and subscribes to
 * GUIScreenCapture, ListenerOnShare freezes the tracking camera and passes the pixels on, and
 * shareReturn restores the GUI.
 */
using UnityEngine;
using System;

public class ARManager : CatalogManager {
	
	/// <summary>
	/// Set in onAwake; the static VisibleMark property reads and writes through it, so an ARManager
	/// must have woken before any ObjectMark runs Update.
	/// </summary>
	private static ARManager instance;

    public Transform ARPrefab;
    public GUIWrapper shareButtonPrefab;

	public bool useHiddenMaterial;
	
	/// <summary>
	/// Mark the product was last placed on. Update compares it with visibleMark to spot a change of
	/// marker.
	/// </summary>
	private ObjectMark currentMark;
	private ObjectMark visibleMark;

    public GUIWrapper cameraPrefab;
    private GUIWrapper cameraScreenshot;

    public GUIWrapper logoPrefab;

	public static ObjectMark VisibleMark
	{
		get{return instance.visibleMark;}
		set{instance.visibleMark = value;}
	}
	
	protected override void onAwake()
	{
		base.onAwake();
		instance = this;
	}
	
	private void Update()
	{
		// If no product exists yet, currentMark is left unchanged, so the move still happens once
		// a product appears.
		if(productInstance && visibleMark != currentMark)
		{
			// Example: switching from a hidden-material mark to a normal one destroys the instance
			// and clones selectedProduct again before placing it.
			if(currentMark && currentMark.useHiddenMaterial && !visibleMark.useHiddenMaterial)
			{
				Destroy(productInstance.gameObject);
				productInstance = Instantiate(selectedProduct) as Transform;
			}
			
			setProductToMark(productInstance,visibleMark);
			
			currentMark = visibleMark;
		}
	}
	
	/// <summary>
	/// The product is parented first, so the scale and rotation from initTransform and the local
	/// position from setPosition are applied relative to the mark; visibility then follows the
	/// mark's tracking state.
	/// </summary>
	private void setProductToMark(Transform product, ObjectMark mark)
	{
		product.parent = mark.transform;
        mark.initTransform(product);
		mark.setPosition(product);
		mark.setVisible(mark.isVisible());
	}
	
	protected override void instantiateSelectedWheel ()
    {
		Loading.Disable();
		
        base.instantiateSelectedWheel();
		
		// Renderers start disabled. If a mark is already current, setProductToMark hands
		// visibility to that mark's tracking handler; otherwise placement waits for Update.
		RenderUtils.setVisible(productInstance, false);
		
		if(currentMark) setProductToMark(productInstance,currentMark);
    }
	
	public override void removeCurrentWheel ()
	{
		if(productInstance)
		{
			// New models and variations can use different effects, and none skips the transition.
			// The old instance is not destroyed here.
			TransitionEffect transitionEffect = isNewModel ? newModelEffect : variationEffect;
			if(transitionEffect != TransitionEffect.none)
			{
				Transition t = productInstance.gameObject.AddComponent("Transition") as Transition;
				t.startTransition(TransitionProduct.oldProduct, transitionEffect);
			}
		}
	}
	
	public override void init()
    {
		mode = CatalogMode.AR;
		base.init();

        Transform ar = (Transform)Instantiate(ARPrefab);
        ar.parent = GUIManager.Instance.transform;

        GUIWrapper shareButton = (GUIWrapper)GUIWrapper.Instantiate(shareButtonPrefab);
        shareButton.transform.parent = GUIManager.Instance.transform;
        ConfigButtonScript shareScript = shareButton.GetComponent<ConfigButtonScript>();
        shareScript.label.text = "Guardar";
        // The share button is told apart by its SHARE menu id; its label text is also set here.
        shareScript.id = (int)Configurator.MenuConfigurator.SHARE;

        cameraScreenshot = (GUIWrapper)GUIWrapper.Instantiate(cameraPrefab);
        cameraScreenshot.transform.parent = GUIManager.Instance.transform;
        // The screenshot overlay starts hidden at z 99; ListenerOnShare fills it with the captured
        // texture and shows it.
        cameraScreenshot.visible = false;
        cameraScreenshot.position.z = 99;

        GUIWrapper Logo = (GUIWrapper)GUIWrapper.Instantiate(logoPrefab);
        Logo.transform.parent = GUIManager.Instance.transform;
        Logo.visible = false;

        // Both objects are looked up by name, so they must exist in the scene, or GetComponent is
        // called on null.
        GameObject.Find("labelLogoWrapper").GetComponent<GUIWrapper>().visible = false;
        GameObject.Find("labelShadowLogoWrapper").GetComponent<GUIWrapper>().visible = false; 

    }

    public void shareReturn(string message)
    {
        // Reverses startCapture: the loading wheel and branding are hidden, every other GUIWrapper
        // is shown, tracking is re-enabled and the overlay is cleared.
        GUIWrapper[] elements = GameObject.FindObjectsOfType(typeof(GUIWrapper)) as GUIWrapper[];
        foreach (GUIWrapper elem in elements)
        {
            if (elem.name == "loadingWheel(Clone)" || elem.name == "loadingWheel" || elem.name == "logoWrapper(Clone)" || elem.name == "labelLogoWrapper" || elem.name == "labelShadowLogoWrapper")
                elem.visible = false;
            else elem.visible = true;
        }

        GameObject.Find("ARCamera").GetComponent<QCARBehaviour>().enabled = true;
        cameraScreenshot.SetTexture = null;
        cameraScreenshot.visible = false;

    }

    public void startCapture()
    {
        // Subscribes before the capture flag is raised; ListenerOnShare unsubscribes again, so
        // each capture is handled once.
        instance.GetComponent<GUIScreenCapture>().OnScreenshoot += new GUIScreenCapture.EventHandler(ListenerOnShare);
        GUIWrapper[] elements = GameObject.FindObjectsOfType(typeof(GUIWrapper)) as GUIWrapper[];
        foreach (GUIWrapper elem in elements)
        {
            // Only model info and logo elements stay visible, so the captured frame shows the
            // product with branding and no controls.
            if (elem.name == "model info" || elem.name == "model info shadow" || elem.name == "logoWrapper" || elem.name == "labelLogoWrapper" || elem.name == "logoWrapper(Clone)" || elem.name == "labelLogoWrapper" || elem.name == "labelShadowLogoWrapper")
                elem.visible = true;
            else elem.visible = false;
        }

        GUIScreenCapture.bStartCapture = true;
    }

    public void ListenerOnShare()
    {
        instance.GetComponent<GUIScreenCapture>().OnScreenshoot -= new GUIScreenCapture.EventHandler(ListenerOnShare);
        // The frozen frame stays on the overlay and QCAR tracking is off until shareReturn runs.
        cameraScreenshot.SetTexture = GUIScreenCapture.screenshot;
        cameraScreenshot.visible = true;

        GameObject.Find("ARCamera").GetComponent<QCARBehaviour>().enabled = false;

        // Passes width, height and the raw 32-bit pixels of the same screenshot.
        ShareScreenshotScript.shareScreenshot(GUIScreenCapture.screenshot.width, GUIScreenCapture.screenshot.height, GUIScreenCapture.screenshot.GetPixels32());
    }
}
