// The player's building blocks: blank textures, the one bitmap font and GUI elements made the way
// a scene file would hold them. Art is blank; layout numbers are the player's choice.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Kit
{
	private static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	public static readonly Material TextureMaterial = new Material(Shader.Find("GUI/Texture"));
	public static readonly Material TextMaterial = new Material(Shader.Find("GUI/Text"));
	public static readonly Font Font = new Font();
	public static readonly TextAsset FontInfo = new TextAsset(fontDescription());

	static Kit()
	{
		TextMaterial.mainTexture = Tex(256, 256);
		Font.name = "player";
	}

	/// <summary>
	/// A BMFont text description of the blank atlas: every code from 32 to 255 in a 16 by 14 grid
	/// of 16 pixel cells.
	/// </summary>
	private static string fontDescription()
	{
		StringBuilder text = new StringBuilder();
		text.Append("info face=\"player\" size=16\n");
		text.Append("common lineHeight=20 base=16 scaleW=256 scaleH=256 pages=1\n");
		for (int id = 32; id < 256; id++) {
			int cell = id - 32;
			text.AppendFormat(CultureInfo.InvariantCulture, "char id={0} x={1} y={2} width=10 height=16 xoffset=0 yoffset=2 xadvance=11 page=0 chnl=0\n", id, cell % 16 * 16, cell / 16 * 16);
		}
		return text.ToString();
	}

	/// <summary>
	/// A blank white texture of that size, one per size.
	/// </summary>
	public static Texture2D Tex(int width, int height)
	{
		return Tex(width, height, 255, 255, 255);
	}

	/// <summary>
	/// A texture of one solid colour, one per size and colour.
	/// </summary>
	public static Texture2D Tex(int width, int height, byte r, byte g, byte b)
	{
		string key = width + "x" + height + " #" + r + "," + g + "," + b;
		Texture2D texture;
		if (!textures.TryGetValue(key, out texture)) {
			texture = new Texture2D(width, height);
			Color32[] pixels = new Color32[width * height];
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = new Color32(r, g, b, 255);
			}
			texture.SetPixels32(pixels);
			texture.Apply();
			texture.name = key;
			textures[key] = texture;
		}
		return texture;
	}

	public static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
		}
		return go;
	}

	/// <summary>
	/// A GUIWrapper on a new object, its parent link set to the nearest element above it, as a
	/// saved scene or prefab holds it.
	/// </summary>
	private static GUIWrapper element(string name, Transform parent)
	{
		GUIWrapper w = Add<GUIWrapper>(Obj(name, parent));
		for (Transform t = parent; t != null && w.parent == null; t = t.parent) {
			w.parent = t.GetComponent<GUIWrapper>();
		}
		return w;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}

	/// <summary>
	/// A texture element of the given size, anchored on its parent element (or the screen).
	/// </summary>
	public static GUIWrapper Box(string name, Transform parent, int width, int height, ANCHOR anchor, float x, float y, float z, bool touchable)
	{
		GUIWrapper w = element(name, parent);
		w.isGuiTexture = true;
		w.textureMaterial = TextureMaterial;
		w.primaryTexture = width > 0 ? Tex(width, height) : null;
		w.screenAnchor = anchor;
		w.textureAnchor = anchor;
		w.position = new Vector3(x, y, z);
		w.touchable = touchable;
		return w;
	}

	/// <summary>
	/// A text element in the player's font.
	/// </summary>
	public static GUIWrapper Text(string name, Transform parent, string text, ANCHOR anchor, float x, float y, float z)
	{
		GUIWrapper w = element(name, parent);
		w.isGuiTexture = false;
		w.text = text;
		w.font = Font;
		w.fontInfo = FontInfo;
		w.textMaterial = TextMaterial;
		w.alignment = TextAlignment.Center;
		w.screenAnchor = ANCHOR.CENTER;
		w.textureAnchor = anchor;
		w.position = new Vector3(x, y, z);
		return w;
	}

	/// <summary>
	/// A touchable button with a label text as its first child.
	/// </summary>
	public static GUIWrapper Button(string name, Transform parent, int width, int height, ANCHOR anchor, float x, float y, float z, string label)
	{
		GUIWrapper button = Box(name, parent, width, height, anchor, x, y, z, true);
		Text("label", button.transform, label, ANCHOR.CENTER, 0, 0, 1);
		return button;
	}

	/// <summary>
	/// A touchable button whose ConfigButtonScript has its label text and id.
	/// </summary>
	public static GUIWrapper ConfigButton(string name, Transform parent, int width, int height, ANCHOR anchor, float x, float y, float z, string label, int id)
	{
		GUIWrapper button = Button(name, parent, width, height, anchor, x, y, z, label);
		ConfigButtonScript script = Add<ConfigButtonScript>(button.gameObject);
		script.label = button.transform.GetChild(0).GetComponent<GUIWrapper>();
		script.id = id;
		return button;
	}

	/// <summary>
	/// A touchable zone whose DragGroup scrolls the elements of group 1 one way.
	/// </summary>
	public static GUIWrapper DragZone(string name, int width, int height, ANCHOR anchor, float x, float y, float z, bool horizontal)
	{
		GUIWrapper zone = Box(name, null, width, height, anchor, x, y, z, true);
		DragGroup drag = Add<DragGroup>(zone.gameObject);
		drag.groupID = 1;
		drag.horizontalDrag = horizontal;
		drag.verticalDrag = !horizontal;
		return zone;
	}

	public static GameObject Camera(string name, bool gui)
	{
		GameObject go = Obj(name, null);
		go.tag = "MainCamera";
		Add<Camera>(go);
		if (gui) {
			Add<GUICamera>(go);
		}
		return go;
	}

	/// <summary>
	/// The Loading overlay: a full-screen touchable element over everything, with its icon as
	/// first child, which goes by the same name.
	/// </summary>
	public static Loading LoadingWheel(Transform parent)
	{
		GUIWrapper background = Box("loadingWheel", parent, 1024, 768, ANCHOR.CENTER, 0, 0, 200, true);
		background.fitX = true;
		background.fitY = true;
		Box("loadingWheel", background.transform, 64, 64, ANCHOR.CENTER, 0, 0, 1, false);
		return Add<Loading>(background.gameObject);
	}

	/// <summary>
	/// A 3D object with a unit cube mesh and a renderer.
	/// </summary>
	public static GameObject Cube(string name, Transform parent, string material)
	{
		GameObject go = Engine.Cube(name, material);
		go.transform.parent = parent;
		return go;
	}
}
