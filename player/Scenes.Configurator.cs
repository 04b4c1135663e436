// Scene 2, the configurator: the camera that carries Configurator, and the
// prefabs Configurator instantiates for each step (car list, wheel strip, photo, wheels). Every
// script attached is the project's own; the player only creates and wires it.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// 2. Configurator: "Main Camera" with Camera, GUICamera, Configurator, QCARBehaviour (off at
	/// start), GUIScreenCapture; ChangeSceneManager.
	/// </summary>
	private static void ConfiguratorScene()
	{
		GameObject camera = Kit.Camera("Main Camera", true);
		Configurator configurator = Kit.Add<Configurator>(camera);
		QCARBehaviour qcar = Kit.Add<QCARBehaviour>(camera);
		qcar.enabled = false;
		Kit.Add<GUIScreenCapture>(camera);

		Engine.AsAsset(() => {
			configurator.GUIManagerPrefab = Kit.Add<GUIManager>(Kit.Obj("GUIManager", null));

			// Top bar with the step title; bottom bar with the choices made so far (three lines).
			GUIWrapper topBar = Kit.Box("topBar", null, 1024, 100, ANCHOR.TOP, 0, 0, 5, false);
			topBar.fitX = true;
			configurator.topBarPrefab = topBar;
			configurator.topTitlePrefab = Kit.Text("topTitle", null, string.Empty, ANCHOR.CENTER, 0, 0, 1);
			GUIWrapper bottomBar = Kit.Box("bottomBar", null, 1024, 100, ANCHOR.BOTTOM, 0, 0, 5, false);
			bottomBar.fitX = true;
			configurator.bottomBarPrefab = bottomBar;
			configurator.bottomTextPrefab = Kit.Text("bottomText", null, string.Empty, ANCHOR.CENTER, 0, 0, 1);

			// The list zone fills the space between the bars (668 down to 108); its top holds the
			// first button, the next ones 150 lower each, so four 110 high buttons fit.
			configurator.groupCarPrefab = Kit.DragZone("groupCar", 420, 560, ANCHOR.TOP, 0, -104, 1, false);
			configurator.buttonCarPrefab = Kit.ConfigButton("buttonCar", null, 400, 110, ANCHOR.TOP, 0, 0, 1, string.Empty, 0);

			// Menu buttons: Configurator sets their anchors, positions, labels and ids.
			configurator.homePrefab = Kit.ConfigButton("home", null, 160, 60, ANCHOR.TOPRIGHT, 0, 0, 6, "Menú", (int)Configurator.MenuConfigurator.HOME);
			configurator.backPrefab = Kit.ConfigButton("back", null, 160, 60, ANCHOR.TOPLEFT, 0, 0, 6, "Volver", (int)Configurator.MenuConfigurator.BACK);
			configurator.takePrefab = Kit.ConfigButton("take", null, 160, 60, ANCHOR.BOTTOMRIGHT, 0, 0, 6, "Aceptar", (int)Configurator.MenuConfigurator.TAKE_PHOTO);
			configurator.shareIOSPrefab = Kit.ConfigButton("shareIOS", null, 160, 60, ANCHOR.TOP, 0, 0, 6, "Guardar", (int)Configurator.MenuConfigurator.SHARE);
			configurator.shareAndroidPrefab = Kit.ConfigButton("shareAndroid", null, 160, 60, ANCHOR.TOP, 0, 0, 6, "Guardar", (int)Configurator.MenuConfigurator.SHARE);
			configurator.catalogPrefab = Kit.ConfigButton("catalog", null, 160, 60, ANCHOR.BOTTOMRIGHT, 0, 0, 6, "Catálogo", (int)Configurator.MenuConfigurator.CATALOG);

			// The rim strip along the bottom: buttons at x = 25 + 150 i from its left edge.
			GUIWrapper groupWheel = Kit.DragZone("groupWheel", 1024, 150, ANCHOR.BOTTOM, 0, 0, 1, true);
			groupWheel.fitX = true;
			configurator.groupWheelPrefab = groupWheel;
			GUIWrapper buttonWheel = Kit.Box("buttonWheel", null, 64, 64, ANCHOR.TOPLEFT, 25, -43, 1, true);
			Kit.Add<WheelButtonScript>(buttonWheel.gameObject);
			configurator.buttonWheelPrefab = buttonWheel;

			// The car outline shown over the live camera before the photo.
			configurator.baseCarPrefab = Kit.Box("baseCar", null, 1024, 400, ANCHOR.CENTER, 0, 0, 1, false);

			// The photo: no texture until Configurator sets the capture; stretched to the screen,
			// farthest back.
			GUIWrapper photo = Kit.Box("camera", null, 0, 0, ANCHOR.CENTER, 0, 0, -50, false);
			photo.fitX = true;
			photo.fitY = true;
			configurator.cameraPrefab = photo;

			configurator.wheelAntPrefab = cfgWheel("wheelAnt", true);
			configurator.wheelPosPrefab = cfgWheel("wheelPos", false);

			// Zoom: a panel holding the + (ZOOM_IN) and - (ZOOM_OUT) buttons.
			GUIWrapper zoom = Kit.Box("zoom", null, 160, 150, ANCHOR.RIGHT, 0, 0, 6, false);
			Kit.ConfigButton("zoomIn", zoom.transform, 160, 65, ANCHOR.TOP, 0, 0, 1, "+", (int)Configurator.MenuConfigurator.ZOOM_IN);
			Kit.ConfigButton("zoomOut", zoom.transform, 160, 65, ANCHOR.BOTTOM, 0, 0, 1, "-", (int)Configurator.MenuConfigurator.ZOOM_OUT);
			configurator.zoomPrefab = zoom;

			configurator.logoPrefab = Kit.Box("logoWrapper", null, 200, 60, ANCHOR.TOPLEFT, 20, -20, 10, false);
			configurator.loadingPrefab = Kit.LoadingWheel(null);

		});

		Kit.Add<ChangeSceneManager>(Kit.Obj("ChangeSceneManager", null));
	}

	/// <summary>
	/// A wheel over the photo: a touchable element without a texture (Configurator gives it the
	/// rim picture) placed by its centre from the bottom-left of the screen, as WheelScript's
	/// positions are; behind it the black tyre hole and the brake disc, whose authored scale 2
	/// WheelScript multiplies by the wheel's scale.
	/// </summary>
	private static GUIWrapper cfgWheel(string name, bool ant)
	{
		GUIWrapper wheel = Kit.Box(name, null, 0, 0, ANCHOR.CENTER, ant ? 338 : 838, 310, ant ? -2 : -5, true);
		wheel.screenAnchor = ANCHOR.BOTTOMLEFT;
		wheel.textureAnchor = ANCHOR.CENTER;
		WheelScript script = Kit.Add<WheelScript>(wheel.gameObject);
		script.ant = ant;
		GUIWrapper black = Kit.Box("backgroundBlack", wheel.transform, 64, 64, ANCHOR.CENTER, 0, 0, -2, false);
		black.textureScale = new Vector2(2, 2);
		black.color = Color.black;
		GUIWrapper brake = Kit.Box("backgroundBrake", wheel.transform, 48, 48, ANCHOR.CENTER, 0, 0, -1, false);
		brake.textureScale = new Vector2(2, 2);
		brake.color = Color.gray;
		script.backgroundBlack = black;
		script.backgroundBrake = brake;
		return wheel;
	}
}
