/*
 * Builds the scrollable list of wheel buttons, one for each model colour, and moves the selection
 * back or forward. Awake stores a single static instance and creates the buttons. The static
 * OnButtonSelected and the gesture listener both reach the selector that woke last. In AR mode
 * only 3D models get buttons and swipes change the product, and OnDestroy removes the listener.
 */
using UnityEngine;

public class WheelSelectorScript : MonoBehaviour
{
	public WheelButtonScript buttonPrefab;
	public int buttonSeparation;
	
	private WheelButtonScript[] wheelButtons;
	private GUIManager GUIManagerWrapper;
	private DragGroup drag;
	
	private static WheelSelectorScript instance = null;
	
	private void Awake ()
	{
		instance = this;
		
		drag = GetComponent <DragGroup> ();
		generateButtons ();
	}
	
	private void Start ()
	{
		if ( CatalogManager.Mode == CatalogMode.AR ) {
			// Swipe gestures are installed only in AR mode.
			GUIManager.gestureListener = new SelectorGestureListener ();
		}
	}
	
	private void OnDestroy ()
	{
		GUIManager.gestureListener = null;
	}
	
	private void generateButtons ()
	{
		WheelData.Model[] models = AppConfig.usingConfigSelection
			? AppConfig.models
			: WheelData.getAllModels ();
		
		bool ar = CatalogManager.Mode == CatalogMode.AR;
		
		// AR mode counts only the colours of 3D models, and otherwise all colours count. In
		// configuration mode this is an upper bound that the Resize at the end trims.
		int total = ar
			? WheelData.getModelsCount ( models, true)
			: WheelData.getModelsCount ( models, true) + WheelData.getModelsCount ( models, false);
		
		wheelButtons = new WheelButtonScript[ total ];

		int index = 0;

		if ( AppConfig.usingConfigSelection ) {
			int c = 0;
			foreach ( WheelData.Model model in models ) {
				foreach ( WheelData.Color color in model.colors ) {
					// Colours are matched by reference and in order, so AppConfig.colors must
					// follow the models' colour order. Matching stops once every listed colour is
					// found; a listed colour without 3D in AR mode is passed over without a button.
					if ( color == AppConfig.colors [c] ) {
						if ( !ar || model.has3D ) {
							WheelButtonScript button = (WheelButtonScript)Instantiate ( buttonPrefab );
							button.transform.parent = transform;
							// index is the button's place in wheelButtons, and the previous/next
							// methods and the scroll rely on it.
							button.initButton ( model, color.color, index, drag.verticalDrag );
							
							wheelButtons [index] = button;
							index++;
						}
						c++;
						
						if ( c == AppConfig.colors.Length ) {
							break;
						}
					}
				}
				if ( c == AppConfig.colors.Length ) {
					break;
				}
			}
		}
		else {
			foreach ( WheelData.Model model in models ) {
				foreach ( WheelData.Color color in model.colors ) {
					if ( !ar || model.has3D ) {
						WheelButtonScript button = (WheelButtonScript)Instantiate ( buttonPrefab );
						button.transform.parent = transform;
						button.initButton ( model, color.color, index, drag.verticalDrag );
						
						wheelButtons [index] = button;
						index++;
					}
				}
			}
		}
		// The configurator's selection may list fewer colours than the models have.
		System.Array.Resize ( ref wheelButtons, index );
	}
	
	public static void OnButtonSelected ()
	{
		instance.onButtonSelected ();
	}
	
	public void onButtonSelected ()
	{
		WheelVariations.FillDiameters ();

		// Scrolls to the selected button only when it is off-screen.
		if (!WheelButtonScript.selected.GetComponent <GUIWrapper> ().Visible)
		{
			GetComponent <DragGroup> ().setScrollPos (WheelButtonScript.selected.getIndex ());
		}
	}
	
	public void loadPreviousProduct ()
	{
		// With nothing selected, index is -1, so next picks button 0 and previous does nothing.
		int index = WheelButtonScript.selected != null
			? WheelButtonScript.selected.getIndex ()
			: -1;
		
		if ( index - 1 >= 0 && index - 1 < wheelButtons.Length ) {
			wheelButtons [index - 1].onClickButton ();
		}
	}
	
	public void loadNextProduct ()
	{
		int index = WheelButtonScript.selected != null
			? WheelButtonScript.selected.getIndex ()
			: -1;
		
		if ( index + 1 >= 0 && index + 1 < wheelButtons.Length ) {
			wheelButtons [index + 1].onClickButton ();
		}
	}
	
	private class SelectorGestureListener : GUIManager.OnGestureListener
	{
		/// <summary>
		/// A right swipe goes to the previous product and a left swipe goes to the next one.
		/// </summary>
		public void onGestureRight ()
		{
			instance.loadPreviousProduct ();
		}
		
		public void onGestureLeft ()
		{
			instance.loadNextProduct ();
		}
	}
}
