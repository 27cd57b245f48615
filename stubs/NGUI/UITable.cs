// Stand-in for the NGUI toolkit: UITable, stacks its active children top to bottom by the height of their widgets.
using UnityEngine;

public class UITable : MonoBehaviour
{
    /// <summary>Set to lay the children out again on the next Update.</summary>
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        Transform t = transform;
        float y = 0f;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child);
            child.localPosition = new Vector3(child.localPosition.x, y - b.max.y, child.localPosition.z);
            y -= b.size.y;
        }
    }
}
