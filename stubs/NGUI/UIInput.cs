// Stand-in for the NGUI toolkit: UIInput, an editable text field; a changed value fires onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose delegates are running.</summary>
    public static UIInput current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    /// <summary>The label showing the value, or the default text while the value is empty: the UILabel on the
    /// input itself, else its child "Label" (a prefab wires it).</summary>
    public UILabel label;

    string mDefaultText = "";

    /// <summary>Text shown while the value is empty.</summary>
    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    /// <summary>Longest value kept; 0 means no limit.</summary>
    public int characterLimit;

    public bool isSelected;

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
            UpdateLabel();
            EventDelegate.Execute(onChange, ref current, this);
        }
    }

    void UpdateLabel()
    {
        for (int i = 0; label == null && i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == "Label" && child.GetComponents<UILabel>().Length > 0) label = child.GetComponents<UILabel>()[0];
        }
        if (label == null && GetComponents<UILabel>().Length > 0) label = GetComponents<UILabel>()[0];
        if (label != null) label.text = mValue == "" ? mDefaultText : mValue;
    }

    /// <summary>The Enter key in the field: runs onSubmit (the Player's submit command sends it).</summary>
    public void Submit()
    {
        EventDelegate.Execute(onSubmit, ref current, this);
    }
}
