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

    /// <summary>The state taken at Start unless code has set the value before.</summary>
    public bool startsActive;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;
    bool mValueSet;
    bool mStarted;

    public bool value
    {
        get { return mValue; }
        set
        {
            mValueSet = true;
            // Before Start the value is only kept: Start applies it and runs onChange once
            if (!mStarted)
            {
                mValue = value;
                return;
            }
            if (mValue == value) return;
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
        bool state = mValueSet ? mValue : startsActive;
        mStarted = true;
        mValue = !state;
        value = state;
    }

    /// <summary>A click flips the state; a toggle of a group that is on stays on.</summary>
    void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && mValue) return;
        value = !mValue;
    }
}
