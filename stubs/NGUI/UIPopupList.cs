// Stand-in for the NGUI toolkit: UIPopupList, a drop-down of text items; choosing (setting value) fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange delegates are running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue;

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            EventDelegate.Execute(onChange, ref current, this);
        }
    }

    // A list with no value chooses its first item when it starts
    void Start()
    {
        if (string.IsNullOrEmpty(mValue) && items.Count > 0) value = items[0];
    }

    public void AddItem(string text)
    {
        items.Add(text);
    }
}
