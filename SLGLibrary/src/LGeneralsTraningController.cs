/*
 * Runs the hero training screen. Start subscribes to the generals, global and city models and
 * builds an ordered list of training positions from a TraningValue array. The state of each
 * position is kept in step in three places: the global AllTraingData array, the list-bound
 * mTraningFiveCollection, and the local value array. Item renderers report clicks and timer expiry
 * through OnClickUp, which sends a model request or clears a position locally. The model answers
 * through observer callbacks that patch those places, reread gold and silver, and show floating
 * text or a sprite effect that a one-shot timer hides. OnDestroy removes every observer and timer
 * added here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
    class LGeneralsTraningController : LSharpBehaviour
    {
        private GeneralsModel mModel;
        private CityModel mCityModel;
        private GlobalModel mGlobalModel;
        // gold
        private UILabel mLblGoldNum;
        private UILabel mLblSliver;
        private UIButton mBtnShow;
        private UIListContent mListContent;
        /// <summary>
        /// Holds the position the player last asked to clear or unlock. ActivitePosBack reads its
        /// pos_id to find which entry to mark as unlocked, so OnClickUp must set it before the
        /// model replies.
        /// </summary>
        private GeneralsTrainingData mTraningValue;
        /// <summary>
        /// The ordered list given to mListContent as its DataProvider. OnOpenTranningView sets its
        /// order: three fixed positions first, then unlocked ones, then locked ones.
        /// ActivitePosBack depends on that order.
        /// </summary>
        private ListCollection mTraningFiveCollection;
        /// <summary>
        /// The array as last received in OnOpenTranningView. The callbacks patch its ctime
        /// alongside the other two stores.
        /// </summary>
        private TraningValue[] value;

        private GameObject mLabelPrefab;
        private GeneralsItemValue mCurValue;

        private UIPanel mTextPanel;
        private UIAnimation mSprEffect;
        private UIAnimation mSprUpEffect;
        private UIButton mBtnTraningUp;

        private UIListScrollView mScrollView;
        private UISprite mSpLeft;
        private UISprite mSpRight;
        /// <summary>
        /// X limits of the scroll view's local position that decide which arrow sprites show.
        /// leftNum is fixed in Start, and rightNum is recomputed from the content width on every
        /// stop.
        /// </summary>
        private float leftNum;
        private float rightNum;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }
        protected override void Start()
        {
            mModel = ModelManager.GetModel<GeneralsModel>();
            // The observer names here must match the ones in OnDestroy exactly, or the callbacks
            // stay registered after this object is gone.
            mModel.AddObserver("TranningSucusee", TranningSucessBack);
            mModel.AddObserver("DeleteColdTime", DeleteColdPosBack);
            mModel.AddObserver("ActivitePos", ActivitePosBack);
            mModel.AddObserver("ShengXingSuc", UpStarBack);
            mModel.AddObserver("UPHeroExpData", UpdateHeroExpData);

            mGlobalModel = ModelManager.GetModel<GlobalModel>();

            // This is registered before the TraningRequest call below, so the server reply
            // reaching "traning_view" finds this handler in place.
            mGlobalModel.AddObserver("traning_view", OnOpenTranningView);

            mCityModel = ModelManager.GetModel<CityModel>();
            mCityModel.AddObserver("UpGradeBuild", TraningUPCallBack);

            mLblGoldNum = UnityHelper.GetLabel(transform, "labelBg/Label");
            mLblGoldNum.text = mGlobalModel.User.gold.ToString();
            mLblSliver = UnityHelper.GetLabel(transform, "labelBg/gold");
            mLblSliver.text = mGlobalModel.User.silver.ToString();
            mBtnShow = UnityHelper.GetButton(transform, "Show");
            EventDelegate.Add(mBtnShow.onClick, OnClickShow);

            mBtnTraningUp = UnityHelper.GetButton(transform, "Btn_Up");
            EventDelegate.Add(mBtnTraningUp.onClick, ClickUpTranning);
            // The button label is built from the fixed prefix and the current camp level. Refresh
            // is called after the text is set. TraningUPCallBack repeats these steps after an
            // upgrade.
            string level = "#A# " + mCityModel.campLevel;
            UnityHelper.GetLabel(mBtnTraningUp, "Label").text = level;
            UnityHelper.GetLabel(mBtnTraningUp, "Label").GetComponent<UIAddSpriteAtLabel>().Refresh();
            UnityHelper.GetLabel(mBtnTraningUp, "Traning").text = XmlModel.GetLanguage("city_traning");

            mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
            // Each time scrolling stops, DragScrollView re-evaluates which edge arrows should be
            // visible.
            mScrollView.onStoppedMoving = new UIScrollView.OnDragNotification(DragScrollView);
            leftNum = -344f;

            mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsTraningItemRenderer", "Generals");
            mListContent.eventHandler = OnClickUp;
            mSprEffect = UnityHelper.GetObject(transform, "ScrollView/Effect").GetComponent<UIAnimation>();
            mSprEffect.gameObject.SetActive(false);
            // The default effect offset. OnClickUp later moves both effects to an item position
            // plus the same offset of (135, -20).
            mSprEffect.transform.localPosition = new Vector3(135, -20);

            mSprUpEffect = UnityHelper.GetObject(transform, "ScrollView/UpEffect").GetComponent<UIAnimation>();
            mSprUpEffect.gameObject.SetActive(false);
            mSprUpEffect.transform.localPosition = new Vector3(135, -20);


            // Falls back to the first entry of mHeroCollection when no hero is selected, so that
            // collection must not be empty here.
            mCurValue = (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] : mGlobalModel.selectHero) as GeneralsItemValue;
            mTraningValue = new GeneralsTrainingData();
            mTraningFiveCollection = new ListCollection();
            mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
            mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");
            // Uses the cached AllTraingData when present. Otherwise it asks the global model, and
            // the reply comes back through the "traning_view" observer into the same
            // OnOpenTranningView.
            if (mGlobalModel.AllTraingData == null)
                mGlobalModel.TraningRequest();
            else
                OnOpenTranningView(mGlobalModel.AllTraingData);
            mSpLeft = UnityHelper.GetSprite(transform, "left");
            mSpRight = UnityHelper.GetSprite(transform, "right");
            // The starting arrow state is right-only. DragScrollView shows the same state when the
            // view sits at or beyond leftNum.
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(true);
            mGlobalModel.isGeneralsFlag = false;

            if (GlobalModel.GetInstance().isInGuide)
            {
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenTraning", null);
            }
        }

        /// <summary>
        /// Spawns a floating text under mTextPanel at a fifth of its scale and starts its tween.
        /// Each call makes a new instance from mLabelPrefab.
        /// </summary>
        protected void ShowLabel(string text, Color color)
        {
            GameObject l_go = GameObject.Instantiate(mLabelPrefab) as GameObject;
            l_go.transform.parent = mTextPanel.transform;
            l_go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            l_go.transform.localPosition = Vector3.one;
            UIBattleLabel label = l_go.GetComponent<UIBattleLabel>();
            label.label.color = color;
            label.label.text = text;
            label.StartTween(1f, 1f);
        }

        private void OnClickShow()
        {
            LabelScrollPopup.Show(XmlModel.GetLanguage("generalsHeroPopu_desc"), XmlModel.GetLanguage("generalsHeroPopu_title"), null);
        }

        /// <summary>
        /// The upgrade result returns through the city model's "UpGradeBuild" notification, which
        /// is handled by TraningUPCallBack.
        /// </summary>
        private void ClickUpTranning()
        {
            mCityModel.RequsetUpGradeBuilding(22000007, 0);
        }

        /// <summary>
        /// Example: with a content width of 1000, rightNum = -(1000 + -344) = -656. A position of
        /// -500 lies between the limits, so both arrows show. A position of -700 is at or past
        /// rightNum, so only the left arrow shows. A position of -300 is at or past leftNum, so
        /// only the right arrow shows.
        /// </summary>
        void DragScrollView()
        {

            rightNum = -(mScrollView.bounds.size.x + leftNum);
            if (mScrollView.transform.localPosition.x > rightNum
               && mScrollView.transform.localPosition.x < leftNum)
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

        /// <summary>
        /// Expects data to be a TraningValue[] with at least eight entries, because indexes 0
        /// through 7 are read directly. Null data only shows an alert.
        /// </summary>
        private void OnOpenTranningView(object data)
        {
            if (data != null)
            {
                List<GeneralsTrainingData> tempCollection = new List<GeneralsTrainingData>();
                // Unlock cost per index. Indexes 0 to 2 are free; indexes 3 to 7 cost 100, 200,
                // 500, 800 and 1500.
                int[] costNum = new int[] { 0, 0, 0, 100, 200, 500, 800, 1500 };

                value = data as TraningValue[];
                // The list is rebuilt from scratch on every call, so a repeated "traning_view"
                // notification replaces the list instead of appending to it.
                mTraningFiveCollection.Clear();
                // The first three positions are always added in index order, with no cost and no
                // status check.
                for (int i = 0; i < 3; i++)
                {
                    GeneralsTrainingData tData = new GeneralsTrainingData();
                    tData.value = value[i];
                    tData.isEnable = false;
                    mTraningFiveCollection.Add(tData);
                }

                // Unlocked positions (status 1) go straight into the list. Locked ones are held
                // back and appended afterwards. Example: if index 4 is locked but 5 is unlocked,
                // the order becomes 0,1,2,3,5,4,6,7.
                for (int j = 3; j < 8; j++)
                {
                    GeneralsTrainingData tData = new GeneralsTrainingData();
                    tData.value = value[j];
                    tData.isEnable = false;
                    tData.cost = costNum[j];
                    if (value[j].status == 1)
                        mTraningFiveCollection.Add(tData);
                    else
                        tempCollection.Add(tData);
                }

                if (tempCollection.Count > 0)
                {
                    for (int k = 0; k < tempCollection.Count; k++)
                    {
                        // Only the first locked position in the appended block is enabled. This is
                        // the one the player can unlock next. ActivitePosBack moves that flag
                        // forward one item at a time.
                        if (k == 0)
                            tempCollection[k].isEnable = true;
                        else
                            tempCollection[k].isEnable = false;

                        mTraningFiveCollection.Add(tempCollection[k]);
                    }
                }
                mListContent.DataProvider = mTraningFiveCollection;

                // Rebuilds the set of heroes in training from scratch. A position counts only when
                // it has a hero and a nonzero ctime that is still later than TimeHelper.ticks.
                mModel.mHasTraningPos.Clear();
                for (int m = 0; m < value.Length; m++)
                {
                    if (value[m].hero_id > 0 && value[m].ctime - TimeHelper.ticks > 0 && value[m].ctime != 0)
                        mModel.mHasTraningPos.Add(value[m].hero_id);
                }
                // Sets isTraning on the matching hero entries so the hero list reflects the set
                // just rebuilt.
                UpdateIsTraning(true);
                CityController.RemoveFlag("Generals");
            }
            else
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_label"));
        }

        /// <summary>
        /// Reads the hero and position ids from mModel.traingHero. UpdatePosData runs first, so the
        /// level change is computed before the new cold time is written into the three stores.
        /// </summary>
        private void TranningSucessBack(object data)
        {
            GeneralsTalentValue tTraningValue = data as GeneralsTalentValue;
            mModel.mHasTraningPos.Add((int)mModel.traingHero["hero_id"]);
            UpdatePosData(tTraningValue, (int)mModel.traingHero["hero_id"]);
            // Each of the three loops stops at the first entry whose pos_id matches. In the list,
            // UpdateItem re-renders only that one item.
            for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
            {
                if (mGlobalModel.AllTraingData[i].pos_id.Equals((int)mModel.traingHero["training_pos_id"]))
                {
                    mGlobalModel.AllTraingData[i].ctime = tTraningValue.cold_time;
                    mGlobalModel.AllTraingData[i].hero_id = (int)mModel.traingHero["hero_id"];
                    break;
                }
            }

            for (int k = 0; k < mTraningFiveCollection.Count; k++)
            {
                if ((mTraningFiveCollection[k] as GeneralsTrainingData).value.pos_id.Equals((int)mModel.traingHero["training_pos_id"]))
                {
                    (mTraningFiveCollection[k] as GeneralsTrainingData).value.ctime = tTraningValue.cold_time;
                    (mTraningFiveCollection[k] as GeneralsTrainingData).value.hero_id = (int)mModel.traingHero["hero_id"];
                    mTraningFiveCollection.UpdateItem(mTraningFiveCollection[k] as GeneralsTrainingData);
                    break;
                }
            }

            for (int j = 0; j < value.Length; j++)
            {
                if (value[j].pos_id.Equals((int)mModel.traingHero["training_pos_id"]))
                {
                    value[j].ctime = tTraningValue.cold_time;
                    break;
                }
            }

            UpdateIsTraning(true);
            mSprEffect.gameObject.SetActive(true);
            mSprEffect.isPlay = true;
            // Hides the effect once, 1.5 seconds later, through UpdateEffect. OnDestroy removes
            // this timer if the screen closes first.
            UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 1.5f, 1);
        }

        /// <summary>
        /// Copies the new level and exp into every hero with a matching id, remembering the old
        /// level. Example: old level 5 and new level 7 give TraningHeroUpLevel 2. If no hero
        /// matches, oldLevel stays 0 and the whole new level is stored.
        /// </summary>
        private void UpdatePosData(GeneralsTalentValue heroValue, int heroId)
        {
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
            mModel.TraningHeroUpLevel = heroValue.level - oldLevel;
            mLblGoldNum.text = mGlobalModel.User.gold.ToString();
            mLblSliver.text = mGlobalModel.User.silver.ToString();

            // The floating text is built from the silver field of the result.
            string getExp = "EXP +" + heroValue.silver;
            ShowLabel(getExp, ColorConfig.Green);
            AudioManager.PlaySound("get_army");
        }

        private void UpdateEffect()
        {
            mSprEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// For each hero id in mHasTraningPos, finds the first matching hero in mHeroCollection,
        /// sets its isTraning flag and calls UpdateItem so its renderer redraws. Ids with no
        /// matching hero are passed over.
        /// </summary>
        private void UpdateIsTraning(bool isTraning)
        {
            if (mModel.mHasTraningPos != null)
            {
                for (int i = 0; i < mModel.mHasTraningPos.Count; i++)
                {
                    for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
                    {
                        if ((mGlobalModel.mHeroCollection[j] as GeneralsItemValue).hero.hero_id.Equals(mModel.mHasTraningPos[i]))
                        {
                            (mGlobalModel.mHeroCollection[j] as GeneralsItemValue).isTraning = isTraning;
                            mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[j]);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// data is the cleared position id. The global entry gets ctime 0 and the training flags
        /// are reapplied from the whole array. The list entry also gets ctime 0, and its hero
        /// leaves the training set and has its flag cleared. hero_id is left in place.
        /// </summary>
        private void DeleteColdPosBack(object data)
        {
            int posId = (int)data;
            for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
            {
                if (mGlobalModel.AllTraingData[i].pos_id == posId)
                {
                    mGlobalModel.AllTraingData[i].ctime = 0;
                    mGlobalModel.SetIsTraningInHeros(mGlobalModel.AllTraingData);
                    break;
                }
            }

            // The hero id of the list entry is read after its ctime is reset. This works because
            // hero_id itself is not changed here.
            for (int i = 0; i < mTraningFiveCollection.Count; i++)
            {
                if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.pos_id == posId)
                {
                    (mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime = 0;
                    mTraningFiveCollection.UpdateItem(mTraningFiveCollection[i] as GeneralsTrainingData);
                    mModel.mHasTraningPos.Remove((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id);
                    for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
                    {
                        if ((mGlobalModel.mHeroCollection[j] as GeneralsItemValue).hero.hero_id.Equals((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id))
                        {
                            (mGlobalModel.mHeroCollection[j] as GeneralsItemValue).isTraning = false;
                            mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[j]);
                            break;
                        }
                    }
                    break;
                }
            }

            for (int i = 0; i < value.Length; i++)
            {
                if (value[i].pos_id == posId)
                {
                    value[i].ctime = 0;
                    break;
                }
            }
            // Gold and silver are reread from the User after the model has handled the request.
            mLblGoldNum.text = mGlobalModel.User.gold.ToString();
            mLblSliver.text = mGlobalModel.User.silver.ToString();
        }

        /// <summary>
        /// Matches by hero_id rather than pos_id. Unlike DeleteColdPosBack, it also sets hero_id to
        /// 0 in the global entry. The list entry keeps its hero_id, which is then used to remove
        /// the hero from the training set and clear its flag.
        /// </summary>
        private void OnTimeOut(GeneralsTrainingData data)
        {
            for (int i = 0; i < mGlobalModel.AllTraingData.Length; i++)
            {
                if (mGlobalModel.AllTraingData[i].hero_id.Equals(data.value.hero_id))
                {
                    mGlobalModel.AllTraingData[i].ctime = 0;
                    mGlobalModel.AllTraingData[i].hero_id = 0;
                    mGlobalModel.SetIsTraningInHeros(mGlobalModel.AllTraingData);
                    break;
                }
            }

            for (int i = 0; i < mTraningFiveCollection.Count; i++)
            {
                if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id.Equals(data.value.hero_id))
                {
                    (mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime = 0;
                    mTraningFiveCollection.UpdateItem(mTraningFiveCollection[i] as GeneralsTrainingData);
                    mModel.mHasTraningPos.Remove((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id);
                    for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
                    {
                        if ((mGlobalModel.mHeroCollection[j] as GeneralsItemValue).hero.hero_id.Equals((mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id))
                        {
                            (mGlobalModel.mHeroCollection[j] as GeneralsItemValue).isTraning = false;
                            mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[j]);
                            break;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The renderer sends a type string and a payload whose type depends on the case: an int
        /// for "clickUp", a GeneralsTrainingData for the position cases, and a Vector3 for the
        /// effect placement cases. A type not listed here is ignored.
        /// </summary>
        private void OnClickUp(string type, object data)
        {
            switch (type)
            {
                case "clickUp":
                    mModel.TraningStarUp((int)data);
                    break;
                case "ColdTimeIsOut":
                    OnTimeOut(data as GeneralsTrainingData);
                    break;
                case "deleteChooseView":
                    {
                        // Stored before the request so the reply handlers have the position to act
                        // on.
                        mTraningValue = data as GeneralsTrainingData;
                        mModel.RequestDeleteTime(mTraningValue.value.pos_id);
                        break;
                    }
                case "ActivitePosHandle":
                    {
                        mTraningValue = data as GeneralsTrainingData;
                        mModel.ActiviteTrainingPos(mTraningValue.value.pos_id);
                        break;
                    }
                case "showChooseView":
                    {
                        // Places the effect at the item position plus (135, -20). Example: an item
                        // at (200, 50) puts the effect at (335, 30).
                        mSprEffect.transform.localPosition = new Vector3(((Vector3)data).x + 135, ((Vector3)data).y - 20, 0);
                        break;
                    }
                case "UpPosPosition":
                    {
                        mSprUpEffect.transform.localPosition = new Vector3(((Vector3)data).x + 135, ((Vector3)data).y - 20, 0);
                        break;
                    }
            }
        }

        /// <summary>
        /// Records the clicked hero both in the model and as the current value.
        /// </summary>
        private void OnClickHead(string type, object data)
        {
            GeneralsItemValue item = (GeneralsItemValue)data;
            mModel.UpdateSelected(item);
            mCurValue = item;
        }

        /// <summary>
        /// Each null check guards against Start never having run. The timer removals stop a pending
        /// one-shot from calling back after this object is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("TranningSucusee", TranningSucessBack);
                mModel.RemoveObserver("DeleteColdTime", DeleteColdPosBack);
                mModel.RemoveObserver("ActivitePos", ActivitePosBack);
                mModel.RemoveObserver("ShengXingSuc", UpStarBack);
                mModel.RemoveObserver("UPHeroExpData", UpdateHeroExpData);

            }
            if (mGlobalModel != null)
            {
                mGlobalModel.RemoveObserver("traning_view", OnOpenTranningView);
            }

            if (mCityModel != null)
            {
                mCityModel.RemoveObserver("UpGradeBuild", TraningUPCallBack);
            }

            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEffect);
            UpdateManager.GetInstance().RemoveTimerHandler(HideUpEffect);
        }

        #region 弹出好将详情页
        private void OpenHeroDetail(object data)
        {
            // Uses the same fallback as Start: the selected hero, or the first entry of
            // mHeroCollection when none is selected.
            GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero);
        }
        #endregion

        /// <summary>
        /// Finds the position through mTraningValue, which OnClickUp set when the unlock was
        /// requested. It sets status 1 in the global array and in the list.
        /// </summary>
        private void ActivitePosBack(object data)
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
                    mTraningFiveCollection.UpdateItem(mTraningFiveCollection[i]);
                    // Enables the next list item so it becomes the next unlock candidate. Because
                    // locked positions sit at the end of the list, that is the next locked one.
                    // The last item has no successor, so nothing is enabled after it.
                    if (i < mTraningFiveCollection.Count - 1)
                    {
                        (mTraningFiveCollection[i + 1] as GeneralsTrainingData).isEnable = true;
                        mTraningFiveCollection.UpdateItem(mTraningFiveCollection[i + 1]);
                    }
                    break;
                }
            }
            mLblGoldNum.text = mGlobalModel.User.gold.ToString();
            mLblSliver.text = mGlobalModel.User.silver.ToString();
        }

        /// <summary>
        /// Shared feedback for a successful upgrade: rereads both currencies, shows the localized
        /// text and plays the up effect. HideUpEffect hides it once after 1.5 seconds. data is not
        /// read, so TraningUPCallBack passes null.
        /// </summary>
        private void UpStarBack(object data)
        {
            mLblGoldNum.text = mGlobalModel.User.gold.ToString();
            mLblSliver.text = mGlobalModel.User.silver.ToString();
            ShowLabel(XmlModel.GetLanguage("town_shengji"), ColorConfig.Green);
            mSprUpEffect.gameObject.SetActive(true);
            mSprUpEffect.isPlay = true;
            UpdateManager.GetInstance().AddTimerHandler(HideUpEffect, 1.5f, 1);
        }

        private void HideUpEffect()
        {
            mSprUpEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Applies new exp to the hero in mModel.upHeroId through UpdatePosData. It then re-renders
        /// every list item whose ctime is positive and whose hero_id exceeds 11000000.
        /// </summary>
        private void UpdateHeroExpData(object data)
        {
            UpdatePosData(data as GeneralsTalentValue, mModel.upHeroId);
            for (int i = 0; i < mTraningFiveCollection.Count; i++)
            {
                if ((mTraningFiveCollection[i] as GeneralsTrainingData).value.ctime > 0 && (mTraningFiveCollection[i] as GeneralsTrainingData).value.hero_id > 11000000)
                {
                    mTraningFiveCollection.UpdateItem(mTraningFiveCollection[i] as GeneralsTrainingData);
                }
            }
        }

        /// <summary>
        /// After the camp upgrade succeeds, rebuilds the button label the same way Start does, then
        /// reuses UpStarBack for the currency refresh and effect.
        /// </summary>
        private void TraningUPCallBack(object data)
        {
            string level = "#A# " + mCityModel.campLevel;
            UnityHelper.GetLabel(mBtnTraningUp, "Label").text = level;
            UnityHelper.GetLabel(mBtnTraningUp, "Label").GetComponent<UIAddSpriteAtLabel>().Refresh();
            UpStarBack(null);
        }
    }
}
