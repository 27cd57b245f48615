/*
 * Shows a short-lived reward toast. Show instantiates the prefab, starts the animation and writes
 * the gold and GX amounts. Open chains two tweens so the popup rises and fades in, holds, then
 * moves up, fades out and is destroyed. Start looks up the title, description, background and icon
 * objects and sets the language texts. CommitData changes the layout only when box is above zero.
 */
using UnityEngine;

public class FamilyCircleAwardPopup : UIAutoCommitBehaviour
{
    private UILabel mLblTitle;
    private UILabel mLblDesc;
    private UISprite mSprBack;

    private GameObject mGoGX;
    private GameObject mGoGOLD;
    public UILabel mLblGX;
    public UILabel mLblGOLD;
    /// <summary>
    /// Layout switch read by CommitData; with the default 0 the prefab layout is kept.
    /// </summary>
    public int box = 0;
    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        mSprBack = UnityHelper.GetSprite(transform, "Back");
        mGoGX = UnityHelper.GetObject(transform, "GX");
        mGoGOLD = UnityHelper.GetObject(transform, "GOLD");

        mLblTitle.text = XmlModel.GetLanguage("family_circleAward");
        mLblDesc.text = XmlModel.GetLanguage("family_banquetGetType3");
        base.Start();
    }

    protected override void CommitData()
    {
        if (box > 0)
        {
            // Widens the background and moves the description and both icons onto one row at y =
            // -10.
            mSprBack.SetDimensions(625, 225);
            mLblDesc.transform.localPosition = new Vector3(-110, -10);
            mGoGX.transform.localPosition = new Vector3(-35, -10);
            mGoGOLD.transform.localPosition = new Vector3(86.7f, -10);
        }
    }

    private void Open(Transform parent = null)
    {
        // Phase one is a 0.2 s ease-out slide from y = -50 to the origin while alpha goes from 0
        // to 1.
        TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, Vector3.zero);
        tp.method = UITweener.Method.EaseOut;
        tp.from = new Vector3(0, -50);

        TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.2f, 1f);
        ta.from = 0f;

        // The handler is added as one-shot, so phase two starts once. After a 1.5 s delay the
        // popup slides from y = -10 to 100 and fades to 0 over 0.3 s, and Close runs when that
        // slide ends.
        EventDelegate.Add(tp.onFinished, delegate()
        {
            GetComponent<UIPanel>().alpha = 1;

            tp = TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, 100, 0));
            tp.method = UITweener.Method.EaseIn;
            tp.from = new Vector3(0, -10);
            tp.delay = 1.5f;
            EventDelegate.Add(tp.onFinished, Close, true);

            ta = TweenAlpha.Begin(gameObject, 0.3f, 0);
            ta.delay = 1.5f;
        }, true);
    }

    private void Close()
    {
        Destroy(gameObject);
    }

    public static void Show(int gold, int gx, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("FamilyCircleAwardPopup", "Family");
        // No popup is shown when the prefab cannot be loaded.
        if (prefab == null)
        {
            return;
        }
        // Without a parent the popup goes under the first UIRoot; if there is none, parent stays
        // null.
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        FamilyCircleAwardPopup popup = go.GetComponent<FamilyCircleAwardPopup>();
        popup.Open();
        // N0 adds group separators under the current culture, so 80000 becomes x80,000 with
        // English settings.
        popup.mLblGOLD.text = "x" + gold.ToString("N0");
        popup.mLblGX.text = "x" + gx.ToString("N0");
        popup.InvalidNow();
    }

    protected void OnDestroy()
    {

    }
}
