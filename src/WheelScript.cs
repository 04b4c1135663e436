/*
 * Lets the user drag two wheel overlays, the ant wheel and the other one, and pinch to scale them.
 * Their positions and scale live in static fields shared by both instances, so a recreated wheel
 * comes back where it was left. Init must fill those fields before Start reads them, because they
 * are otherwise zero. Start applies the stored scale and position. Update moves the focused wheel
 * with one finger and rescales both wheels with two.
 */
using UnityEngine;

public class WheelScript : MonoBehaviour
{
	/// <summary>
	/// These are the defaults that Init copies into the static state.
	/// </summary>
	public static float initScale = 0.25f;
	public static float initAntX = 338f;
	public static float initPosX = 838f;
	public static float initY = 310f;
	public static float initAntZ = -2;
	public static float initPosZ = -5;
	
	public GUIWrapper backgroundBlack;
	public GUIWrapper backgroundBrake;
	
	private GUIWrapper wheel;
	private float distanceInitial;
	private float scaleInitial;
	private float xOffset;
	private float yOffset;
	
	private static float wheelTextureScale;
	private static float posAntX;
	private static float posAntY;
	private static float posPosX;
	private static float posPosY;
	
	private static float backgroundBlackScaleInitial;
	private static float backgroundBrakeScaleInitial;
	
	public bool ant;
	
	private void Start ()
	{
		backgroundBlackScaleInitial = backgroundBlack.textureScale.x;
		backgroundBrakeScaleInitial = backgroundBrake.textureScale.x;
		wheel = transform.GetComponent <GUIWrapper> ();
		wheel.listener = new WheelButtonListener (this);
		
		float scale = wheelTextureScale;
		wheel.SetScale = new Vector2 (scale, scale);
		// Each background scales as its own initial texture scale times the wheel scale, for
		// example 2 × 0.25 = 0.5.
		backgroundBlack.SetScale = new Vector2 (backgroundBlackScaleInitial * scale, backgroundBlackScaleInitial * scale);
		backgroundBrake.SetScale = new Vector2 (backgroundBrakeScaleInitial * scale, backgroundBrakeScaleInitial * scale);
		wheel.SetPosition = new Vector3 (ant ? posAntX : posPosX, ant ? posAntY : posPosY, ant ? initAntZ : initPosZ);
	}
	
	private void Update ()
	{
		if (GUIManager.Focused == wheel)
		{
			if (Input.GetTouch (0).phase == TouchPhase.Began)
			{
				// The offsets keep the grab point under the finger. Touch positions are divided by
				// ScaleBase to convert them to GUI units.
				xOffset = Input.GetTouch (0).position.x / GUIWrapper.ScaleBase - wheel.position.x;
				yOffset = Input.GetTouch (0).position.y / GUIWrapper.ScaleBase - wheel.position.y;
			}
			else if (Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Moved)
			{
				Vector3 newPos = new Vector3 (
					Input.GetTouch (0).position.x / GUIWrapper.ScaleBase - xOffset,
					Input.GetTouch (0).position.y / GUIWrapper.ScaleBase - yOffset,
					wheel.position.z);
				
				float maxWidth = Screen.width / GUIWrapper.ScaleBase;
				float maxHeight = Screen.height / GUIWrapper.ScaleBase;

                // Clamps x to [25, maxWidth − 150] and y to [185, maxHeight − 115]. If the screen
                // is too small for both limits, the Max applied second wins.
                newPos.x = Mathf.Min(newPos.x, maxWidth - 150);
                newPos.x = Mathf.Max(newPos.x, 25);

                newPos.y = Mathf.Min(newPos.y, maxHeight - 115);
                newPos.y = Mathf.Max(newPos.y, 185);

				wheel.SetPosition = newPos;
				
				// Only this wheel's own static pair is updated, so the other wheel keeps its
				// position.
				if (ant)
				{
					posAntX = newPos.x;
					posAntY = newPos.y;
				}
				else
				{
					posPosX = newPos.x;
					posPosY = newPos.y;
				}
				
				wheel.SetColor = new Color (0.8f, 0.8f, 0.5f);
			}
		}
		else
		{
			// A wheel that is not focused is drawn grey, and one being dragged gets the tint set
			// above.
			wheel.SetColor = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		}
		
		//PINZA
		if (Input.touchCount > 1 
			&& (Input.GetTouch (0).phase == TouchPhase.Began || Input.GetTouch (1).phase == TouchPhase.Began))
		{
			Vector2 first = Input.GetTouch (0).position;
			Vector2 second = Input.GetTouch (1).position;
			
			// When a second finger lands, this records the finger spacing and the current scale as
			// the base for the ratio below.
			distanceInitial = Vector2.Distance (first, second);
			scaleInitial = wheel.textureScale.x;
		}
		else if (Input.touchCount > 1 
			&& (Input.GetTouch (0).phase == TouchPhase.Moved || Input.GetTouch (1).phase == TouchPhase.Moved))
		{
			Vector2 first = Input.GetTouch (0).position;
			Vector2 second = Input.GetTouch (1).position;
			
			float distanceCurrent = Vector2.Distance (first, second);
			// The new scale grows in proportion to the finger spread. For example, a wheel at 0.25
			// with fingers 200 px apart reaches 0.5 when they spread to 400 px.
			float alfa = distanceCurrent * scaleInitial / distanceInitial;
			
			SetScale (alfa);
			
		}
	}
	
