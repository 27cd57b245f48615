/*
 * Draws one hero head: selection and light markers, a star-tinted quality background, a mode flag,
 * an optional new-star badge and, in training view, a countdown with progress bar; the hero itself
 * is drawn by an inner UIHeroItemRenderer. Which flag condition applies depends on the view
 * GlobalModel reports as active. Clicks raise two eventHandler events, and isDrag enables or
 * disables an attached UIGeneralsHeadDragRenderer.
 */
using UnityEngine;

public class UIGeneralsHeadRenderer : UIItemRenderer
{
    GlobalModel mGlobalModel;
    UISprite highlight;//hightlight
    UISprite select;//select
    UISprite mSpQualityBg;//qualityBg
    UISprite mSpFlag;
    UILabel mLblTraning;//traning
    GameObject onTraning;
    UIProgressBar mProgress;
    UILabel mLblProcess;
    UIHeroItemRenderer mHeroItem;

    GameObject mGoNewStar;
    UILabel mLblStar;

    /// <summary>
    /// NGUI sends OnClick to this object; it raises clickHead with the data, then clickHeadPos with
    /// the head's local position.
    /// </summary>
    private void OnClick()
    {
        if (eventHandler != null) {
            eventHandler ("clickHead", mData);
        } if (eventHandler != null) {
            eventHandler ("clickHeadPos",this.gameObject.transform.localPosition);
        }
    }

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel> ();
        highlight = UnityHelper.GetSprite (transform, "Highlight");
        select = UnityHelper.GetSprite (transform, "select");
        mSpFlag = UnityHelper.GetSprite (transform,"flag");
        mSpQualityBg = UnityHelper.GetSprite (transform, "qualityBg");
        onTraning = UnityHelper.GetObject (transform, "OnTraning");
        mLblTraning = UnityHelper.GetLabel (transform, "OnTraning/Traning");
        mProgress = UnityHelper.Get<UIProgressBar> (transform, "OnTraning/ProgressBar/progressBar");
        mLblProcess = UnityHelper.GetLabel (transform, "OnTraning/ProgressBar/numberLbl");
        mLblTraning.text = XmlModel.GetLanguage ("generalsHeroPopu_tranningOn");
        mHeroItem = UnityHelper.Get<UIHeroItemRenderer> (transform,"HeroItemRender");

        mGoNewStar = UnityHelper.GetObject(transform,"Star");
        mLblStar = UnityHelper.GetLabel (transform, "Star/Label");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null) {
            GeneralsItemValue generalsItemValue= (GeneralsItemValue)mData;

            // The Star child may be absent, so it is only touched when found.
            if(mGoNewStar!=null){
                if(generalsItemValue.isShowNewStar){
                    mGoNewStar.SetActive(true);
                    mLblStar.text = generalsItemValue.hero.new_star.ToString();
                }else{
                    mGoNewStar.SetActive(false);
                }

            }

            highlight.gameObject.SetActive (generalsItemValue.isSelected);
            select.gameObject.SetActive(generalsItemValue.isLight);
            // The training overlay is hidden first and shown only if a running countdown is found
            // below.
            onTraning.gameObject.SetActive (false);

            // HeroColor is indexed by star, so it needs an entry for every star value.
            mSpQualityBg.color = ColorConfig.HeroColor [generalsItemValue.hero.star];
            // The flag shows when a view is active together with its matching flag: culture with
            // isCanCulture, camp with isHong, star-up with isStarUp, equipment with isCanEquip or
            // isHong.
            mSpFlag.gameObject.SetActive(mGlobalModel.isInCulture && generalsItemValue.isCanCulture || mGlobalModel.isInCamp &&generalsItemValue.isHong||mGlobalModel.isInStarUp && generalsItemValue.isStarUp||mGlobalModel.isInEquipment &&(generalsItemValue.isCanEquip||generalsItemValue.isHong));

            if(generalsItemValue.isTraning &&mGlobalModel.isInTraining )
            {
                for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++) {
                    if(mGlobalModel.AllTraingData[i].hero_id == generalsItemValue.hero.hero_id)
                    {
                        // Here ctime is an end time: remaining is ctime minus now, and only a
                        // positive remainder shows. Progress uses a 43200 scale above 21600 and a
                        // 21600 scale otherwise: 30000 gives 0.69, 10800 gives 0.5.
                        long serTime=mGlobalModel.AllTraingData[i].ctime-TimeHelper.ticks;
                        if(serTime > 0)
                        {
                            onTraning.gameObject.SetActive(true);
                            mLblProcess.text = string.Format("{0:00}:{1:00}:{2:00}",serTime/3600,( serTime%3600 )/ 60 ,( serTime%3600 )% 60);
                            mProgress.value = serTime > 21600? serTime/43200f:serTime/21600f;
                            break;
                        }
                    }
                }
            }
            if (transform.GetComponent<UIGeneralsHeadDragRenderer> ()) {
                transform.GetComponent<UIGeneralsHeadDragRenderer> ().enabled = generalsItemValue.isDrag;
            }
            mHeroItem.Data = generalsItemValue;

        }
    }


}
