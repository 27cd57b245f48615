// Stand-in for the NGUI toolkit: UIButton, runs its onClick delegates when its object is clicked (the OnClick message).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick delegates are running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    [SerializeField] bool mIsEnabled = true;

    /// <summary>A disabled button ignores clicks.</summary>
    public bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set { mIsEnabled = value; }
    }

    /// <summary>Sent by a touch on the object (or UICamera.Notify / SendMessage).</summary>
    public void OnClick()
    {
        if (!isEnabled) return;
        EventDelegate.Execute(onClick, ref current, this);
    }
}
