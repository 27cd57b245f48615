/*
 * Shows the result of a hero upgrade as a popup with the hero's body art, three current attribute
 * values and three new values. Show builds the popup from the Tavern module prefab, stores the
 * hero, a comma-separated string of current values and three bonus numbers, and then requests a
 * refresh. CommitData fills the labels from those fields and starts the right panel's tween; when
 * that tween finishes, the body tween starts. OnClose clears the hero, so any later refresh does
 * nothing.
 */
using System;
using UnityEngine;



public class TavernEvoctionSuccessPopup : Popup
{
    public GeneralsItemValue mData;
    public string strData;
    public int[] addNums;

    private UITexture mBodyRender;
    private GameObject mRight;
    private UILabel mUpLabel1;
    private UILabel mUpLabel2;
    private UILabel mUpLabel3;
    private UILabel mNextLabel1;
    private UILabel mNextLabel2;
    private UILabel mNextLabel3;

    private UILabel mLblCommand;
    private UILabel mLblStrength;
    private UILabel mLblIntellligence;

    public static void Show(GeneralsItemValue hero, string nums, int[] add)
    {
        GameObject go = AssetManager.LoadAtModule("TavernEvoctionSuccessPopup", "Tavern");
        GameObject content = GameObject.Instantiate(go) as GameObject;
        TavernEvoctionSuccessPopup popup = content.GetComponent<TavernEvoctionSuccessPopup>();
        PopupManager.AddPopup(content, true, true, null);

        // The fields are set after AddPopup and before InvalidNow, so the hero, values and bonuses
        // are in place when the refresh reads them.
        popup.mData = hero;
        popup.strData = nums;
        popup.addNums = add;
        popup.InvalidNow();
    }

    protected override void Start()
    {
        mBodyRender = UnityHelper.Get<UITexture>(transform, "Body");
        mRight = UnityHelper.GetObject(transform, "right");
        mUpLabel1 = UnityHelper.GetLabel(transform, "right/up/Label1");
        mUpLabel2 = UnityHelper.GetLabel(transform, "right/up/Label2");
        mUpLabel3 = UnityHelper.GetLabel(transform, "right/up/Label3");
        mNextLabel1 = UnityHelper.GetLabel(transform, "right/next/Label1");
        mNextLabel2 = UnityHelper.GetLabel(transform, "right/next/Label2");
        mNextLabel3 = UnityHelper.GetLabel(transform, "right/next/Label3");
        mLblCommand = UnityHelper.GetLabel(transform, "right/CommanderLbl");
        mLblCommand.text = XmlModel.GetLanguage("generalsHeroPopu_commanders");
        mLblStrength = UnityHelper.GetLabel(transform, "right/StrengthLbl");
        mLblStrength.text = XmlModel.GetLanguage("generalsHeroPopu_strengths");
        mLblIntellligence = UnityHelper.GetLabel(transform, "right/IntelligenceLbl");
        mLblIntellligence.text = XmlModel.GetLanguage("generalsHeroPopu_intelligences");
        // A click anywhere on the popup's root object closes it.
        UIEventListener.Get(gameObject).onClick = (go) => { OnClose(); };
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {           
            XmlHero xml = XmlModel.Get<XmlHero>(mData.hero.hero_id);
            mBodyRender.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(xml.body_photo_id));
            // strData must hold at least three comma-separated parts. For example, "120,85,60"
            // puts 120, 85 and 60 in the three upper labels; fewer parts throw an index error.
            string[] curstrs = strData.Split(',');
            mUpLabel1.text = curstrs[0];
            mUpLabel2.text = curstrs[1];
            mUpLabel3.text = curstrs[2];
            SetLabelData(mData, addNums);
            PlayAnimation();
        }
    }

   

    private void PlayAnimation()
    {
        // The right panel slides up from 100 units below to its local origin while it fades in
        // over 0.2 seconds. Setting from after Begin replaces the start point that Begin takes
        // from the current position.
        TweenPosition tp = TweenPosition.Begin(mRight.gameObject, 0.2f, Vector3.zero);
        tp.method = UITweener.Method.EaseOut;
        tp.from = new Vector3(0, -100);

        TweenAlpha ta = TweenAlpha.Begin(mRight.gameObject, 0.2f, 1);
        ta.from = 0;

        // Passing true registers the callback as one-shot, so the body animation starts once,
        // after the panel lands.
        EventDelegate.Add(tp.onFinished, ()=>{
            AnimateBody(); }, true);
    }

    private void AnimateBody()
    {
        // The body is shifted 100 units left and scaled to 3, then tweened back to its saved
        // position over 0.3 seconds and down to scale 2 over 0.35 seconds. Both curves start flat
        // and end on a steep tangent, so the motion speeds up toward its end.
        Vector3 to = mBodyRender.transform.localPosition;
        mBodyRender.transform.localPosition = to + new Vector3(-100, 0, 0);
        TweenPosition tp = TweenPosition.Begin(mBodyRender.gameObject, 0.3f, to);
        tp.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 0));
        mBodyRender.transform.localScale = new Vector3(3f, 3f, 1f);
        TweenScale ts = TweenScale.Begin(mBodyRender.gameObject, 0.35f, new Vector3(2, 2, 1f));
        ts.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2.5f, 0));
    }

    protected override void OnClose()
    {
        base.OnClose();
        mData = null;
    }

    /// <summary>
    /// Each new value is the XmlHero base attribute passed through SLGMath.Total with quality, star
    /// and new star, plus the matching cultureNum entry. The order is commander, strength,
    /// intelligence, so cultureNum needs at least three entries.
    /// </summary>
    void SetLabelData(GeneralsItemValue value, int[] cultureNum)
    {
        XmlHero heroXml = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;

        mNextLabel1.text = (SLGMath.Total(heroXml.commander, value.hero.quality_id, 0, value.hero.star, value.hero.new_star)+cultureNum[0]).ToString();
        mNextLabel2.text = (SLGMath.Total(heroXml.strength, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + cultureNum[1]).ToString();
        mNextLabel3.text = (SLGMath.Total(heroXml.intelligence, value.hero.quality_id, 0, value.hero.star, value.hero.new_star) + cultureNum[2]).ToString();


    }
    
}
