// Stand-in for the NGUI toolkit: UICenterOnChild, springs its panel so the child nearest the view's centre is centred.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    /// <summary>Called with the child each time one is centred.</summary>
    public OnCenterCallback onCenter;

    GameObject mCentered;

    public GameObject centeredObject { get { return mCentered; } }

    void OnEnable()
    {
        Recenter();
    }

    /// <summary>Keeps a child centred: recentres when children appear or the centred one goes away.</summary>
    void Update()
    {
        if (mCentered == null || !mCentered.activeInHierarchy) Recenter();
    }

    void Recenter()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null) return;
        Vector3[] corners = panel.worldCorners;
        Vector3 center = (corners[0] + corners[2]) * 0.5f;

        Transform closest = null;
        float min = float.MaxValue;
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            float d = (child.position - center).sqrMagnitude;
            if (d < min)
            {
                min = d;
                closest = child;
            }
        }
        if (closest == null) return;

        Transform pt = panel.transform;
        Vector3 offset = pt.InverseTransformPoint(closest.position) - pt.InverseTransformPoint(center);
        SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, 8f);
        mCentered = closest.gameObject;
        if (onCenter != null) onCenter(mCentered);
    }
}
