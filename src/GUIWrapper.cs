/*
 * Renders one GUI element, either a nine-slice textured quad or bitmap-font text, as a mesh placed
 * in view units and scaled from a 1024x768 reference screen. iniGUIContent finds a GUI camera and
 * the nearest GUIWrapper ancestor, creates a per-element material and builds the mesh. It then
 * runs updateScale and updatePosition in that order and finally sets _isInit, which the property
 * setters check before rebuilding or notifying GUIManager. updateScale turns mesh bounds into a
 * pixel size in scrRect, and updatePosition anchors that rect to the parent's viewport rect and
 * moves the transform. Update and the AbsViewport getters re-run positioning when m_invalidate is
 * set, and DrawGUI draws the mesh immediately with a matrix supplied by the caller.
 */
using UnityEngine;
using System.Collections;
using System;

[ExecuteInEditMode]
public class GUIWrapper:MonoBehaviour
{
	/// <summary>
	/// Chooses the render mode: true builds a nine-slice quad from primaryTexture/secondaryTexture
	/// with textureMaterial, false lays out glyphs using font, fontInfo and textMaterial.
	/// </summary>
	public bool isGuiTexture = true;
	public string text = null;
	public TextAlignment alignment = TextAlignment.Left;
	public float lineSpacing = 1;
	public UnityEngine.RectOffset rectOffseTexture = new RectOffset();
	public Font font = null;
	public TextAsset fontInfo = null;
	public Material textMaterial = null;
	public Texture primaryTexture = null;
	public Texture secondaryTexture = null;
	public Material textureMaterial = null;
	/// <summary>
	/// Border widths in texture pixels for nine-slice: the corner and edge bands keep this size on
	/// screen (scaled only by ScaleBase), while the middle band stretches with textureScale or
	/// fitting.
	/// </summary>
	public float leftBorder = 0, rightBorder = 0, topBorder = 0, bottomBorder = 0;
	public bool enabled = true;
	public bool visible = true;
	public Color color = new Color(1, 1, 1, 1);
	/// <summary>
	/// Offset in reference units from the screen anchor point, multiplied by ScaleBase in
	/// updatePosition; z is added to the ancestors' z to set depth.
	/// </summary>
	public Vector3 position = Vector3.zero;
	public GUIWrapper parent = null;
	/// <summary>
	/// screenAnchor picks the point of the parent's rect (or the whole screen) where the element is
	/// placed; textureAnchor picks which point of the element's own mesh sits on that point.
	/// </summary>
	public ANCHOR screenAnchor = ANCHOR.CENTER;
	public ANCHOR textureAnchor = ANCHOR.CENTER;
	public bool flipX = false;
	public bool flipY = false;
	public bool fitAspectRatio = false;
	public bool fitX = false;
	public bool fitY = false;
	/// <summary>
	/// Margins in reference units, subtracted from the screen size before fitX/fitY stretch the
	/// texture.
	/// </summary>
	public int fitMarginHorizontal = 0;
	public int fitMarginVertical = 0;
	public Vector2 textureScale = Vector2.one;
	public bool touchable = false;
	public bool defaultSelected = false;
	public bool excludeDisable = false;
	[HideInInspector] public bool dialogElem = false;
	private bool	selected = false;
	public int groupID = 0;
	public int elemID = 0;
	
	
	/// <summary>
	/// Reference screen size; position, sizes and OriginalRect are in these units and are converted
	/// through ScaleBase, which uses only the reference height.
	/// </summary>
	public const float scrRefWidth = 1024f;
	public const float scrRefHeight = 768f;
	
	[HideInInspector] public OnGUITapListener listener = null;
	
	/// <summary>
	/// Element rectangle in device pixels with its origin at the bottom-left of the screen and y
	/// pointing up; updateScale fills width/height and updatePosition fills x/y.
	/// </summary>
	private Rect scrRect;
	
	/// <summary>
	/// Set by invalidate; the next Update or AbsViewport getter runs updatePosition and then clears
	/// it.
	/// </summary>
	[HideInInspector] public bool m_invalidate = false;
	[HideInInspector] public GUIWrapper[] childs = null;
	[HideInInspector] public int nChilds = 0;
	public bool animated = false;
	
	private Texture mainTexture = null;
	/// <summary>
	/// Same rectangle as scrRect divided by ScaleBase; it starts as the full reference screen.
	/// </summary>
	private Rect originalRect = new Rect (0, 0, scrRefWidth, scrRefHeight);
	private TextMesh textMesh = null;
	private static Vector3 ref2Device;
	private static float scaleBase;
	private bool _isInit = false;
	private bool isOnGUI = false;
	private MeshRenderer meshRenderer = null;
	private MeshFilter meshFilter = null;

	private Mesh  mesh = null;
	private Mesh  textFinalMesh = null;
	/// <summary>
	/// Per-character and per-line meshes reused between text rebuilds; the arrays grow to the text
	/// length or line count and are never shrunk.
	/// </summary>
	private Mesh[] characterTextMesh = new Mesh[20];
	private Mesh[] lineTextMesh = new Mesh[1];
	
	private int fontInfoID = -1;
	private Material mainMaterial = null;
	
