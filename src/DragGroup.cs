/*
 * Scrolls the GUI elements that share its groupID inside the rectangle of its own GUIWrapper,
 * along one axis. init snapshots the elements, their start positions and the content length, and
 * must run after they are registered. scroll and setScrollPos move a clamped target position;
 * Update eases the displayed position toward it each frame, and refresh moves every element and
 * hides any that lies wholly outside the zone.
 */
using UnityEngine;

public class DragGroup : MonoBehaviour {
    private GUIWrapper gWrapp;

    private GUIWrapper[] elements;
    private Vector3[] initialPositions;
    private Vector2 scrollLength;
    private Vector2 step;
    private Vector2 dragZoneSize;
    private float dragZoneMinX;
    private float dragZoneMaxX;
    private float dragZoneMinY;
    private float dragZoneMaxY;

    /// <summary>
    /// Fraction of the remaining gap covered each frame; a gap of 100 closes by 20, then 16, and so
    /// on.
    /// </summary>
    private float scrollFilter = 0.2f;
    private Vector2 scrollPos;
    private Vector2 displayPos;
    private Vector2 scrollDirection;

    public int groupID;
    public bool horizontalDrag;
    public bool verticalDrag = true;

    public GUIWrapper guiWrapper
    {
        get { return gWrapp; }
    }
    void Awake() {
    }
	// Use this for initialization
	void Start () {
	}

    public void setScrollPos(int elem) {
        if (horizontalDrag)
        {
            // Horizontal takes precedence when both drag flags are set.
            this.scrollPos.x = elem * step.x;
            scrollLimit();
        }
        else if (verticalDrag)
        {
            this.scrollPos.y = elem * step.y;
            scrollLimit();
        }
    }

	// Update is called once per frame
	void Update () {
        Vector2 dif = scrollPos - displayPos;
        float distance = dif.magnitude;
        // Easing stops once the gap drops to 0.01 or less.
        if (GUIManager.IsReady && distance > 0.01f)
        {
            displayPos += dif * scrollFilter;
            refresh();
        }
	}

    public void refresh()
    {
        Vector3 pos = new Vector3(scrollDirection.x * displayPos.x, scrollDirection.y * displayPos.y, 0.0f);
        for (int i = 0; i < elements.Length; i++)
        {
            GUIWrapper gui = elements[i];
            if (horizontalDrag)
            {

                // The offset is subtracted on the horizontal axis and added on the vertical one;
                // visibility changes only when an element crosses the zone edge.
                gui.SetPosition = initialPositions[i] - pos;
                float minx = gui.OriginalRect.xMin;
                float maxx = gui.OriginalRect.xMax;
                if (maxx < dragZoneMinX || minx > dragZoneMaxX)
                {
                    if (gui.Visible)
                        GUIManager.setHierarchyVisible(gui, false);
                }
                else if (!gui.Visible) GUIManager.setHierarchyVisible(gui, true);
            }
            else
            {
                gui.SetPosition = initialPositions[i] + pos;
                float miny = gui.OriginalRect.yMin;
                float maxy = gui.OriginalRect.yMax;
                if (maxy < dragZoneMinY || miny > dragZoneMaxY)
                {
                    if (gui.Visible)
                        GUIManager.setHierarchyVisible(gui, false);
                }
                else if (!gui.Visible) GUIManager.setHierarchyVisible(gui, true);
            }
        }
    }

    public void resize()
    {
        Rect dragRect = gWrapp.OriginalRect;
        dragZoneSize = new Vector2(dragRect.width, dragRect.height);

        dragZoneMinX = dragRect.x;
        dragZoneMaxX = dragZoneMinX + dragZoneSize.x;
        dragZoneMinY = dragRect.y;
        dragZoneMaxY = dragZoneMinY + dragZoneSize.y;
    }
    public void init()
    {
        // Must run after the group's buttons are registered; an empty group has no length.
        elements = GUIManager.getGroupElements(groupID);

        gWrapp = GetComponent<GUIWrapper>();

        initialPositions = new Vector3[elements.Length];
        Rect[] allSizes = new Rect[elements.Length];
        float maxX = 0, maxY = 0;

        for (int i = 0; i < initialPositions.Length; i++)
        {
            initialPositions[i] = elements[i].position;


            maxX = Mathf.Max(maxX, Mathf.Abs(initialPositions[i].x));
            maxY = Mathf.Max(maxY, Mathf.Abs(initialPositions[i].y));
            allSizes[i] = elements[i].OriginalRect;
        }
        // Content length is the farthest start offset plus the last element's size; four buttons
        // at y 0 to -450 with height 140 give 590, so step is 147.5.
        scrollLength = elements.Length == 0 ? Vector2.zero : new Vector2(maxX + allSizes[elements.Length-1].width, maxY + allSizes[elements.Length - 1].height);
        step = scrollLength / elements.Length;

        scrollDirection = Vector2.zero;
        if (horizontalDrag)
            scrollDirection.x = 1.0f;
        else if (verticalDrag)
            scrollDirection.y = 1.0f;

        scrollPos = displayPos = Vector2.zero;

        resize();
        refresh();
    }

    public void scroll(float incX, float incY)
    {
        // Scrolling happens only when the content is longer than the zone on an enabled axis; the
        // input is divided by GUIWrapper.ScaleBase.
        if ((horizontalDrag && scrollLength.x > dragZoneSize.x) 
            || (verticalDrag && scrollLength.y > dragZoneSize.y))
        {
            Vector2 inc = new Vector2(incX, incY);
            scrollPos += inc / GUIWrapper.ScaleBase;

            scrollLimit();
        }
    }

    private void scrollLimit()
    {
        // When the content is smaller than the zone, maxPos is negative and the position stays
        // at zero.
        Vector2 maxPos = scrollLength - dragZoneSize;
        if (scrollPos.x < 0)
        {
            scrollPos.x = 0.0f;
        }
        else if (scrollPos.x > maxPos.x)
        {
            scrollPos.x = Mathf.Max(maxPos.x, 0.0f);
        }
        if (scrollPos.y < 0)
        {
            scrollPos.y = 0.0f;
        }
        else if (scrollPos.y > maxPos.y)
        {
            scrollPos.y = Mathf.Max(maxPos.y, 0.0f);
        }
    }
}
