/*
 * Draws one production-center card from a ProductItemValue. An XmlProductionCenter config shows
 * hourly output with no timer. An XmlCenter config shows a countdown that raises
 * GET_REWARD_COOL_TIMEUP when it runs out. A click raises GET_TECHNOLOGY_REWARD when get is 1,
 * otherwise SELECT_TECHNOLOGY.
 */
using UnityEngine;

public class UIProductionItemRenderer : UIItemRenderer
{
    private UILabel mLblTitle;                 //顶部条
    private UILabel mLblLevel;                 //建筑等级
    private UILabel mLblOutput;                //建筑产出
    private UILabel mLblTimer;                 //倒计时

    private UISprite mSprBackground;
    private UISprite mSprIcon;                 //建筑ICON

    private UISprite mSprLevelUp;

    private int mTime = 0;

    protected override void Start()
    {
        mSprBackground = UnityHelper.GetSprite(transform, "Background");
        
        mLblTitle = UnityHelper.GetLabel(mSprBackground, "Title");
        mLblLevel = UnityHelper.GetLabel(mSprBackground, "Level");
        mLblOutput = UnityHelper.GetLabel(mSprBackground, "Output");
        mLblTimer = UnityHelper.GetLabel(mSprBackground, "Timer");

        mSprIcon = UnityHelper.GetSprite(transform, "Icon");
        mSprLevelUp = UnityHelper.GetSprite(mSprBackground, "LevelUp");

        UIEventListener.Get(this.gameObject).onClick = OnChooseItem;

        // Fades the background in over half a second when the card starts.
        TweenAlpha.Begin(mSprBackground.gameObject, 0.5f, 1);

        base.Start();
    }


    protected override void CommitData()
    {
        if(mData != null)
        {
            ProductItemValue data = mData as ProductItemValue;
            if (data.xmlNow is XmlProductionCenter && data.xmlNow != null)
            {
                XmlProductionCenter xml = data.xmlNow as XmlProductionCenter;

                mSprBackground.spriteName = "bg_" + xml.id;
                mSprIcon.spriteName = "icon_" + xml.id;

                mLblOutput.text = "[000000]" + XmlModel.GetLanguage("productionCenter_output") + "\n" 
                    + data.addition + "/" + XmlModel.GetLanguage("productionCenter_hour");
                mLblTitle.text = xml.name;
                // Production centers have no timer, so any countdown left from earlier data is
                // stopped.
                mTime = 0;
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            }
            else if (data.xmlNow is XmlCenter && data.xmlNow != null)
            {
                XmlCenter xml = data.xmlNow as XmlCenter;

                mSprBackground.spriteName = "bg_" + xml.id;
                mSprIcon.spriteName = "icon_" + xml.id;

                mLblOutput.text = XmlModel.GetLanguage("productionCenter_ewai");
                mLblTitle.text = xml.name;
                // dtime is the countdown in seconds; the handler is removed before it is added so
                // it never runs twice.
                mTime = data.dtime;

                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
            }

            // The icon's visibility follows get == 1 only after a 0.5 s delay; the closure
            // captures this call's data.
            UIDelayCall.Begin(gameObject, 0.5f, () =>
            {
                mSprIcon.gameObject.SetActive(data.get == 1);
            });

            mSprIcon.MakePixelPerfect();
            // The level-up marker shows while the current level is below maxLevel.
            mSprLevelUp.gameObject.SetActive(data.maxLevel > ((ProductListValue)data.productListValue).level);

            if (data.productListValue is ProductListValue)
            {
                mLblLevel.text = "[000000]" + XmlModel.GetLanguage("productionCenter_level") + ((ProductListValue)data.productListValue).level;
            }
        }
    }

    private void OnChooseItem(GameObject go)
    {
        ProductItemValue data = mData as ProductItemValue;
        if (data == null) return;

        if (data.get == 1)
        {
            if (eventHandler != null)
            {
				AudioManager.PlaySound ("get_award");
                eventHandler(ProductionCenterEventType.GET_TECHNOLOGY_REWARD, mData);
            }
        }
        else
        {
            if (eventHandler != null)
            {
				AudioManager.PlaySound ("other");
                eventHandler(ProductionCenterEventType.SELECT_TECHNOLOGY, mData);
            }
        }
    }

    private void UpdateTime()
    {
        // At 0 or below, the time-up event fires and the handler is removed; at 86400 seconds or
        // more the day format is used, else the hour format.
        if (mTime <= 0)
        {
            if (eventHandler != null)
            {
                eventHandler(ProductionCenterEventType.GET_REWARD_COOL_TIMEUP, mData);
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }
        else if (mTime >= 86400)
        {
            mLblTimer.text = TimeHelper.GetStringAllDay(mTime);
        }
        else
        {
            mLblTimer.text = TimeHelper.GetStringAllHour(mTime);
        }
        

        mTime--;
    }

    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }


}