	private Vector2 textureOffset = Vector2.zero;
	private Camera guiCamera;
	private readonly float scrDiagonalBase = Mathf.Sqrt (scrRefWidth * scrRefWidth + scrRefHeight * scrRefHeight);
	
	/// <summary>
	/// Converts pixels to view units in which the screen height spans 2 (from -1 to 1); at 768
	/// pixels high one pixel is 2/768 ≈ 0.0026 units.
	/// </summary>
	private static float viewFactor {
		get {
			return 2.0f / Screen.height;
		}
	}
	
	/// <summary>
	/// Screen width in those units; 1024x768 gives about 2.667, so x runs from about -1.333 to
	/// 1.333.
	/// </summary>
	private static float widthViewSize {
		get {
			return Screen.width * viewFactor;
		}
	}
	
	/// <summary>
	/// Ratio of the shorter screen side to the reference height, also stored in the static
	/// scaleBase: 1920x1080 gives 1080/768 = 1.40625, and a 768x1024 portrait screen gives 1.
	/// </summary>
	public static float ScaleBase {
		get {
			float min = Screen.width < Screen.height ? Screen.width : Screen.height;
			scaleBase = min / scrRefHeight;
			return scaleBase;
			
		}
		
	}
	
	public static Vector3 Screen2Viewport {
		get {
			return new Vector3 (1.0f / Screen.width, 1.0f / Screen.height, 1.0f);
		}
	}
	
	/// <summary>
	/// Per-axis ratio of device to reference size; unlike ScaleBase, x and y can differ.
	/// </summary>
	public static Vector3 Ref2Device {
		get {
			return new Vector3 (Screen.width / scrRefWidth, Screen.height / scrRefHeight, 0.0f);
		}
	}

	
	public Vector3 Position {
		get {
			return position;
		}
	}
	
	public bool Selected {
		get {
			return selected;
		}
		// Swaps to secondaryTexture when selected and back to primaryTexture when not, then
		// rebuilds the mesh. It uses mainMaterial, which iniGUIContent creates, so it expects
		// initialization first. When the needed texture is null, only the flag changes.
		set {
			
			if (value) {
				if (isGuiTexture && secondaryTexture != null) {
					mainTexture = secondaryTexture;
					mainMaterial.SetTexture ("_MainTex", mainTexture);
					createSimpleMesh ();
				}
			} else {
				if (isGuiTexture && primaryTexture != null) {
					mainTexture = primaryTexture;
					mainMaterial.SetTexture ("_MainTex", mainTexture);
					createSimpleMesh ();
				}
			}
			selected = value;
		}
	}
	
	/// <summary>
	/// Changes the selection flag without swapping textures or rebuilding.
	/// </summary>
	public bool SelectWithoutTextureChange {
		get {
			return selected;
		}
		set {
			selected = value;
		}
	}
		
	public Vector3 SetPosition {
		// Before initialization only the field is stored, and iniGUIContent later positions from
		// it. After it, the element is placed at once and GUIManager is told so that dependent
		// elements can follow.
		set {
			position = value;
			if (_isInit) {
				updatePosition ();
				GUIManager.setHierarchyInvalidate (this);
			}
		}
	}
	
	public Vector2 SetScale {
		// Rebuilds only for texture elements with a current texture; text elements keep their mesh
		// until their text is set again.
		set {
			textureScale = value;
			if (_isInit && mainTexture != null) {
				createSimpleMesh ();
				updateScale ();
				GUIManager.setHierarchyInvalidate (this);
			}
		}
	}
	
	public Texture getTexture() {
		return mainTexture;
	}
	
	public Texture SetTexture {
		// Assigning the current texture does nothing. After initialization a non-null texture also
		// becomes primaryTexture, so a later Selected = false returns to it. A null texture
		// empties the mesh, so the element draws nothing and updateScale reports zero size.
		set {
			if (mainTexture == value) {
				return;
			}
			
			mainTexture = value;
			if (isGuiTexture && _isInit) {

				if (mainTexture != null) {
					primaryTexture = mainTexture;
					mainMaterial.SetTexture ("_MainTex", mainTexture);
					createSimpleMesh ();
				} else if (mesh != null){
					mesh.Clear();
				}
				updateScale ();
				GUIManager.setHierarchyInvalidate (this);
			}
		}
	}
	
	public string SetText {
		set {
			text = value;
			if (_isInit) {
				// Empty or null text clears the existing mesh instead of laying out glyphs; with no
				// mesh yet, only empty text lays one out.
				if (text == null || text == String.Empty) {
					if (mesh != null){
						mesh.Clear();
					}
					else if (text != null){
						createTextMesh();
					}
				}
				else{
					createTextMesh();
				}
				updateScale ();
				GUIManager.setHierarchyInvalidate (this);
			}
		}
	}
	
	public Color SetColor {
		set {
			color = value;
			if (mainMaterial != null) {
				mainMaterial.color = color;
			}
		}
	}
	
	/// <summary>
	/// Changes only the material's alpha and leaves the color field's alpha as it was, so SetColor
	/// or a text rebuild resets it, while createSimpleMesh keeps it.
	/// </summary>
	public float SetAlpha {
		set {
			if (mainMaterial != null) {
				mainMaterial.color = new Color(color.r, color.g, color.b, value);
			}
		}
	}
	
