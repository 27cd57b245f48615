/*
 * Drives the summon window: it reads the current star level from the summon model, shows it as a
 * sprite, a progress bar and a level label, and sends one, forced, bulk and settings requests when
 * buttons are pressed. InitView subscribes to the model's named notifications and then calls
 * ResquestOpenView, so every server reply comes back through the observer callbacks. One and
 * forced replies both go through SummonOneCallBack, which calls GetViewInfo to redraw the level
 * and then plays the reward animation. Bulk replies clear the model's star cache and ask for the
 * view again, which forces a fresh server read. OnDestroy removes the same six observers that
 * InitView adds.
 */
using UnityEngine;

public class FanXianController : Window
{
    private FanXianModel mModel = null;
    private UILabel mLblGold;
    private UILabel mLblLiang;
    private UILabel mLblLevel;

    private UILabel mLblSummonOne;
    private UILabel mLblForce;

    private UIButton mBtnShow;
    private UIButton mBtnForce;
    private UIButton mBtnOne;
    private UIButton mBtnTen;
    private UIButton mBtnSetting;

    private UISprite mBtnZhen;
    private UISlider mScrollBar;

    private UIItemItemRenderer mItem;
    private SkillShowPopup mPopupDesc;

    private UIAnimation mSprEffect;

    private GlobalModel mGlobalModel;


    protected override void InitView()
    {
        HideTab();
	    mModel = ModelManager.GetModel<FanXianModel>();
        mModel.AddObserver("GetViewInfo", GetViewInfo);
        mModel.AddObserver("GetForceSummon", ForceSummonCallBack);
        mModel.AddObserver("GetOneSummon", SummonOneCallBack);
        mModel.AddObserver("GetMushSummon", GetViewInfoCallBack);
        mModel.AddObserver("GetSettingView", OpenSettingView);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", OnUpdateUser);

        mBtnShow = UnityHelper.GetButton(transform, "View/Show");
        EventDelegate.Add(mBtnShow.onClick, OnClickShow);

        mBtnForce = UnityHelper.GetButton(transform, "View/force");
        EventDelegate.Add(mBtnForce.onClick, OnClickForce);
        UnityHelper.GetLabel(mBtnForce.transform, "Label").text = XmlModel.GetLanguage("fangxian_summonqiang");
        mLblForce = UnityHelper.GetLabel(mBtnForce, "hua");
        // When smagic is 1, a forced summon is free, so the price reads "0". Otherwise it reads
        // the fixed 250.
        mLblForce.text = mGlobalModel.User.smagic == 1 ? "0" :"250";

        mBtnOne = UnityHelper.GetButton(transform, "View/one");
        EventDelegate.Add(mBtnOne.onClick, OnClickOne);
        UnityHelper.GetLabel(mBtnOne.transform, "Label").text = XmlModel.GetLanguage("fangxian_summonone");
        mLblSummonOne = UnityHelper.GetLabel(mBtnOne, "hua");

        mBtnTen = UnityHelper.GetButton(transform, "View/ten");
        EventDelegate.Add(mBtnTen.onClick, OnClickTen);
        UnityHelper.GetLabel(mBtnTen.transform, "Label").text = XmlModel.GetLanguage("fangxian_summontitle");

        mBtnSetting = UnityHelper.GetButton(transform, "View/Setting");
        EventDelegate.Add(mBtnSetting.onClick, OnClickSetting);
        UnityHelper.GetLabel(mBtnSetting.transform, "Label").text = XmlModel.GetLanguage("fangxian_setting");

        mLblGold = UnityHelper.GetLabel(transform, "View/gold/Label");
        mLblLiang = UnityHelper.GetLabel(transform, "View/rice/Label");
        mLblGold.text = GlobalModel.GetUser().silver.ToString();
        mLblLiang.text = GlobalModel.GetUser().gold.ToString();

        mLblLevel = UnityHelper.GetLabel(transform, "View/level");
        mLblLevel.text = XmlModel.GetLanguage("fangxian_level");
        mLblLevel.GetComponent<UIAddSpriteAtLabel>().Refresh();

        title = XmlModel.GetLanguage("fangxian_viewtitle");
        mBtnZhen = UnityHelper.GetSprite(transform, "View/zhen");

        mScrollBar = UnityHelper.Get<UISlider>(transform, "View/ProgressBar");

        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "View/item");
        mPopupDesc = UnityHelper.Get<SkillShowPopup>(transform, "View/SkillShowPopup");

