/*
 * Builds an indented list of every scene object carrying a RunLUA component and lets the user
 * reparent them by dragging rows. While the panel is shown, Update adds a row for each new object,
 * flags a full rebuild when a tracked object is gone, and, when m_UpdateList is set, recomputes
 * depth and descendants from the stored parent ids, sorts rows by name and lays them out
 * depth-first with one color per root tree. startDrag records a row index that drop then consumes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LE_LevelEditor.Core;
using LE_LevelEditor.UI;

/// <summary>
/// One list row: uid and parent are GetInstanceID values, -1 meaning unset or no parent; children
/// holds every descendant and directchildren only the next level, both rebuilt on each relayout.
/// </summary>
[System.Serializable]
public class HierarchyObj
{
    public int uid = -1;
    public GameObject obj;
    /// <summary>
    /// Number of tracked ancestors, 0 for a root row; drives the indent.
    /// </summary>
    public int parentCount = 0;
    public int parent = -1;
    public string name = "";
    public List<int> directchildren = new List<int>();
    public List<int> children = new List<int>();
    public GameObject label;
    public Text txt;

    public HierarchyObj ()
    {
    }
}

public class UIObjectHierarchy : MonoBehaviour
{
    /// <summary>
    /// Layout in content-local units: row x is minX + tabX * depth and row y is startY + gapY *
    /// index, so with these initial values the third row (index 2) of a depth-1 object sits at (15,
    /// -52).
    /// </summary>
    [SerializeField]
    private float minX = 5.0f;

    [SerializeField]
    private float tabX = 10.0f;

    [SerializeField]
    private float startY = -20.0f;

    [SerializeField]
    private float gapY = -16.0f;

    /// <summary>
    /// minContentY is the content height after a reset; each new row placed below addAfterContentY
    /// grows the content by one gap (16).
    /// </summary>
    [SerializeField]
    private float minContentY = 300.0f;

    [SerializeField]
    private float addAfterContentY = -278.8f;

    [SerializeField]
    private GameObject myPanel;

    [SerializeField]
    private GameObject contentSection;

    [SerializeField]
    private GameObject templateEntry;

    /// <summary>
    /// m_DebugUpdate requests a wipe and rebuild of all rows; m_UpdateList requests only a relayout
    /// of existing rows.
    /// </summary>
    [SerializeField]
    private bool m_DebugUpdate = false;

    [SerializeField]
    private bool m_UpdateList = false;

    [SerializeField]
    private List<HierarchyObj> myObjs = new List<HierarchyObj>();

    /// <summary>
    /// Index into myObjs of the row being dragged, or -1 when no drag is in progress.
    /// </summary>
    private int firstObj = -1;

    private Toggle myToggle;
    private bool showEditor = false;

    // Start is called before the first frame update
    void Start()
    {
        myToggle = this.GetComponent<Toggle>();
    }

    // Update is called once per frame
    void Update()
    {
        // The panel's visibility is forced to showEditor every frame; rows are only scanned and
        // laid out while it is shown.
        if (showEditor && myPanel != null && !myPanel.activeInHierarchy)
        {
            myPanel.SetActive(true);
        }
        if (!showEditor && myPanel != null && myPanel.activeInHierarchy)
        {
            myPanel.SetActive(false);
        }

        if(showEditor)
        {
            // Rebuild request: destroy all row labels and forget every tracked object.
            if (m_DebugUpdate)
            {
                foreach (HierarchyObj h in myObjs)
                {
                    if (h.label != null)
                    {
                        GameObject.Destroy(h.label);
                    }
                }
                myObjs.Clear();
                // The rows are made again below, so the content grows back from its least height.
                RectTransform content = contentSection.GetComponent<RectTransform> ();
                if (content != null)
                {
                    content.sizeDelta = new Vector2(content.sizeDelta.x, minContentY);
                }
                m_DebugUpdate = false;
            }

            // Each frame, objects not yet tracked by instance id get a row appended at the bottom
            // and trigger a relayout.
            RunLUA [] rluas = FindObjectsOfType<RunLUA>();
            foreach (RunLUA r in rluas)
            {
                GameObject g = r.gameObject;
                if (myObjs.Find(e => e.uid == g.GetInstanceID()) == null)
                {
                    HierarchyObj h = new HierarchyObj();
                    h.uid = g.GetInstanceID();
                    h.obj = g;

                    if (g.transform.parent != null)
                    {
                        h.parent = g.transform.parent.gameObject.GetInstanceID();
                    }
                    else
                    {
                        h.parent = -1;
                    }

                    h.label = GameObject.Instantiate<GameObject>(templateEntry, contentSection.transform);
                    if(h.label != null)
                    {
                        h.label.SetActive(true);
                        h.label.transform.localPosition = new Vector3(minX, startY + gapY * myObjs.Count, 0.0f);
                        // Rows below addAfterContentY extend the content by 16 each; with the
                        // initial values that starts at the 18th row, whose y is -20 - 16 * 17 =
                        // -292.
                        if (h.label.transform.localPosition.y < addAfterContentY)
                        {
                            RectTransform contentRect = contentSection.GetComponent<RectTransform> ();
                            if (contentRect != null)
                            {
                                Vector2 cs = contentRect.sizeDelta;
                                cs.y += gapY * -1.0f;
                                contentRect.sizeDelta = cs;
                            }
                        }

                        h.name = g.name;
                        // Keeps only the text after the last '/', e.g. "Props/Crate" becomes
                        // "Crate"; a name without '/' is kept whole.
                        int sep = -1;
                        int cpos = 0;
                        foreach (char c in h.name)
                        {
                            if (c == '/')
                            {
                                sep = cpos;
                            }
                            cpos++;
                        }
                        if (sep > -1)
                        {
                            h.name = h.name.Substring(sep + 1);
                        }

                        Text txt = h.label.GetComponent<Text>();

                        txt.text = h.name;
                        h.txt = txt;
                    }

                    myObjs.Add(h);
                    m_UpdateList = true;
                }
            }

            if (myObjs.Count > 0)
            {
                // Walks backwards over the rows; a null entry, or a row with a label whose object
                // was destroyed, forces a full rebuild next frame, which also skips this frame's
                // relayout.
                for (int i = myObjs.Count - 1; i >= 0; i--)
                {
                    if (myObjs[i] != null)
                    {
                        HierarchyObj h = myObjs[i];
                        if ((h.uid == -1 || h.obj == null) && h.label != null)
                        {
                            GameObject.Destroy(h.label);
                            m_DebugUpdate = true;
                        }
                    }
                    else
                    {
                        m_DebugUpdate = true;
                    }
                }
            }

            if (m_UpdateList && !m_DebugUpdate)
            {
                int tabCount = 0;
                int rootCount = 0;

                // Depth and descendant lists are cleared first because the walk below appends to
                // them.
                foreach (HierarchyObj h in myObjs)
                {
                    h.parentCount = 0;
                    h.directchildren.Clear();
                    h.children.Clear();
                }

                foreach (HierarchyObj h in myObjs)
                {
                    // A row whose parent has no row is listed as a root.
                    if (h.parent == -1 || myObjs.Find(e => e.uid == h.parent) == null)
                    {
                        rootCount++;
                    }
                    else
                    {
                        // Walks up the stored parent ids until a root or an untracked parent; the
                        // row is added to children of every ancestor but to directchildren only of
                        // the first, and parentCount ends as its depth. E.g. C under B under A
                        // gives C depth 2, listed in B's direct children and in both A's and B's
                        // children.
                        HierarchyObj parentObj = myObjs.Find(e => e.uid == h.parent);
                        while (parentObj != null)
                        {
                            parentObj.children.Add(h.uid);
                            if (h.parentCount == 0)
                            {
                                parentObj.directchildren.Add(h.uid);
                            }
                            h.parentCount++;

                            int nextParent = parentObj.parent;
                            if (nextParent == -1)
                            {
                                parentObj = null;
                            }
                            else
                            {
                                parentObj = myObjs.Find(e => e.uid == nextParent);
                            }
                        }
                    }

                    tabCount++;
                }

                // Name order before the depth-first pass makes roots, and siblings within each
                // tree, come out alphabetically.
                myObjs.Sort((h1, h2) => h1.name.CompareTo(h2.name));

                List<HierarchyObj> sorted = new List<HierarchyObj>();
                foreach (HierarchyObj h in myObjs)
                {
                    if (h.parentCount == 0)
                    {
                        ChildDive(h, sorted);
                    }
                }

                tabCount = 0;
                int ci = 0;
                // Rows are repositioned in traversal order: depth sets the indent and the running
                // index ci the slot.
                foreach (HierarchyObj h in sorted)
                {
                    Vector3 c = h.label.transform.localPosition;
                    c.x = minX + tabX * h.parentCount;
                    c.y = startY + gapY * ci;
                    h.label.transform.localPosition = c;

                    if (h.parentCount == 0)
                    {
                        // Roots spread evenly around the hue wheel: with 4 roots the second root
                        // (tabCount 1) gets hue 0.25, and all its descendants copy that color.
                        float hue = 1.0f / rootCount;
                        h.txt.color = Color.HSVToRGB((hue * tabCount), 0.6f, 0.6f);

                        if (h.children.Count > 0)
                        {
                            foreach (HierarchyObj q in sorted)
                            {
                                if (q.uid != h.uid && h.children.Contains(q.uid))
                                {
                                    q.txt.color = h.txt.color;
                                }
                            }
                        }

                        tabCount++;
                    }

                    ci++;
                }

                m_UpdateList = false;
            }
        }
    }

    /// <summary>
    /// Each toggle also requests a full rebuild and cancels any pending drag.
    /// </summary>
    public void togglePanel()
    {
        showEditor = !showEditor;
        m_DebugUpdate = true;
        firstObj = -1;
    }

    /// <summary>
    /// Hides the panel, unchecks the Toggle, destroys every row, and resets content height to
    /// minContentY and content y position to 0.
    /// </summary>
    public void clearObjs()
    {
        if (myToggle != null)
        {
            myToggle.isOn = false;
        }
        showEditor = false;

        foreach (HierarchyObj h in myObjs)
        {
            if (h.label != null)
            {
                GameObject.Destroy(h.label);
            }
        }
        myObjs.Clear();

        RectTransform contentRect = contentSection.GetComponent<RectTransform> ();
        Vector2 cs = contentRect.sizeDelta;
        cs.y = minContentY;
        contentRect.sizeDelta = cs;

        Vector3 p = contentSection.transform.localPosition;
        p.y = 0.0f;
        contentSection.transform.localPosition = p;

        firstObj = -1;
    }

    /// <summary>
    /// Records the index of the row whose label matches obj; if none matches, firstObj keeps its
    /// previous value.
    /// </summary>
    public void startDrag(GameObject obj)
    {
        int count = 0;

        foreach (HierarchyObj o in myObjs)
        {
            if (o.label.GetInstanceID() == obj.GetInstanceID())
            {
                firstObj = count;
                break;
            }
            count++;
        }       
    }

    /// <summary>
    /// Completes a drag on the row under obj: dropping on the dragged row itself unparents it,
    /// dropping on one of its own descendants unparents both, and any other row becomes the new
    /// parent. Transforms and stored parent ids are updated together and a relayout is requested.
    /// </summary>
    public void drop(GameObject obj)
    {
        int count = 0;

        foreach (HierarchyObj o in myObjs)
        {
            if (o.label.GetInstanceID() == obj.GetInstanceID())
            {
                if (firstObj == -1)
                {
                    break;
                }
                else if (count == firstObj)
                {
                    o.obj.transform.parent = null;
                    o.parent = -1;

                    firstObj = -1;
                    m_UpdateList = true;
                    break;
                }
                else if (myObjs[firstObj].children.Contains(o.uid))
                {
                    myObjs[firstObj].obj.transform.parent = null;
                    myObjs[firstObj].parent = -1;

                    o.obj.transform.parent = null;
                    o.parent = -1;

                    firstObj = -1;
                    m_UpdateList = true;
                    break;
                }
                else
                {
                    myObjs[firstObj].obj.transform.parent = o.obj.transform;
                    myObjs[firstObj].parent = o.uid;

                    firstObj = -1;
                    m_UpdateList = true;
                    break;
                }
            }
            count++;
        }
    }

    /// <summary>
    /// Detaches every tracked object to the scene root and flags a relayout.
    /// </summary>
    public void unparent()
    {
        foreach (HierarchyObj o in myObjs)
        {
            o.obj.transform.parent = null;
            o.parent = -1;
        }

        firstObj = -1;
        m_UpdateList = true;
    }

    /// <summary>
    /// Forwards a row click to the level editor's LE_GUI3dObject, selecting the row's object when
    /// it has an LE_Object component.
    /// </summary>
    public void selectObj(GameObject obj)
    {
        int count = 0;

        foreach (HierarchyObj o in myObjs)
        {
            if (o.label.GetInstanceID() == obj.GetInstanceID())
            {
                LE_GUI3dObject mygui = GameObject.FindObjectOfType<LE_GUI3dObject>();
                if (mygui != null)
                {
                    LE_Object lobj = o.obj.GetComponent<LE_Object>();
                    if (lobj != null)
                    {
                        mygui.SelectObject(lobj);
                    }
                }
                break;
            }
            count++;
        }
    }

    /// <summary>
    /// Appends hob, then recurses into its direct children in myObjs order, giving a pre-order list
    /// where each parent precedes its subtree.
    /// </summary>
    public void ChildDive(HierarchyObj hob, List<HierarchyObj> sorted)
    {
        sorted.Add(hob);

        if (hob.directchildren.Count > 0)
        {
            foreach (HierarchyObj p in myObjs)
            {
                if (p.uid != hob.uid && hob.directchildren.Contains(p.uid))
                {
                    ChildDive(p, sorted);
                }
            }
        }
    }
}