	public bool Visible {
		get {
			return visible;
		}
		set {
			visible = value;
		}
	}
	
	public bool Enable {
		get {
			return enabled;
		}
		set {
			enabled = value;
		}
	}
	
	public Rect ScreenRect {
		get {
			return scrRect;
		}
	}
	
	/// <summary>
	/// Before initialization this estimates the size from primaryTexture times textureScale, or the
	/// full reference width/height on fitted axes; afterwards it returns what updatePosition last
	/// stored.
	/// </summary>
	public Rect OriginalRect {
		get {
			if (!_isInit && isGuiTexture && primaryTexture != null) {
				
				if (!fitX) {
					originalRect.width = primaryTexture.width * textureScale.x;
				}else {
					originalRect.width = scrRefWidth;
				}
				
				if (!fitY) {
					originalRect.height = primaryTexture.height * textureScale.y;
				}else {
					originalRect.height = scrRefHeight;
				}
			}
			return originalRect;
		}
	}
	
	/// <summary>
	/// Size as a fraction of the screen, recomputed first if invalidated. Children call this and
	/// AbsViewportPosition from updatePosition, so a stale parent recomputes on demand, walking up
	/// the chain as needed.
	/// </summary>
	public Vector2 AbsViewportSize {
		get {
			if (m_invalidate) {
				updatePosition();
				m_invalidate = false;
			}
			return new Vector2(scrRect.width / Screen.width, scrRect.height / Screen.height);
		}
	}
	
