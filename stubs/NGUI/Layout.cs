// Stand-in for NGUI's BetterList/UIGrid/UITable/UIScrollView/UIDragScrollView/UIDragDropItem/UIDragDropContainer/NGUITools and the ExampleDragDropItem sample (NGUI 3 UI library): child layout, drag and drop, hierarchy helpers.
using UnityEngine;

public class BetterList<T>
{
    public delegate int CompareFunc(T left, T right);
    public T[] buffer = new T[8];
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    // Stable insertion sort, so equal items keep their order.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; i++)
        {
            T item = buffer[i];
            int j = i - 1;
            for (; j >= 0 && comparer(buffer[j], item) > 0; j--) buffer[j + 1] = buffer[j];
            buffer[j + 1] = item;
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow;

    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }

    /// <summary>
    /// Children are always sorted by name here. By default, NGUI's grid keeps hierarchy order and
    /// sorts only when its sorting option is set.
    /// </summary>
    public BetterList<Transform> GetChildList() { return NGUITools.ActiveChildrenByName(transform); }

    public Transform GetChild(int index)
    {
        BetterList<Transform> list = GetChildList();
        return index < list.size ? list[index] : null;
    }

    public void AddChild(Transform trans)
    {
        trans.parent = transform;
        Reposition();
    }

    // Active children in name order, left to right in rows of maxPerLine (0 = one row).
    public void Reposition()
    {
        BetterList<Transform> list = GetChildList();
        for (int i = 0; i < list.size; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
            list[i].localPosition = new Vector3(cellWidth * x, -cellHeight * y, list[i].localPosition.z);
        }
    }

    void Start() { Reposition(); }
    void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }
}

public class UITable : MonoBehaviour
{
    public bool repositionNow;

    // Active children in name order, side by side by their widget widths.
    public void Reposition()
    {
        // Widths come from each child's own widget only, with no padding or columns. NGUI's table
        // measures each child together with its children.
        BetterList<Transform> list = NGUITools.ActiveChildrenByName(transform);
        float x = 0f;
        for (int i = 0; i < list.size; i++)
        {
            UIWidget w = list[i].GetComponent<UIWidget>();
            float wd = w ? w.width : 0f;
            list[i].localPosition = new Vector3(x + wd * 0.5f, 0f, list[i].localPosition.z);
            x += wd;
        }
    }

    void Start() { Reposition(); }
    void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }
    public Movement movement;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // Scrolls the content by delta screens along the scroll direction.
    public void Scroll(float delta)
    {
        // Moves at once, by whole screens and without limits. NGUI turns a scroll delta into
        // momentum scaled by scrollWheelFactor, keeps the content inside the panel and shifts the
        // panel's clip offset along with it.
        transform.localPosition -= movement == Movement.Horizontal
            ? new Vector3(delta * Screen.width, 0f, 0f) : new Vector3(0f, -delta * Screen.height, 0f);
    }

    // No scroll bars follow the view here, so there is nothing else to bring up to date.
    public void UpdatePosition() { }
}

/// <summary>
/// Empty here: presses and drags are not passed on to a scroll view, as NGUI's UIDragScrollView
/// does.
/// </summary>
public class UIDragScrollView : MonoBehaviour { }

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag;
    protected Transform mTrans, mParent;
    protected Collider mCollider;
    protected UIButton mButton;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected int mTouchID = int.MinValue;
    protected UIDragScrollView mDragScrollView;

    protected void Awake()
    {
        mTrans = transform;
        mCollider = collider;
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue) return;
        if (!cloneOnDrag) { OnDragDropStart(); return; }
        GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
        clone.transform.localPosition = transform.localPosition;
        clone.transform.localRotation = transform.localRotation;
        clone.transform.localScale = transform.localScale;
        UICamera.currentTouch.dragged = clone;
        clone.GetComponent<UIDragDropItem>().OnDragDropStart();
    }

    void OnDrag(Vector2 delta) { if (enabled && mTouchID == UICamera.currentTouchID) OnDragDropMove(delta); }
    void OnDragEnd() { if (enabled && mTouchID == UICamera.currentTouchID) OnDragDropRelease(UICamera.hoveredObject); }

    protected virtual void OnDragDropStart()
    {
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        mTouchID = UICamera.currentTouchID;
        // The item keeps its parent here, so a grid or table it sits in goes on laying it out
        // while it is dragged. NGUI moves it under the UIDragDropRoot when there is one.
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
    }

    protected virtual void OnDragDropMove(Vector3 delta) { mTrans.localPosition += delta; }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }
        mTouchID = int.MinValue;
        if (mButton != null) mButton.isEnabled = true;
        else if (mCollider != null) mCollider.enabled = true;
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null)
        {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else mTrans.parent = mParent;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mDragScrollView != null) mDragScrollView.enabled = true;
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
    }
}

public class ExampleDragDropItem : UIDragDropItem { }

public static class NGUITools
{
    // Like NGUI: switching on also switches on the children when none of them is active.
    public static void SetActive(GameObject go, bool state)
    {
        if (!go) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }

    public static void Destroy(Object obj)
    {
        if (!obj) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component { return go ? FindInParents<T>(go.transform) : null; }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static GameObject AddChild(GameObject parent) { return Attach(parent, new GameObject()); }

    public static GameObject AddChild(GameObject parent, GameObject prefab) { return Attach(parent, (GameObject)Object.Instantiate(prefab)); }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        string n = typeof(T).Name;
        go.name = n.StartsWith("UI") ? n.Substring(2) : n;
        return go.AddComponent<T>();
    }

    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
    }

    internal static BetterList<Transform> ActiveChildrenByName(Transform t)
    {
        BetterList<Transform> list = new BetterList<Transform>();
        foreach (Transform child in t) if (child.gameObject.activeSelf) list.Add(child);
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }
}
