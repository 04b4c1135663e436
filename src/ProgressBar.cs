/*
 * Shows progress as a title, a text label and a fill bar whose x scale stands for the fraction
 * done. The bar is hidden at Start. init resets the fill and shows the bar, and setProgress
 * updates the fill and the label together.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {

	public GUIWrapper progressTitle;
	public GUIWrapper progressInfo;
	public GUIWrapper fillBar;

    private float scaleFactor;

	void Start ()
    {
        // Example: a 1080 wide screen and a 540 wide bar give a factor of 2, so a percent of 0.5
        // sets an x scale of 1.
        scaleFactor = Screen.width / fillBar.ScreenRect.width;
        RenderUtils.setVisible(GetComponent<GUIWrapper>(), false);
	}
	
	public void setProgressTitle(string title)
    {
		progressTitle.SetText = title;
	}

	public void init()
    {
        // Resets the x scale to 1 and keeps the texture's y scale.
        fillBar.SetScale = new Vector2(1, fillBar.textureScale.y); 
        RenderUtils.setVisible(GetComponent<GUIWrapper>(), true);
	}

	public void setProgressInfo(string info)
    {
		progressInfo.SetText = info;
	}

	public void fillProgress(float percent)
    {
        fillBar.Visible = true;
        fillBar.SetScale = new Vector2(scaleFactor * percent, fillBar.textureScale.y);
	}

	public void setProgress(float percent, string info)
    {
		fillProgress(percent);
        setProgressInfo(info);
	}
}
