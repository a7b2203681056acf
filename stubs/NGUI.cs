// Stand-in for NGUI: labels, sprites, buttons, NGUITools.AddChild and the tweens, written from this
// game's callers. No renderer: widgets hold what they would draw. Tweens run on real time, as NGUI's
// do by default.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Math.Max(0f, Math.Min(1f, value)); }
    }

    // No atlas here: a sprite has no native size to snap to.
    public void MakePixelPerfect() { }

    public void Bright(bool bright)
    {
        if (bright) color = new Color(1f, 1f, 1f, color.a);
    }
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn }
    public enum Style { Once, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    float elapsed;

    void Update()
    {
        elapsed += Host.realDeltaTime;
        float t = (elapsed - delay) / duration;
        if (t < 0f) return;
        if (style == Style.PingPong) t = 1f - Math.Abs(t % 2f - 1f);
        else if (t >= 1f) { t = 1f; enabled = false; }
        Sample(t);
    }

    void Sample(float t)
    {
        switch (method)
        {
            case Method.EaseIn: t = 1f - (float)Math.Sin(0.5 * Math.PI * (1f - t)); break;
            case Method.EaseOut: t = (float)Math.Sin(0.5 * Math.PI * t); break;
            case Method.EaseInOut: t = (float)(0.5 - 0.5 * Math.Cos(Math.PI * t)); break;
            case Method.BounceIn: t = 1f - BounceOut(1f - t); break;
        }
        OnUpdate(t);
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }

    public void Play() { enabled = true; }

    public void ResetToBeginning()
    {
        elapsed = 0f;
        Sample(0f);
    }

    protected abstract void OnUpdate(float factor);

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.style = Style.Once;
        comp.delay = 0f;
        comp.duration = duration;
        comp.elapsed = 0f;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }
}

// Colour and alpha tweens act on the object's widget; with no widget they do nothing.
public class TweenColor : UITweener
{
    public Color from, to;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        comp.from = widget != null ? widget.color : color;
        comp.to = color;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from, to;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, from + (to - from) * factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        comp.from = widget != null ? widget.color.a : alpha;
        comp.to = alpha;
        return comp;
    }
}
