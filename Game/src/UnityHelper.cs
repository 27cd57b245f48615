using UnityEngine;

/// <summary>
/// Looks up a child by its path under a GameObject or a component's transform ("a/b/c", as
/// Transform.Find takes it) and returns the child or one of its components. A missing child is
/// logged and gives null. GetLabel also serves as an extension: button.GetLabel("Label").
/// </summary>
public static class UnityHelper
{
    private static Transform Find(Transform parent, string path)
    {
        if (parent == null)
        {
            Logger.Log("UnityHelper: no parent for '" + path + "'");
            return null;
        }
        Transform child = parent.Find(path);
        if (child == null)
        {
            Logger.Log("UnityHelper: '" + path + "' not found under " + parent.name);
        }
        return child;
    }

    public static T Get<T>(Component parent, string path) where T : Component
    {
        Transform child = Find(parent == null ? null : parent.transform, path);
        return child == null ? null : child.GetComponent<T>();
    }

    public static T Get<T>(GameObject parent, string path) where T : Component
    {
        Transform child = Find(parent == null ? null : parent.transform, path);
        return child == null ? null : child.GetComponent<T>();
    }

    public static GameObject GetObject(Component parent, string path)
    {
        Transform child = Find(parent == null ? null : parent.transform, path);
        return child == null ? null : child.gameObject;
    }

    public static GameObject GetObject(GameObject parent, string path)
    {
        Transform child = Find(parent == null ? null : parent.transform, path);
        return child == null ? null : child.gameObject;
    }

    /// <summary>
    /// The component is named by its type name, e.g. GetComponent(transform, "Bar", "UISlider").
    /// </summary>
    public static Component GetComponent(Component parent, string path, string type)
    {
        Transform child = Find(parent == null ? null : parent.transform, path);
        return child == null ? null : child.GetComponent(type);
    }

    public static Component GetComponent(GameObject parent, string path, string type)
    {
        Transform child = Find(parent == null ? null : parent.transform, path);
        return child == null ? null : child.GetComponent(type);
    }

    public static UILabel GetLabel(this Component parent, string path)
    {
        return Get<UILabel>(parent, path);
    }

    public static UILabel GetLabel(GameObject parent, string path)
    {
        return Get<UILabel>(parent, path);
    }

    public static UIButton GetButton(Component parent, string path)
    {
        return Get<UIButton>(parent, path);
    }

    public static UIButton GetButton(GameObject parent, string path)
    {
        return Get<UIButton>(parent, path);
    }

    public static UISprite GetSprite(Component parent, string path)
    {
        return Get<UISprite>(parent, path);
    }

    public static UISprite GetSprite(GameObject parent, string path)
    {
        return Get<UISprite>(parent, path);
    }

    /// <summary>
    /// Sets the label's text to the language entry of key.
    /// </summary>
    public static void SetLabelText(Component parent, string path, string key)
    {
        UILabel label = GetLabel(parent, path);
        if (label != null)
        {
            label.text = XmlModel.GetLanguage(key);
        }
    }
}
