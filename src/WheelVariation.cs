/*
 * Variation holds the sizes of one wheel diameter for a model and colour, copied from WheelData,
 * and tracks which size is selected by mount position. WheelVariation is the diameter button
 * component that owns one Variation, shows its label and selection icon, and exposes the selected
 * size's values as properties. Those properties read selectedSize, so setSize must have run first.
 */
using UnityEngine;

public class Variation{
	public class Size {
		public const string ant = "ANT";
		public const string pos = "POS";
		public string	size;
		public int		hole;
		public string	position;
		public string	positionName;
		public int		version;

		public Size(string size, int hole, string position, string positionName, int version){
			this.size			= size;
			this.hole			= hole;
			this.position		= position;
			this.positionName	= positionName;
			this.version		= version;
		}
	}

	public string	modelName;
	public int		color;
	public string	colorName;
	public bool		has3D;
	public Size[]	sizes;
	public Size		selectedSize;

	/// <summary>
	/// Sizes are copied in order, so index 0 stays the fallback that setSize chooses.
	/// </summary>
	public Variation (string modelName, int color, string colorName, WheelData.Size[] sizes, bool has3D) {
		this.modelName		= modelName;
		this.color			= color;
		this.has3D				= has3D;
		this.colorName		= colorName;
		this.sizes				= new Size[sizes.Length];
		int index				= 0;
		foreach (WheelData.Size size in sizes) {
			this.sizes[index] = new Size(size.size, size.hole, size.position, size.positionName, size.version);
			index++;
		}
	}

	/// <summary>
	/// A later match replaces an earlier one. If nothing has matched by the last element, the first
	/// size is used, but only when no size was selected before, so a size chosen by an earlier call
	/// is kept. With no sizes the loop does not run.
	/// </summary>
	public void setSize(string pos){
		int index = 0;
		foreach (Size size in sizes) {
			if (size.position == pos){
				selectedSize = size;
			}

			index++;
			if (index == sizes.Length) {
				if (selectedSize == null) 
					selectedSize = sizes[0];
			}
		}
	}

	/// <summary>
	/// Returns the name of the last size with that position, or an empty string when none matches.
	/// </summary>
	public string getPositionName (string pos){
		string positionName	= string.Empty;
		foreach (Size size in sizes) {
			if (size.position == pos){
				positionName		= size.positionName;
			}
		}
		return positionName;
	}

	public string getWheelName (){
		// Gives model_size_hole_position_color, for example M_18_5_ANT_2.
		return modelName + "_" + selectedSize.size + "_" + selectedSize.hole + "_" + selectedSize.position + "_" + color;
	}

}
public class WheelVariation : MonoBehaviour {
	
	private Variation wheelVariation;
	public GUIWrapper label;
	public GUIWrapper icon;
	
	public void setVariation (string modelName, int color, string ColorName, WheelData.Size[] sizes, bool has3D) {
		wheelVariation	= new Variation(modelName, color, ColorName, sizes, has3D);
	}

	public void setSize(string pos){
		wheelVariation.setSize(pos);
	}
	public void setText(string _label){
		label.SetText	= _label;
	}
	public void setSelected (bool selected){
		if (selected){
			icon.Selected	= true;
		}else{
			icon.Selected	= false;
		}
	}
	//PROPERTIES
	
	public GUIWrapper guiWrapper {
		get {return gameObject.GetComponent<GUIWrapper>();}
	}
	
	public string wheelName {
		get {return wheelVariation.getWheelName();}
	}
	
	public string modelName {
		get {return wheelVariation.modelName;}
	}
	
	public string selectedSizeName {
		get {return wheelVariation.selectedSize.size;}
	}

	public string selectedPosition {
		get {return wheelVariation.selectedSize.position;}
	}

	public string selectedPositionName {
		get {return wheelVariation.selectedSize.positionName;}
	}

	public int hole {
		get {return wheelVariation.selectedSize.hole;}
	}

	public int color {
		get {return wheelVariation.color;}
	}

	public string colorName {
		get {return wheelVariation.colorName;}
	}

	public Variation.Size[] sizes {
		get {return wheelVariation.sizes;}
	}

	/// <summary>
	/// True only with more than one size, which is when the position switch button is shown.
	/// </summary>
	public bool switchPosition {
		get {
			return wheelVariation.sizes != null && wheelVariation.sizes.Length > 1;
		}
	}

	public bool has3D{
		get {return wheelVariation.has3D;}
	}

	public int version{
		get {return wheelVariation.selectedSize.version;}
	}

	public string getPositionName(string position){
		return wheelVariation.getPositionName(position);
	}
}
