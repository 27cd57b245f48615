// Stand-in for the NGUI toolkit: TweenRotation, tweens the object's local rotation through Euler angles.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>Tweens the object from its rotation to rot.</summary>
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = go.transform.localRotation.eulerAngles;
        comp.to = rot.eulerAngles;
        return comp;
    }

    protected override void Apply(float f)
    {
        transform.localRotation = Quaternion.Euler(from + (to - from) * f);
    }
}
