/*
 * Loads a wheel catalogue from JSON into static tables and a tree of brands, models, colours,
 * diameters, sizes and search entries, then answers lookups over that tree. init parses the data
 * only once. It fills the position, diameter and colour tables before the products, because the
 * Color and Size constructors read the colour and position tables to set display names. At every
 * level the JSON gives a single entry as an object and several entries as an array, so each fill
 * method handles both shapes. The query methods walk the static wheels array directly, so init
 * must run before any of them.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public static class WheelData
{
	/// <summary>
	/// One brand and its models. fillModels assigns models after construction.
	/// </summary>
	public class Wheel
	{
		public string brand;
		
		public Model[] models;
		
		public Wheel( string brand )
		{
			this.brand = brand;
		}
	}
	
	/// <summary>
	/// brand is copied from the owning Wheel, and fillColors assigns colors after construction.
	/// </summary>
	public class Model
	{
		public string brand;
		public string model;
		public Color[] colors;
		public bool has3D;
		
		public Model( string brand, string model, bool has3D )
		{
			this.brand = brand;
			this.model = model;
			this.has3D = has3D;
		}
	}
	
	/// <summary>
	/// A numeric colour id with its diameters. The display name comes from the static colour table
	/// when the object is constructed.
	/// </summary>
	public class Color
	{
		public int color;
		
		public Diameter[] diameters;
		
		public string colorName;
		
		public Color ( int color )
		{
			this.color = color;
			// This needs fillColors(JSONObject) to have filled the static table already. An id
			// that is not in the table gets an empty name.
			colorName = getColorName ();
		}
		
		private string getColorName ()
		{
			foreach ( ColorDescription cd in colors ) {
				if ( cd.color == color ) {
					return cd.description;
				}
			}
			return string.Empty;
		}
	}
	
	public class Diameter
	{
		public int diameter;
		
		public Size[] sizes;
		
		public Diameter( int diameter )
		{
			this.diameter = diameter;
		}
	}
	
	public class Size
	{
		public string size;
		public string position;
		public string positionName;
		public int hole;
		
		public Search[] searchs;
		
		public int version;
		
		public Size( string size, string position, int hole, int version )
		{
			this.size = size;
			this.position = position;
			this.hole = hole;
			// The static positions table must already be filled. An unknown position code gives an
			// empty name.
			positionName = getPositionName ();
			
			this.version = version;
		}
		
		private string getPositionName ()
		{
			foreach ( PositionDescription pd in positions ) {
				if ( pd.position == position ) {
					return pd.description;
				}
			}
			return string.Empty;
		}
	}
	
	/// <summary>
	/// One fitment record: pcd, et, and a bore string that ends in ';'.
	/// </summary>
	public class Search
	{
		public float pcd;
		public int et;
		public string bores;
		
		public Search( float pcd, int et, string bores )
		{
			this.pcd = pcd;
			this.et = et;
			this.bores = bores;
		}
	}
	
	/// <summary>
	/// This stays null until init fills it, and every query method iterates it without a null
	/// check.
	/// </summary>
	private static Wheel[] wheels = null;
	
	private static PositionDescription[] positions;
	
	private static int[] diameters;
	
	private static ColorDescription[] colors;
	
	/// <summary>
	/// init runs only once, so later calls change nothing, even with different JSON.
	/// </summary>
	private static bool isLoaded = false;
	
	public static void init ()
	{
		// Reads the raw text of the synced wheel data file and parses it before handing it to the
		// overload below.
		string content = AssetRawManager.getTextData (SyncData.wheelDataFile);
		JSONObject data = new JSONObject ( content );
		init (data);
	}
	
	public static void init (JSONObject wheelData)
	{
		// The order matters: the Color and Size constructors called inside fillProducts look up
		// names in the positions and colors tables.
		if (!isLoaded) {
			fillPositions (wheelData);
			fillDiameters (wheelData);
			fillColors (wheelData);
			fillProducts (wheelData);
			
			isLoaded = true;
		}
	}
	
	private static void fillProducts (JSONObject wheelData)
	{
		// A single wheel arrives as a JSON object and several arrive as an array. No other type is
		// handled.
		switch (wheelData ["dataroot"] ["wheel"].type) {
		case JSONObject.Type.OBJECT:
			wheels = new Wheel[1];
			
			string brand = wheelData ["dataroot"] ["wheel"] ["brand"].str;
			wheels [0] = new Wheel (brand);
			fillModels (wheelData ["dataroot"] ["wheel"] ["wheel_model"], wheels [0]);
			break;
		case JSONObject.Type.ARRAY:
			wheels = new Wheel[wheelData ["dataroot"] ["wheel"].list.Count];
			
			int b = 0;
			foreach ( JSONObject wheel in wheelData ["dataroot"] ["wheel"].list ) {
				brand = wheel ["brand"].str;
				wheels [b] = new Wheel (brand);
				fillModels (wheel ["wheel_model"], wheels [b]);
				b++;
			}
			break;
		}
	}
	
	private static void fillModels (JSONObject wheelModels, Wheel wheel)
	{
		string model;
		bool has3D = false;
		
		switch (wheelModels.type) {
		case JSONObject.Type.OBJECT:
			wheel.models = new Model[1];
			
			model = wheelModels ["model"].str;
			// has3D is true only when the field parses to 1. A non-numeric string makes int.Parse
			// throw.
			has3D = int.Parse (wheelModels ["has3D"].str) == 1;
			wheel.models [0] = new Model (wheel.brand, model, has3D);
			fillColors (wheelModels ["wheel_color"], wheel.models [0]);
			break;
		case JSONObject.Type.ARRAY:
			wheel.models = new Model[wheelModels.list.Count];
			
			int b = 0;
			foreach ( JSONObject wheelModel in wheelModels.list ) {
				model = wheelModel ["model"].str;
				has3D = int.Parse (wheelModel ["has3D"].str) == 1;
				wheel.models [b] = new Model (wheel.brand, model, has3D);
				fillColors (wheelModel ["wheel_color"], wheel.models [b]);
				b++;
			}
			break;
		}
	}
	
	private static void fillColors (JSONObject modelColors, Model model)
	{
		switch (modelColors.type) {
		case JSONObject.Type.OBJECT:
			model.colors = new Color[1];
			
			var colorId = int.Parse (modelColors ["color"].str);
			model.colors [0] = new Color (colorId);
			fillDiameters (modelColors ["wheel_diameter"], model.colors [0]);
			break;
		case JSONObject.Type.ARRAY:
			model.colors = new Color[modelColors.list.Count];
			
			int b = 0;
			foreach ( JSONObject modelColor in modelColors.list ) {
				colorId = int.Parse (modelColor ["color"].str);
				model.colors [b] = new Color (colorId);
				fillDiameters (modelColor ["wheel_diameter"], model.colors [b]);
				b++;
			}
			break;
		}
	}
	
	private static void fillDiameters (JSONObject modelDiameters, Color color)
	{
		switch (modelDiameters.type) {
		case JSONObject.Type.OBJECT:
			color.diameters = new Diameter[1];
			
			var diameter = int.Parse (modelDiameters ["diameter"].str);
			color.diameters [0] = new Diameter (diameter);
			fillSizes (modelDiameters ["wheel_size"], color.diameters [0]);
			break;
		case JSONObject.Type.ARRAY:
			color.diameters = new Diameter[modelDiameters.list.Count];
			
			int b = 0;
			foreach ( JSONObject modelDiameter in modelDiameters.list ) {
				diameter = int.Parse (modelDiameter ["diameter"].str);
				color.diameters [b] = new Diameter (diameter);
				fillSizes (modelDiameter ["wheel_size"], color.diameters [b]);
				b++;
			}
			
			// Sorts the diameters in ascending order. For example, 17 against 15 compares as 2, so
			// 15 comes first. The single-object case holds one entry and is not sorted.
			Array.Sort (color.diameters, delegate (Diameter d1, Diameter d2) {
				return d1.diameter - d2.diameter;
			});
			break;
		}
	}
	
	private static void fillSizes (JSONObject modelSizes, Diameter diameter)
	{
		string size;
		string position;
		int hole;
		int version;
		
		switch (modelSizes.type) {
		case JSONObject.Type.OBJECT:
			diameter.sizes = new Size[1];
			
			size = modelSizes ["size"].str;
			position = modelSizes ["position"].str;
			hole = int.Parse (modelSizes ["hole"].str);
			// When the indexer yields null for a missing version field, the version defaults to 0.
			version = modelSizes ["version"] != null ? int.Parse (modelSizes ["version"].str) : 0;
			diameter.sizes [0] = new Size (size, position, hole, version);
			
			fillSearch (modelSizes ["wheel_search"], diameter.sizes [0]);
			
			break;
		case JSONObject.Type.ARRAY:
			diameter.sizes = new Size[modelSizes.list.Count];
			
			int b = 0;
			foreach ( JSONObject modelSize in modelSizes.list ) {
				size = modelSize ["size"].str;
				position = modelSize ["position"].str;
				hole = int.Parse (modelSize ["hole"].str);
				version = modelSize ["version"] != null ? int.Parse (modelSize ["version"].str) : 0;
				diameter.sizes [b] = new Size (size, position, hole, version);
				
				fillSearch (modelSize ["wheel_search"], diameter.sizes [b]);
				b++;
			}
			break;
		}
	}
	
	private static void fillSearch (JSONObject modelSearch, Size size)
	{
		switch (modelSearch.type) {
		case JSONObject.Type.OBJECT:
			size.searchs = new Search[1];
			
			// The data always writes pcd with a dot, whatever the device's culture.
			float pcd = float.Parse (modelSearch ["pcd"].str, CultureInfo.InvariantCulture);
			int et = int.Parse (modelSearch ["et"].str);
			// getModelsBy tests bores with Contains, which is a substring test. So the argument
			// '57.1;' matches the stored '57.1;'.
			string bore = modelSearch ["bore"].str + ";";
			size.searchs [0] = new Search (pcd, et, bore);
			break;
		case JSONObject.Type.ARRAY:
			size.searchs = new Search[modelSearch.list.Count];
			
			int b = 0;
			foreach ( JSONObject wheelSearch in modelSearch.list ) {
				pcd = float.Parse (wheelSearch ["pcd"].str, CultureInfo.InvariantCulture);
				et = int.Parse (wheelSearch ["et"].str);
				bore = wheelSearch ["bore"].str + ";";
				size.searchs [b] = new Search (pcd, et, bore);
				b++;
			}
			break;
		}
	}
	
	/// <summary>
	/// Maps a position code from the data to its display text.
	/// </summary>
	public class PositionDescription
	{
		public string position;
		public string description;
		
		public PositionDescription( string position, string description )
		{
			this.position = position;
			this.description = description;
		}
	}
	
	/// <summary>
	/// Fills the static position table from dataroot.position. It must run before fillProducts so
	/// Size can resolve its names.
	/// </summary>
	private static void fillPositions (JSONObject wheelData)
	{
		switch (wheelData ["dataroot"] ["position"].type) {
		case JSONObject.Type.OBJECT:
			positions = new PositionDescription[1];
			
			string position = wheelData ["dataroot"] ["position"] ["position"].str;
			string description = wheelData ["dataroot"] ["position"] ["description"].str;
			positions [0] = new PositionDescription (position, description);
			break;
		case JSONObject.Type.ARRAY:
			positions = new PositionDescription[wheelData ["dataroot"] ["position"].list.Count];
			
			int b = 0;
			foreach ( JSONObject wheelPosition in wheelData ["dataroot"] ["position"].list ) {
				position = wheelPosition ["position"].str;
				description = wheelPosition ["description"].str;
				positions [b] = new PositionDescription (position, description);
				b++;
			}
			break;
		}
	}
	
	/// <summary>
	/// This overload reads the dataroot-level diameter list. The two-argument overload fills a
	/// Color's diameters instead.
	/// </summary>
	private static void fillDiameters (JSONObject wheelData)
	{
		switch (wheelData ["dataroot"] ["diameter"].type) {
		case JSONObject.Type.OBJECT:
			diameters = new int[1];
			
			var diameter = int.Parse (wheelData ["dataroot"] ["diameter"] ["diameter"].str);
			diameters [0] = diameter;
			break;
		case JSONObject.Type.ARRAY:
			diameters = new int[wheelData ["dataroot"] ["diameter"].list.Count];
			
			int b = 0;
			foreach ( JSONObject wheelDiameter in wheelData ["dataroot"] ["diameter"].list ) {
				diameter = int.Parse (wheelDiameter ["diameter"].str);
				diameters [b] = diameter;
				b++;
			}
			break;
		}
	}
	
	/// <summary>
	/// Maps a colour id to its display text, and Color's constructor looks it up.
	/// </summary>
	public class ColorDescription
	{
		public int color;
		public string description;
		
		public ColorDescription ( int color, string description )
		{
			this.color = color;
			this.description = description;
		}
	}
	
	/// <summary>
	/// This overload fills the static colour table from dataroot.color. The two-argument overload
	/// fills a Model's colours.
	/// </summary>
	private static void fillColors (JSONObject wheelData)
	{
		switch (wheelData ["dataroot"] ["color"].type) {
		case JSONObject.Type.OBJECT:
			colors = new ColorDescription[1];
			
			var colorId = int.Parse (wheelData ["dataroot"] ["color"] ["color"].str);
			var description = wheelData ["dataroot"] ["color"] ["description"].str;
			colors [0] = new ColorDescription (colorId, description);
			break;
		case JSONObject.Type.ARRAY:
			colors = new ColorDescription[wheelData ["dataroot"] ["color"].list.Count];
			
			int b = 0;
			foreach ( JSONObject wheelColor in wheelData ["dataroot"] ["color"].list ) {
				colorId = int.Parse (wheelColor ["color"].str);
				description = wheelColor ["description"].str;
				colors [b] = new ColorDescription (colorId, description);
				b++;
			}
			break;
		}
	}
	
	/// <summary>
	/// Finds models that have a colour with a size of diameter diam, where a search entry has
	/// exactly this pcd, one of the ets, and a bore containing bore. Each model is returned once.
	/// colors receives every matching colour, so two matching colours of one model give one model
	/// entry and two colour entries.
	/// </summary>
	public static Model[] getModelsBy (int diam, float pcd, int[] ets, string mont, string bore, out Color[] colors)
	{
		bool addModel;
		bool addColor;
		
		ArrayList md = new ArrayList ();
		ArrayList cl = new ArrayList ();
		
		foreach ( Wheel wheel in wheels ) {
			foreach ( Model model in wheel.models ) {
				addModel = false;
				foreach ( Color color in model.colors ) {
					addColor = false;
					
					foreach ( Diameter diameter in color.diameters ) {
						if ( diameter.diameter == diam ) {
							foreach ( Size size in diameter.sizes ) {
								foreach ( Search search in size.searchs ) {
									foreach ( var et in ets ) {
										// pcd uses exact float equality, so the caller's value
										// must equal the float parsed with the invariant culture.
										if ( search.pcd == pcd && search.et == et ) {
											// mont "POS" accepts any size position, "ANT" accepts
											// only sizes marked "ANT", and any other value matches
											// nothing.
											if ( mont == "POS" || ( mont == "ANT" && size.position == "ANT" ) ) {
												if ( search.bores.Contains ( bore ) ) {
													// addModel covers all colours of this model, so the
													// model is listed once. addColor is reset for each
													// colour.
													if ( !addModel ) {
														md.Add ( model );
														addModel = true;
													}
													
													cl.Add ( color );
													addColor = true;
													// This leaves only the et loop. The checks below
													// then leave the search and size loops for this
													// diameter.
													break;
												}
											}
										}
									}
									if ( addModel && addColor ) {
										break;
									}
								}
								if ( addModel && addColor ) {
									break;
								}
							}
						}
					}
				}
			}
		}
		
		colors = (Color[])cl.ToArray ( typeof(Color) );
		return (Model[])md.ToArray ( typeof(Model) );
	}
	
	/// <summary>
	/// Collects the models of every wheel whose brand equals a listed brand. A brand listed twice
	/// adds its models twice, and an unknown brand adds nothing.
	/// </summary>
	public static Model[] getModelsByBrands (string[] brands)
	{
		ArrayList md = new ArrayList ();
		
		foreach ( Wheel wheel in wheels ) {
			foreach ( var brand in brands ) {
				if ( wheel.brand == brand ) {
					md.AddRange ( wheel.models );
				}
			}
		}
		
		return (Model[])md.ToArray ( typeof(Model) );
	}
	
	/// <summary>
	/// Returns every model across all brands in file order.
	/// </summary>
	public static Model[] getAllModels ()
	{
		ArrayList md = new ArrayList ();
		
		foreach ( Wheel wheel in wheels ) {
			md.AddRange ( wheel.models );
		}
		
		return (Model[])md.ToArray ( typeof(Model) );
	}
	
	/// <summary>
	/// Returns the model's first colour with this id, or null if there is none.
	/// </summary>
	public static Color getColor (Model model, int colorId)
	{
		foreach (Color color in model.colors) {
			if (color.color == colorId) {
				return color;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Counts colours, not models, among models whose has3D equals the flag. For example, two 3D
	/// models with 3 and 2 colours give 5. A null array gives 0.
	/// </summary>
	public static int getModelsCount (Model[] models, bool has3D)
	{
		int i = 0;
		if ( models != null ) {
			for ( int c = 0; c < models.Length; c++ ) {
				for ( int k = 0; k < models [c].colors.Length; k++ ) {
					i = models [c].has3D == has3D ? i + 1 : i;
				}
			}
		}
		return i;
	}
	
	/// <summary>
	/// Counts every size entry under all 3D models in the loaded catalogue. For example, one colour
	/// with two diameters of three sizes each adds 6.
	/// </summary>
	public static int get3DModelCount (Model[] models)
	{
		int total = 0;
		
		foreach ( Wheel wheel in wheels ) {
			foreach ( Model model in wheel.models ) {
				if ( model.has3D ) {
					foreach ( Color color in model.colors ) {
						foreach ( Diameter diameter in color.diameters ) {
							foreach ( Size size in diameter.sizes ) {
								total++;
							}
						}
					}
				}
			}
		}
		return total;
	}
}
