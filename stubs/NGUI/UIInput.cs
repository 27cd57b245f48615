// Stand-in for the NGUI toolkit: UIInput, an editable text field; a changed value fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose delegates are running.</summary>
    public static UIInput current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    /// <summary>Text shown while the value is empty.</summary>
    public string defaultText = "";

    /// <summary>Longest value kept; 0 means no limit.</summary>
    public int characterLimit;

    public bool isSelected;

    /// <summary>The label showing the value (the prefab binds its child label; found among the children when not bound).</summary>
    public UILabel label;

    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) return;
            mValue = v;
            if (label == null) label = GetComponentInChildren<UILabel>();
            if (label != null) label.text = v;
            EventDelegate.Execute(onChange, ref current, this);
        }
    }

    /// <summary>The Enter key in the field: runs onSubmit (the Player's submit command sends it).</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit, ref current, this);
    }
}
