/*
 * Builds a dialog that asks the user to confirm quitting. setPopup fills the title and message,
 * clones the button prefab twice into the container, and gives each clone a listener that either
 * quits the application or hides the popup. base.setPopup runs last, after both buttons exist.
 */
using UnityEngine;

public class ExitPopup:Popup
{
	private const string popupTitle = "Cerrar Aplicación";
	private const string popupText = "¿Estás seguro de que deseas salir\nde la aplicación?";
	private const string exitButtonText = "Salir";
	private const string cancelButtonText = "Cancelar";
	public PopupType type;
	
	public bool updatePushed = false;
	
	public void setPopup ()
	{
		title.SetText = popupTitle;
		text.SetText = popupText;
		
		GUIWrapper exitButton = Instantiate ( popupButton ) as GUIWrapper;
		exitButton.transform.parent = buttonContainer;
		exitButton.listener = new ExitPopupButtonListener ( this, true );
		// The clones sit 150 units to either side of the prefab's own x position.
		exitButton.position.x -= 150;
		( exitButton.transform.GetChild ( 0 ) ).GetComponent <GUIWrapper> ().SetText = exitButtonText;
		
		GUIWrapper cancelButton = Instantiate ( popupButton ) as GUIWrapper;
		cancelButton.transform.parent = buttonContainer;
		cancelButton.listener = new ExitPopupButtonListener ( this, false );
		cancelButton.position.x += 150;
		( cancelButton.transform.GetChild ( 0 ) ).GetComponent <GUIWrapper> ().SetText = cancelButtonText;
		
		base.setPopup ();
	}
	
	/// <summary>
	/// One listener class serves both buttons, and the exit flag decides between quitting and
	/// hiding.
	/// </summary>
	private class ExitPopupButtonListener : OnGUITapListener
	{
		private ExitPopup parent;
		private bool exit;
		
		public ExitPopupButtonListener ( ExitPopup parent, bool exit )
		{
			this.parent = parent;
			this.exit = exit;
		}
		
		public void onClickButton ( GUIWrapper button )
		{
			if ( exit ) {
				Application.Quit ();
			}
			else {
				parent.setVisible ( false );
			}
		}
		
		public void onPushButton ( GUIWrapper button )
		{
			// Push and release switch the button between the popup's selected and normal colours.
			button.SetColor = parent.selectedColor;
		}
		
		public void onReleaseButton ( GUIWrapper button )
		{
			button.SetColor = parent.normalColor;
		}
	}
}
