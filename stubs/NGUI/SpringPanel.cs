// Stand-in for the NGUI toolkit: SpringPanel, eases a panel to a local position frame by frame, scrolling its clip region along.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;

    /// <summary>Called once the panel has reached the target.</summary>
    public OnFinished onFinished;

    UIPanel mPanel;

    /// <summary>Starts (or redirects) the spring of the panel object towards pos.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (mPanel == null) mPanel = GetComponent<UIPanel>();
        Vector3 before = transform.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        Vector3 offset = after - before;
        if (mPanel != null) mPanel.Scroll(new Vector2(-offset.x, -offset.y));
        else transform.localPosition = after;
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}
