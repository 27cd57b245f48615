// Stand-in for the NGUI toolkit: TweenAlpha, tweens the alpha of the object's widget or panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget mWidget;
    UIPanel mPanel;
    bool mCached;

    /// <summary>Fades the object from its alpha to alpha.</summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        return comp;
    }

    float value
    {
        get
        {
            Cache();
            if (mWidget != null) return mWidget.alpha;
            if (mPanel != null) return mPanel.alpha;
            return 1f;
        }
        set
        {
            Cache();
            if (mWidget != null) mWidget.alpha = value;
            else if (mPanel != null) mPanel.alpha = value;
        }
    }

    void Cache()
    {
        if (mCached) return;
        mCached = true;
        mWidget = NGUITools.Existing<UIWidget>(gameObject);
        if (mWidget == null) mPanel = NGUITools.Existing<UIPanel>(gameObject);
    }

    protected override void Apply(float f)
    {
        value = from + (to - from) * f;
    }
}
