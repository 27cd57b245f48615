/*
 * Builds and animates a popup that shows three stat values for a hero after an upgrade (commander,
 * strength and intelligence, by the label texts). InitLSharp binds mMain, which holds the data:
 * the hero in mData, a comma-separated "a,b,c" string in strData and per-stat bonuses in addNums.
 * CommitData fills the labels from that data and then starts the animation. PlayAnimation slides
 * and fades in the right-hand panel, and only when that slide finishes does AnimateBody move and
 * shrink the hero portrait. Clicking anywhere on the popup clears mData and removes the popup.
 */
namespace SLGLibrary
{
    using UnityEngine;

    internal class LTavernEvoctionSuccessPopup : LSharpBehaviour
    {
        /// <summary>
        /// Hero portrait. Its texture is loaded in CommitData and it is animated by AnimateBody.
        /// </summary>
        private UITexture mBodyRender;
        private GameObject mRight;
        private UILabel mUpLabel1;
        private UILabel mUpLabel2;
        private UILabel mUpLabel3;
        private UILabel mNextLabel1;
        private UILabel mNextLabel2;
        private UILabel mNextLabel3;
        private TavernEvoctionSuccessPopup mMain;
        private UILabel mLblCommand;
        private UILabel mLblStrength;
        private UILabel mLblIntellligence;

        /// <summary>
        /// The final position is captured before the offset is applied, so the tween always returns
        /// the portrait to where the layout placed it. It jumps 100 units to the left and slides
        /// back over 0.3s. Its scale jumps to 3 and eases down to 2 over 0.35s, and the z scale
        /// stays at 1.
        /// </summary>
        private void AnimateBody()
        {
            Vector3 localPosition = this.mBodyRender.transform.localPosition;
            this.mBodyRender.transform.localPosition = localPosition + new Vector3(-100f, 0f, 0f);
            TweenPosition position = TweenPosition.Begin(this.mBodyRender.gameObject, 0.3f, localPosition);
            position.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 0f) });
            this.mBodyRender.transform.localScale = new Vector3(3f, 3f, 1f);
            TweenScale scale = TweenScale.Begin(this.mBodyRender.gameObject, 0.35f, new Vector3(2f, 2f, 1f));
            scale.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2.5f, 0f) });
        }

        /// <summary>
        /// mData is nulled before the popup is removed, so a later CommitData on the same mMain
        /// finds nothing and returns without touching the labels.
        /// </summary>
        private void Close(GameObject go)
        {
            this.mMain.mData = null;
            PopupManager.RemovePopup(base.gameObject, true);
        }

        /// <summary>
        /// Does nothing until mMain.mData is set. strData must split into at least three
        /// comma-separated parts, or indexing 0 to 2 throws. It uses the same "a,b,c" format the
        /// summon controller builds in allPowerLabel.
        /// </summary>
        private void CommitData()
        {
            if (this.mMain.mData != null)
            {
                XmlHero hero = XmlModel.Get("XmlHero", this.mMain.mData.hero.hero_id) as XmlHero;
                this.mBodyRender.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(hero.body_photo_id));
                string[] strArray = this.mMain.strData.Split(new char[] { ',' });
                this.mUpLabel1.text = strArray[0];
                this.mUpLabel2.text = strArray[1];
                this.mUpLabel3.text = strArray[2];
                // The "next" labels are not read from strData. They are recomputed from mData's
                // hero plus addNums.
                this.SetLabelData(this.mMain.mData, this.mMain.addNums);
                this.PlayAnimation();
            }
        }

        /// <summary>
        /// mScript is cast to the popup's data holder. If the cast fails mMain is null, and
        /// CommitData and Close would then throw.
        /// </summary>
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            this.mMain = base.mScript as TavernEvoctionSuccessPopup;
        }

        /// <summary>
        /// The right panel rises from y = -100 to its rest position while fading from alpha 0 to 1
        /// over 0.2s.
        /// </summary>
        private void PlayAnimation()
        {
            TweenPosition position = TweenPosition.Begin(this.mRight.gameObject, 0.2f, Vector3.zero);
            position.method = UITweener.Method.EaseOut;
            position.from = new Vector3(0f, -100f);
            TweenAlpha.Begin(this.mRight.gameObject, 0.2f, 1f).from = 0f;
            // The final true registers AnimateBody as a one-shot handler, so the portrait
            // animation runs once, after the slide ends.
            EventDelegate.Add(position.onFinished, new EventDelegate.Callback(this.AnimateBody), true);
        }

        /// <summary>
        /// Each value is SLGMath.Total of the hero's base stat, quality and star, plus the matching
        /// bonus. cultureNum needs at least three entries, in the order commander, strength,
        /// intelligence.
        /// </summary>
        private void SetLabelData(GeneralsItemValue value, int[] cultureNum)
        {
            XmlHero hero = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;
            this.mNextLabel1.text = (SLGMath.Total(hero.commander, value.hero.quality_id, 0, value.hero.star) + cultureNum[0]).ToString();
            this.mNextLabel2.text = (SLGMath.Total(hero.strength, value.hero.quality_id, 0, value.hero.star) + cultureNum[1]).ToString();
            this.mNextLabel3.text = (SLGMath.Total(hero.intelligence, value.hero.quality_id, 0, value.hero.star) + cultureNum[2]).ToString();
        }

        /// <summary>
        /// Each lookup depends on these child paths existing under the popup's transform. The three
        /// headings are filled from language keys.
        /// </summary>
        protected override void Start()
        {
            this.mBodyRender = UnityHelper.Get<UITexture>(base.transform, "Body");
            this.mRight = UnityHelper.GetObject(base.transform, "right");
            this.mUpLabel1 = UnityHelper.GetLabel(base.transform, "right/up/Label1");
            this.mUpLabel2 = UnityHelper.GetLabel(base.transform, "right/up/Label2");
            this.mUpLabel3 = UnityHelper.GetLabel(base.transform, "right/up/Label3");
            this.mNextLabel1 = UnityHelper.GetLabel(base.transform, "right/next/Label1");
            this.mNextLabel2 = UnityHelper.GetLabel(base.transform, "right/next/Label2");
            this.mNextLabel3 = UnityHelper.GetLabel(base.transform, "right/next/Label3");
            this.mLblCommand = UnityHelper.GetLabel(base.transform, "right/CommanderLbl");
            this.mLblCommand.text = XmlModel.GetLanguage("generalsHeroPopu_commanders");
            this.mLblStrength = UnityHelper.GetLabel(base.transform, "right/StrengthLbl");
            this.mLblStrength.text = XmlModel.GetLanguage("generalsHeroPopu_strengths");
            this.mLblIntellligence = UnityHelper.GetLabel(base.transform, "right/IntelligenceLbl");
            this.mLblIntellligence.text = XmlModel.GetLanguage("generalsHeroPopu_intelligences");
            // The click handler sits on the popup's root object, so any click on it closes the
            // popup.
            UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.Close);
        }
    }
}
