/*
 * Renders one general's head in a list from a GeneralsItemValue. Start looks up the child widgets,
 * and CommitData shows the highlight, selection, training, quality colour and flag from the item's
 * fields. For a general in training it finds the matching entry in the global training data and
 * shows the time left as text and as a progress bar. It also toggles an optional drag component
 * and hands the same item to a nested hero renderer.
 */
using UnityEngine;
public class UIMapGeneralsHeadRenderer :UIItemRenderer
{
	private GlobalModel mGlobalModel;
	private UISprite highlight = null;
	private UISprite select = null;
	private UISprite mSpQualityBg = null;
	private UISprite mSpFlag = null;
	private UILabel mLblTraning = null;
	private GameObject onTraning = null;
	private UIProgressBar mProgress = null;
	private UILabel mLblProcess = null;
	private UIHeroItemRenderer mHeroItem=null;
	private UILabel mLblStar = null;

	/// <summary>
	/// Empty handler, so a click on the head does nothing in this renderer.
	/// </summary>
	void OnClick(){}

	protected override void Start ()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();

		highlight = UnityHelper.GetSprite (this.transform, "Highlight");
		select = UnityHelper.GetSprite (this.transform, "select");
		mSpFlag = UnityHelper.GetSprite (this.transform, "flag");
		mSpQualityBg = UnityHelper.GetSprite (this.transform, "qualityBg");
		onTraning = UnityHelper.GetObject(this.transform, "OnTraning");
		mLblTraning = UnityHelper.GetLabel (this.transform, "OnTraning/Traning");
		mProgress = UnityHelper.Get<UIProgressBar> (this.transform, "OnTraning/ProgressBar/progressBar");
		mLblProcess = UnityHelper.GetLabel (this.transform, "OnTraning/ProgressBar/numberLbl");
		mLblTraning.text = XmlModel.GetLanguage("generalsHeroPopu_tranningOn");
		mHeroItem = UnityHelper.Get<UIHeroItemRenderer> (this.transform,"HeroItemRender");
		mLblStar = UnityHelper.GetLabel (this.transform, "Star/Label");
		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			GeneralsItemValue mHero=(GeneralsItemValue)mData;
			this.highlight.gameObject.SetActive(mHero.isSelected);
			this.select.gameObject.SetActive(mHero.isLight);
			this.onTraning.gameObject.SetActive(mHero.isTraning);
			// hero.star is used directly as the index into ColorConfig.HeroColor.
			this.mSpQualityBg.color=ColorConfig.HeroColor[mHero.hero.star];
			// The flag shows only when the global isInCamp state and the item's isHong are both
			// true.
			this.mSpFlag.gameObject.SetActive(mGlobalModel.isInCamp && mHero.isHong);
			if(mHero.isTraning){
				for(int i=0;i<mGlobalModel.AllTraingData.Length;i++){
					if(mGlobalModel.AllTraingData[i].hero_id==mHero.hero.hero_id){
						// time is the seconds left, ctime minus the current ticks; e.g. 9000 shows
						// 02:30:00.
						float time=mGlobalModel.AllTraingData[i].ctime-TimeHelper.ticks;
						mLblProcess.text=string.Format("{0:00}:{1:00}:{2:00}",(int)(time/3600), (int)((time%3600)/60), (int)((time%3600)%60));
						// Above 21600 seconds the bar is scaled against 43200, otherwise against
						// 21600, so 30000 gives about 0.69 and 10800 gives 0.5.
						if(time>21600f)
							mProgress.value=time/43200f;
						else
							mProgress.value=time/21600f;
						break;
					}
				}
			}
			// The drag renderer may be absent; when present it is enabled only for items whose
			// isDrag is true.
			if(this.gameObject.GetComponent<UIGeneralsHeadDragRenderer>())this.gameObject.GetComponent<UIGeneralsHeadDragRenderer>().enabled=mHero.isDrag;
			mHeroItem.Data= mHero;
			mLblStar.text=mHero.hero.new_star.ToString();
		}
	}
}
