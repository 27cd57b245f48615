/*
 * Runs the smithy strengthening panel, which lists the player's strengthenable equipment, shows
 * the cost for the selected item and sends single or ten-times strengthen requests to SmithyModel.
 * Start builds the list, selects the first entry and subscribes to "strengSueecss" and
 * "EnterSucceed". mPanelLock serves as the busy flag: a click raises it and the request goes out.
 * The later notification either carries an error string, which drops the lock, or a
 * ResultStrengthenListValue. That result is played back step by step, raising the item's
 * intensifyLv. CheckLockWindow ends the playback by releasing the lock and recomputing the
 * buttons.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
    internal class LSmithyStrengthenController : LSharpBehaviour
    {
        UIListLayoutTiled mUIListContent;
        ListCollection mListCollection;
        /// <summary>
        /// Groups candidate equipment by the key "intensifyLv_quality_id", for example "12_4".
        /// SortEquip rebuilds it from scratch and keeps each group in ascending item_id order.
        /// </summary>
        Dictionary<string, List<ItemValue>> mListStrengthenEquip = new Dictionary<string, List<ItemValue>>();

        GlobalModel mGlobalModel;
        SmithyModel mSmithModel;
        LoginModel mLoginModel;
        UIButton mBtnStrengthenOnce;
        UILabel mLblBtnStrengthenOnceInfo;
        UILabel mLblBtnStrengthenOnceMax;
        UIButton mBtnStrengthenTenTimes;
        UILabel mLblBtnStrengthenTenTimesInfo;
        UILabel mLblBtnStrengthenTenMax;
        UILabel mLblStrengthenOnceCostNum;
        UILabel mLblStrengthenTenCostNum;
        UISprite mSprOnceCoin;
        UISprite mSprTenCoin;
        UILabel mLblGoldNum;
        UILabel mLblDiamondNum;
        /// <summary>
        /// While this panel is active, both strengthen handlers return at once. It is raised per
        /// request and during the list animation, and dropped on an error, at the end of playback,
        /// after the list delay or when login reports "EnterSucceed".
        /// </summary>
        UIPanel mPanelLock;
        ItemDescView mItemDesc;
        UIItemItemRenderer mItemIcon;
        /// <summary>
        /// The selected item is an entry from GlobalModel.Items, so its isSelect flag is cleared on
        /// reselect and on destroy.
        /// </summary>
        ItemValue mSelectItemValue;
        /// <summary>
        /// Each is_crit entry is the number of levels gained in one playback step. Entries above 1
        /// are shown as crits.
        /// </summary>
        ResultStrengthenListValue mStringthenSuccessValue;
        UIAnimation mSprEffect;

        /// <summary>
        /// Index of the is_crit entry being played back. It is reset by TimeShowStrengthen.
        /// </summary>
        int times = 0;
        GameObject mLabelPrefab;
        UIPanel mTextPanel;
        UISprite mListUp;                                                                //向上箭头指示
        UISprite mListDown;                                                              //向下箭头指示
        /// <summary>
        /// Scroll-panel parent y treated as the list's top position by the arrow logic.
        /// </summary>
        float mListTopNum = 269f;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            mUIListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
            mUIListContent.ItemRenderer = AssetManager.LoadAtModule("SmithyItemEquipmentRender", "Smithy");
            mUIListContent.EventHandler = OnClickItem;
            // The provider stays null until ShowStrengthenEquipUIList assigns the collection. That
            // method must therefore run before InitArrowTip or OnClickItem touch DataProvider.
            mUIListContent.DataProvider = null;
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mSmithModel = ModelManager.GetModel<SmithyModel>();
            // Removed again in OnDestroy along with the login observer.
            mSmithModel.AddObserver("strengSueecss", StrengSueecss);
            mLoginModel = ModelManager.GetModel<LoginModel>();
            mLoginModel.AddObserver("EnterSucceed", SetIsTouch);
            mBtnStrengthenOnce = UnityHelper.GetButton(transform, "Bottom/Button");
            // Both buttons stay disabled until RefreshButton evaluates a selected item.
            mBtnStrengthenOnce.isEnabled = false;
            EventDelegate.Add(mBtnStrengthenOnce.onClick, OnBtnStrengthenOnce);

            mLblBtnStrengthenOnceInfo = UnityHelper.GetLabel(mBtnStrengthenOnce, "Lbl");
            mLblBtnStrengthenOnceMax = UnityHelper.GetLabel(mBtnStrengthenOnce, "LblMax");

            mBtnStrengthenTenTimes = UnityHelper.GetButton(transform, "Bottom/Button2");
            mBtnStrengthenTenTimes.isEnabled = false;
            EventDelegate.Add(mBtnStrengthenTenTimes.onClick, OnBtnStrengthenTenTimes);

            mLblBtnStrengthenTenTimesInfo = UnityHelper.GetLabel(mBtnStrengthenTenTimes, "Lbl");
            mLblBtnStrengthenTenMax = UnityHelper.GetLabel(mBtnStrengthenTenTimes, "LabelMax");
            mLblStrengthenOnceCostNum = UnityHelper.GetLabel(mBtnStrengthenOnce, "LblSilverNum");
            mSprOnceCoin = UnityHelper.GetSprite(mBtnStrengthenOnce, "GameObject");
            mSprOnceCoin.gameObject.SetActive(false);
            mLblStrengthenTenCostNum = UnityHelper.GetLabel(mBtnStrengthenTenTimes, "Label");
            mSprTenCoin = UnityHelper.GetSprite(mBtnStrengthenTenTimes, "Sprite");
            mSprTenCoin.gameObject.SetActive(false);
            mLblGoldNum = UnityHelper.GetLabel(transform, "Bottom/LblGoldNum");
            // The gold label displays User.silver and the diamond label User.gold. StrengSueecss
            // later tweens this same label to the new silver value.
            mLblGoldNum.text = mGlobalModel.User.silver.ToString();
            mLblDiamondNum = UnityHelper.GetLabel(transform, "Bottom/LblDiamondNum");
            mLblDiamondNum.text = mGlobalModel.User.gold.ToString();
            mTextPanel = UnityHelper.GetObject(transform, "TextPanel").GetComponent<UIPanel>();
            mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");

            mSprEffect = UnityHelper.GetObject(transform, "TextPanel/Effect").GetComponent<UIAnimation>();
            mSprEffect.RebuildSpriteList();
            mSprEffect.gameObject.SetActive(false);
            mPanelLock = UnityHelper.GetObject(transform, "PanelLock").GetComponent<UIPanel>();
            mPanelLock.gameObject.SetActive(false);
            mPanelLock.transform.localPosition = new Vector3(-585, 0, 0);
            // Order matters here. InitArrowTip reads DataProvider.Count, and OnClickItem calls
            // UpdateItem on the provider, so the list must be built first.
            ShowStrengthenEquipUIList();
            InitArrowTip();
            mItemDesc = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
            mItemDesc.gameObject.SetActive(false);
            mItemIcon = UnityHelper.GetObject(transform, "ItemDescView/ItemItemRender").GetComponent<UIItemItemRenderer>();
            // Selects the first listed item automatically. With an empty list the icon is hidden
            // and both buttons remain disabled.
            if (mListCollection != null && mListCollection.Count > 0)
            {
                OnClickItem(null, mListCollection[0]);
            }
            else
            {
                mItemIcon.gameObject.SetActive(false);
            }
            mItemDesc.gameObject.SetActive(true);

            if (GlobalModel.GetInstance().isInGuide)
            {
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenSmithy", null);
            }
            // The flag is cleared before the inner test, so that test in effect depends only on
            // isCompose being false and the current drag module being "Home". Only then is the
            // Smithy building's flag removed.
            if (ModelManager.GetModel<GlobalModel>().isStrengthen)
            {
                ModelManager.GetModel<GlobalModel>().isStrengthen = false;
                if (ModelManager.GetModel<GlobalModel>().isStrengthen == false && ModelManager.GetModel<GlobalModel>().isCompose == false
                    && ModuleManager.CurDrag.name == "Home")
                {
                    CityController.RemoveFlag(HomeController.GetBuildByName("Smithy").transform);
                }
            }
        }

        void OnBtnStrengthenOnce()
        {
            // Ignores clicks while a request, playback or list animation still holds the lock.
            if (mPanelLock.gameObject.activeSelf)
            {
                return;
            }
            mPanelLock.gameObject.SetActive(true);
            AudioManager.PlayButtonSound();
            // The cost comes from the label text set by RefreshButton. Only the single strengthen
            // compares it with silver locally, releasing the lock and offering the shop instead of
            // sending.
            if (int.Parse(mLblStrengthenOnceCostNum.text) > mGlobalModel.User.silver)
            {
                IsGoToShop();
                mPanelLock.gameObject.SetActive(false);
                return;
            }
            mSmithModel.RequestStrengthenEquip(mSelectItemValue.tid);
        }

        void OnBtnStrengthenTenTimes()
        {
            if (mPanelLock.gameObject.activeSelf)
            {
                return;
            }
            mPanelLock.gameObject.SetActive(true);
            AudioManager.PlayButtonSound();
            // This sends with no local silver check, so a shortage comes back as the error string
            // handled in StrengSueecss.
            mSmithModel.RequestStrengthenTenTimesEquip(mSelectItemValue.tid);
        }

        protected override void OnDestroy()
        {
            if (mSmithModel != null)
            {
                mSmithModel.RemoveObserver("strengSueecss", StrengSueecss);
            }
            if (mLoginModel != null)
            {
                mLoginModel.RemoveObserver("EnterSucceed", SetIsTouch);
            }
            // Resets the flag on the shared item so it is not left marked as selected after the
            // panel closes.
            if (mSelectItemValue != null) {
                mSelectItemValue.isSelect = false;
            }
        }

        void StrengSueecss(object data)
        {
            // An error arrives as "a_b_c". The first two parts form the language key and the third
            // fills its format slot. The pair 100/12 opens the shop prompt instead of a message.
            if (data is string)
            {
                string[] s = ((string)data).Split('_');
                //普通强化和10次强化都可能报银币不足
                if (s[0].Equals("100") && s[1].Equals("12"))
                {
                    IsGoToShop();
                }
                else
                {
                    LabelAlert.Show(string.Format(XmlModel.GetLanguage(s[0] + "_" + s[1]), s[2]));
                }
                mPanelLock.gameObject.SetActive(false); 
                return;
            }

            // On success the lock stays raised, because playback releases it in CheckLockWindow
            // once every step has been shown.
            mStringthenSuccessValue = data as ResultStrengthenListValue;
            AudioManager.PlaySound("item_up");
            ShowStrengthenEffect();
            TimeShowStrengthen();
            UITweenNumber.Begin(mLblGoldNum, mGlobalModel.User.silver, 0.5f);
        }

        /// <summary>
        /// Unlocks the panel when LoginModel reports "EnterSucceed". The argument is ignored.
        /// </summary>
        void SetIsTouch(object obj = null)
        {
            mPanelLock.gameObject.SetActive(false);
        }

        void OnClickItem(string type, object data)
        {
            // Clears and redraws the previous row before marking the new one, so only one row
            // shows as selected.
            if (mSelectItemValue != null)
            {
                mSelectItemValue.isSelect = false;
                mUIListContent.DataProvider.UpdateItem(mSelectItemValue);
            }
            // data has to be an ItemValue, since a null result throws on the next line.
            mSelectItemValue = data as ItemValue;
            mSelectItemValue.isSelect = true;
            mUIListContent.DataProvider.UpdateItem(mSelectItemValue);
            mItemDesc.SetData(mSelectItemValue);
            mItemIcon.Data = "7," + mSelectItemValue.item_id + ",1";
            RefreshButton();
        }

        void RefreshButton()
        {
            // Items below level 100 get cost labels and active buttons. Level 100 and above shows
            // the max text with both buttons disabled.
            if (mSelectItemValue.intensifyLv < 100)
            {
                // The cost is the entry at position intensifyLv of the item's cost list, so an
                // item at level 3 shows the 3rd entry.
                mLblStrengthenOnceCostNum.text = EquipmentGold(mSelectItemValue.intensifyLv, mSelectItemValue.item_id);
                mSprOnceCoin.gameObject.SetActive(true);
                // Places the coin sprite at the cost label's left edge, which is the label centre
                // minus half its width.
                mSprOnceCoin.transform.localPosition = new Vector3(mLblStrengthenOnceCostNum.transform.localPosition.x - mLblStrengthenOnceCostNum.localSize.x / 2, mSprOnceCoin.transform.localPosition.y);
                mLblBtnStrengthenOnceInfo.text = XmlModel.GetLanguage("smithy_strengthen");
                mLblBtnStrengthenTenTimesInfo.text = XmlModel.GetLanguage("smithy_strengthen5");
                mLblBtnStrengthenOnceMax.text = "";
                // The step count is min(user level − item level, 10). For example, user level 30
                // with item level 25 sums 5 costs for positions 25 to 29. A difference of 0 or
                // less runs no steps and shows 0.
                int lv = mGlobalModel.User.level - mSelectItemValue.intensifyLv < 10 ? mGlobalModel.User.level - mSelectItemValue.intensifyLv : 10;
                int num = 0;
                for (int i = 0; i < lv; i++)
                {
                    num += int.Parse(EquipmentGold(mSelectItemValue.intensifyLv + i, mSelectItemValue.item_id));
                }
                // Integer division truncates the value, so 2500 shows "2K" while exactly 1000
                // still shows "1000".
                if (num > 1000)
                {
                    mLblStrengthenTenCostNum.text = num / 1000 + "K"; //以大于1000出现K
                }
                else
                {
                    mLblStrengthenTenCostNum.text = num.ToString();
                }
                mSprTenCoin.gameObject.SetActive(true);
                // Reuses the single-strengthen coin's y so both coins line up vertically.
                mSprTenCoin.transform.localPosition = new Vector3(mLblStrengthenTenCostNum.transform.localPosition.x - mLblStrengthenTenCostNum.localSize.x / 2, mSprOnceCoin.transform.localPosition.y);
                mLblBtnStrengthenTenMax.text = "";
                // Strengthening is allowed only while the item level is below the player level.
                mBtnStrengthenOnce.isEnabled = mGlobalModel.User.level > mSelectItemValue.intensifyLv;
                mBtnStrengthenTenTimes.isEnabled = mGlobalModel.User.level > mSelectItemValue.intensifyLv;
            }
            else
            {
                mLblStrengthenOnceCostNum.text = "";
                mLblStrengthenTenCostNum.text = "";
                mSprOnceCoin.gameObject.SetActive(false);
                mSprTenCoin.gameObject.SetActive(false);
                mLblBtnStrengthenOnceInfo.text = "";
                mLblBtnStrengthenTenTimesInfo.text = "";
                mLblBtnStrengthenOnceMax.text = XmlModel.GetLanguage("smithy_max");
                mLblBtnStrengthenTenMax.text = XmlModel.GetLanguage("smithy_max");
                mBtnStrengthenOnce.isEnabled = false;
                mBtnStrengthenTenTimes.isEnabled = false;
            }
        }

        public string EquipmentGold(int lv, int id)
        {
            // cost_client holds one '_'-separated entry per level, and lv counts from 1. For
            // example, "10_20_30" with lv 2 gives "20". Callers parse the returned string
            // themselves.
            string[] gold = (XmlModel.Get("XmlStrengthenGlod", id) as XmlStrengthenGlod).cost_client.Split('_');
            return gold[lv - 1];
        }

        void IsGoToShop(object data = null)
        {
            // Shows a confirm dialog. A callback value of 1 opens the "ForceCollection" window,
            // and any other value does nothing.
            Alert.Show(XmlModel.GetLanguage("tavern_holy_water_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null, (detail) =>
            {
                if (detail == 1)
                {
                    Window.Show("ForceCollection");
                }
            }, "com_confirm", "com_cancel");
        }

        void ShowStrengthenEquipUIList()
        {
            // Items worn by a hero (hero_id not 0) that are below the player level come first,
            // then worn items at or above it, then unworn items.
            List<ItemValue> listLess = new List<ItemValue>();
            List<ItemValue> listMore = new List<ItemValue>();
            List<ItemValue> listEquip = new List<ItemValue>();
            SortEquip();
            // Walking keys from level 100 down and quality 6 down orders each bucket by higher
            // level, then higher quality, then item_id. Only keys with level 1–100 and quality 1–6
            // are visited.
            for (int m = 100; m > 0; m--)
            {
                for (int k = 6; k > 0; k--)
                {
                    string sort = m + "_" + k;
                    if (mListStrengthenEquip.ContainsKey(sort))
                    {
                        foreach (ItemValue item in mListStrengthenEquip[sort])
                        {
                            if (item.hero_id != 0)
                            {
                                if (item.intensifyLv >= mGlobalModel.User.level)
                                {
                                    listMore.Add(item);
                                }
                                else
                                {
                                    listLess.Add(item);
                                }
                            }
                            else
                            {
                                listEquip.Add(item);
                            }
                        }
                    }
                }
            }
            mListCollection = new ListCollection();
            for (int i = 0; i < listLess.Count; i++)
            {
                mListCollection.Add(listLess[i]);
            }
            for (int i = 0; i < listMore.Count; i++)
            {
                mListCollection.Add(listMore[i]);
            }
            for (int i = 0; i < listEquip.Count; i++)
            {
                mListCollection.Add(listEquip[i]);
            }
            mUIListContent.DataProvider = mListCollection;
            mUIListContent.InvalidAnimateNow(1);
            // Blocks input for 0.5 s while the list animates in.
            mPanelLock.gameObject.SetActive(true);
            UpdateManager.GetInstance().DelayCall(() => 
            {
                mPanelLock.gameObject.SetActive(false);
            }, 0.5f);
        }

        void SortEquip()
        {
            mListStrengthenEquip.Clear();
            foreach (ItemValue item in mGlobalModel.Items)
            {
                // Only items with item_type 1 and cancel_bind_time of 0 or less are grouped.
                if (item.item_type == 1 && item.cancel_bind_time <= 0)
                {
                    string sort = item.intensifyLv + "_" + item.quality_id;
                    if (mListStrengthenEquip.ContainsKey(sort) == false)
                    {
                        List<ItemValue> list = new List<ItemValue>();
                        mListStrengthenEquip.Add(sort, list);
                    }
                    mListStrengthenEquip[sort].Add(item);
                }
            }
            foreach (KeyValuePair<string, List<ItemValue>> pair in mListStrengthenEquip)
            {
                pair.Value.Sort((x, y) => { return x.item_id.CompareTo(y.item_id); });
            }
        }

        void ShowStrengthenEffect()
        {
            // The effect loops through the whole playback. CheckLockWindow stops the loop and
            // hides it when the current cycle finishes.
            mSprEffect.gameObject.SetActive(true);
            mSprEffect.isPlay = true;
            mSprEffect.loop = true;
            mSprEffect.onFinished = null;
        }

        void TimeShowStrengthen()
        {
            // Restarts the step index at 0 before playing a new result.
            times = 0;
            UpdataShowStrenghthenInfo();
        }

        void UpdataShowStrenghthenInfo()
        {
            // A multi-entry result is collapsed into one step. The entries are summed, and a sum
            // above the entry count shows the crit text. For example, {1,2,1} sums to 4, which is
            // more than 3, and adds 4 levels. The array then becomes {sum}, so playback ends after
            // this step.
            if (mStringthenSuccessValue.is_crit.Length > 1)
            {
                int tempTimes = 0;
                for (int k = 0; k < mStringthenSuccessValue.is_crit.Length; k++)
                {
                    tempTimes += mStringthenSuccessValue.is_crit[k];
                }
                if (tempTimes > mStringthenSuccessValue.is_crit.Length)
                {
                    ShowLabel(XmlModel.GetLanguage("smithy_crit_sstrengthen_success") + tempTimes, ColorConfig.Green);
                }
                else
                {
                    ShowLabel(XmlModel.GetLanguage("smithy_strengthen") + " + " + tempTimes, new Color(255f, 255f, 0));
                }
                mStringthenSuccessValue.is_crit = new int[1];
                mStringthenSuccessValue.is_crit[0] = tempTimes;
            }
            else
            {
                // A single entry above 1 shows the crit text with that value. Otherwise "+ 1" is
                // shown.
                if (mStringthenSuccessValue.is_crit[times] > 1)
                {
                    ShowLabel(XmlModel.GetLanguage("smithy_crit_sstrengthen_success") + mStringthenSuccessValue.is_crit[times], ColorConfig.Green);
                }
                else
                {
                    ShowLabel(XmlModel.GetLanguage("smithy_strengthen") + " + 1", new Color(255f, 255f, 0));
                }
            }
            // Applies this step's levels to the item, then redraws its row, description and icon.
            mSelectItemValue.intensifyLv += mStringthenSuccessValue.is_crit[times];
            mUIListContent.DataProvider.UpdateItem(mSelectItemValue);
            mItemDesc.SetData(mSelectItemValue);
            mItemIcon.Data = "7," + mSelectItemValue.item_id + ",1";
            times += 1;
            // Once every entry is shown, the lock is released. Otherwise the next step is
            // scheduled 0.2 s later.
            if (times == mStringthenSuccessValue.is_crit.Length)
            {
                CheckLockWindow();
                return;
            }
            UpdateManager.GetInstance().DelayCall(UpdataShowStrenghthenInfo, 0.2f);
        }

        /// <summary>
        /// Refreshes the buttons for the new level and lets the effect finish its current loop
        /// before hiding it.
        /// </summary>
        void CheckLockWindow()
        {
            mPanelLock.gameObject.SetActive(false);
            RefreshButton();
            mSprEffect.loop = false;
            mSprEffect.onFinished = () =>
            {
                mSprEffect.gameObject.SetActive(false);
            };
        }

        protected void ShowLabel(string text, Color color)
        {
            // Spawns a floating text label under the text panel at a fixed local position and
            // starts its tween.
            GameObject obj = GameObject.Instantiate(mLabelPrefab) as GameObject;
            obj.transform.parent = mTextPanel.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(250f, 60, 1f);
            UIBattleLabel battleLabel = obj.GetComponent<UIBattleLabel>();
            battleLabel.label.color = color;
            battleLabel.label.text = text;
            battleLabel.StartTween(1f, 1f);
        }

        //初始化上拉下拉箭头
        private void InitArrowTip()
        {
            // Hides the up arrow at first. The down arrow shows when count / columnLimit ×
            // cellHeight exceeds the scroll bounds height, for example 10 items in 2 columns at
            // height 100 gives 500.
            mListUp = UnityHelper.GetSprite(transform, "Up");
            mListDown = UnityHelper.GetSprite(transform, "Down");
            // The arrows are recomputed each time scrolling stops.
            mUIListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
            mListUp.gameObject.SetActive(false);
            mListDown.gameObject.SetActive((float)mUIListContent.DataProvider.Count / (float)mUIListContent.columnLimit * mUIListContent.cellHeight > mUIListContent.transform.parent.GetComponent<UIScrollView>().bounds.size.y);
        }

        //刷新上拉下拉箭头
        private void RefreshListPanelCuesArrow()
        {
            // The up arrow shows once the parent has moved above mListTopNum.
            mListUp.gameObject.SetActive(mUIListContent.transform.parent.localPosition.y > mListTopNum);
            // The down arrow shows while the top offset plus the content height, minus the view
            // height, exceeds the current y. For example, 7 items in 2 columns count as 4 rows.
            mListDown.gameObject.SetActive(mListTopNum + Mathf.Ceil((float)mUIListContent.DataProvider.Count / (float)mUIListContent.columnLimit) * mUIListContent.cellHeight - mUIListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mUIListContent.transform.parent.localPosition.y);
        }
    }
}
