// Stand-in for the NGUI toolkit: UIRect, the common base of widgets and panels.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>The nearest widget or panel above this one in the hierarchy, or null.</summary>
    public UIRect parent
    {
        get
        {
            Transform t = transform.parent;
            return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
        }
    }
}
