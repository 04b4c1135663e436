/*
 * Writes the selected wheel's description and its diameter list into two text elements, each with
 * a shadow copy, through a static instance set in Awake, so neither setInfo can run before Awake.
 */
using UnityEngine;

public class WheelInfo : MonoBehaviour {
	
	private static WheelInfo instance;
	public GUIWrapper info;
	public GUIWrapper infoShadow;
	public GUIWrapper diametersWrapper;
	public GUIWrapper diametersShadow;

	void Awake(){
		instance = this;
	}

	public static void setInfo(string modelName, string size, string positionName, string color){
		// For ("M", "18", "Rear", "Black") this gives "M 18 (Rear) Black"; an empty position name
		// drops the bracket.
		string text	= modelName + " " + size + (positionName != string.Empty ? " (" + positionName + ")" : string.Empty) + " " + color;
		instance.info.SetText	= text;
		instance.infoShadow.SetText	= text;

		text				= string.Empty;
		instance.diametersWrapper.SetText	= text;
		instance.diametersShadow.SetText	= text;
	}

	public static void setInfo(string modelName, string color, string[] diameters){
		string text	= modelName + " " + color;
		instance.info.SetText	= text;
		instance.infoShadow.SetText	= text;

		text				= string.Join(", ", diameters);
		instance.diametersWrapper.SetText	= text;
		instance.diametersShadow.SetText	= text;
	}
}
