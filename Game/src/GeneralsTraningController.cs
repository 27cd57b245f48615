/*
 * Drives the camp training screen. It builds the list of training slots from the slot array, keeps
 * three copies of slot state in step (the global AllTraingData, the local value array and the list
 * items), and mirrors each training hero into the isTraning flag of the global hero collection.
 * Start subscribes to model notifications and either uses cached slot data or requests it; the
 * reply arrives through the traning_view observer. Item renderer events arrive through OnClickUp,
 * which calls the model or updates local state, and the model's replies come back through the
 * observer callbacks. OnDestroy removes every observer and timer handler that Start and the
 * callbacks add.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 军团培养 界面
/// </summary>
public class GeneralsTraningController : Script
{
    private GeneralsModel mModel;
    private CityModel mCityModel;
    private GlobalModel mGlobalModel;
    
    private UILabel mLblGoldNum;
    private UILabel mLblSliver;
    private UIButton mBtnShow;

    private UIListContent mListContent;
    /// <summary>
    /// Holds the slot last clicked for deleting a cooldown or activating; ActivitePosBack reads its
    /// pos_id to find which slot the reply belongs to.
    /// </summary>
    private GeneralsTrainingData mTraningValue;
    /// <summary>
    /// The list's data provider: the slots in display order as built by OnOpenTranningView, each
    /// wrapped in a GeneralsTrainingData.
    /// </summary>
    private ListCollection mTraningFiveCollection;
    /// <summary>
    /// The raw slot array from the last OnOpenTranningView; the callbacks below expect it to be set
    /// and search it by pos_id.
    /// </summary>
    private TraningValue[] value;
    private GameObject mLabelPrefab;
    private UIPanel mTextPanel;

    private UIAnimation mSprEffect;
    private UIAnimation mSprUpEffect;

    private UIButton mBtnTraningUp;
    private UIListScrollView mScrollView;
    private UISprite mSpLeft;
    private UISprite mSpRight;
    /// <summary>
    /// X thresholds of the scroll view position that decide which arrow sprites are shown; rightNum
    /// is recomputed from the content width on every stop.
    /// </summary>
    private float leftNum;
    private float rightNum;

    /// <summary>
    /// 是否一键十将
    /// </summary>
    private UIToggle mCheck;

    /// <summary>
    /// 最大一键随机的将领配置数据
    /// </summary>
    private XmlRapidupgrade mMaxUpHeroXml;

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Start()
    {
        base.Start();

        //model
        mModel = ModelManager.GetModel<GeneralsModel>();
        // These five subscriptions are mirrored one for one by the removals in OnDestroy.
        mModel.AddObserver("TranningSucusee", TranningSucessBack);
        mModel.AddObserver("DeleteColdTime", DeleteColdPosBack);
        mModel.AddObserver("ActivitePos", ActivitePosBack);
        mModel.AddObserver("ShengXingSuc", UpStarBack);
        mModel.AddObserver("UPHeroExpData", UpdateHeroExpData);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Registered before the data check below, so that a TraningRequest reply can reach
        // OnOpenTranningView.
        mGlobalModel.AddObserver("traning_view", OnOpenTranningView);

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("UpGradeBuild", TraningUPCallBack);

        //最大一键随机的将领配置数据
        List<XmlRapidupgrade> xmlRapidupgradeList = XmlModel.GetAll<XmlRapidupgrade>();
        // Takes the last configuration row as the maximum entry; an empty table would throw here.
        mMaxUpHeroXml = xmlRapidupgradeList[xmlRapidupgradeList.Count - 1];

        //components
        mLblGoldNum = UnityHelper.GetLabel(transform, "labelBg/Label");
        mLblGoldNum.text = mGlobalModel.User.gold.ToString();
        
        mLblSliver = UnityHelper.GetLabel(transform, "labelBg/gold");
        mLblSliver.text = mGlobalModel.User.silver.ToString();

        mBtnShow = UnityHelper.GetButton(transform, "Show");
        EventDelegate.Add(mBtnShow.onClick, OnClickShow);

        mBtnTraningUp = UnityHelper.GetButton(transform, "Btn_Up");
        EventDelegate.Add(mBtnTraningUp.onClick, ClickUpTranning);

        // The button label is the camp level behind a "#A# " prefix; the Refresh call on
        // UIAddSpriteAtLabel runs after the text is set, and TraningUPCallBack repeats both steps
        // when the building is upgraded.
        string level = "#A# " + mCityModel.campLevel;

        UnityHelper.GetLabel(mBtnTraningUp, "Label").text = level;
        UnityHelper.GetLabel(mBtnTraningUp, "Label").GetComponent<UIAddSpriteAtLabel>().Refresh();

        UnityHelper.GetLabel(mBtnTraningUp, "Traning").text = XmlModel.GetLanguage("city_traning");

        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mScrollView.onStoppedMoving = DragScrollView;
        // leftNum is fixed here, and DragScrollView derives rightNum from it on each stop.
        leftNum = -344.0f;

        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsTraningItemRenderer", "Generals");
        mListContent.eventHandler = OnClickUp;

        mSprEffect = UnityHelper.GetObject(transform, "ScrollView/Effect").GetComponent<UIAnimation>();
        mSprEffect.gameObject.SetActive(false);
        // Both effects start hidden, at the same (135, -20) offset that OnClickUp applies later to
        // positions sent by the item renderers.
        mSprEffect.transform.localPosition = new Vector3(135f, -20f, 0f);

        mSprUpEffect = UnityHelper.GetObject(transform, "ScrollView/UpEffect").GetComponent<UIAnimation>();
        mSprUpEffect.gameObject.SetActive(false);
        mSprUpEffect.transform.localPosition = new Vector3(135f, -20f, 0f);

        mTraningValue = new GeneralsTrainingData();
        mTraningFiveCollection = new ListCollection();

        mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
        mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");

        // Cached slot data is used directly; otherwise the data is requested, and the view is
        // built when the reply notifies traning_view.
        if (mGlobalModel.AllTraingData == null)
            mGlobalModel.TraningRequest();
        else
            OnOpenTranningView(mGlobalModel.AllTraingData);

        mSpLeft = UnityHelper.GetSprite(transform, "left");
        mSpRight = UnityHelper.GetSprite(transform, "right");
        // The initial arrows assume the list starts at its left edge, with only the right arrow
        // shown.
        mSpLeft.gameObject.SetActive(false);
        mSpRight.gameObject.SetActive(true);

        mCheck = UnityHelper.Get<UIToggle>(transform, "Check");
        // The ten-at-once toggle is shown only when upHeroNums is strictly greater than up_times
        // of the last configuration row; UpdateHeroExpData repeats this check.
        if (mGlobalModel.upHeroNums > mMaxUpHeroXml.up_times)
            mCheck.gameObject.SetActive(true);
        else
            mCheck.gameObject.SetActive(false);

        EventDelegate.Add(mCheck.onChange, OnClickUpTen);
        UnityHelper.GetLabel(mCheck, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_tufeishici");

        if (GlobalModel.GetInstance().isInGuide)
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenTraning", null);
    }

    void OnClickUpTen()
    {
        // Copies the toggle state onto every slot holding a hero (hero_id > 0) and refreshes those
        // items; empty slots are left unchanged.
        for (int i = 0; i < mTraningFiveCollection.Count; i++)
        {
            if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id > 0)
            {
                (mTraningFiveCollection[i] as GeneralsTrainingData).isTenUp = mCheck.value;
                mTraningFiveCollection.UpdateItem((mTraningFiveCollection[i]));
            }
        }
    }

    protected void ShowLabel(string text, Color color)
    {
        // Each call creates a new floating label under the text panel at scale 0.2; StartTween
        // runs its animation.
        GameObject l_go = (GameObject)Object.Instantiate(mLabelPrefab);
        l_go.transform.parent = mTextPanel.transform;
        l_go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        l_go.transform.localPosition = Vector3.one;
        UIBattleLabel label = l_go.GetComponent<UIBattleLabel>();
        label.label.color = color;
        label.label.text = text;
        label.StartTween(1.0f, 1.0f);
    }

    /// <summary>
    /// 拖动
    /// </summary>
    void DragScrollView()
    {
        // Example: with a content width of 1000 and leftNum at -344, rightNum is -656. A position
        // between -656 and -344 shows both arrows, -656 or less shows only the left arrow, and
        // -344 or more shows only the right arrow.
        rightNum = -(mScrollView.bounds.size.x + leftNum);

        if (mScrollView.transform.localPosition.x > rightNum &&
            mScrollView.transform.localPosition.x < leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        else if (mScrollView.transform.localPosition.x <= rightNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(false);
        }
        else if (mScrollView.transform.localPosition.x >= leftNum)
        {
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(true);
        }

    }

    void OnClickShow()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("generalsHeroPopu_desc"), XmlModel.GetLanguage("generalsHeroPopu_title"), null, true);
    }

    void ClickUpTranning()
    {
        // Sends a building upgrade request with this fixed id and 0; the reply arrives through the
        // UpGradeBuild observer, which leads to TraningUPCallBack.
        mCityModel.RequsetUpGradeBuilding(22000007, 0);
    }

    void OnOpenTranningView(object data)
    {
        // A null reply shows an alert and leaves the list unchanged.
        if (data != null)
        {
            List<GeneralsTrainingData> enableoffValues = new List<GeneralsTrainingData>();
            ListCollection levelOrVipValues = new ListCollection();

            // The array is indexed from 0 to 7 below, so it must hold at least eight slots.
            value = data as TraningValue[];

            mTraningFiveCollection.Clear();

            //遍历出  开启且在培养进行中的数据
            for (int i = 0; i < 3; i++)
            {
                GeneralsTrainingData trainingInfo = new GeneralsTrainingData();
                trainingInfo.value = value[i];
                trainingInfo.isEnable = false;

       
            mTraningFiveCollection.Add(trainingInfo);
            }

            //遍历出  开启且不在培养进行中的数据 ，以及vip等级未达到的数据   ，关闭状态
            for (int i = 3; i < 8; i++)
            {
                GeneralsTrainingData trainingInfo = new GeneralsTrainingData();
                trainingInfo.value = value[i];
                trainingInfo.isEnable = false;
                trainingInfo.cost = int.Parse(XmlModel.GetLanguage("generals_jihuo_price_" + (i + 1)));

                // A slot with status 1 is added straight after the first three, in slot order.
                if (value[i].status == 1)
                {

                    mTraningFiveCollection.Add(trainingInfo);
                }
                else
                {
                    // An inactive slot 3 below user level 20, or an inactive slot 4 below level
                    // 30, is held back with its openLevel; any other inactive slot goes to the
                    // activatable group.
                    if ((i == 3 && GlobalModel.GetUser().level < 20) ||
                         (i == 4 && GlobalModel.GetUser().level < 30))
                    {
                        if (i == 3)
                            trainingInfo.openLevel = 20;

                        else if (i == 4)
                            trainingInfo.openLevel = 30;

                        levelOrVipValues.Add(trainingInfo);
                    }
                    else
                    {
                        enableoffValues.Add(trainingInfo);
                    }
                }
            }

            // Final order: the first three slots, then the active slots, then the level-locked
            // ones, then the activatable ones. Example: at user level 25 with slots 3 to 7
            // inactive, the order is 0, 1, 2, 4, 3, 5, 6, 7.
            if (levelOrVipValues.Count > 0)
            {
                for (int i = 0; i < levelOrVipValues.Count; i++)
                {
                    mTraningFiveCollection.Add(levelOrVipValues[i]);
                }
            }
            if (enableoffValues.Count > 0)
            {
                for (int i = 0; i < enableoffValues.Count; i++)
                {
                    // Only the first activatable slot is enabled; ActivitePosBack enables the next
                    // one after each activation succeeds.
                    if (i == 0)
                        enableoffValues[i].isEnable = true;
                    else
                        enableoffValues[i].isEnable = false;
                    mTraningFiveCollection.Add(enableoffValues[i]);
                }
            }

            mListContent.DataProvider = mTraningFiveCollection;
            mListContent.InvalidAnimateNow(1);

            //遍历找出------>所有培养过的将领
            mModel.mHasTraningPos.Clear();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i].hero_id > 0 && value[i].ctime - TimeHelper.ticks > 0 && value[i].ctime != 0)
                {
                    mModel.mHasTraningPos.Add(value[i].hero_id);
                }
            }


            // Sets isTraning on the heroes just collected; heroes whose training ended are cleared
            // elsewhere, by DeleteColdPosBack and OnTimeOut.
            UpdateIsTraning(true);
            
            CityController.RemoveFlag("Generals", false);
            // The camp building may not be present, so its flag is removed only when it is found.
            UIHomeBuild mHomeCampBuild = HomeController.GetBuildByName("Camp");
            if (null != mHomeCampBuild)
                CityController.RemoveFlag(mHomeCampBuild.transform, false);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_label"), null, 1.5f, 888);
        }
    }

    void TranningSucessBack(object data)
    {
        // Relies on the model's traingHero entries "hero_id" and "training_pos_id" describing the
        // hero and slot this reply is for.
        GeneralsTalentValue talentValue = data as GeneralsTalentValue;
        mModel.mHasTraningPos.Add((int)mModel.traingHero["hero_id"]);

        // Updates the hero's level and experience and shows the gain before the slot copies below
        // are changed.
        UpdatePosData(talentValue, (int)mModel.traingHero["hero_id"]);

        //改变全局数据
        for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
        {
            if (mGlobalModel.AllTraingData[i].pos_id == (int)mModel.traingHero["training_pos_id"])
            {
                mGlobalModel.AllTraingData[i].ctime = talentValue.cold_time;
                mGlobalModel.AllTraingData[i].hero_id = (int)mModel.traingHero["hero_id"];
                break;
            }
        }

        for (int i = 0; i < mTraningFiveCollection.Count; i++)
        {
            if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.pos_id == (int)mModel.traingHero["training_pos_id"])
            {
                (mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime = talentValue.cold_time;
                (mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id = (int)mModel.traingHero["hero_id"];
                (mTraningFiveCollection[i] as GeneralsTrainingData).isTenUp = mCheck.value;
                mTraningFiveCollection.UpdateItem((mTraningFiveCollection[i] as GeneralsTrainingData));
                break;
            }
        }

        for (int i = 0; i < value.Length; i++)
        {
            if (value[i].pos_id == (int)mModel.traingHero["training_pos_id"])
            {
                value[i].ctime = talentValue.cold_time;
                break;
            }
        }

        UpdateIsTraning(true);
        mSprEffect.gameObject.SetActive(true);
        mSprEffect.isPlay = true;
        // The effect is hidden again by UpdateEffect after 1.5 seconds; OnDestroy removes this
        // handler if the screen closes first.
        UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 1.5f, 1);


        mGlobalModel.CheckCampTraining();
    }

    void UpdatePosData(GeneralsTalentValue heroValue, int heroId)
    {
        // If the hero is not found, oldLevel stays 0 and the reported gain equals the new level.
        int oldLevel = 0;
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].hero_id == heroId)
            {
                oldLevel = mGlobalModel.Heros[i].level;
                mGlobalModel.Heros[i].level = heroValue.level;
                mGlobalModel.Heros[i].exp = heroValue.exp;
            }
        }

        // Example: a hero going from level 12 to 15 sets TraningHeroUpLevel to 3.
        mModel.TraningHeroUpLevel = heroValue.level - oldLevel;
        mLblGoldNum.text = mGlobalModel.User.gold.ToString();
        mLblSliver.text = mGlobalModel.User.silver.ToString();
        string getExp = "EXP +" + heroValue.silver;
        ShowLabel(getExp, ColorConfig.Green);

        AudioManager.PlaySound("get_army");

        mGlobalModel.CheckHeroAdvanced();
    }

    void UpdateEffect()
    {
        mSprEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// For each id in mHasTraningPos, sets the flag on the first matching hero in the global
    /// collection and refreshes that item.
    /// </summary>
    void UpdateIsTraning(bool isTraning)
    {
        if (mModel.mHasTraningPos != null)
        {
            for (int i = 0; i < mModel.mHasTraningPos.Count; i++)
            {
                for (int a = 0; a < mGlobalModel.mHeroCollection.Count; a++)
                {
                    if ((mGlobalModel.mHeroCollection[a] as GeneralsItemValue).hero.hero_id == mModel.mHasTraningPos[i])
                    {
                        (mGlobalModel.mHeroCollection[a] as GeneralsItemValue).isTraning = isTraning;
                        mGlobalModel.mHeroCollection.UpdateItem((mGlobalModel.mHeroCollection[a]));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// data is the pos_id of the slot whose cooldown was cleared. The slot keeps its hero_id, but
    /// its hero is dropped from mHasTraningPos and marked as not training.
    /// </summary>
    void DeleteColdPosBack(object data)
    {
        int posId = (int)data;
        for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
        {
            if (mGlobalModel.AllTraingData[i].pos_id == posId)
            {
                mGlobalModel.AllTraingData[i].ctime = 0;
                // SetIsTraningInHeros is given the whole updated array, not only the changed slot.
                mGlobalModel.SetIsTraningInHeros(mGlobalModel.AllTraingData);
                break;
            }
        }

        for (int i = 0; i < mTraningFiveCollection.Count; i++)
        {
            if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.pos_id == posId)
            {
                (mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime = 0;
                mTraningFiveCollection.UpdateItem((mTraningFiveCollection[i] as GeneralsTrainingData));

                //前将领列表移除此将领
                mModel.mHasTraningPos.Remove((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id);

                //改变相应将领的培养状态
                for (int a = 0; a < mGlobalModel.mHeroCollection.Count; a++)
                {
                    if ((mGlobalModel.mHeroCollection[a] as GeneralsItemValue).hero.hero_id == (mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id)
                    {
                        (mGlobalModel.mHeroCollection[a] as GeneralsItemValue).isTraning = false;
                        mGlobalModel.mHeroCollection.UpdateItem((mGlobalModel.mHeroCollection[a]));
                        break;
                    }
                }

                break;
            }
        }
        // Also zeroes the local copy, so this slot stays out of mHasTraningPos if the view is
        // rebuilt from it.
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i].pos_id == posId)
            {
                value[i].ctime = 0;
                break;
            }
        }


        mLblGoldNum.text = mGlobalModel.User.gold.ToString();
        mLblSliver.text = mGlobalModel.User.silver.ToString();


        mGlobalModel.CheckCampTraining();
    }

    /// <summary>
    /// Matches slots by hero id rather than pos_id. Unlike DeleteColdPosBack, it also clears
    /// hero_id in the global array, and it leaves the local value array unchanged.
    /// </summary>
    void OnTimeOut(GeneralsTrainingData data)
    {
        for (int i = 0; i < mTraningFiveCollection.Count; i++)
        {
            if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id == data.value.hero_id)
            {
                (mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime = 0;
                mTraningFiveCollection.UpdateItem((mTraningFiveCollection[i] as GeneralsTrainingData));

                //前将领列表移除此将领
                mModel.mHasTraningPos.Remove((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id);

                //改变相应将领的培养状态
                for (int a = 0; a < mGlobalModel.mHeroCollection.Count; a++)
                {
                    if ((mGlobalModel.mHeroCollection[a] as GeneralsItemValue).hero.hero_id == (mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id)
                    {
                        (mGlobalModel.mHeroCollection[a] as GeneralsItemValue).isTraning = false;
                        mGlobalModel.mHeroCollection.UpdateItem((mGlobalModel.mHeroCollection[a]));
                        break;
                    }
                }
                break;
            }
        }

        for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
        {
            if (mGlobalModel.AllTraingData[i].hero_id == data.value.hero_id)
            {
                mGlobalModel.AllTraingData[i].ctime = 0;
                mGlobalModel.AllTraingData[i].hero_id = 0;
                mGlobalModel.SetIsTraningInHeros(mGlobalModel.AllTraingData);
                break;
            }
        }


    }

    /// <summary>
    /// Dispatches item renderer events by type: some call the model, whose reply returns through an
    /// observer, and others act locally.
    /// </summary>
    void OnClickUp(string type, object data)
    {
        switch (type)
        {
            case "clickUp":
                mModel.TraningStarUp((int)data);
                break;
            case "ColdTimeIsOut":
                OnTimeOut((data as GeneralsTrainingData));
                break;
            case "deleteChooseView":
                // The clicked slot is stored so the reply can be matched to it.
                mTraningValue = (data as GeneralsTrainingData);
                mModel.RequestDeleteTime(mTraningValue.value.pos_id);
                break;
            case "ActivitePosHandle":
                mTraningValue = (data as GeneralsTrainingData);
                // ActivitePosBack reads this stored slot when the activation reply arrives.
                mModel.ActiviteTrainingPos(mTraningValue.value.pos_id);
                break;
            case "showChooseView":
                // Example: a reported position of (100, 50) places the training effect at (235,
                // 30).
                mSprEffect.transform.localPosition = new Vector3(((Vector3)data).x + 135f, ((Vector3)data).y - 20f, 0f);
                break;
            case "UpPosPosition":
                mSprUpEffect.transform.localPosition = new Vector3(((Vector3)data).x + 135f, ((Vector3)data).y - 20f, 0f);
                break;
        }

    }

    //点击头像
    void OnClickHead(string type, object data)
    {
        // The direct cast throws if data is not a GeneralsItemValue.
        GeneralsItemValue heroValue = (GeneralsItemValue)data;
        mModel.UpdateSelected(heroValue);
    }


    void OnDestroy()
    {
        // Each model is checked for null, because the references are set only in Start.
        if (mModel != null)
        {
            mModel.RemoveObserver("TranningSucusee", TranningSucessBack);
            mModel.RemoveObserver("DeleteColdTime", DeleteColdPosBack);
            mModel.RemoveObserver("ActivitePos", ActivitePosBack);
            mModel.RemoveObserver("ShengXingSuc", UpStarBack);
            mModel.RemoveObserver("UPHeroExpData", UpdateHeroExpData);
        }
        
        if (mGlobalModel != null)
            mGlobalModel.RemoveObserver("traning_view", OnOpenTranningView);

        if (mCityModel != null)
            mCityModel.RemoveObserver("UpGradeBuild", TraningUPCallBack);

        // Removes pending hide timers, so they do not touch the effects after the screen is gone.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEffect);
        UpdateManager.GetInstance().RemoveTimerHandler(HideUpEffect);
    }

    void OpenHeroDetail(object data)
    {
        // Falls back to the first hero in the global collection when none is selected.
        GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue, null, true, null, false);
    }


    /// <summary>
    /// Uses mTraningValue from the preceding ActivitePosHandle click to find which slot was
    /// activated.
    /// </summary>
    void ActivitePosBack(object data)
    {
        for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
        {
            if (mGlobalModel.AllTraingData[i].pos_id == mTraningValue.value.pos_id)
            {
                mGlobalModel.AllTraingData[i].status = 1;
                break;
            }
        }

        for (int i = 0; i < mTraningFiveCollection.Count; i++)
        {
            if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.pos_id == mTraningValue.value.pos_id)
            {
                (mTraningFiveCollection[i] as GeneralsTrainingData).value.status = 1;
                mTraningFiveCollection.UpdateItem((mTraningFiveCollection[i]));

                // Enables the item after the activated slot, which by the build order in
                // OnOpenTranningView is the next activatable slot; the last item has no successor.
                if (i < mTraningFiveCollection.Count - 1)
                {
                    (mTraningFiveCollection[i + 1] as GeneralsTrainingData).isEnable = true;
                    mTraningFiveCollection.UpdateItem((mTraningFiveCollection[i + 1]));
                }
                break;
            }
        }

        mLblGoldNum.text = mGlobalModel.User.gold.ToString();
        mLblSliver.text = mGlobalModel.User.silver.ToString();
    }

    void UpStarBack(object data)
    {
        mLblGoldNum.text = mGlobalModel.User.gold.ToString();
        mLblSliver.text = mGlobalModel.User.silver.ToString();
        ShowLabel(XmlModel.GetLanguage("town_shengji"), ColorConfig.Green);
        mSprUpEffect.gameObject.SetActive(true);
        mSprUpEffect.isPlay = true;
        // Hidden again by HideUpEffect after 1.5 seconds.
        UpdateManager.GetInstance().AddTimerHandler(HideUpEffect, 1.5f, 1);
    }

    private void HideUpEffect()
    {
        mSprUpEffect.gameObject.SetActive(false);
    }

    void UpdateHeroExpData(object data)
    {
        // The hero is identified by the model's upHeroId, which must refer to the hero in this
        // reply.
        UpdatePosData(data as GeneralsTalentValue, mModel.upHeroId);
        if (mGlobalModel.upHeroNums > mMaxUpHeroXml.up_times)
            mCheck.gameObject.SetActive(true);
        else
            mCheck.gameObject.SetActive(false);

        for (int i = 0; i < mTraningFiveCollection.Count; i++)
		{
            // Refreshes only slots with a running cooldown and a hero_id above 11000000.
            if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime > 0 && (mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id > 11000000)
            {
                mTraningFiveCollection.UpdateItem(mTraningFiveCollection[i] as GeneralsTrainingData);
            }
        }
    }

    void TraningUPCallBack(object data)
    {
        string level = "#A# " + mCityModel.campLevel;

        UnityHelper.GetLabel(mBtnTraningUp, "Label").text = level;
        UnityHelper.GetLabel(mBtnTraningUp, "Label").GetComponent<UIAddSpriteAtLabel>().Refresh();

        // Reuses the star-up feedback with a null argument, which UpStarBack does not read.
        UpStarBack(null);
    }
}
