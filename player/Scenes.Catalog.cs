// Scenes 3 and 4, the catalogue in 3D and in AR: the manager object with its
// prefabs (the GUI it instantiates in init), the camera and, in AR, the marks. Every script
// attached is the project's own; the player only creates and wires it.
//
// Layout on the 1024x768 reference screen: the wheel list is a column on the left (0..150), home
// top right, back top left beside the list, the model info texts top centre, the diameter buttons
// along the bottom centre, the position switch bottom right; in 3D the camera buttons sit on the
// right and the picture of a model without 3D in the middle; in AR the mode switch sits on the
// right and share under home.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// 3. Catalog3D: "CatalogManager" with Viewer3DManager and an AudioSource; "Main Camera" with
	/// MouseOrbitImproved and GUICamera; ChangeSceneManager.
	/// </summary>
	private static void Catalog3DScene()
	{
		GameObject managerObject = Kit.Obj("CatalogManager", null);
		Viewer3DManager manager = Kit.Add<Viewer3DManager>(managerObject);
		Kit.Add<AudioSource>(managerObject);

		GameObject camera = Kit.Camera("Main Camera", true);
		camera.transform.position = new Vector3(0, 0, -5);
		MouseOrbitImproved orbit = Kit.Add<MouseOrbitImproved>(camera);
		orbit.target = managerObject.transform;
		orbit.distance = 5;

		Engine.AsAsset(() => {
			catalogPrefabs(manager, false);

			// The 3D stage: the product is placed at the origin beside the manager.
			manager.Viewer3DPrefab = Kit.Obj("Viewer3D", null).transform;

			// The camera buttons, on the right: a cross of four turns around reset, zoom below.
			GameObject controller = Kit.Obj("CameraController", null);
			catalogViewButton(controller.transform, "forward", CameraMovement.forward, -100, 140, "^");
			catalogViewButton(controller.transform, "left", CameraMovement.left, -180, 60, "<");
			catalogViewButton(controller.transform, "reset", CameraMovement.reset, -100, 60, "R");
			catalogViewButton(controller.transform, "right", CameraMovement.right, -20, 60, ">");
			catalogViewButton(controller.transform, "backward", CameraMovement.backward, -100, -20, "v");
			catalogViewButton(controller.transform, "zoomIn", CameraMovement.zoomIn, -140, -100, "+");
			catalogViewButton(controller.transform, "zoomOut", CameraMovement.zoomOut, -60, -100, "-");
			manager.CameraControllerPrefab = controller.transform;

			// The picture of a model without 3D: no texture until one is chosen, the 128 px
			// pictures shown 512 px wide, right of the list; farthest back.
			GUIWrapper picture = Kit.Box("wheelPicture", null, 0, 0, ANCHOR.CENTER, 75, 20, -10, false);
			picture.textureScale = new Vector2(4, 4);
			manager.wheelPicture = picture;
		});

		Kit.Add<ChangeSceneManager>(Kit.Obj("ChangeSceneManager", null));
	}

	/// <summary>
	/// 4. CatalogRA: "CatalogManager" with ARManager, GUIScreenCapture and an AudioSource;
	/// "ARCamera" with Camera, QCARBehaviour (on) and GUICamera; the marks; ChangeSceneManager.
	/// </summary>
	private static void CatalogARScene()
	{
		GameObject managerObject = Kit.Obj("CatalogManager", null);
		ARManager manager = Kit.Add<ARManager>(managerObject);
		Kit.Add<GUIScreenCapture>(managerObject);
		Kit.Add<AudioSource>(managerObject);

		GameObject camera = Kit.Camera("ARCamera", true);
		Kit.Add<QCARBehaviour>(camera).enabled = true;
		camera.transform.position = new Vector3(0, 300, -300);

		catalogMark("mark1", new Vector3(-100, 0, 0), false);
		catalogMark("mark2", new Vector3(100, 0, 0), true);

		Engine.AsAsset(() => {
			catalogPrefabs(manager, true);

			// The mode switch: AR and 3D on the right.
			GameObject ar = Kit.Obj("AR", null);
			SwitchMode switchMode = Kit.Add<SwitchMode>(ar);
			switchMode.ARButton = Kit.Button("ARButton", ar.transform, 160, 60, ANCHOR.RIGHT, -40, 40, 6, "AR");
			switchMode.View3DButton = Kit.Button("View3DButton", ar.transform, 160, 60, ANCHOR.RIGHT, -40, -40, 6, "3D");
			manager.ARPrefab = ar.transform;

			// Share, under home; ARManager sets its label and id.
			manager.shareButtonPrefab = Kit.ConfigButton("share", null, 160, 60, ANCHOR.TOPRIGHT, -40, -100, 6, "Guardar", (int)Configurator.MenuConfigurator.SHARE);

			// The frozen capture: stretched to the screen; ARManager puts it at z 99.
			GUIWrapper capture = Kit.Box("camera", null, 0, 0, ANCHOR.CENTER, 0, 0, 99, false);
			capture.fitX = true;
			capture.fitY = true;
			manager.cameraPrefab = capture;

			manager.logoPrefab = Kit.Box("logoWrapper", null, 200, 60, ANCHOR.TOPLEFT, 20, -20, 10, false);

			Material hidden = new Material(Shader.Find("DepthMask"));
			hidden.name = CatalogManager.hiddenMaterialName;
			manager.hiddenMaterial = hidden;
		});

		Kit.Add<ChangeSceneManager>(Kit.Obj("ChangeSceneManager", null));
	}

	/// <summary>
	/// An AR mark: the tracked target with its event handler and ObjectMark. The one with the
	/// hidden material holds the cylinder the wheel sinks into (hidden until the mark is found, as
	/// the tracker reports every mark lost at start).
	/// </summary>
	private static void catalogMark(string name, Vector3 position, bool hidden)
	{
		GameObject mark = Kit.Obj(name, null);
		mark.transform.position = position;
		mark.transform.localScale = new Vector3(10, 10, 10);
		Kit.Add<TrackableBehaviour>(mark);
		Kit.Add<DefaultTrackableEventHandler>(mark);
		ObjectMark objectMark = Kit.Add<ObjectMark>(mark);
		objectMark.useHiddenMaterial = hidden;
		if (hidden) {
			GameObject cylinder = Kit.Cube("cylinder", mark.transform, CatalogManager.cylynderMaterialName);
			cylinder.transform.localPosition = new Vector3(0, -0.5f, 0);
			cylinder.transform.localScale = new Vector3(8, 1, 8);
			cylinder.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// The prefabs both catalogue managers share (to call inside Engine.AsAsset).
	/// </summary>
	private static void catalogPrefabs(CatalogManager manager, bool ar)
	{
		GUIManager gui = Kit.Add<GUIManager>(Kit.Obj("GUIManager", null));
		if (ar) {
			// The logo's label and its shadow, which ARManager finds by name.
			GUIWrapper label = Kit.Text("labelLogoWrapper", gui.transform, "Wheel Catalog", ANCHOR.TOPLEFT, 20, -90, 11);
			label.screenAnchor = ANCHOR.TOPLEFT;
			GUIWrapper shadow = Kit.Text("labelShadowLogoWrapper", gui.transform, "Wheel Catalog", ANCHOR.TOPLEFT, 22, -92, 10);
			shadow.screenAnchor = ANCHOR.TOPLEFT;
			shadow.color = Color.black;
		}
		manager.GUIManagerPrefab = gui;

		// CatalogManager gives home its anchors, position and listener.
		manager.homePrefab = Kit.Button("home", null, 160, 60, ANCHOR.TOPRIGHT, 0, 0, 6, "Menú");
		manager.backPrefab = Kit.ConfigButton("back", null, 160, 60, ANCHOR.TOPLEFT, 0, 0, 6, "Volver", (int)Configurator.MenuConfigurator.BACK);

		manager.wheelSelectorPrefab = catalogSelector();
		manager.wheelVariationsPrefab = catalogVariations();
		manager.wheelInfoPrefab = catalogInfo();
		manager.loadingWheelPrefab = Kit.LoadingWheel(null);

		// A new model comes in with an effect, another size of the same model at once. In AR the
		// effect is a fade: a scale transition records the product's scale before ObjectMark
		// rescales it on the mark, and then restores that smaller scale when it ends.
		manager.preserveVariationBundles = false;
		manager.newModelEffect = ar ? TransitionEffect.fade : TransitionEffect.scale;
		manager.variationEffect = TransitionEffect.none;


		AudioClip click = new AudioClip();
		click.name = "click";
		manager.m_sfx = new AudioClip[] { click };
	}

	/// <summary>
	/// The wheel list: a touchable column on the left that scrolls its buttons (group 1)
	/// vertically; each button is a rim thumbnail at y = -25 - 150 i from the column's top.
	/// </summary>
	private static WheelSelectorScript catalogSelector()
	{
		GUIWrapper zone = Kit.DragZone("wheelSelector", 150, 768, ANCHOR.TOPLEFT, 0, 0, 0, false);
		zone.fitY = true;
		WheelSelectorScript selector = Kit.Add<WheelSelectorScript>(zone.gameObject);
		selector.buttonSeparation = 150;

		GUIWrapper button = Kit.Box("wheelButton", null, 64, 64, ANCHOR.TOP, 0, -25, 1, true);
		button.groupID = 1;
		selector.buttonPrefab = Kit.Add<WheelButtonScript>(button.gameObject);
		return selector;
	}

	/// <summary>
	/// The diameter buttons along the bottom centre and the front/rear switch bottom right.
	/// </summary>
	private static WheelVariations catalogVariations()
	{
		GameObject root = Kit.Obj("wheelVariations", null);
		WheelVariations variations = Kit.Add<WheelVariations>(root);

		// The buttons are centred on this point, 200 apart.
		GUIWrapper diameters = Kit.Box("diameterButtons", root.transform, 0, 0, ANCHOR.BOTTOM, 0, 70, 0, false);
		variations.diameterButtons = diameters.transform;

		GUIWrapper switchButton = Kit.Box("switchPosition", root.transform, 200, 60, ANCHOR.BOTTOMRIGHT, -40, 150, 6, true);
		variations.positionButtonLabel = Kit.Text("positionLabel", switchButton.transform, string.Empty, ANCHOR.CENTER, 0, 0, 1);
		variations.switchPositionButton = switchButton;

		// One diameter: its label, and an icon that turns amber while selected.
		GUIWrapper button = Kit.Box("diameterButton", null, 120, 90, ANCHOR.CENTER, 0, 0, 1, true);
		WheelVariation variation = Kit.Add<WheelVariation>(button.gameObject);
		variation.label = Kit.Text("label", button.transform, string.Empty, ANCHOR.CENTER, 0, -25, 1);
		GUIWrapper icon = Kit.Box("icon", button.transform, 48, 48, ANCHOR.TOP, 0, -6, 1, false);
		icon.secondaryTexture = Kit.Tex(48, 48, 255, 200, 0);
		variation.icon = icon;
		variations.DiameterButtonPrefab = variation;
		return variations;
	}

	/// <summary>
	/// The model info and the diameter list, each over its shadow, top centre.
	/// </summary>
	private static Transform catalogInfo()
	{
		GameObject root = Kit.Obj("wheelInfo", null);
		WheelInfo info = Kit.Add<WheelInfo>(root);
		info.info = catalogInfoText("model info", root.transform, 0, -40, 5, false);
		info.infoShadow = catalogInfoText("model info shadow", root.transform, 2, -42, 4, true);
		info.diametersWrapper = catalogInfoText("diameters", root.transform, 0, -70, 5, false);
		info.diametersShadow = catalogInfoText("diameters shadow", root.transform, 2, -72, 4, true);
		return root.transform;
	}

	private static GUIWrapper catalogInfoText(string name, Transform parent, float x, float y, float z, bool shadow)
	{
		GUIWrapper text = Kit.Text(name, parent, string.Empty, ANCHOR.TOP, x, y, z);
		text.screenAnchor = ANCHOR.TOP;
		if (shadow) {
			text.color = Color.black;
		}
		return text;
	}

	/// <summary>
	/// A touchable camera button with its ViewController action, placed from the screen's right
	/// edge and middle.
	/// </summary>
	private static void catalogViewButton(Transform parent, string name, CameraMovement action, float x, float y, string label)
	{
		GUIWrapper button = Kit.Button(name, parent, 70, 70, ANCHOR.RIGHT, x, y, 6, label);
		Kit.Add<ViewController>(button.gameObject).action = action;
	}
}
