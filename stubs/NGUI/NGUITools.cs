// Stand-in for the NGUI toolkit: NGUITools, helpers to add children and widgets, find components up the hierarchy, random numbers.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of the prefab placed under the parent at its origin, unrotated, unscaled, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null) Attach(go, parent);
        return go;
    }

    /// <summary>A new child object of the parent carrying a widget of type T.</summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        GameObject child = new GameObject(typeof(T).Name);
        Attach(child, go);
        return child.AddComponent<T>();
    }

    /// <summary>Places the child under the parent at its origin, unrotated, unscaled, on the parent's layer.</summary>
    static void Attach(GameObject child, GameObject parent)
    {
        Transform t = child.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        child.layer = parent.layer;
    }

    /// <summary>Takes the object out of its parent at once and destroys it with the frame.</summary>
    public static void Destroy(Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>A new child sprite showing the named sprite of the atlas.</summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>The nearest T on the object or one of its parents, or null.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = Existing<T>(t.gameObject);
            if (comp != null) return comp;
        }
        return null;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    /// <summary>A random integer from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }

    /// <summary>The T the object already carries (looking never adds one), or null.</summary>
    internal static T Existing<T>(GameObject go) where T : Component
    {
        T[] comps = go.GetComponents<T>();
        return comps.Length > 0 ? comps[0] : null;
    }
}
