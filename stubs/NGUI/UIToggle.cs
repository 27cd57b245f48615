// Stand-in for the NGUI toolkit: UIToggle, an on/off state flipped by a click; toggles of one group are exclusive.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static List<UIToggle> mList = new List<UIToggle>();

    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    /// <summary>Toggles sharing a group other than 0: turning one on turns the others off.</summary>
    public int group;

    /// <summary>The state until Start, which takes it and tells onChange (a value set before Start sets it).</summary>
    public bool startsActive;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mValue : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            if (!mStarted || mValue == value) return;
            mValue = value;
            if (value && group != 0)
            {
                UIToggle[] others = mList.ToArray();
                for (int i = 0; i < others.Length; i++)
                {
                    UIToggle t = others[i];
                    if (t != this && t.group == group && t.mValue) t.value = false;
                }
            }
            EventDelegate.Execute(onChange, ref current, this);
        }
    }

    void OnEnable()
    {
        if (!mList.Contains(this)) mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    void Start()
    {
        mStarted = true;
        mValue = !startsActive;
        value = startsActive;
    }

    /// <summary>A click flips the state; a toggle of a group that is on stays on.</summary>
    void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && mValue) return;
        value = !mValue;
    }
}
