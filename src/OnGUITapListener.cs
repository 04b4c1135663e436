/// <summary>
/// Receives the taps on a GUIWrapper: a full click, the press and the release.
/// </summary>
public interface OnGUITapListener {
	void onClickButton(GUIWrapper button);
	void onPushButton(GUIWrapper button);
	void onReleaseButton(GUIWrapper button);
}
