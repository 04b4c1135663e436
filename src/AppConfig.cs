/// <summary>
/// App-wide settings and the choices that outlive a scene: the build index of each scene, the
/// language of the texts and the configurator's selection.
/// </summary>
public static class AppConfig {

	/// <summary>
	/// Build index of each scene.
	/// </summary>
	public enum Scenes{
		SyncData = 0,
		Mainmenu,
		Configurator,
		Catalog3D,
		CatalogRA,
		Terms
	}

	/// <summary>
	/// Column of Messages for each language; Spanish is the first one.
	/// </summary>
	public enum Language{ es, en }

	public static Language lang = Language.es;

	/// <summary>
	/// Models and colours found by the configurator, null when the catalogue is browsed without it.
	/// </summary>
	public static WheelData.Model[] models;
	public static WheelData.Color[] colors;
	public static int indexModelSelected;
	public static bool usingConfigSelection;
	public static int selectedDiameter;
}
