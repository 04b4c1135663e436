/*
 * Builds and runs a touch-driven GUI from the GUIWrapper and DragGroup components under one root
 * object, reached through the static instance. refresh collects the elements, counts them per
 * group, marks those under the Dialog child, links parents to children, lays them out and sorts
 * them by depth. Update then turns the first touch, or the left mouse button, into push, release,
 * click, drag-scroll and left/right swipe callbacks, carrying the touch across frames in touched,
 * dragged, beginTouchElem and currentDragged. Most static helpers read the instance's arrays, so
 * refresh must have run before they are used.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {

	/// <summary>
	/// Awake assigns this, and setGUI and resetGUI replace it with a fresh clone.
	/// </summary>
	static GUIManager instance = null;
	public static GUIManager Instance { get { return instance; } }

	public bool disableByColor;
	public Color disableColor;

	public bool awakeRefresh = true;

	//Gesture listener
	public interface OnGestureListener{
		void onGestureLeft();
		void onGestureRight();
	}
	
	[HideInInspector]
	public static OnGestureListener gestureListener = null;
		
	private float minDistToDrag = 30; //px
	private float dirToChange = 1; //1 to right, -1 to left
	
	//slider stuff
	private bool isReady = false;
	private bool touched = false;
	private bool dragged = false;
	private bool voidTouch = false;
	private Vector2 lastTouchPosition;
	private Vector2 firstTouchPosition;
	private DragGroup[] dGroups;
	private DragGroup currentDragged;
	//Elements
	private GUIWrapper[] guiElems;
	//Group elements
	private GUIWrapper[] selectedGroupElem;
	private int[] guiElemsByGroup;

	//Acciones
	static float minIncToGesture = 60.0f;//px
	
	//pressability stuff
	private bool pushingButton = false;
	private GUIWrapper beginTouchElem = null;
	
	//Dialog stuff
	private Transform dialogParent;
	private GUIWrapper[] dialogElems;
	
	[HideInInspector]
	public bool bDialog = false;

	#region //*** GUIManager Statics
	public static GUIStyle gStyle = new GUIStyle();
	public static bool IsReady
	{
		get {
			return instance.isReady;
		}
	}

	public static void setGUI(GUIManager newGUI)
	{
		if(instance != null)
			GameObject.Destroy(instance.gameObject);
		// The current root's whole GameObject is destroyed before the given prefab is cloned and
		// stored as the new instance.
		instance = Instantiate(newGUI) as GUIManager;
	}
	public static void resetGUI()
	{
		GUIManager obsoleteInstance = instance;
		// The clone is made from the live root before that root is destroyed.
		instance = Instantiate(instance) as GUIManager;
		GameObject.Destroy(obsoleteInstance.gameObject);
	}
	public static float DirToChange{
		get { return instance.dirToChange; }
	}
	/// <summary>
	/// Reading clears the flag, so a release that hit no element is reported to only one caller.
	/// </summary>
	public static bool isVoidTouched{
		get 
		{
		bool ret = instance.voidTouch;
		instance.voidTouch = false;
		return ret;
		}
	}
	public static bool isTouched{
		get {return instance.touched; }
	}
	public static bool isDragged{
		get {return instance.dragged; }
	}
	public static bool isPushingButton{
		get {return instance.pushingButton; }
	}
	public static GUIWrapper Focused{
		get {
			// While a drag group has captured the touch this returns null; otherwise it returns
			// the element the touch began on, which may also be null.
			return (instance == null) ? null : (instance.currentDragged) ? null : instance.beginTouchElem;
		}
	}
	public static GUIWrapper[] GetGUIElements{
		get {return (instance == null) ? null : instance.guiElems;}
	}
	//Group Methods

	public static GUIWrapper SelectElement{
		set {
			// Group IDs start at 1, and an ID of 0 or less means no group, so the element is
			// selected without clearing any other. For groupID 3 the element is stored in slot 2.
			if (value.groupID > 0){
				resetGroupSelection(value.groupID);
				instance.selectedGroupElem[value.groupID - 1] = value;
			}
			value.Selected = true;
		}
	}
	
	public static GUIWrapper getGroupSelectedElem(int groupID){
		// groupID must lie between 1 and the largest group ID found in the last refresh.
		return instance.selectedGroupElem[groupID - 1];
	}
	public static int getGroupSelectedElemID(int groupID){
		return instance.selectedGroupElem[groupID - 1].elemID;
	}
	public static int getGroupSize(int groupID)
	{
		return instance.guiElemsByGroup[groupID - 1];
	}
	public static GUIWrapper[] getGroupElements(int groupID){
		// The size comes from the counts made in refresh, which addElem keeps up to date.
		GUIWrapper[] groupElems = new GUIWrapper[getGroupSize(groupID)];
		int i  = 0;
		foreach(GUIWrapper elem in instance.guiElems)
		{
			if (elem.groupID == groupID){
				// Elements come out in guiElems order, which refresh sorts by depth.
				groupElems[i++] = elem;
			}
		}
		return groupElems;
	}
		
	public static void setGroupSelectedElemID(int groupID, int elemID){
		foreach(GUIWrapper elem in instance.guiElems)
		{
			if (elem.groupID==groupID && elem.elemID==elemID){
				// SelectElement clears the group first, so if several elements match, the last one
				// in guiElems ends up selected.
				SelectElement = elem;
			}
		}
	}
	public static void setGroupEnable(int groupID, bool enabled){
		foreach(GUIWrapper elem in instance.guiElems)
		{
			if (elem.groupID == groupID)
			{
				elem.Visible = enabled;
			}
		}
	}
	public static void setGroupInvalidate(int groupID){
		foreach(GUIWrapper elem in instance.guiElems)
		{
			if (elem.groupID == groupID)
			{
				elem.invalidate();
			}
		}
	}
	public static void resetGroupSelection(int groupID){
		foreach(GUIWrapper elem in instance.guiElems)
		{
			if (elem.groupID == groupID && elem.Selected)
			{
				elem.Selected = false;
			}
		}
	}
	
	public static void setHierarchyInvalidate(GUIWrapper elem){
		// Sets the flag directly instead of calling invalidate, then recurses through the childs
		// arrays that refresh builds.
		elem.m_invalidate = true;
		if (elem.childs != null){
			foreach(GUIWrapper child in elem.childs){
				setHierarchyInvalidate(child);
			}
		}
	}
	
	public static void setHierarchyVisible(GUIWrapper elem, bool value){
		elem.Visible = value;
		if (elem.childs != null){
			foreach(GUIWrapper child in elem.childs){
				setHierarchyVisible(child, value);
			}
		}
	}
	public static void setHierarchyEnable(GUIWrapper elem, bool value){
		elem.Enable = value;
		if (elem.childs != null){
			foreach(GUIWrapper child in elem.childs){
				setHierarchyEnable(child, value);
			}
		}
	}
	#endregion
	
	#region //** Hierarchy Propierties
	public static int getHierarchySize (GUIWrapper elem)
	{
		// After refresh this equals the length of the element's childs array, or 0 when it has
		// none.
		return elem.nChilds;
	}
	public static GUIWrapper[] getHierarchyElements (GUIWrapper elem)
	{
		return elem.childs;
	}
	#endregion
	
	public static bool GUIEnable{
		set {		        
	        foreach (GUIWrapper guiWrapper in instance.guiElems)
	        {
	            // Elements marked excludeDisable are never changed. With disableByColor, disabling
	            // tints elements with disableColor and enabling restores each element's own color.
	            // Otherwise elements are hidden or shown.
	            if (!guiWrapper.excludeDisable)
	            {
	                if (instance.disableByColor)
	                {
	                    if (value)
	                    {
	                        guiWrapper.SetColor = guiWrapper.color;
	                    }
	                    else
	                    {
	                        guiWrapper.SetColor = instance.disableColor;
	                    }
	                }
	                else
	                {
			            guiWrapper.Visible = value;
	                }
	            }
	        }
		}
	}

	public static void invalidate(){
		foreach(GUIWrapper elem in instance.guiElems)
		{
			elem.invalidate();
		}
	}
	public static void delete(Transform elem){
	    GUIWrapper guiWrapper = elem.GetComponent<GUIWrapper>();
	    if(guiWrapper != null)
	    {
	    	// The new array is one shorter and keeps every entry except the removed wrapper, in
	    	// the same order.
	    	GUIWrapper[] guiWrapperElements = new GUIWrapper[instance.guiElems.Length-1];
	    	int i = 0;
	        foreach(GUIWrapper guiWrapperElem in instance.guiElems)
	        {
	        	if (guiWrapper != guiWrapperElem)
	        	{
		        	guiWrapperElements[i] = guiWrapperElem; 
		        	i++;
				}
	        }
	        instance.guiElems = guiWrapperElements;
	    }
		// Destroy only takes effect later in the frame, so detaching first stops a refresh in the
		// meantime from collecting the element again.
		elem.parent = null;
		Destroy(elem.gameObject);
	}
	
	public static void destroyChildElems(Transform t)
	{
		// GetComponentsInChildren also returns t itself, which the loop skips so only descendants
		// are deleted.
		Transform[] transforms = t.GetComponentsInChildren<Transform>();
		
		foreach(Transform tran in transforms)
		{
			if(tran != t)
				delete(tran);
		}
	}
	public static void addElem(GUIWrapper elem)
	{
		// The result includes elem and every wrapper below it. Each one is appended and counted in
		// its group, so its groupID must fit the guiElemsByGroup array sized at the last refresh.
		// Child links, dialog membership and depth order are not rebuilt here.
		GUIWrapper[] guiWrappers = elem.GetComponentsInChildren<GUIWrapper>();
		
		foreach(GUIWrapper guiWrapper in guiWrappers)
		{
			System.Array.Resize<GUIWrapper>(ref instance.guiElems, instance.guiElems.Length+1);
			if(guiWrapper != null)
			{
				instance.guiElems[instance.guiElems.Length-1] = guiWrapper;
			}
			if (guiWrapper.groupID > 0)
				instance.guiElemsByGroup[guiWrapper.groupID - 1]++;
			guiWrapper.iniGUIContent();
			guiWrapper.invalidate();
		}
	}
	
	public static void SortGUIElements(ref GUIWrapper[] guiWrapperElements)
	{
		// Swap sort into descending world z. For z values 5, 1, 3 the only swap is at i=1, j=2,
		// giving 5, 3, 1.
		int nGUIWrapperElements = guiWrapperElements.Length;
		for (int i=0; i<nGUIWrapperElements-1; i++)
        {
        	for (int j=i+1; j<nGUIWrapperElements; j++)
        	{
        		if (guiWrapperElements[j].transform.position.z > guiWrapperElements[i].transform.position.z)
				{
					GUIWrapper _aux = guiWrapperElements[i];
					guiWrapperElements[i] = guiWrapperElements[j];
					guiWrapperElements[j] = _aux;
				}			
        	}
        }
	}
	
	//GUIManager core methods
	public void manualAwake()
	{
		refresh();
	}
	
	public void refresh()
	{
		// Transform.Find with a plain name looks only at direct children. Elements at any depth
		// under that child count as dialog elements.
		dialogParent = transform.Find("Dialog");
		bDialog = false;
		// On the first refresh dialogElems is still null, so this does nothing. On later refreshes
		// it shows the dialog elements found by the previous refresh.
		GUIDialog = true;
		guiElems = GetComponentsInChildren<GUIWrapper>();
		dGroups = GetComponentsInChildren<DragGroup>();
		int maxGroupID = 0;
		int nDialogElems = 0;
		
		foreach(GUIWrapper elem in guiElems)
		{
			if (elem.groupID > maxGroupID) maxGroupID = elem.groupID;
			
			Transform iterator = elem.transform.parent;
			while(iterator != null)
			{
				if (iterator == dialogParent)
				{
					elem.dialogElem = true;
					nDialogElems++;
					break;
				}
				iterator = iterator.parent;
			}
			
			// Child links are cleared so that the two passes below rebuild them from each
			// element's parent field.
			elem.nChilds = 0;
			elem.childs = null;
		}
		// A drag group's group exists even while it holds no element, as the configurator's wheel
		// strip does when no wheel fits the car.
		foreach(DragGroup dg in dGroups)
		{
			if (dg.groupID > maxGroupID) maxGroupID = dg.groupID;
		}
		
		// Selections survive a refresh. With 4 old slots and a new maximum ID of 2, slots 0 and 1
		// are copied and the rest are dropped.
		if (selectedGroupElem == null)
			selectedGroupElem = new GUIWrapper[maxGroupID];
		else
		{
			GUIWrapper[] backupSelectedGroupElem = new GUIWrapper[maxGroupID];
			int nElementsToUpdate;
			if (maxGroupID > selectedGroupElem.Length)
				nElementsToUpdate = selectedGroupElem.Length;
			else
				nElementsToUpdate = maxGroupID;
			for (int i=0; i<nElementsToUpdate; i++)
			{
				backupSelectedGroupElem[i] = selectedGroupElem[i];
			}
			selectedGroupElem = backupSelectedGroupElem;
		}
		// Counts restart from zero and are filled in by the loop below.
		guiElemsByGroup = new int[maxGroupID];
		
		this.dialogElems = new GUIWrapper[nDialogElems];
		int dialogIndex = 0; 
		
		for (int i=0; i<guiElems.Length; i++)
		{
			//Group counter
			if (guiElems[i].groupID>0){
				guiElemsByGroup[guiElems[i].groupID-1]++;
			}
			
			if (guiElems[i].dialogElem)
			{
				dialogElems[dialogIndex++] = guiElems[i];
			}
			
			if (guiElems[i].parent != null){
				// First pass: count each parent's children.
				guiElems[i].parent.nChilds ++;
			}
		}

		for (int i=0; i<guiElems.Length; i++)
		{
			
			// Second pass: whichever visit reaches an element first, as itself or as a parent,
			// allocates its childs array at the counted size and resets nChilds to 0. From then on
			// nChilds serves as the fill cursor. A parent with children A and B gets an array of
			// 2, and nChilds climbs back to 2 as they are stored.
			if (guiElems[i].nChilds > 0 && guiElems[i].childs == null)
			{
				guiElems[i].childs = new GUIWrapper[guiElems[i].nChilds];
				guiElems[i].nChilds = 0;
			}
			
			if (guiElems[i].parent != null)
			{
				if (guiElems[i].parent.childs == null){
					guiElems[i].parent.childs = new GUIWrapper[guiElems[i].parent.nChilds];
					guiElems[i].parent.nChilds = 0;
				}
				guiElems[i].parent.childs[guiElems[i].parent.nChilds++] = guiElems[i];
			}
		}

		for (int i = 0; i < guiElems.Length; i++)
		{
            // This loop finishes for every element before the next loop calls updateScale or
            // updatePosition on any of them.
            guiElems[i].iniGUIContent();
            guiElems[i].invalidate();
		}

		for (int i = 0; i < guiElems.Length; i++)
		{
            guiElems[i].updateScale();
            guiElems[i].updatePosition();
		}
		// Sorting comes after the position updates, so it uses current z values.
		GUIManager.SortGUIElements(ref guiElems);
		foreach(DragGroup dg in dGroups){
			dg.init();
		}
		// Hides the dialog elements found above. isReady is set only after the whole rebuild.
		GUIDialog = false;
		isReady = true;
	}
	
	public void showDialog(bool value)
	{
		if (dialogElems!=null && dialogElems.Length > 0){
			bDialog = value;
			foreach(GUIWrapper guiElem in dialogElems)
			{
				guiElem.Visible = value;
			}
		}
	}
	public static bool GUIDialog{
		get {return instance.bDialog; }
		set {
			instance.showDialog(value);
		}
	}
	
	void Awake () 
	{
		instance = this;
		// Resetting the root makes each child's world transform equal to its transform relative to
		// the root.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		if (awakeRefresh){
			manualAwake();
		}
	}
	void Start () 
	{
		// Start runs once, so the threshold is scaled only once. If ScaleBase were 2, the 30 px
		// threshold would become 60 px.
		minDistToDrag *= GUIWrapper.ScaleBase;
		currentDragged = null;
		touched = dragged = voidTouch = pushingButton = false;
		beginTouchElem = null;
	}
	private Resolution lastResolution = new Resolution();
	void Update () 
	{
		Vector2 touchPosition = Vector2.zero;
		TouchPhase touchPhase = TouchPhase.Canceled;
		if (Input.touchCount > 0)
		{
			// Only the first touch is followed. With no touch, the mouse stands in: frames without
			// a press or release count as Stationary.
			touchPosition = Input.touches[0].position;
			touchPhase = Input.touches[0].phase;
			if (touchPhase == TouchPhase.Ended)
			{
				// On release the final position includes that frame's movement.
				touchPosition += Input.touches[0].deltaPosition;
			}
		}
		else
		{
			touchPosition = Input.mousePosition;
			if(Input.GetMouseButtonDown(0))
			{
				touchPhase = TouchPhase.Began;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				touchPhase = TouchPhase.Ended;
			}
			else
			{
				touchPhase = TouchPhase.Stationary;
			}
		}
		//Pressibility methods
		if (touched){
			// The movement since the last frame drives scrolling and swipes, and the distance from
			// the start decides when a drag begins.
			Vector2 deltaPosition = touchPosition - lastTouchPosition;
			lastTouchPosition = touchPosition;
			Vector2 deltaFromFirst = touchPosition - firstTouchPosition;
			float deltaFromFirstML = deltaFromFirst.magnitude;
			
			//Drag groups treatment
			if (!dragged){
				// Scanning from the end reaches the nearest elements first.
				for(int i = guiElems.Length-1; i >= 0; i--)
				{
					GUIWrapper elem = guiElems[i];
					if (elem.Visible)
					{
						// The XOR lets an element respond only when its dialog membership matches
						// whether the dialog is showing. An open dialog blocks every non-dialog
						// element, and a closed one blocks dialog elements.
						bool evalBDialog = bDialog ^ elem.dialogElem;
		                if (elem.touchable && !evalBDialog)
		                {
							Rect screenRect = elem.ScreenRect;
							// onPushButton fires on every frame the touch stays over the element
							// it began on, until a drag starts.
							if (screenRect.Contains(touchPosition) && elem.listener!=null && elem == beginTouchElem)
								{
								//Elemento recibe quemado un click
								elem.listener.onPushButton(elem);
								pushingButton = true;
								break;
							}
						}
					}
				}			
			}
			
			//Drag
			if (currentDragged != null && deltaFromFirstML > minDistToDrag){
				dragged = true;
			}
			if (dragged)
			{
				// X movement is negated before it reaches the drag group, while y is passed as is.
				currentDragged.scroll(-deltaPosition.x, deltaPosition.y);
			}
			
			//Gesture treatment
			if (!bDialog && Mathf.Abs(deltaPosition.x) > minIncToGesture){
				if (deltaPosition.x < 0)
				{
					if (gestureListener!=null) gestureListener.onGestureLeft();
					dirToChange = -1f;
				}
				else
				{
					if (gestureListener!=null) gestureListener.onGestureRight();
					dirToChange = 1f;
				}
				// The gesture ends the touch: the release below runs now, as after a drag, so
				// nothing is clicked and no element stays pressed or selected.
				dragged = true;
				touchPhase = TouchPhase.Ended;
			}
			
			if (touchPhase == TouchPhase.Ended)
			{
				bool _voidTouch = true;
				
				//Looking for button interaction
				bool pressedOk = false;
				for(int i = guiElems.Length-1; i >= 0; i--)
				{
					GUIWrapper elem = guiElems[i];
					if (elem.Visible)
					{
						bool evalBDialog = bDialog ^ elem.dialogElem;
		                if (elem.touchable && !evalBDialog)
		                {
							bool touchedElem = false;
							if (!dragged)
							{
								Rect screenRect = elem.ScreenRect;
								if (screenRect.Contains(touchPosition))
								{
									if (elem.listener != null){
										// pressedOk limits each release to one click, and only the
										// element the touch began on can get it.
										if (elem == beginTouchElem && !pressedOk){
											pressedOk = true;
											elem.listener.onReleaseButton(elem);
											elem.listener.onClickButton(elem);
										}
										elem.Selected = false;
									}
									else
									{
										elem.Selected = false;
									}
						
									_voidTouch = false;
									touchedElem = true;
								}
							}
							if (!touchedElem)
							{
								// An element the release missed still gets onReleaseButton if the
								// touch began on it, unless the touch became a drag.
								if (!dragged && elem.listener!=null && elem == beginTouchElem)
									elem.listener.onReleaseButton(elem);
								elem.Selected = false;
							}
						}
					}
					// _voidTouch only changes from true to false, so the value left after the scan
					// is true only when no active element contained the release point. That
					// includes every drag and swipe, since those skip the hit test.
					voidTouch = _voidTouch;
				}
				
				currentDragged = null;
				touched = dragged = pushingButton = false;
				beginTouchElem = null;
			}
		}
		else if (touchPhase == TouchPhase.Began)
		{
			// A new touch starts from a clean state. Every active element under the point is
			// selected and every other active element is deselected. pushingButton is set only if
			// an element changed from unselected to selected.
			firstTouchPosition = lastTouchPosition = touchPosition;
			currentDragged = null;
			touched = true;
			dragged = false;
			pushingButton = false;
			beginTouchElem = null;
            
			foreach(GUIWrapper elem in guiElems)
			{
				if (elem.Visible)
				{
					bool evalBDialog = bDialog ^ elem.dialogElem;
	                if (!evalBDialog && elem.touchable)
	                {
						if (elem.ScreenRect.Contains(touchPosition))
						{
							if (!elem.Selected){
								elem.Selected = true;
								pushingButton = true;
							}
						} else
							if (elem.Selected){
								elem.Selected = false;
							}
					}
				}
			}
			// The last selected element with a listener, scanning from the end of the depth order,
			// becomes the only one that can receive push and click callbacks for this touch.
			if (!beginTouchElem){
				//Look for button with more priority
				for(int i = guiElems.Length-1; i >= 0; i--)
				{
					GUIWrapper elem = guiElems[i];
					if (elem.Visible && elem.Selected && elem.listener != null){
						beginTouchElem = elem;
						break;
					}
				}
			}
			
			//Look for drag groups inside
			foreach(DragGroup dg in dGroups)
			{
				// The first drag group whose own wrapper is now selected captures the drag, in the
				// order GetComponentsInChildren returned them.
				if (dg.guiWrapper.Selected){
					currentDragged = dg;
					break;
				}
			}
		}
		// lastResolution starts at 0 by 0, so the first Update always invalidates the elements and
		// resizes the drag groups.
		if (Screen.width != lastResolution.width || Screen.height != lastResolution.height)
		{
			invalidate();
			//update drag groups
			foreach(DragGroup dg in dGroups)
			{
				dg.resize();
			}
			lastResolution.width = Screen.width;
			lastResolution.height = Screen.height;
		}
	}
}
