// Stand-in for the NGUI toolkit: TweenPosition, tweens the object's local (or world) position.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    /// <summary>from and to are world positions.</summary>
    public bool worldSpace;

    /// <summary>Tweens the object from where it is to pos.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin(go, duration, pos, false);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.worldSpace = worldSpace;
        comp.from = worldSpace ? go.transform.position : go.transform.localPosition;
        comp.to = pos;
        return comp;
    }

    protected override void Apply(float f)
    {
        Vector3 v = from + (to - from) * f;
        if (worldSpace) transform.position = v;
        else transform.localPosition = v;
    }
}
