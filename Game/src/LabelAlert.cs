/*
 * Shows a toast label that slides and fades in, holds, then rises and fades out before destroying
 * itself. Tapping it closes it early. The static mCount goes up in Start and down in Close, so
 * each newer toast's panel depth sits above the given base.
 */
using UnityEngine;

public class LabelAlert : DisableBehaviour
{
    private static int mCount = 0;

    public UILabel label;
    public UISprite background;
    private float mDelay = 0f;

    protected override void Start()
    {
        mCount++;
        base.Start();
    }

    /// <summary>
    /// Called when NGUI sends its click message to this object.
    /// </summary>
    private void OnClick()
    {
        Close();
    }

    public void Open()
    {
        TweenPosition tweenPosition = TweenPosition.Begin(gameObject, 0.2f, Vector3.zero);
        tweenPosition.method = UITweener.Method.EaseOut;
        tweenPosition.from = new Vector3(0, -50);

        TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.2f, 1f);
        tweenAlpha.from = 0f;

        // The rise tween fixes the lifetime: 0.2 s in, a 1.5 s wait and 0.3 s up, about 2 s in
        // all. mDelay only sets when the fade starts within that time.
        EventDelegate.Add(tweenPosition.onFinished, () =>
        {
            GetComponent<UIPanel>().alpha = 1f;
            tweenPosition = TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, 100, 0));
            tweenPosition.method = UITweener.Method.EaseIn;
            tweenPosition.from = new Vector3(0, -10);
            tweenPosition.delay = 1.5f;
            EventDelegate.Add(tweenPosition.onFinished, Close, true);

            tweenAlpha = TweenAlpha.Begin(gameObject, 0.3f, 0f);
            tweenAlpha.delay = mDelay;
        }, true);
    }

    public void Close()
    {
        Destroy(gameObject);
        mCount--;
    }

    public static void Show(string text, Transform parent = null,float delay=1.5f, int depth = 888)
    {
        GameObject prefab = AssetManager.LoadAtCommon("LabelAlert");
        if (prefab == null)
        {
            return;
        }

        // With no parent given and no UI root present, the toast is left without a parent.
        if (parent == null && UIRoot.list.Count>0)
        {
            parent = UIRoot.list[0].transform;
        }
        GameObject prefabInstance = Instantiate(prefab) as GameObject;
        prefabInstance.transform.parent = parent;

        prefabInstance.transform.localPosition = Vector3.zero;
        prefabInstance.transform.localScale = Vector3.one;

        UIPanel panel = prefabInstance.GetComponent<UIPanel>();
        panel.depth = depth + mCount;

        LabelAlert alert = prefabInstance.GetComponent<LabelAlert>();
        alert.label.text = text;
        alert.mDelay = delay;
        alert.Open();
    }
}