	/// <summary>
	/// Clamps the scale to 0.1–1.0 and stores it for later Starts. It then applies the scale to
	/// both wheels and both pairs of backgrounds, so pinching either wheel resizes both.
	/// </summary>
	private static void SetScale (float scale)
	{
		scale = Mathf.Max (scale, 0.1f);
		scale = Mathf.Min (scale, 1.0f);
		wheelTextureScale = scale;
		Configurator.wheelAnt.SetScale = new Vector2 (scale, scale);
		Configurator.wheelPos.SetScale = new Vector2 (scale, scale);
		
		WheelScript ant =  Configurator.wheelAnt.GetComponent <WheelScript> ();
		WheelScript position = Configurator.wheelPos.GetComponent <WheelScript> ();
		
		position.backgroundBlack.SetScale = 
			ant.backgroundBlack.SetScale = 
				new Vector2 (backgroundBlackScaleInitial * scale, backgroundBlackScaleInitial * scale);
		
		position.backgroundBrake.SetScale =
			ant.backgroundBrake.SetScale = 
				new Vector2 (backgroundBrakeScaleInitial * scale, backgroundBrakeScaleInitial * scale);
	}
	
	public static void ZoomIn ()
	{
		// Called once per frame, this grows the scale by 0.5 per second, starting from the ant
		// wheel's current scale.
		float scale = Configurator.wheelAnt.textureScale.x + Time.deltaTime * 0.5f;
		SetScale (scale);
	}
	
	public static void ZoomOut ()
	{
		float scale = Configurator.wheelAnt.textureScale.x + Time.deltaTime * -0.5f;
		SetScale (scale);
	}
	
	public static void Init ()
	{
		wheelTextureScale = initScale;
		posAntX = initAntX;
		posAntY = initY;
		posPosX = initPosX;
		posPosY = initY;
	}
	
	/// <summary>
	/// Its handlers are empty, and Update handles dragging through GUIManager.Focused instead.
	/// </summary>
	private class WheelButtonListener : OnGUITapListener
	{
		private WheelScript parent;
		
		public WheelButtonListener (WheelScript _p)
		{
			parent = _p;
		}
		
		public void onClickButton (GUIWrapper button)
		{
		}
		
		public void onPushButton (GUIWrapper wheel)
		{
		}
		
		public void onReleaseButton (GUIWrapper button)
		{
		}
	}
}
