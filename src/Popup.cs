/*
 * Base for modal popups instantiated from a prefab. Awake finds the title, text and button
 * container by fixed child paths, loads the button prefab, parents itself under the GUIManager and
 * derives its colors. Subclasses fill in the content and then call setPopup, which registers the
 * root wrapper and shows it. destroy unregisters the children and then the root before destroying
 * the GameObject.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	
	protected GUIWrapper popupButton;
	protected GUIWrapper title;
	protected GUIWrapper text;
	protected Transform buttonContainer;
	protected Color normalColor;
	protected Color selectedColor;

	private void Awake()
    {
		title = transform.Find("popupContainer/bgTop/popupTitle").GetComponent<GUIWrapper>();
		text = transform.Find("popupContainer/popupText").GetComponent<GUIWrapper>();
		buttonContainer = transform.Find("popupContainer/buttons");
		popupButton = Resources.Load("popupButton", typeof(GUIWrapper)) as GUIWrapper;
		transform.parent = GUIManager.Instance.transform;

        normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        // The pressed color is the normal color lightened by 0.25 per channel: 0.5 becomes 0.75,
        // and alpha stays 1.
        selectedColor = new Color(normalColor.r + 0.25f, normalColor.g + 0.25f, normalColor.b + 0.25f, normalColor.a);
		// The root wrapper's listener ignores every tap, so touching the popup background does
		// nothing.
		GetComponent<GUIWrapper>().listener = new PopupButtonListener ();
	}

	public virtual void setPopup()
    {
        GUIManager.addElem(GetComponent<GUIWrapper>());
		setVisible(true);
	}

    public void setVisible(bool visible)
    {
        RenderUtils.setVisible(GetComponent<GUIWrapper>(), visible);
    }
	
	public void destroy()
    {
		GUIManager.destroyChildElems(transform);
		GUIManager.delete(transform);
		Destroy(gameObject);
	}

	protected class PopupButtonListener : OnGUITapListener {
		public void onClickButton(GUIWrapper button) { }

		public void onPushButton(GUIWrapper button) { }

		public void onReleaseButton(GUIWrapper button) { }
	}
}
