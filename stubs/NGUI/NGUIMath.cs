// Stand-in for the NGUI toolkit: NGUIMath, widget bounds relative to a transform, pivot offsets and spring easing.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>Where the pivot lies in a widget's rectangle: (0,0) bottom left to (1,1) top right.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>Moves from towards to, covering more of the way the stronger the spring and the longer the step.</summary>
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        float t = 1f - (float)System.Math.Exp(-strength * deltaTime);
        return from + (to - from) * t;
    }

    /// <summary>Bounds of the active widgets of t and its children, in t's space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform t)
    {
        return CalculateRelativeWidgetBounds(t, t);
    }

    /// <summary>Bounds of the active widgets of content and its children, in relativeTo's space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return Calculate(relativeTo, content, null, false, true);
    }

    /// <summary>Bounds of the widgets of relativeTo and its children leaving out those under without, in relativeTo's space.</summary>
    public static Bounds CalculateRelativeWidgetBoundsWithoutChild(Transform relativeTo, Transform without, bool considerInactive, bool considerChildren)
    {
        return Calculate(relativeTo, relativeTo, without, considerInactive, considerChildren);
    }

    static Bounds Calculate(Transform relativeTo, Transform content, Transform without, bool considerInactive, bool considerChildren)
    {
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        bool any = false;
        if (relativeTo != null && content != null) Add(relativeTo, content, without, considerInactive, considerChildren, ref min, ref max, ref any);
        return new Bounds((min + max) * 0.5f, max - min);
    }

    static void Add(Transform relativeTo, Transform t, Transform without, bool considerInactive, bool considerChildren, ref Vector3 min, ref Vector3 max, ref bool any)
    {
        if (t == without) return;
        if (!considerInactive && !t.gameObject.activeInHierarchy) return;
        UIWidget[] widgets = t.GetComponents<UIWidget>();
        for (int i = 0; i < widgets.Length; i++)
        {
            UIWidget w = widgets[i];
            if (!considerInactive && !w.enabled) continue;
            Vector2 pv = GetPivotOffset(w.pivot);
            float x0 = -pv.x * w.width;
            float y0 = -pv.y * w.height;
            float x1 = x0 + w.width;
            float y1 = y0 + w.height;
            Encapsulate(relativeTo, t, new Vector3(x0, y0), ref min, ref max, ref any);
            Encapsulate(relativeTo, t, new Vector3(x0, y1), ref min, ref max, ref any);
            Encapsulate(relativeTo, t, new Vector3(x1, y1), ref min, ref max, ref any);
            Encapsulate(relativeTo, t, new Vector3(x1, y0), ref min, ref max, ref any);
        }
        if (!considerChildren) return;
        for (int i = 0; i < t.childCount; i++)
        {
            Add(relativeTo, t.GetChild(i), without, considerInactive, true, ref min, ref max, ref any);
        }
    }

    static void Encapsulate(Transform relativeTo, Transform t, Vector3 local, ref Vector3 min, ref Vector3 max, ref bool any)
    {
        Vector3 p = relativeTo.InverseTransformPoint(t.TransformPoint(local));
        if (!any)
        {
            min = p;
            max = p;
            any = true;
            return;
        }
        min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
        max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
    }
}
