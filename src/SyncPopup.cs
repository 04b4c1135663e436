/*
 * Builds the two sync popup variants and handles their buttons. setPopup fills the title and text
 * by type and creates buttons from the prefab. An error popup gets a single retry button. An
 * update popup gets an update button and a continue button, offset 150 units to the left and
 * right. Each button's listener holds the popup and an action; a click runs the action and then
 * hides the popup. The update action only sets actionConfirmed, which
 * ConnectionHelper.IsSyncConfirmed polls.
 */
using UnityEngine;

public enum PopupType
{
	syncError,
	syncUpdate
}

public class SyncPopup : Popup {

	// Español
	const string errorTitle = "Error de conexión";
	const string updateTitle = "Actualización disponible";
	const string errorText = "Parece que hay un problema con tu\nconexión a internet o con el servidor.\nVerifica que estás conectado.";
	const string updateText = "Se han encontrado nuevas actualizaciones \ndisponibles.\n ¿Deseas actualizar la aplicación?";
	const string retryButtonText = "Reintentar";
	const string updateButtonText = "Actualizar";
	const string cancelButtonText = "Continuar";

	/// <summary>
	/// ConnectionHelper.showPopup compares this value to decide whether to reuse the popup.
	/// </summary>
	public PopupType type;
	public bool actionConfirmed;

	public void setPopup(PopupType popupType)
	{
		type = popupType;
		switch(type){
			case PopupType.syncError:
				title.SetText = errorTitle;
				text.SetText = errorText;
				GUIWrapper retryButton = Instantiate(popupButton) as GUIWrapper;
				retryButton.transform.parent = buttonContainer;
				retryButton.listener = new SyncPopupButtonListener (this, SyncAction.restart);
				// The button label is the GUIWrapper on the button's first child.
				retryButton.transform.GetChild(0).GetComponent<GUIWrapper>().SetText = retryButtonText;
				break;
				
			case PopupType.syncUpdate:
				title.SetText = updateTitle;
				text.SetText = updateText;
				GUIWrapper updateButton = Instantiate(popupButton) as GUIWrapper;
				updateButton.transform.parent = buttonContainer;
				updateButton.listener = new SyncPopupButtonListener (this, SyncAction.update);
				// The offsets of -150 and +150 place the two buttons side by side around the
				// container's center.
				updateButton.position.x -= 150;
				updateButton.transform.GetChild(0).GetComponent<GUIWrapper>().SetText = updateButtonText;
				GUIWrapper cancelButton = Instantiate(popupButton) as GUIWrapper;
				cancelButton.transform.parent = buttonContainer;
				cancelButton.listener = new SyncPopupButtonListener (this, SyncAction.cancelUpdate);
				cancelButton.position.x += 150;
				cancelButton.transform.GetChild(0).GetComponent<GUIWrapper>().SetText = cancelButtonText;
				break;
		}
		
		// Called last, after the buttons are parented into the container.
		base.setPopup();
	}
	
	private class SyncPopupButtonListener : OnGUITapListener {
		SyncPopup parent;
		SyncAction action;
		
		public SyncPopupButtonListener ( SyncPopup parent, SyncAction action ){
			this.parent = parent;
			this.action = action;
		}

		public void onClickButton(GUIWrapper button)
		{
			switch(action)
			{
				case SyncAction.restart:
					// Inside the sync scene, retry restarts init on the live SyncData. From any
					// other scene it sets the forced-sync flag and loads the sync scene, which
					// then treats that sync as forced.
					if ( Application.loadedLevel == (int)AppConfig.Scenes.SyncData ) {
						SyncData.initSync ();
					} else {
						PlayerPrefs.SetInt( ConnectionHelper.forceSyncKey, 1 );
						ChangeSceneManager.LoadScene( AppConfig.Scenes.SyncData );
					}
					break;
					
				case SyncAction.update:
					parent.actionConfirmed = true;
					break;
				
				case SyncAction.cancelUpdate:
					// Continue goes straight to the menu. The forced-sync flag is still unset,
					// because Sync sets it only after confirmation.
					ChangeSceneManager.LoadScene (AppConfig.Scenes.Mainmenu);
					break;			
			}
			
			// The popup is hidden after every action, including actions that load another scene.
			parent.setVisible(false);
		}

		public void onPushButton(GUIWrapper button)
		{
			button.SetColor = parent.selectedColor;
		}

		public void onReleaseButton(GUIWrapper button)
		{
			button.SetColor = parent.normalColor;
		}
	}
}
