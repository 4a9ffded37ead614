// Stand-in for NGUI's UIRect/UIWidget/UISprite/UILabel/UITexture/UIPanel/UIRoot/UIAtlas/UIFont (NGUI 3 UI library): hold their values and apply anchors; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(), rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(), topAnchor = new AnchorPoint(1f);
    UIRect mParent;
    bool mParentFound;

    public abstract float alpha { get; set; }
    bool anchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }

    public UIRect parent
    {
        get
        {
            if (!mParentFound) { mParentFound = true; mParent = NGUITools.FindInParents<UIRect>(transform.parent); }
            return mParent;
        }
    }

    public virtual void ParentHasChanged() { mParentFound = false; }

    public void SetAnchor(Transform t)
    {
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        ResetAnchors();
        UpdateAnchors();
    }

    public void ResetAnchors() { ParentHasChanged(); }

    // Places the rect between its anchor targets' sides (in its parent's space), as NGUI does every frame.
    public void UpdateAnchors()
    {
        if (!anchored) return;
        float l = Side(leftAnchor, true), r = Side(rightAnchor, true), b = Side(bottomAnchor, false), t = Side(topAnchor, false);
        OnAnchor(l, b, r, t);
    }

    protected virtual void OnAnchor(float left, float bottom, float right, float top) { }

    float Side(AnchorPoint a, bool horizontal)
    {
        Vector3 min, max;
        Corners(a.target, out min, out max);
        Transform p = transform.parent;
        if (p != null) { min = p.InverseTransformPoint(min); max = p.InverseTransformPoint(max); }
        return (horizontal ? Mathf.Lerp(min.x, max.x, a.relative) : Mathf.Lerp(min.y, max.y, a.relative)) + a.absolute;
    }

    // World corners of a target: a widget's own rect, else the screen as seen by the UI root.
    static void Corners(Transform target, out Vector3 min, out Vector3 max)
    {
        UIWidget w = target ? target.GetComponent<UIWidget>() : null;
        if (w != null)
        {
            min = target.TransformPoint(-w.width * 0.5f, -w.height * 0.5f, 0f);
            max = target.TransformPoint(w.width * 0.5f, w.height * 0.5f, 0f);
            return;
        }
        UIRoot root = target ? NGUITools.FindInParents<UIRoot>(target) : null;
        Transform space = root ? root.transform : target;
        float h = root ? root.activeHeight : Screen.height, wd = h * Screen.width / Screen.height;
        min = space ? space.TransformPoint(-wd * 0.5f, -h * 0.5f, 0f) : new Vector3(-wd * 0.5f, -h * 0.5f, 0f);
        max = space ? space.TransformPoint(wd * 0.5f, h * 0.5f, 0f) : new Vector3(wd * 0.5f, h * 0.5f, 0f);
    }

    protected virtual void Start() { UpdateAnchors(); }
    protected virtual void Update() { UpdateAnchors(); }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    /// <summary>
    /// Plain fields here, so any value is kept, while NGUI's width and height properties raise a
    /// value below the widget's minimum size to that minimum.
    /// </summary>
    public int width = 100, height = 100;
    public int depth;

    public override float alpha { get { return color.a; } set { color.a = value; } }
    public float aspectRatio { get { return height == 0 ? 0f : (float)width / height; } }

    public void SetDimensions(int w, int h) { width = w; height = h; }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }

    // Nothing is drawn here, so there is no geometry to rebuild.
    public void MarkAsChanged() { }
    public void SetDirty() { }

    protected override void OnAnchor(float left, float bottom, float right, float top)
    {
        transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, transform.localPosition.z);
        width = Mathf.RoundToInt(right - left);
        height = Mathf.RoundToInt(top - bottom);
    }
}

/// <summary>
/// No sprite sizes exist here, so MakePixelPerfect keeps the widget's size, while NGUI's UISprite
/// resizes the widget to its sprite's pixel size.
/// </summary>
public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    float mFill = 1f;
    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public string text = "";
    public int fontSize = 16;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public UIFont bitmapFont;
}

public class UITexture : UIWidget { }

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    public int depth;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    // Draw calls are not built here, so refreshing has nothing to redo.
    public void Refresh() { }
    public void SetDirty() { }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    /// <summary>
    /// Always manualHeight here, while NGUI's activeHeight follows the scaling style and, for
    /// pixel-perfect scaling, the screen height.
    /// </summary>
    public int activeHeight { get { return manualHeight; } }

    void Update()
    {
        float s = 2f / activeHeight;
        transform.localScale = new Vector3(s, s, s);
    }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