        mSprEffect = UnityHelper.GetObject(transform, "View/Effect").GetComponent<UIAnimation>();
        mSprEffect.gameObject.SetActive(false);
	    // Observers are registered above, so the level reply reaches GetViewInfo whether it comes
	    // from the server or from the model's cache.
	    mModel.ResquestOpenView();
	}

    protected override void OnDestroy()
    {
        // The null checks cover a window destroyed before InitView has assigned the models.
        if (mModel != null)
        {
            mModel.RemoveObserver("GetViewInfo", GetViewInfo);
            mModel.RemoveObserver("GetForceSummon", ForceSummonCallBack);
            mModel.RemoveObserver("GetOneSummon", SummonOneCallBack);
            mModel.RemoveObserver("GetMushSummon", GetViewInfoCallBack);
            mModel.RemoveObserver("GetSettingView", OpenSettingView);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateUser);
        }
    }

    private void OnClickShow()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("fangxian_show"), XmlModel.GetLanguage("fangxian_title"), null, true);
    }

    private bool isFirstOpen = true;
    /// <summary>
    /// Redraws everything tied to a star level. The bar fills in fifths, so star 3 sets it to 0.6.
    /// Only star 1 enables the forced button. The one-summon price is read from the probability
    /// table row keyed by the star.
    /// </summary>
    private void GetViewInfo(object data)
    {
        int value = (int)data;
        float data1 = 0;
        // Summon replies also pass their star through here, so the model cache stays in step with
        // what is shown.
        mModel.curStarCache = value;
        mBtnZhen.spriteName = value.ToString();
        if (isFirstOpen)
        {
            data1 = value / 5f;
            isFirstOpen = false;
        }
        else
        {
            if (data1 != value / 5f)
            {
                // Animates the bar toward the new fraction instead of jumping to it.
                UITweenBar.Begin(mScrollBar, value / 5f);
            }
        }
        mScrollBar.value = value / 5f; 
        if (value == 1)
        {
            mBtnForce.isEnabled = true;
        }
        else
        {
            mBtnForce.isEnabled = false;
        }

        // The level name is looked up by building the language key from the star number, for
        // example "fangxian_3" for star 3.
        mLblLevel.text = XmlModel.GetLanguage("fangxian_level") + " " + XmlModel.GetLanguage("fangxian_" + value);
        mLblLevel.GetComponent<UIAddSpriteAtLabel>().Refresh();

        mLblGold.text = GlobalModel.GetUser().silver.ToString();
        mLblLiang.text = GlobalModel.GetUser().gold.ToString();

        XmlSummonProbability xml = XmlModel.Get<XmlSummonProbability>(value);
        mLblSummonOne.text = xml.price.ToString();

    }

    private void OnClickForce()
    {
        AudioManager.PlayButtonSound();
        // The confirmation dialog only appears when that setting is on and no free forced summon
        // is held. Otherwise the confirm path runs straight away with 1.
        if (SettingConfig.isGoldMagicCall && mGlobalModel.User.smagic == 0)
        {
            GoldAlert.Show(SettingConfig.isGoldMagicCall, XmlModel.GetLanguage("fangxian_force"), null, 3, null, OnConfirmForce);
        }
        else
        {
            OnConfirmForce(1);
        }
    }

    /// <summary>
    /// Only type 1 counts as confirmed. With no free summon and gold below the 250 price, the
    /// player is offered the Pay module and nothing is sent to the server.
    /// </summary>
    private void OnConfirmForce(int type)
    {
        if (type == 1)
        {
	        if (mGlobalModel.User.gold < 250 && mGlobalModel.User.smagic == 0)
	        {
                Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail)
                {
	                if (detail == 1)
	                {
	                    ModuleManager.Show("Pay");
	                }
	            }, null, null, false);
	            alert.LabelYes = XmlModel.GetLanguage("under_pay");
	        }
	        else
	        {
	            mModel.ResquestForceSummonView();
	        }
        }
    }

    /// <summary>
    /// Shows the bulk results and then sets curStarCache to 0. This makes ResquestOpenView fetch
    /// the star from the server instead of reusing the cached value.
    /// </summary>
    private void GetViewInfoCallBack(object data)
    {
        GenuineEnergyCallMushValue value = data as GenuineEnergyCallMushValue;
        FanXianSummonsPopup.Show(value);

        mLblGold.text = GlobalModel.GetUser().silver.ToString();
        mLblLiang.text = GlobalModel.GetUser().gold.ToString();
        mModel.curStarCache = 0;
        mModel.ResquestOpenView();
    }

    /// <summary>
    /// A forced summon reply uses up the free forced summon, so the local flag and the label go
    /// back to the paid price.
    /// </summary>
    private void ForceSummonCallBack(object data)
    {
        SummonOneCallBack(data);
        if (mGlobalModel.User.smagic == 1)
        {
            mGlobalModel.User.smagic = 0;
            mLblForce.text = "250";
        }
    }

    private void OpenSettingView(object data)
    {
        FanXianSettingPopup.Show(data as GenuineEnergyObtainedValue);
    }

    private void SummonOneCallBack(object data)
    {
        GenuineEnergyCallOneValue value = data as GenuineEnergyCallOneValue;

        // GetViewInfo already writes curStarCache, so the assignment on the next line repeats it
        // with the same value.
        GetViewInfo(value.cur_star);
        mModel.curStarCache = value.cur_star;
        mItem.Data = value.award;
        mPopupDesc.Data = value.award;
        mPopupDesc.InvalidNow();

        createAnimation();

        mLblGold.text = GlobalModel.GetUser().silver.ToString();
        mLblLiang.text = GlobalModel.GetUser().gold.ToString();
    }

    /// <summary>
    /// Hides the item and the description, resets the rotation of the star sprite, and plays the
    /// effect, which UpdateEffect hides when it finishes. The description then grows from zero to
    /// 1.2 scale over 0.2s and settles back to 1 over another 0.2s.
    /// </summary>
    private void createAnimation()
    {
        mItem.gameObject.SetActive(false);
        mPopupDesc.gameObject.SetActive(false);
        mBtnZhen.transform.localRotation = Quaternion.identity;
        mSprEffect.gameObject.SetActive(true);
        mSprEffect.Play();
        mSprEffect.onFinished = UpdateEffect;

        TweenScale tween =  TweenScale.Begin(mPopupDesc.gameObject, 0.2f, new Vector3(1.2f, 1.2f, 1f));
        tween.from = Vector3.zero;
        tween.method = UITweener.Method.EaseIn;
        // The final argument makes this a one-shot handler, so the settle tween is added once and
        // does not stack on later summons.
        EventDelegate.Add(tween.onFinished, delegate()
        {
            tween =  TweenScale.Begin(mPopupDesc.gameObject, 0.2f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
        mPopupDesc.gameObject.SetActive(true);
    }

    private void UpdateEffect()
    {
        mSprEffect.gameObject.SetActive(false);
    }

    private void OnClickOne()
    {
        AudioManager.PlayButtonSound();
        mModel.ResquestSummonOneView();
    }

    /// <summary>
    /// Bulk summon is refused below level 80. It is offered only when silver exceeds 1,000,000. Any
    /// other case shows the cost tip.
    /// </summary>
    private void OnClickTen()
    {
        AudioManager.PlayButtonSound();
	    if (GlobalModel.GetUser().level < 80)
	    {
	        LabelAlert.Show(XmlModel.GetLanguage("fangxian_tip"), null, 1.5f, 888);
	    }
	    else if (GlobalModel.GetUser().silver > 1000000)
	    {
	        Alert.Show(XmlModel.GetLanguage("fangxian_mush"), XmlModel.GetLanguage("fangxian_summontitle"), 3, null,
	            delegate(int delait)
	            {
	                if (delait == 1)
	                {
	                    // The request is sent only when the dialog returns 1.
	                    mModel.ResquestSummonMushView();
	                }
	            }, null, null, false);
	    }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("fangxian_cost"), null, 1.5f, 888);
        }
    }

    private void OnClickSetting()
    {
        mModel.ResquestOpenSettingView();
    }

    /// <summary>
    /// Only the silver label is refreshed on a resource update. The other label is refreshed by the
    /// summon and view callbacks.
    /// </summary>
    private void OnUpdateUser(object data)
    {
        mLblGold.text = GlobalModel.GetUser().silver.ToString();
    }
}
