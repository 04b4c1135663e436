/*
 * Orbits the camera around the catalog's current product using a small state machine. It starts in
 * exhibit, spinning on its own, and drops to freeDrag on the first one-finger drag. Button presses
 * put it in usingController for a single frame through Move, and Reset eases it back to the
 * starting rotation and distance. x and y hold yaw and pitch in degrees and distance the radius;
 * LateUpdate rebuilds the camera pose from them and the target only on frames that moved or
 * zoomed. The static Restart, Move and Reset forward to the instance stored in Awake.
 */
using UnityEngine;

/// <summary>
/// Mouse orbit.
/// </summary>
[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{
	
	private enum status {exhibit, freeDrag, usingController, reseting};

	public Transform target;
	public float distance = 5.0f;
	public float xSpeed = 100.0f;
	public float ySpeed = 100.0f;
	
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	
	public float distanceMin = 0.5f;
	public float distanceMax = 15f;
	
	public float zoomRate = 2.0f;
	/// <summary>
	/// The later division by 10 gives an effective 0.025 distance per GUI unit of pinch.
	/// </summary>
	private float pinchSpeed = 0.25f;	
	
	private float x;
	private float y;
	
	private Vector3 initPosition;
	private Quaternion iniRotation;
	private float iniDistance;
	
	private Touch touch;
	
	/// <summary>
	/// Finger spread in GUI units on the previous pinch frame.
	/// </summary>
	private float iniDist;
	
	private status currentStatus;
	private CameraMovement currentOption;
	
	private static MouseOrbitImproved instance;
	
	void Awake()
	{
		instance = this;
	}
	
	public static void Restart()
	{
		instance.restart();
	}
	
	// Use this for initialization
	void Start()
	{
		// Starting pose that restart and the reseting state return to.
		initPosition = transform.position;
		iniRotation = transform.rotation;
		iniDistance = distance;
		init();
		currentStatus = status.exhibit;
		
		if (rigidbody)
		{
			rigidbody.freezeRotation = true;
		}
	}
	
	public void init()
	{
		// Yaw goes to x and pitch to y, matching Quaternion.Euler(y, x, 0) below.
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;	
	}
	
	
	void Update()
	{
		// Update and LateUpdate both follow CatalogManager.CurrentProduct, so the target tracks
		// the catalog selection.
		if(CatalogManager.CurrentProduct != target)
		{
			target = CatalogManager.CurrentProduct;
		}
	}
	

    void LateUpdate()
    {
        if (CatalogManager.CurrentProduct)
        {
			target = CatalogManager.CurrentProduct;
			bool moved = false;
			bool zoomed = false;
			
			float d = 0;
			
			// Only written back to the transform when the frame moved or zoomed.
			Vector3 position = transform.position;
			
			Quaternion rotation = transform.rotation;
			
			switch(currentStatus)
			{
			
				case status.exhibit:
				
					moved = true;
					
					// Spins at xSpeed degrees per second: with 100 at 60 fps, each frame adds
					// about 1.67.
					x += xSpeed * Time.deltaTime;
					
					rotation = Quaternion.Euler(y,x,0);
					
					// A drag that a GUI element owns or that starts during a button press does not
					// end the exhibit spin.
					if(!GUIManager.isDragged && !GUIManager.isPushingButton &&
						Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						currentStatus = status.freeDrag;
					}
				
					break;
				
				case status.freeDrag:
		
				
					if(!GUIManager.isDragged && !GUIManager.isPushingButton)
					{
				
						if (Input.touchCount == 1 && 
			            	Input.GetTouch(0).phase == TouchPhase.Moved)
						{
							moved = true;
						    touch = Input.GetTouch(0);
							Vector2 deltaTouch = FixTouchDelta(touch);
		                    // Example: a 10-unit delta with xSpeed 100, distance 5 at 1/60 s adds
		                    // 10*100*5*0.02/60 ≈ 1.67 degrees, so a farther camera turns faster.
		                    x += deltaTouch.x * xSpeed * distance * 0.02f * Time.deltaTime;
		                    y -= deltaTouch.y * ySpeed * distance * 0.02f * Time.deltaTime;
		
		                    y = ClampAngle(y, yMinLimit, yMaxLimit);
		
		                    rotation = Quaternion.Euler(y, x, 0);
						}
						else moved = false;
						
		                // The frame on which either finger begins records the baseline spread;
		                // later moving frames zoom by how much the spread changed.
		                if (Input.touchCount > 1)
		                {
							if(Input.GetTouch(0).phase == TouchPhase.Began ||
							   Input.GetTouch(1).phase == TouchPhase.Began)
							{
								Vector2 touch1Pos = Input.GetTouch(0).position / GUIWrapper.ScaleBase;
								Vector2 touch2Pos = Input.GetTouch(1).position / GUIWrapper.ScaleBase;
								iniDist = Vector2.Distance(touch1Pos,touch2Pos);
							}
							else if(Input.GetTouch(0).phase == TouchPhase.Moved ||
							   		Input.GetTouch(1).phase == TouchPhase.Moved)
							{
								zoomed = true;
								Vector2 touch1Pos = Input.GetTouch(0).position / GUIWrapper.ScaleBase;
								Vector2 touch2Pos = Input.GetTouch(1).position / GUIWrapper.ScaleBase;
								float newDist = Vector2.Distance(touch1Pos,touch2Pos);
								// Example: spread grows from 100 to 120 units, so distance drops
								// by 20*0.25/10 = 0.5, clamped to [distanceMin, distanceMax].
								distance = Mathf.Clamp(distance - (newDist - iniDist)* pinchSpeed/10, distanceMin, distanceMax);
								
								iniDist = newDist;
							}
		                }
					}
					
					break;
					
				case status.usingController:
					
					switch(currentOption)
					{
					
						case CameraMovement.forward:
						
							moved = true;
							y += ySpeed * distance * 0.02f * Time.deltaTime;
							
							break;
						
						case CameraMovement.backward:
						
							moved = true;
							y -= ySpeed * distance * 0.02f * Time.deltaTime;
						
							break;
						
						case CameraMovement.right:
						
							moved = true;
							x += xSpeed * distance * 0.02f * Time.deltaTime;
						
							break;
						
						case CameraMovement.left:
						
							moved = true;
							x -= xSpeed * distance * 0.02f * Time.deltaTime;
						
							break;
						
						case CameraMovement.zoomIn:
						
							zoomed = true;
							d = zoomRate * (Time.deltaTime);
							distance = Mathf.Clamp(distance - d, distanceMin, distanceMax);
							
							break;
						
						case CameraMovement.zoomOut:
							
							zoomed = true;
							d = -zoomRate * (Time.deltaTime);
							distance = Mathf.Clamp(distance - d, distanceMin, distanceMax);
						
							break;
					}
					
					// The state falls back to freeDrag after this frame, so each Move call gives
					// one step.
					y = ClampAngle(y, yMinLimit, yMaxLimit);
					rotation = Quaternion.Euler(y, x, 0);
					
					currentStatus = status.freeDrag;
					
					break;
				
				case status.reseting:
					
					// rotation holds the transform's current rotation here.
					float angle = Quaternion.Angle(rotation, iniRotation);
					
					// Exact equality can hold because the zoom branches clamp to iniDistance. init
					// then re-reads the angles, so dragging continues from the eased pose.
					if(angle < 1.0f && distance == iniDistance)
					{
						init();
						currentStatus = status.freeDrag;
					}
					else
					{
						if(Quaternion.Angle(rotation, iniRotation) >= 1.0f)
						{
							moved = true;
							// Lerp factor deltaTime*zoomRate: at 60 fps and 2.0 each frame covers
							// about 3.3% of the remaining angle, easing out.
							rotation = Quaternion.Lerp(rotation, iniRotation, Time.deltaTime*zoomRate);
						}
						
						if(distance != iniDistance)
						{
							zoomed = true;
							if(distance > iniDistance)
							{
								// Using iniDistance as the clamp bound stops the value from
								// overshooting the target.
								distance = Mathf.Clamp(distance - (zoomRate * Time.deltaTime), iniDistance, distanceMax);
							}
							else
							{
								distance = Mathf.Clamp(distance + (zoomRate * Time.deltaTime), distanceMin, iniDistance);
							}
						}
					}
					break;
			}
			
			if(moved || zoomed)
			{
				
				if(moved)
				{
					transform.rotation = rotation;
				}
				
                    RaycastHit hit;
                    // On zoom frames, a collider between target and camera shortens distance by
                    // the hit's distance from the target.
                    if (zoomed && Physics.Linecast(target.position, transform.position, out hit))
                    {
                        distance -= hit.distance;
                    }
				
				// The camera sits distance units behind the target along the rotation's back axis.
				Vector3 disp = new Vector3(0, 0,  -distance);
				position = rotation * disp + target.position;
				
				transform.position = position;
            
			}
		}
    }
    
    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps once by 360, then clamps: y = 370 becomes 10, which stays 10 within [-20, 80].
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
    
    public void restart()
    {
		y = 0f;
		x = 0f;
		distance = iniDistance;
		transform.rotation = iniRotation;
		transform.position = initPosition;
		currentStatus = status.exhibit;
		// Runs LateUpdate at once, so the exhibit pose is applied this frame.
		LateUpdate();
	}
	
	public void move(CameraMovement movement)
	{
		// Moves are ignored while resetting, so the reset runs to completion.
		if(currentStatus != status.reseting)
		{
			currentOption = movement;
			currentStatus = status.usingController;
		}
	}
	

	public static void Move(CameraMovement movement)
	{
		instance.move(movement);
	}
	
	
	public void reset()
	{
		currentStatus = status.reseting;
	}
	
	public static void Reset()
	{
		instance.reset();
	}

	public static Vector2 FixTouchDelta(Touch aT)
    {
        // Ratio of frame time to the touch's own delta time; a zero touch delta gives NaN or
        // infinity, and then the factor is 1.
        float fixFactor = Time.deltaTime / aT.deltaTime;
        if (float.IsNaN(fixFactor) || float.IsInfinity(fixFactor))
            fixFactor = 1.0f;

        // Returns the touch delta scaled to one frame, in GUI-scale units, divided by
        // GUIWrapper.ScaleBase.
        return new Vector2(aT.deltaPosition.x * fixFactor / GUIWrapper.ScaleBase, aT.deltaPosition.y * fixFactor / GUIWrapper.ScaleBase);
    }
	
}
