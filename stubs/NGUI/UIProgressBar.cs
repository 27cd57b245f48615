// Stand-in for the NGUI toolkit: UIProgressBar, a value from 0 to 1 (optionally in steps); a change fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar (or slider) whose onChange delegates are running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Number of positions the value snaps to; 0 or 1 means any value.</summary>
    public int numberOfSteps;

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = (float)System.Math.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange, ref current, this);
        }
    }
}
