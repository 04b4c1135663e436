/*
 * Stands for one tracked AR marker. Each frame it claims ARManager.VisibleMark while its tracking
 * handler is not Lost. ARManager places the product with initTransform, setPosition and
 * setVisible. Start works out the scale and view rotation those calls use, so placing a product
 * before Start applies a zero scale.
 */
using UnityEngine;

[RequireComponent(typeof (DefaultTrackableEventHandler))]
public class ObjectMark: MonoBehaviour
{

	public bool updateProduct;
	public bool useHiddenMaterial;

	public modelView view;

	private Transform currentObject;
	private Transform currentObjectInstance;
	private Transition productTransition;
	private DefaultTrackableEventHandler eventHandler;
	
	private float distance = 10f;
	
	private Quaternion rotation;
    private Vector3 position;
	private Vector3 scale;

	public float scaleFactor = 1f;

    public enum modelView { vertical, front, reclined }

	private const float reclinedAngle = 45f;


	
	private Vector3 getMovementDir()
	{
        return Vector3.left;
	}
	
	
	
	private void Awake()
	{
		
		eventHandler = transform.GetComponent<DefaultTrackableEventHandler>();
	}
	
	private void Start()
	{
        // Cancels the marker's x scale, then multiplies by 100 and scaleFactor: marker scale 2
        // with factor 1 gives localScale 50.
        float f = 100/transform.localScale.x;
        scale = Vector3.one * f * scaleFactor;

		switch(view)
		{
			case modelView.vertical:
				// vertical faces back with y up, front lies with forward as up, and reclined is
				// vertical tilted 45 degrees about x.
				rotation = Quaternion.LookRotation(Vector3.back,Vector3.up);
			break;
			
			case modelView.front:
				rotation = Quaternion.LookRotation(Vector3.up,Vector3.forward);
			break;
			
			case modelView.reclined:
				Quaternion rot = Quaternion.AngleAxis(reclinedAngle, Vector3.right);
				rotation = Quaternion.LookRotation(rot * Vector3.back,rot * Vector3.up);
			break;
		}
	}
	
	public bool isVisible()
	{
		return !eventHandler.Lost;
	}

	private void Update()
	{
		// When several marks are tracked, each writes VisibleMark and the last Update of the frame
		// wins.
		if(!eventHandler.Lost)
		{
			ARManager.VisibleMark = this;
		}
	}
	
	public void initTransform(Transform product)
	{
		if(useHiddenMaterial) setHiddenMaterial();
		
		product.parent = transform;

        product.localScale = scale;
		product.rotation = rotation;
	}
	
	
	public void setPosition(Transform t)
	{
		
		t.localPosition = Vector3.zero;
		
		float productHeight = RenderUtils.getBoundsSize(t).y / 2f;

        // Local position is reset first, so bounds are measured at the marker. Example: height 2
        // puts the centre 1 above the marker, or 1 below with the hidden material.
        float posY = useHiddenMaterial ? transform.position.y - productHeight : transform.position.y + productHeight;
        t.position = new Vector3(transform.position.x, posY, transform.position.z);
		
	}
	
	
	public void setVisible(bool visible)
	{
		eventHandler.setVisible(transform,visible);
	}
	
	public void setHiddenMaterial()
	{
		RenderUtils.setMaterial(transform, CatalogManager.cylynderMaterialName, CatalogManager.HiddenMaterial);
	}

}
