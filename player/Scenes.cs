// The app's scenes 0 to 4, built in code with the objects and fields that Unity's scene
// files would hold, and the `screen` listing. Every script attached is the project's own.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Build(int index)
	{
		// An index outside 0 to 4 builds nothing.
		switch (index) {
		case 0:
			SyncScene();
			break;
		case 1:
			MenuScene();
			break;
		case 2:
			ConfiguratorScene();
			break;
		case 3:
			Catalog3DScene();
			break;
		case 4:
			CatalogARScene();
			break;
		}
	}

	/// <summary>
	/// "popupWindow" and "popupButton", the prefabs that Resources.Load gives.
	/// </summary>
	public static void RegisterResources()
	{
		Engine.AsAsset(() => {
			// At z 300 the popup sits above the loading overlay, which Kit places at z 200.
			GUIWrapper window = Kit.Box("popupWindow", null, 1024, 768, ANCHOR.CENTER, 0, 0, 300, true);
			window.fitX = true;
			window.fitY = true;
			GUIWrapper container = Kit.Box("popupContainer", window.transform, 600, 320, ANCHOR.CENTER, 0, 0, 1, false);
			GUIWrapper top = Kit.Box("bgTop", container.transform, 600, 60, ANCHOR.TOP, 0, 0, 1, false);
			Kit.Text("popupTitle", top.transform, string.Empty, ANCHOR.CENTER, 0, 0, 1);
			Kit.Text("popupText", container.transform, string.Empty, ANCHOR.CENTER, 0, 30, 1);
			// A zero width makes Box leave this holder without a texture.
			Kit.Box("buttons", container.transform, 0, 0, ANCHOR.CENTER, 0, -110, 1, false);
			Resources.Register("popupWindow", window.gameObject);

			GUIWrapper button = Kit.Button("popupButton", null, 240, 60, ANCHOR.CENTER, 0, 0, 1, string.Empty);
			Resources.Register("popupButton", button.gameObject);
		});
	}

	private static GUIManager guiManager(string name)
	{
		return Kit.Add<GUIManager>(Kit.Obj(name, null));
	}

	private static void SyncScene()
	{
		GameObject camera = Kit.Camera("Main Camera", true);
		GUIManager gui = guiManager("GUIManager");
		GUIWrapper title = Kit.Text("syncTitle", gui.transform, string.Empty, ANCHOR.CENTER, 0, 150, 1);

		// fillBar has the bar's full size and is anchored on its left edge.
		GUIWrapper bar = Kit.Box("progress", gui.transform, 800, 40, ANCHOR.CENTER, 0, -50, 1, false);
		ProgressBar progress = Kit.Add<ProgressBar>(bar.gameObject);
		progress.progressTitle = Kit.Text("progressTitle", bar.transform, string.Empty, ANCHOR.CENTER, 0, 50, 1);
		progress.progressInfo = Kit.Text("progressInfo", bar.transform, string.Empty, ANCHOR.CENTER, 0, -50, 1);
		progress.fillBar = Kit.Box("fillBar", bar.transform, 800, 40, ANCHOR.LEFT, 0, 0, 1, false);
		Kit.LoadingWheel(gui.transform);

		// SyncData is handed the title and progress bar built above.
		SyncData sync = Kit.Add<SyncData>(Kit.Obj("SyncData", null));
		sync.syncTitle = title;
		sync.progress = progress;
		Kit.Add<ChangeSceneManager>(Kit.Obj("ChangeSceneManager", null));
	}

	private static void MenuScene()
	{
		Kit.Camera("Main Camera", true);
		GUIManager gui = guiManager("GUIManager");
		GameObject view = Kit.Obj("MainMenuView", gui.transform);
		Kit.Add<Animation>(view);
		MainMenuView menuView = Kit.Add<MainMenuView>(view);
		// The menu starts at x -1024, one full reference width left of centre.
		GUIWrapper menu = Kit.Box("menu", view.transform, 400, 700, ANCHOR.CENTER, -1024, 0, 1, false);
		menu.animated = true;
		menuView.menu = menu;
		string[] names = { "configurator", "catalog3d", "catalogAR", "help", "info" };
		GUIWrapper[] buttons = new GUIWrapper[names.Length];
		for (int i = 0; i < names.Length; i++) {
			// Buttons sit at y 240, 120, 0, -120 and -240: 100 high and 120 apart, inside the
			// menu's ±350. Their labels repeat their names.
			buttons[i] = Kit.Button(names[i], menu.transform, 360, 100, ANCHOR.CENTER, 0, 240 - i * 120, 1, names[i]);
			buttons[i].animated = true;
			// Child 0 is the label that Kit.Button adds.
			buttons[i].transform.GetChild(0).GetComponent<GUIWrapper>().animated = true;
		}
		menuView.configurator = buttons[0];
		menuView.catalog3d = buttons[1];
		menuView.catalogAR = buttons[2];
		menuView.help = buttons[3];
		menuView.info = buttons[4];
		menuView.normalColor = Color.white;
		menuView.selectedColor = Color.gray;
		Kit.LoadingWheel(gui.transform);
		Kit.Add<ChangeSceneManager>(Kit.Obj("ChangeSceneManager", null));
	}

	/// <summary>
	/// Private field read by reflection, so Print can skip elements that are not initialised yet.
	/// </summary>
	private static readonly FieldInfo isInit = typeof(GUIWrapper).GetField("_isInit", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>
	/// The scene number; each visible GUI element in draw order; each shown 3D object; the main
	/// camera's position.
	/// </summary>
	public static void Print()
	{
		Console.WriteLine("scene " + Application.loadedLevel);
		GUIWrapper[] elements = GUIManager.GetGUIElements ?? new GUIWrapper[0];
		foreach (GUIWrapper e in elements) {
			// Destroyed, disabled, invisible and uninitialised elements are left out.
			if (!e || !e.enabled || !e.Visible || !(bool)isInit.GetValue(e)) {
				continue;
			}
			Rect r = e.ScreenRect;
			string line = "gui " + e.name;
			if (!e.isGuiTexture) {
				// Newlines are escaped so each element stays on one output line.
				line += " \"" + (e.text ?? string.Empty).Replace("\n", "\\n") + "\"";
			} else {
				Texture2D t = e.getTexture() as Texture2D;
				if (t != null) {
					// The colour is read from the centre pixel. Kit's amber icon prints as "tex
					// 48x48 #FFC800".
					Color32 c = t.width > 0 ? (Color32)t.GetPixel(t.width / 2, t.height / 2) : new Color32(0, 0, 0, 0);
					line += string.Format(" tex {0}x{1} #{2:X2}{3:X2}{4:X2}", t.width, t.height, c.r, c.g, c.b);
				}
			}
			// Rounded to whole pixels, whatever the machine's culture.
			line += string.Format(CultureInfo.InvariantCulture, " rect ({0:0}, {1:0}, {2:0}, {3:0})", r.x, r.y, r.width, r.height);
			if (e.touchable) {
				line += " touchable";
			}
			Console.WriteLine(line);
		}
		// Only enabled renderers are listed, each with its shared materials' names.
		foreach (Renderer renderer in (Renderer[])UnityEngine.Object.FindObjectsOfType(typeof(Renderer))) {
			if (renderer.enabled) {
				Transform t = renderer.transform;
				string[] materials = Array.ConvertAll(renderer.sharedMaterials, m => m.name);
				Console.WriteLine("object " + t.name + " pos " + t.position + " scale " + t.lossyScale + " material " + string.Join(", ", materials));
			}
		}
		if (Camera.main != null) {
			QCARBehaviour feed = Camera.main.GetComponent<QCARBehaviour>();
			// "feed on" appears only when the main camera has an enabled QCARBehaviour, which the
			// configurator scene starts with off.
			Console.WriteLine("camera " + Camera.main.name + " pos " + Camera.main.transform.position + (feed != null && feed.enabled ? " feed on" : string.Empty));
		}
	}
}