	public Vector3 AbsViewportPosition {
		get {
			if (m_invalidate) {
				updatePosition();
				m_invalidate = false;
			}
			return new Vector3(scrRect.x / Screen.width, scrRect.y / Screen.height, transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// With allGroup and a positive groupID the whole group is invalidated through GUIManager and
	/// this element's own flag is not set here; with groupID 0 only this element is marked.
	/// </summary>
	public void invalidate (bool allGroup = false)
	{
		if (allGroup && groupID > 0) {
			GUIManager.setGroupInvalidate(groupID);
		} else {
			m_invalidate = true;
		}
	}

	public void iniGUIContent ()
	{
		// Starts from the main camera, then takes the last camera in Camera.allCameras that
		// carries a GUICamera component.
		if (guiCamera == null) {
			guiCamera = Camera.mainCamera;
			foreach (Camera cm in Camera.allCameras) {
				if (cm.GetComponent("GUICamera") != null) guiCamera = cm;
			}
		}
		
		// The parent becomes the nearest ancestor transform that has a GUIWrapper, skipping plain
		// transforms, or null if none has one; with no transform parent the inspector value stays.
		if (transform.parent != null) {
			Transform t = transform.parent; GUIWrapper wrapper = t.GetComponent("GUIWrapper") as GUIWrapper;
			while (t != null && wrapper == null) {
				t = t.parent;
				if (t != null) wrapper = t.GetComponent ("GUIWrapper") as GUIWrapper;
			}
			parent = wrapper;
		}
		scrRect = new Rect (0, 0, Screen.width, Screen.height);
		
		
		if (isGuiTexture) {
			// _isInit is still false here, so the setter only copies primaryTexture into
			// mainTexture.
			if (textureMaterial != null && mainTexture == null) {
				SetTexture = primaryTexture;
			}
			if (mainTexture != null) {
				// Each element gets its own Material built from the shader, so color and texture
				// changes stay local to it; textureMaterial must be set in both branches.
				mainMaterial = new Material (textureMaterial.shader);
				mainMaterial.SetTexture ("_MainTex", mainTexture);
				mainMaterial.color = color;
				createSimpleMesh ();
				
			} else {
				mainMaterial = new Material (textureMaterial.shader);
				mainMaterial.color = color;
			}
			// Scale is built into the mesh vertices, so the transform scale is kept at one.
			transform.localScale = Vector3.one;
		} else {
			// Without both font and fontInfo, no material or mesh is made and DrawGUI draws
			// nothing.
			if (font != null && fontInfo != null) {
				
				mainMaterial = new Material (textMaterial.shader);
				mainMaterial.SetTexture ("_MainTex", textMaterial.mainTexture);
				createTextMesh ();
			}
		}
		
		
		// Size must come before position, because updatePosition uses scrRect's width and height
		// for the textureAnchor offset.
		updateScale ();
		updatePosition ();
		
		_isInit = true;
	}

	/// <summary>
	/// Builds a 4x4 vertex grid whose index is row*4+column, with row 0 at the bottom and column 0
	/// on the left; the inner rows and columns are set in from the edges by the border widths.
	/// </summary>
	private void createSimpleMesh ()
	{
		
		// create mesh
		Vector2 anchorOffset = Vector2.zero;
		
		// Fraction of the texture's width and height that lies left of and below the pivot; FREE
		// is treated like BOTTOMLEFT.
		switch (textureAnchor) {
		case ANCHOR.CENTER:
			anchorOffset.x = 0.5f;
			anchorOffset.y = 0.5f;
			break;
		case ANCHOR.LEFT:
			anchorOffset.x = 0.0f;
			anchorOffset.y = 0.5f;
			break;
		case ANCHOR.RIGHT:
			anchorOffset.x = 1.0f;
			anchorOffset.y = 0.5f;
			break;
		case ANCHOR.TOP:
			anchorOffset.x = 0.5f;
			anchorOffset.y = 1.0f;
			break;
		case ANCHOR.BOTTOM:
			anchorOffset.x = 0.5f;
			anchorOffset.y = 0.0f;
			break;
		case ANCHOR.TOPLEFT:
			anchorOffset.x = 0.0f;
			anchorOffset.y = 1.0f;
			break;
		case ANCHOR.TOPRIGHT:
			anchorOffset.x = 1.0f;
			anchorOffset.y = 1.0f;
			break;
		case ANCHOR.FREE:
		case ANCHOR.BOTTOMLEFT:
			anchorOffset.x = 0.0f;
			anchorOffset.y = 0.0f;
			break;
		case ANCHOR.BOTTOMRIGHT:
			anchorOffset.x = 1.0f;
			anchorOffset.y = 0.0f;
			break;
		
		}
		
		//calculate scale	
		float refScale = ScaleBase;
		float textureWidth = mainTexture.width;
		float textureHeight = mainTexture.height;
		float scaleX = textureScale.x;
		float scaleY = textureScale.y;
		
		// Example: on a 1920x1080 screen ScaleBase is 1.40625, so the screen is about 1365.3
		// reference units wide; with no margin a 512-wide texture gets scaleX ≈ 2.667 and fills
		// the width.
		if (fitX) {
			scaleX = (Screen.width / refScale - fitMarginHorizontal) / textureWidth ;
		}
		
		if (fitY) {
			scaleY = (Screen.height / refScale - fitMarginVertical) / textureHeight ;
		}
		
		// Replaces the texture size with a size that fits the screen while keeping the aspect
		// ratio: both sides are multiplied by the smaller of the two screen-to-texture ratios. The
		// results are truncated to whole numbers.
		if (fitAspectRatio) {
			float scaledWidth = mainTexture.width/refScale;
			float scaledHeight = mainTexture.height/refScale;
			float minScale = 0;
			float screenWidth = 0;
			float screenHeight = 0;
			
			screenWidth = Screen.width / refScale/scaledWidth;			
			screenHeight = Screen.height / refScale/scaledHeight;
			
			
			
			if (screenHeight < screenWidth) {
				minScale = screenHeight;
			} else {
				minScale = screenWidth;
			}
			
			// Example: a 1536x768 screen (ScaleBase 1) and a 512x512 texture give ratios 3 and
			// 1.5; the smaller wins, so the size becomes 768x768 and fills the height.
			textureWidth = (int)(scaledWidth * minScale);
			textureHeight = (int)(scaledHeight * minScale);
		}
		
		// A negative scale mirrors the outer corners around the pivot point.
		if (flipX) {
			scaleX *= -1;
		}
		
		if (flipY) {
			scaleY *= -1;
		}
		
		if (isOnGUI) {
		} else {
			Vector3[] vertices = new Vector3[16];
			Vector2[] uv = new Vector2[16];

			uv [0] = new Vector2 (0, 0);
			uv [12] = new Vector2 (0, 1);
			uv [15] = new Vector2 (1, 1);
			uv [3] = new Vector2 (1, 0);
			
			// Each corner is its edge position in texture pixels relative to the pivot, times
			// scale, ScaleBase and viewFactor. Example: a 200-pixel-wide texture, CENTER, scale 1,
			// on a 1024x768 screen puts the left edge at -100 × 2/768 ≈ -0.26.
			vertices [0] = new Vector3 ((0 - textureWidth * anchorOffset.x) * scaleX * viewFactor * refScale, (0 - textureHeight * anchorOffset.y) * scaleY * viewFactor * refScale, 0);
			
			vertices [12] = new Vector3 ((0 - textureWidth * anchorOffset.x) * scaleX * viewFactor * refScale, (textureHeight - textureHeight * anchorOffset.y) * scaleY * viewFactor * refScale, 0);
			
			vertices [15] = new Vector3 ((textureWidth - textureWidth * anchorOffset.x) * scaleX * viewFactor * refScale, (textureHeight - textureHeight * anchorOffset.y) * scaleY * viewFactor * refScale, 0);
			
			vertices [3] = new Vector3 ((textureWidth - textureWidth * anchorOffset.x) * scaleX * viewFactor * refScale, (0 - textureHeight * anchorOffset.y) * scaleY * viewFactor * refScale, 0);
			
			// Inner columns and rows sit a border width in from the corners; the UVs divide the
			// border by textureWidth/Height, which are the fitted sizes when fitAspectRatio is on.
			uv [1] = new Vector2 (leftBorder / textureWidth, 0);
			uv [13] = new Vector2 (leftBorder / textureWidth, 1);
			vertices [1] = vertices [0] + new Vector3 (leftBorder * viewFactor * refScale, 0, -0);
			vertices [13] = vertices [12] + new Vector3 (leftBorder * viewFactor * refScale, 0, -0);
			
			uv [2] = new Vector2 (1 - rightBorder / textureWidth, 0);
			uv [14] = new Vector2 (1 - rightBorder / textureWidth, 1);
			vertices [2] = vertices [3] - new Vector3 (rightBorder * viewFactor * refScale, 0, -0);
			vertices [14] = vertices [15] - new Vector3 (rightBorder * viewFactor * refScale, 0, -0);
			
			uv [4] = new Vector2 (0, bottomBorder / textureHeight);
			uv [7] = new Vector2 (1, bottomBorder / textureHeight);
			vertices [4] = vertices [0] + new Vector3 (0, bottomBorder * viewFactor * refScale, 0);
			vertices [7] = vertices [3] + new Vector3 (0, bottomBorder * viewFactor * refScale, 0);
			
			uv [5] = new Vector2 (leftBorder / textureWidth, bottomBorder / textureHeight);
			vertices [5] = vertices [4] + new Vector3 (leftBorder * viewFactor * refScale, 0, -0);
			
			uv [6] = new Vector2 (1 - rightBorder / textureWidth, bottomBorder / textureHeight);
			vertices [6] = vertices [7] - new Vector3 (rightBorder * viewFactor * refScale, 0, -0);
			
			uv [8] = new Vector2 (0, 1 - topBorder / textureHeight);
			uv [11] = new Vector2 (1, 1 - topBorder / textureHeight);
			vertices [8] = vertices [12] - new Vector3 (0, topBorder * viewFactor * refScale, 0);
			vertices [11] = vertices [15] - new Vector3 (0, topBorder * viewFactor * refScale, 0);
			
			uv [9] = new Vector2 (leftBorder / textureWidth, 1 - topBorder / textureHeight);
			vertices [9] = vertices [8] + new Vector3 (leftBorder * viewFactor * refScale, 0, -0);
			
			uv [10] = new Vector2 (1 - rightBorder / textureWidth, 1 - topBorder / textureHeight);
			vertices [10] = vertices [11] - new Vector3 (rightBorder * viewFactor * refScale, 0, -0);
			
			// Reuses the existing Mesh object, so rebuilding allocates no new mesh.
			if (mesh == null) {
				mesh = new Mesh ();
			} else {
				mesh.Clear ();
			}
			
			// Nine quads with two triangles each, listed row by row from the bottom-left.
			int[] triangles = {
				0, 4, 1, 4, 5, 1, 
				1, 5, 2, 5, 6, 2, 
				2, 6, 3, 6, 7, 3, 
				4, 8, 5, 8, 9, 5, 
				5, 9, 6, 9, 10, 6, 
				6, 10, 7, 10, 11, 7, 
				8, 12, 9, 12, 13, 9, 
				9, 13, 10, 13, 14, 10, 
				10, 14, 11, 14, 15, 11};
			
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uv;
			
			// The material keeps its alpha, so a fade made with SetAlpha outlasts the rebuild.
			mainMaterial.color = new Color (color.r, color.g, color.b, mainMaterial.color.a);
		}
	}
	
	private void createTextMesh ()
	{
		// Registers the font with its info text and gets the ID used below to look up glyph data.
		fontInfoID = FontCharacterInfo.SetFontInfo (font, fontInfo.text);
		
		float scaleX = textureScale.x;
		float scaleY = textureScale.y;
		
		float curOffsetx = 0;
		float curOffsetY = 0;
		
		float minOffsetX = 0;
		float minOffsetY = 0;
		bool isFirstChar = true;
		
		Texture fontInfoTexture = textMaterial.mainTexture;
		
		if (mesh != null) {
			mesh.Clear();
		} else {
			mesh = new Mesh ();
		}

		// Glyphs are built with y growing downward; this y-flip turns them upright, so later lines
		// lie below earlier ones.
		Matrix4x4 matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (1, -1, 1));
		
		ArrayList tempLines = new ArrayList ();
		tempLines.Add (new ArrayList ());
		
		FontInfo fontInfoData = FontCharacterInfo.GetFontInfo (fontInfoID);
		// One factor combining textureScale.x, viewFactor and ScaleBase; it scales both axes of
		// every glyph quad.
		float refScale = scaleX * viewFactor * GUIWrapper.ScaleBase;
		
		// Glyph meshes are indexed by character position, so the cache must be at least as long as
		// the text.
		if (characterTextMesh.Length < text.Length) {
			Array.Resize (ref characterTextMesh, text.Length);
		}
		
		for (int i = 0; i < text.Length; i++) {
			int charTemp = text [i];
			CharacterInfo chInfo = FontCharacterInfo.GetCharacterInfo (fontInfoData, charTemp);
			
			// Characters without glyph info add no quad and do not advance the pen.
			if (chInfo != null) {
				// create character mesh
				if (characterTextMesh[i] == null) {
					characterTextMesh[i] = new Mesh();
				} else {
					characterTextMesh[i].Clear();
				}

				Mesh chTempMesh = characterTextMesh[i];
				
				Vector3[] vetices = new Vector3[4];
				Vector2[] uvs = new Vector2[4];
				
				uvs [0] = new Vector2 (chInfo.uv.xMin, chInfo.uv.yMax);
				uvs [1] = new Vector2 (chInfo.uv.xMax, chInfo.uv.yMax);
				uvs [2] = new Vector2 (chInfo.uv.xMin, chInfo.uv.yMin);
				uvs [3] = new Vector2 (chInfo.uv.xMax, chInfo.uv.yMin);
				
				//record max min offset
				if (isFirstChar) {
					isFirstChar = false;
					minOffsetX = (chInfo.vert.x + curOffsetx);
					minOffsetY = chInfo.vert.y;					
				}
				minOffsetX = Mathf.Min(minOffsetX, chInfo.vert.x + curOffsetx);
				// minOffsetY is reset to 0 for every glyph, so the vertical anchoring below starts
				// from y = 0.
				minOffsetY = 0;
				
				Rect vertPos = new Rect (curOffsetx + chInfo.vert.x, curOffsetY - chInfo.vert.y, chInfo.vert.width, -chInfo.vert.height);
				vetices [0] = new Vector3 (vertPos.xMin * refScale, vertPos.yMin * refScale, -0);
				vetices [1] = new Vector3 (vertPos.xMax * refScale, vertPos.yMin * refScale, -0);
				vetices [2] = new Vector3 (vertPos.xMin * refScale, vertPos.yMax * refScale, -0);
				vetices [3] = new Vector3 (vertPos.xMax * refScale, vertPos.yMax * refScale, -0);
				
				int[] triangles = { // face front
						1,2,0,
						1,3,2
				};
				
				chTempMesh.vertices = vetices;
				chTempMesh.triangles = triangles;
				chTempMesh.uv = uvs;
				
				CombineInstance combineInst = new CombineInstance ();
				combineInst.mesh = chTempMesh;
				combineInst.transform = matrix;
				
				ArrayList l = tempLines[tempLines.Count-1] as ArrayList;
				l.Add (combineInst);
				
				// The pen advances by the glyph's width value.
				curOffsetx += chInfo.width;
			}
			
			// This check comes after the glyph step, so a newline that has glyph info also adds a
			// quad. Each newline starts a new line list, moves down by the font's line spacing
			// times lineSpacing and returns x to 0; for example, LineSpacing 20 with lineSpacing
			// 1.5 moves 30 font units.
			if (charTemp == 10) {
				tempLines.Add (new ArrayList ());
				curOffsetY += fontInfoData.LineSpacing*lineSpacing;
				curOffsetx = 0;
			}
		}
		
		CombineInstance[] combines;
		// alignment
		float maxHorSize = 0.0f;
		// Single-line text skips alignment and uses its glyphs as they are.
		if (tempLines.Count > 1) {
			if (lineTextMesh.Length < tempLines.Count) {
				Array.Resize (ref lineTextMesh, tempLines.Count);
			}
			ArrayList ar = new ArrayList ();
			switch (alignment) {	
			case TextAlignment.Left: {
					for (int i = 0; i< tempLines.Count; i++) {
						ArrayList temp = tempLines [i] as ArrayList;
						ar.AddRange (temp);
					}
					break;
				}
			// Each line is merged into its cached line mesh and shifted left by half its own
			// width, so all lines share one centre; maxHorSize keeps the widest half-width.
			case TextAlignment.Center: {
					for (int i = 0; i< tempLines.Count; i++) {
						ArrayList temp = tempLines [i] as ArrayList;
					
						CombineInstance[] tempCombine = temp.ToArray (typeof(CombineInstance)) as CombineInstance[];
						if (lineTextMesh[i] == null) {
							lineTextMesh[i] = new Mesh();
						} else {
							lineTextMesh[i].Clear();
						}
						
						Mesh lineTemp = lineTextMesh[i];
						
						lineTemp.CombineMeshes (tempCombine);
						lineTemp.RecalculateBounds ();
						
						CombineInstance combineTemp = new CombineInstance ();
						combineTemp.mesh = lineTemp;
						
						float xoffset = lineTemp.bounds.size.x / 2;
						combineTemp.transform = Matrix4x4.TRS (new Vector3 (-xoffset, 0, 0), Quaternion.identity, Vector3.one);
					
						ar.Add (combineTemp);
						maxHorSize = Mathf.Max (maxHorSize, xoffset);
					}
					break;
				}
			case TextAlignment.Right: {
					break;
				}
			}
			combines = ar.ToArray (typeof(CombineInstance)) as CombineInstance[];
		} else {
			ArrayList ar = tempLines [0] as ArrayList;
			combines = ar.ToArray (typeof(CombineInstance)) as CombineInstance[];
		}
		
		if (textFinalMesh == null) {
			textFinalMesh = new Mesh ();
		} else {
			textFinalMesh.Clear ();
		}
		textFinalMesh.CombineMeshes (combines);
		textFinalMesh.RecalculateBounds ();
		
		//anchor
		Vector3 anchorOffset = Vector3.zero;
		// Adding maxHorSize moves the shared centre of centered lines to half the widest line's
		// width, so the block starts near x = 0 like left-aligned text.
		anchorOffset.x = 0 + maxHorSize;
		anchorOffset.y = -(minOffsetY*refScale);
		
		// Total block height is line count × spacing × refScale. Example: 3 lines, LineSpacing 20,
		// lineSpacing 1, and refScale 2/768 at 1024x768 with scale 1 give 60 × 2/768 ≈ 0.156
		// units.
		float vOffset = fontInfoData.LineSpacing*lineSpacing*tempLines.Count*refScale;
		
		// Text hangs down from y = 0, so vOffset raises it, by half for middle anchors and fully
		// for bottom ones; x moves by part or all of the combined width.
		switch (textureAnchor) {
		case ANCHOR.CENTER:
			anchorOffset.x -= textFinalMesh.bounds.size.x / 2;
			anchorOffset.y += vOffset / 2;
			break;
		case ANCHOR.LEFT:
			anchorOffset.y += vOffset / 2;
			break;
		case ANCHOR.RIGHT:
			anchorOffset.x -= textFinalMesh.bounds.size.x;
			anchorOffset.y += vOffset / 2;
			break;
		case ANCHOR.TOP:
			anchorOffset.x -= textFinalMesh.bounds.size.x / 2;
			break;
		case ANCHOR.BOTTOM:
			anchorOffset.x -= textFinalMesh.bounds.size.x / 2;
			anchorOffset.y += vOffset;
			break;
		case ANCHOR.TOPLEFT:
			break;
		case ANCHOR.TOPRIGHT:
			anchorOffset.x -= textFinalMesh.bounds.size.x;
			break;
		case ANCHOR.FREE:
		case ANCHOR.BOTTOMLEFT:
			anchorOffset.y += vOffset;
			break;
		case ANCHOR.BOTTOMRIGHT:
			anchorOffset.x -= textFinalMesh.bounds.size.x;
			anchorOffset.y += vOffset;
			break;
		}
		
		// tempLines is reused as a one-item list holding the anchored text mesh, which is then
		// merged into mesh.
		tempLines.Clear ();
		CombineInstance combine = new CombineInstance ();
		combine.mesh = textFinalMesh;
		combine.transform = Matrix4x4.TRS (anchorOffset, Quaternion.identity, Vector3.one);
		tempLines.Add (combine);
		
		mesh.CombineMeshes (tempLines.ToArray (typeof(CombineInstance)) as CombineInstance[]);
		mesh.Optimize ();
		
		// Sets the full color including alpha, which drops any value set through SetAlpha.
		mainMaterial.color = color;
	}


	/// <summary>
	/// cMatrix is multiplied in front of this object's world matrix; the mesh is drawn immediately,
	/// so this must be called while rendering is allowed.
	/// </summary>
	public void DrawGUI (Matrix4x4 cMatrix)
	{
		// Draws nothing without a mesh, or unless the material's first pass can be set up.
		if (enabled && visible && _isInit && mesh != null && mainMaterial != null && mainMaterial.SetPass (0)) {
			Graphics.DrawMeshNow(mesh, cMatrix * transform.localToWorldMatrix);
		}
	}
	
	
	
	void Awake ()
	{
		
	}

	// Use this for initialization
	void Start ()
	{
		// With ExecuteInEditMode, Start also runs in the editor; this check limits default
		// selection to play mode.
		if (Application.isPlaying && defaultSelected == true) {
			GUIManager.SelectElement = this;
		}
	}
	
	/// <summary>
	/// Pixel size from mesh bounds: a mesh 0.52 units wide at 768 pixels high is 0.52 / (2/768) ≈
	/// 200 pixels. Without a mesh the size is zero.
	/// </summary>
	public void updateScale ()
	{
		if (mesh != null) {
			scrRect.width = mesh.bounds.size.x / viewFactor;
			scrRect.height = mesh.bounds.size.y / viewFactor;
		} else {
			scrRect.width = 0;
			scrRect.height = 0;
		}
	}
	
	/// <summary>
	/// Places the element and refreshes scrRect and originalRect. screenAnchor picks a point on the
	/// parent's viewport rect (or the screen), position is added in scaled pixels, and the result
	/// is written to transform.position in view units.
	/// </summary>
	public void updatePosition ()
	{
		// update screen position
		Vector3 screenAnchorOffset = Vector3.zero;
		Vector3 parentOffset;
		Vector2 parentSize;
		if (parent) {
			parentOffset = parent.AbsViewportPosition;
			parentSize = parent.AbsViewportSize;
		} else {
			parentOffset = Vector3.zero;
			parentSize = Vector2.one;
		}
		// Anchor point as a fraction of the screen, scaled to the parent's size and added below to
		// the parent's viewport origin.
		switch (screenAnchor) {
		case ANCHOR.CENTER:
			screenAnchorOffset.x = 0.5f * parentSize.x;
			screenAnchorOffset.y = 0.5f * parentSize.y;
			break;
		case ANCHOR.LEFT:
			screenAnchorOffset.x = 0.0f * parentSize.x;
			screenAnchorOffset.y = 0.5f * parentSize.y;
			break;
		case ANCHOR.RIGHT:
			screenAnchorOffset.x = 1.0f * parentSize.x;
			screenAnchorOffset.y = 0.5f * parentSize.y;
			break;
		case ANCHOR.TOP:
			screenAnchorOffset.x = 0.5f * parentSize.x;
			screenAnchorOffset.y = 1.0f * parentSize.y;
			break;
		case ANCHOR.BOTTOM:
			screenAnchorOffset.x = 0.5f * parentSize.x;
			screenAnchorOffset.y = 0.0f * parentSize.y;
			break;
		case ANCHOR.TOPLEFT:
			screenAnchorOffset.x = 0.0f * parentSize.x;
			screenAnchorOffset.y = 1.0f * parentSize.y;
			break;
		case ANCHOR.TOPRIGHT:
			screenAnchorOffset.x = 1.0f * parentSize.x;
			screenAnchorOffset.y = 1.0f * parentSize.y;
			break;
		case ANCHOR.FREE:
		case ANCHOR.BOTTOMLEFT:
			screenAnchorOffset.x = 0.0f * parentSize.x;
			screenAnchorOffset.y = 0.0f * parentSize.y;
			break;
		case ANCHOR.BOTTOMRIGHT:
			screenAnchorOffset.x = 1.0f * parentSize.x;
			screenAnchorOffset.y = 0.0f * parentSize.y;
			break;
		
		}
		
		float refScale = ScaleBase;
		
		// The size is negated so the offsets move scrRect's origin from the pivot to the element's
		// bottom-left corner.
		Vector2 scale = new Vector2 (-scrRect.width, -scrRect.height);
		switch (textureAnchor) {
		case ANCHOR.CENTER:
			textureOffset.x = scale.x * 0.5f;
			textureOffset.y = scale.y * 0.5f;
			break;
		case ANCHOR.LEFT:
			textureOffset.x = 0.0f;
			textureOffset.y = scale.y * 0.5f;
			break;
		case ANCHOR.RIGHT:
			textureOffset.x = scale.x * 1.0f;
			textureOffset.y = scale.y * 0.5f;
			break;
		case ANCHOR.TOP:
			textureOffset.x = scale.x * 0.5f;
			textureOffset.y = scale.y * 1.0f;
			break;
		case ANCHOR.BOTTOM:
			textureOffset.x = scale.x * 0.5f;
			textureOffset.y = 0.0f;
			break;
		case ANCHOR.TOPLEFT:
			textureOffset.x = 0.0f;
			textureOffset.y = scale.y * 1.0f;
			break;
		case ANCHOR.TOPRIGHT:
			textureOffset.x = scale.x * 1.0f;
			textureOffset.y = scale.y * 1.0f;
			break;
		case ANCHOR.FREE:
		case ANCHOR.BOTTOMLEFT:
			textureOffset.x = 0.0f;
			textureOffset.y = 0.0f;
			break;
		case ANCHOR.BOTTOMRIGHT:
			textureOffset.x = scale.x * 1.0f;
			textureOffset.y = scale.y * 0.0f;
			break;
		}
		
		
		// The pixel point is converted to view units centered on the screen. Example: 1024x768, no
		// parent, CENTER, position 0 gives (0 + 512) × 2/768 − 1.333 = 0, the screen centre.
		float finalPosx = ((position.x * refScale + Screen.width * (screenAnchorOffset.x + parentOffset.x)) * viewFactor - widthViewSize / 2.0f);
		float finalPosy = ((position.y * refScale + Screen.height * (screenAnchorOffset.y + parentOffset.y)) * viewFactor - 1.0f);
		
		// Converted back to pixels from the bottom-left; continuing the example with a centered
		// 200x100 element, x = 512 − 100 = 412 and y = 384 − 50 = 334.
		scrRect.x = finalPosx / viewFactor + Screen.width / 2.0f + textureOffset.x;
		scrRect.y = finalPosy / viewFactor + Screen.height / 2.0f + textureOffset.y;
		
		originalRect.x = scrRect.x/refScale;
		originalRect.y = scrRect.y/refScale;
		originalRect.width = scrRect.width/refScale;
		originalRect.height = scrRect.height/refScale;
		
		float z = 0;
		
		GUIWrapper w = this.parent;
		
		// Depth sums the z of every GUIWrapper ancestor.
		while (w != null) {
			z += w.position.z;
			w = w.parent;
		}

		// Each unit of combined z moves the element 0.1 toward negative z from a base of -500.
		transform.position = new Vector3 (finalPosx, finalPosy, (z + position.z) * -1 / 10.0f - 500);
	}
	
	
	void Update ()
	{
		// Animated elements also re-read their size from the mesh every frame, not only when
		// invalidated.
		if (m_invalidate || animated) {
			
			if (animated) {
				updateScale();
			}
			updatePosition ();
			m_invalidate = false;
		}
	}
	/// <summary>
	/// Frees the meshes and the per-element material this component created; DestroyImmediate also
	/// works in edit mode, where this component runs too.
	/// </summary>
	void OnDestroy ()
	{
		// destroy resources
		if (mesh != null)
			DestroyImmediate (mesh);

		if (mainMaterial != null)
			DestroyImmediate (mainMaterial);
		
		if (textFinalMesh != null)
			DestroyImmediate (textFinalMesh);
		
		foreach (Mesh m in characterTextMesh) {
			if (m != null)
				DestroyImmediate(m);
		}
		
		foreach (Mesh m in lineTextMesh) {
			if (m != null)
				DestroyImmediate(m);
		}
		
	}

}
