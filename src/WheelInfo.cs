using UnityEngine;

/// <summary>
/// Writes the selected wheel's description and diameter list into both a label and its shadow copy.
/// </summary>
public class WheelInfo : MonoBehaviour {
	
	private static WheelInfo instance;
	public GUIWrapper info;
	public GUIWrapper infoShadow;
	public GUIWrapper diametersWrapper;
	public GUIWrapper diametersShadow;

	void Awake(){
		// Last instance to wake wins; the static setters require one to exist.
		instance = this;
	}

	public static void setInfo(string modelName, string size, string positionName, string color){
		GUIWrapper wrapper	= instance.infoShadow;
		// The position part is left out when the position name is empty.
		string text	= modelName + " " + size + (positionName != string.Empty ? " (" + positionName + ")" : string.Empty) + " " + color;
		instance.info.SetText	= text;
		wrapper.SetText		= text;

		GUIWrapper wrapperDiameters	= instance.diametersShadow;
		// The single-wheel form clears the diameter list.
		text				= string.Empty;
		instance.diametersWrapper.SetText	= text;
		wrapperDiameters.SetText			= text;
	}

	public static void setInfo(string modelName, string color, string[] diameters){
		GUIWrapper wrapper	= instance.infoShadow;
		string text	= modelName + " " + color;
		instance.info.SetText	= text;
		wrapper.SetText		= text;

		GUIWrapper wrapperDiameters	= instance.diametersShadow;
		// Example: diameters 17" and 18" show as 17", 18".
		text				= string.Join(", ", diameters);
		instance.diametersWrapper.SetText	= text;
		wrapperDiameters.SetText			= text;
	}
}
