// Stand-in for NGUI's UITweener/TweenPosition/TweenScale/TweenAlpha/TweenRotation/UIPlayTween (NGUI 3 UI library): values moved over the engine's frames.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;
    public Method method;
    public Style style;
    public bool ignoreTimeScale = true;
    public float delay, duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool mStarted;
    float mStartTime, mFactor, mAmountPerDelta = 1f;

    float amountPerDelta
    {
        get { return (duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta); }
    }

    protected virtual void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!mStarted) { mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            enabled = false;
            if (current != null) return;
            UITweener prev = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = prev; }
        }
        else Sample(mFactor);
    }

    void OnDisable() { mStarted = false; }

    void Sample(float factor)
    {
        float v = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
        else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
        else if (method == Method.EaseInOut) v = v - Mathf.Sin(v * 2f * Mathf.PI) / (2f * Mathf.PI);
        // No animation curve is applied here. NGUI passes each eased value through the tweener's
        // animationCurve.
        OnUpdate(v);
    }

    protected abstract void OnUpdate(float factor);

    public void Play(bool forward = true)
    {
        mAmountPerDelta = forward ? 1f : -1f;
        enabled = true;
        Update();
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mAmountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f)
    {
        UIRect r = GetComponent<UIRect>();
        if (r != null) r.alpha = Mathf.Lerp(from, to, f);
    }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;

    void OnClick() { Play(true); }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget ? tweenTarget : gameObject;
        // Every tweener on the target plays here. NGUI's UIPlayTween plays only those in its
        // tweenGroup and can also include children or reset them first.
        foreach (UITweener tw in go.GetComponents<UITweener>()) tw.Play(forward);
    }
}
