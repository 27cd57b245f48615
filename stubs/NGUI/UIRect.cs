// Stand-in for the NGUI toolkit: UIRect, the common base of widgets and panels.
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>The nearest widget or panel above this one in the hierarchy, or null; inside a placeholder, where there is none, the parent object gets a widget.</summary>
    public UIRect parent
    {
        get
        {
            Transform t = transform.parent;
            UIRect found = t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
            if (found == null && t != null && Engine.IsPlaceholder(t.gameObject)) found = t.gameObject.AddComponent<UIWidget>();
            return found;
        }
    }
}
