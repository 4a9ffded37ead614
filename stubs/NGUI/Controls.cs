// Stand-in for NGUI's EventDelegate/UIButton/UIButtonScale/UIToggle/UISlider/UIScrollBar/UICamera (NGUI 3 UI library): callbacks, button states, values and the click/drag events NGUI sends.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();
    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            ++i;
        }
    }

    /// <summary>
    /// Add and Set return nothing here, where NGUI returns the EventDelegate it added. A null list
    /// throws here, where NGUI leaves it alone.
    /// </summary>
    public static void Add(List<EventDelegate> list, Callback callback) { Add(list, new EventDelegate(callback)); }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        foreach (EventDelegate d in list) if (d != null && d.mCallback == ev.mCallback) return;
        list.Add(ev);
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>
    /// The hover and pressed colours and sprites are stored but never used here, and colour changes
    /// apply at once. NGUI's button fades between its state colours on hover and press.
    /// </summary>
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public string hoverSprite, pressedSprite;
    bool mInit;
    Color mDefaultColor;
    string mNormalSprite;

    // Like NGUI, the colour and sprite the button starts from are read off its widget.
    void Init()
    {
        if (mInit) return;
        mInit = true;
        UIWidget w = GetComponent<UIWidget>();
        mDefaultColor = w ? w.color : Color.white;
        UISprite s = w as UISprite;
        mNormalSprite = s ? s.spriteName : null;
    }

    public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; Apply(); } }
    public string normalSprite { get { Init(); return mNormalSprite; } set { Init(); mNormalSprite = value; Apply(); } }

    public bool isEnabled
    {
        // With no collider, this counts the button as enabled whenever the component is. NGUI's
        // UIButton reports a button without a collider as disabled.
        get { Collider c = collider; return enabled && (c == null || c.enabled); }
        set
        {
            Init();
            Collider c = collider;
            if (c != null) c.enabled = value; else enabled = value;
            Apply();
        }
    }

    void Apply()
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        w.color = isEnabled ? mDefaultColor : disabledColor;
        UISprite s = w as UISprite;
        if (s != null && !string.IsNullOrEmpty(mNormalSprite)) s.spriteName = mNormalSprite;
    }

    protected virtual void Awake() { Init(); }

    protected virtual void OnClick()
    {
        if (!isEnabled) return;
        UIButton prev = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = prev; }
    }
}

/// <summary>
/// Empty here: nothing scales on hover or press as it does with NGUI's UIButtonScale.
/// </summary>
public class UIButtonScale : MonoBehaviour { }

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        // This toggle has no checkmark sprite and no optionCanBeNone, so its state lives only in
        // value and onChange.
        set { if (group == 0 || value) Set(value); }
    }

    void Set(bool state)
    {
        if (mIsActive == state) return;
        mIsActive = state;
        if (state && group != 0)
            foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.Set(false);
        UIToggle prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
    void OnClick() { if (enabled) value = !value; }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UISprite s = foregroundWidget as UISprite;
            if (s != null) s.fillAmount = v;
            Notify();
        }
    }

    // As NGUI's slider does when it starts, onChange runs once with the starting value.
    void Start() { Notify(); }

    void Notify()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    public float alpha
    {
        get { return foregroundWidget ? foregroundWidget.alpha : 1f; }
        set { if (foregroundWidget) foregroundWidget.alpha = value; }
    }
}

/// <summary>
/// Adds nothing to the slider; NGUI's scroll bar also has a bar size.
/// </summary>
public class UIScrollBar : UISlider { }

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject current, dragged;
    }

    public static GameObject hoveredObject;
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = int.MinValue;

    // Each frame the UI camera becomes the current one and finds what the finger or mouse is over (colliders on its own layer).
    void Update()
    {
        currentCamera = camera;
        if (currentCamera == null) return;
        Vector3 pos = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        RaycastHit hit;
        hoveredObject = Physics.Raycast(currentCamera.ScreenPointToRay(pos), out hit, Mathf.Infinity, 1 << gameObject.layer)
            ? hit.collider.gameObject : null;
    }

    static void Begin(GameObject go)
    {
        if (currentCamera == null)
        {
            UICamera ui = (UICamera)FindObjectOfType(typeof(UICamera));
            currentCamera = ui ? ui.camera : Camera.main;
        }
        hoveredObject = go;
        currentTouchID = -1;
        currentTouch = new MouseOrTouch { current = go, dragged = go };
    }

    static void End()
    {
        hoveredObject = null;
        currentTouch = null;
        currentTouchID = int.MinValue;
    }

    // A tap as NGUI delivers it: the OnClick message (UIButton/UIToggle on the object react to it).
    // Returns false if a user could not hit the object (inactive, or its collider is off).
    public static bool Click(GameObject go)
    {
        Collider c = go.GetComponent<Collider>();
        if (!go.activeInHierarchy || (c != null && !c.enabled)) return false;
        Begin(go);
        try
        {
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        finally { End(); }
        return true;
    }

    // A drag as NGUI delivers it: drag start on go, one move by delta, then release over surface (null = over nothing).
    public static void Drag(GameObject go, Vector2 delta, GameObject surface)
    {
        Begin(go);
        try
        {
            go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
            GameObject dragged = currentTouch.dragged;
            if (dragged) dragged.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
            // The surface under the release gets no OnDrop here, where NGUI sends it one with the
            // dragged object.
            hoveredObject = currentTouch.current = surface;
            if (dragged) dragged.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
        }
        finally { End(); }
    }
}
