// Stand-in for the NGUI toolkit: TweenScale, tweens the object's local scale.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    /// <summary>Asks the UITable above the object to lay out again as the scale changes.</summary>
    public bool updateTable;

    /// <summary>Tweens the object from its scale to scale.</summary>
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }

    protected override void Apply(float f)
    {
        transform.localScale = from + (to - from) * f;
        if (updateTable)
        {
            UITable table = NGUITools.FindInParents<UITable>(gameObject);
            if (table != null) table.repositionNow = true;
        }
    }
}
