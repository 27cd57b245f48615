// Stand-in for the NGUI toolkit: TweenColor, tweens the colour of the object's widget.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    /// <summary>Tweens the widget from its colour to color.</summary>
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        UIWidget w = NGUITools.Existing<UIWidget>(go);
        comp.from = w != null ? w.color : Color.white;
        comp.to = color;
        return comp;
    }

    protected override void Apply(float f)
    {
        if (mWidget == null) mWidget = NGUITools.Existing<UIWidget>(gameObject);
        if (mWidget != null) mWidget.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
            from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
    }
}
