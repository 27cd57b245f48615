/*
 * Drives a popup that shows one hero's equipped item slot beside a list of unequipped candidate
 * items, and lets the player unequip, equip and strengthen that item. Start looks up the widgets
 * and subscribes to model notifications. CommitData then fills the view from the owning
 * GeneralsItemPopup, whose lists this class edits in place: mItemData holds the candidates and
 * mHaveValue holds the equipped item, read at index 0. Server replies arrive as observer callbacks
 * that move the item between those lists, copy the change into GlobalModel's Items and HeroValue,
 * and refresh the strengthen cost. Close tells the owner about any change through its eventHandler
 * and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SLGLibrary
{
    class LGeneralsItemPopup : LSharpBehaviour
    {

        private GeneralsModel mModel;
        private GlobalModel mGlobalModel;
        private SmithyModel mSmithyModel;
        private LoginModel mLoginModel;
        private UIButton mBtnBack;
        private UIButton mBtnClose;

        private UIPanel mScrollView;
        private UIListLayout mListContent;
        /// <summary>
        /// Bound copy of mMain.mItemData shown by the list layout; every add or remove is done on
        /// both so the shown list matches the owner's data.
        /// </summary>
        private ListCollection mListData;

        private UIItemItemRenderer mItem;
        private ItemDescView mItemDesc;
        /// <summary>
        /// Candidate currently highlighted in the list, kept so its isSelect flag can be cleared
        /// when another item is picked or the popup closes.
        /// </summary>
        private ItemValue mCurValue;
        private UILabel mLblTitle;

        private UILabel mLblNull;

        private UISprite mSpBorder;

        /// <summary>
        /// Set by a successful equip, unequip or strengthen; Close notifies the owner only when it
        /// is true.
        /// </summary>
        private bool isChangeItem;

        private UIButton mBtnStrone;
        private UILabel mLblBtnStringthenInfo;
        private UISprite mSprStringthenIcon;
        private UILabel mLblStringthenNum;
        private UILabel mLblStringthenMax;

        /// <summary>
        /// Shown while a strengthen reply is being handled, and hidden again on both the error path
        /// and the success path.
        /// </summary>
        private UIPanel mLockWindow;

        private UIAnimation mSprEffect;
        private GameObject mLabelPrefab;
        private UIPanel mTextPanel;

        private GeneralsItemPopup mMain;

        /// <summary>
        /// Blocks a second strengthen request until the first reply arrives; cleared by the reply
        /// handlers or by the login model's EnterSucceed notification.
        /// </summary>
        private bool mIsTouch = false;

        /// <summary>
        /// Last successful strengthen reply; StringSuccess rewrites its is_crit array.
        /// </summary>
        private ResultStrengthenListValue mStringthenSuccessValue;

        protected override void InitLSharp(System.Object data)
        {
            base.InitLSharp(data);
            // mMain must be set here before Start or CommitData run, since nearly every method
            // reads the owner's lists.
            mMain = data as GeneralsItemPopup;
        }

        protected override void Start()
        {
            // A click anywhere on the popup's root object closes it, as do the Back and close
            // buttons.
            UIEventListener.Get(gameObject).onClick = delegate { Close(); };

            mModel = ModelManager.GetModel<GeneralsModel>();
            // Each observer registered here has a matching RemoveObserver in OnDestroy, so adding
            // one means adding both.
            mModel.AddObserver("TakeDownItem", this.TakeDownSucess);
            mModel.AddObserver("requestUpdateItemData", this.TakeOnSucess);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mSmithyModel = ModelManager.GetModel<SmithyModel>();
            mSmithyModel.AddObserver("strengSueecss", this.StrengSueecss);
            mLoginModel = ModelManager.GetModel<LoginModel>();
            mLoginModel.AddObserver("EnterSucceed", this.SetIsTouch);

            mBtnBack = UnityHelper.GetButton(this.transform, "Back");
            mBtnClose = UnityHelper.GetButton(this.transform, "close");

            EventDelegate.Add(mBtnBack.onClick, Close);
            EventDelegate.Add(mBtnClose.onClick, Close);

            mLblTitle = UnityHelper.GetLabel(this.transform, "nameBg/Label");
            mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_chuangdai");

            mLblNull = UnityHelper.GetLabel(this.transform, "bg/Label");
            mLblNull.text = XmlModel.GetLanguage("generalsHeroPopu_wuzhuangbei");

            mScrollView = UnityHelper.Get<UIPanel>(this.transform, "ScrollView");
            mListContent = UnityHelper.Get<UIListLayout>(this.transform, "ScrollView/Layout");
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
            // A click on a list entry reaches OnClickItem with the clicked ItemValue as its data.
            mListContent.EventHandler = OnClickItem;

            mItem = UnityHelper.Get<UIItemItemRenderer>(this.transform, "ItemDescView/Item");
            mSpBorder = UnityHelper.GetSprite(this.transform, "ItemDescView/Item/Border");

            mItemDesc = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
            // The detail view reports its actions through UseItem, which handles only
            // "TurnDownItem".
            mItemDesc.eventHandler = UseItem;

            mBtnStrone = UnityHelper.GetButton(transform, "ItemDescView/btnForce");
            EventDelegate.Add(mBtnStrone.onClick, ClickStroneItem);
            UnityHelper.GetLabel(mBtnStrone, "Label").text = XmlModel.GetLanguage("smithy_strengthen5");

            mListData = new ListCollection();

            mBtnStrone = UnityHelper.GetButton(transform, "ItemDescView/btnForce");
            EventDelegate.Add(mBtnStrone.onClick, ClickStroneItem);
            mLblBtnStringthenInfo = UnityHelper.GetLabel(mBtnStrone, "Label");
            mLblBtnStringthenInfo.text = XmlModel.GetLanguage("smithy_strengthen5");
            mSprStringthenIcon = UnityHelper.GetSprite(mBtnStrone, "Sprite");
            mLblStringthenNum = UnityHelper.GetLabel(mBtnStrone, "LabelNum");
            mLblStringthenMax = UnityHelper.GetLabel(mBtnStrone, "LabelMax");
            mLblStringthenMax.text = XmlModel.GetLanguage("smithy_max");
            // The max label stays hidden until SetStringthenCost finds the item already at the
            // user's level.
            mLblStringthenMax.gameObject.SetActive(false);

            mLockWindow = UnityHelper.GetObject(transform, "PanelLock").GetComponent<UIPanel>();
            mLockWindow.gameObject.SetActive(false);

            mSprEffect = UnityHelper.GetObject(transform, "ItemDescView/Effect").GetComponent<UIAnimation>();
            mSprEffect.gameObject.SetActive(false);

            // Prefab for the floating result text that ShowLabel creates under mTextPanel.
            mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");

            mTextPanel = UnityHelper.GetObject(transform, "TextPanel").GetComponent<UIPanel>();
        }

        /// <summary>
        /// Each model is null-checked because Start may not have run; Close also calls this method
        /// directly to drop the subscriptions.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("TakeDownItem", this.TakeDownSucess);
                mModel.RemoveObserver("requestUpdateItemData", this.TakeOnSucess);
            }
            if (mSmithyModel != null)
            {
                mSmithyModel.RemoveObserver("strengSueecss", this.StrengSueecss);
            }
            if (mLoginModel != null)
            {
                mLoginModel.RemoveObserver("EnterSucceed", this.SetIsTouch);
            }  
        }

        /// <summary>
        /// Appends every candidate from the owner into mListData and binds it, then shows the
        /// equipped item if mHaveValue has one; otherwise it hides the item slot, the detail view
        /// and the strengthen button. Upgrade flags go on the slot and the button when the item's
        /// intensifyLv is below the user's level, for example an item at 12 for a level 20 user.
        /// The empty label shows only when no candidate is left.
        /// </summary>
        public void CommitData()
        {
            for (int i = 0; i < mMain.mItemData.Count; i++)
            {
                mListData.Add(mMain.mItemData[i]);
            }
            mListContent.DataProvider = mListData;

            if (mMain.mHaveValue.Count > 0)
            {
                mItem.Data = mMain.mHaveValue[0];
                mSpBorder.gameObject.SetActive(true);
                mMain.mHaveValue[0].isSelect = false;
                mItemDesc.SetData(mMain.mHaveValue[0], 4);
                mItemDesc.gameObject.SetActive(true);
                mBtnStrone.gameObject.SetActive(true);
                if (mMain.mHaveValue[0].intensifyLv < mGlobalModel.User.level)
                {
                    CityController.AddFlag(mItem.transform, 41f, -39f, "upFlag");
                    CityController.AddFlag(mBtnStrone.transform, 77f, 30f, "flag");
                }
                SetStringthenCost();
            }
            else
            {
                mItem.Data = null;
                mSpBorder.gameObject.SetActive(false);
                mItemDesc.SetData(null, 0);
                mItemDesc.gameObject.SetActive(false);
                mBtnStrone.gameObject.SetActive(false);
            }

            mLblNull.gameObject.SetActive(mListData.Count<=0);
        }

        private void UseItem(String type, System.Object data)
        {
            // Only the request is sent here; the UI and data change in TakeDownSucess once the
            // model posts "TakeDownItem".
            if (type == "TurnDownItem")
            {
                mModel.RequestTakeDown(mMain.mHaveValue[0].tid);
                
            }
        }

        //卸下成功回调
        private void TakeDownSucess(System.Object data)
        {
            // The upgrade flags are cleared first, since an empty slot has nothing to strengthen.
            CityController.RemoveFlag(mItem.transform);
            CityController.RemoveFlag(mBtnStrone.transform);
            if (mItem != null)
            {
                mItem.Data = null;
            }
            mSpBorder.gameObject.SetActive(false);
            mItemDesc.gameObject.SetActive(false);
            mItemDesc.SetData(null, 0);
            mBtnStrone.gameObject.SetActive(false);

            // The unequipped item goes back into both the owner's candidate list and the bound
            // list.
            mMain.mItemData.Add(mMain.mHaveValue[0]);
            mListData.Add(mMain.mHaveValue[0]);

            // Marks the global copy with the same tid as belonging to no hero (hero_id 0).
            for (int i = 0; i < mGlobalModel.Items.Count; i++)
            {
                if (mGlobalModel.Items[i].tid == mMain.mHaveValue[0].tid)
                {
                    mGlobalModel.Items[i].hero_id = 0;
                    break;
                }
            }

            for (int i = 0; i < mGlobalModel.HeroValue.Count; i++)
            {
                // The target hero is selectHero, or the first entry of mHeroCollection when
                // nothing is selected; the matching entry is removed from that hero's hasPut by
                // item_id, not by tid.
                if (mGlobalModel.HeroValue[i].hero_id == (mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id))
                {
                    for (int s = 0; s < mGlobalModel.HeroValue[i].hasPut.Count; s++)
                    {
                        if (mGlobalModel.HeroValue[i].hasPut[s].item_id == mMain.mHaveValue[0].item_id)
                        {
                            mGlobalModel.HeroValue[i].hasPut.Remove(mGlobalModel.HeroValue[i].hasPut[s]);
                            break;
                        }
                    }
                }
            }
            // Removed last because every step above reads mHaveValue[0].
            mMain.mHaveValue.Remove(mMain.mHaveValue[0]);

            AudioManager.PlaySound("item_unload");
            isChangeItem = true;
            mLblNull.gameObject.SetActive(mListData.Count <= 0);
        }

        //装备成功回调
        private void TakeOnSucess(System.Object data)
        {
            // The reply carries the equipped item's tid as the first element of an int[] or a
            // List<int>; any other payload leaves the value at 0.
            int hero = 0;
            if (data is int[])
            {
                hero = (data as int[])[0];
            }
            else if(data is List<int>)
            {
                hero = (data as List<int>)[0];
            }
            // The equipped slot is rebuilt from scratch: the previous entry is dropped and the
            // candidate with the matching tid is moved in.
            mMain.mHaveValue.Clear();
            mItemDesc.gameObject.SetActive(true);
            for (int i = 0; i < mMain.mItemData.Count; i++)
            {

                if (mMain.mItemData[i].tid == hero)
                {
                    if (mItem != null)
                    {
                        mItem.Data = mMain.mItemData[i];
                    }
                    mSpBorder.gameObject.SetActive(true);
                    mMain.mItemData[i].isSelect = false;
                    // Uses the same hero choice as TakeDownSucess: selectHero, or else the first
                    // hero in mHeroCollection.
                    mMain.mItemData[i].hero_id = mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id;
                    mItemDesc.SetData(mMain.mItemData[i], 4);
                    mBtnStrone.gameObject.SetActive(true);
                    mMain.mHaveValue.Add(mMain.mItemData[i]);

                    if (mMain.mHaveValue[0].intensifyLv < mGlobalModel.User.level)
                    {
                        CityController.AddFlag(mItem.transform, 41f, -39f, "upFlag");
                        CityController.AddFlag(mBtnStrone.transform, 77f, 30f, "flag");
                    }

                    SetStringthenCost();

                    // Copies the new owner into the global item with the same tid and adds the
                    // item to that hero's hasPut, so other screens see it as equipped.
                    for (int s = 0; s < mGlobalModel.Items.Count; s++)
                    {
                        if (mGlobalModel.Items[s].tid == mMain.mItemData[i].tid)
                        {
                            mGlobalModel.Items[s].hero_id = mMain.mItemData[i].hero_id;
                            break;
                        }
                    }

                    for (int s = 0; s < mGlobalModel.HeroValue.Count; s++)
                    {
                        if (mGlobalModel.HeroValue[s].hero_id == mMain.mItemData[i].hero_id)
                        {
                            mGlobalModel.HeroValue[s].hasPut.Add(mMain.mItemData[i]);
                            break;
                        }
                    }

                    // The equipped item leaves both candidate lists, mListData first while index i
                    // still points at it.
                    mListData.Remove(mMain.mItemData[i]);
                    mMain.mItemData.Remove(mMain.mItemData[i]);
                }
            }
            mLblNull.gameObject.SetActive(mListData.Count <= 0);

            isChangeItem = true;

            AudioManager.PlaySound("item_load");
            // When the compose flag is set, the smithy compose tip is checked again; if it no
            // longer applies and the Smithy building exists, the flag and the building's marker
            // are cleared.
            if (mGlobalModel.isCompose)
            {
                UIHomeBuild uiHombuild = HomeController.GetBuildByName("Smithy");
                if (!SmithyComposeController.CheckComposeTip() && uiHombuild != null)
                {
                    mGlobalModel.isCompose = false;
                    CityController.RemoveFlag(uiHombuild.transform);
                }
            }
        }

        private void OnClickItem(String type, System.Object data)
        {
            // Highlights the clicked candidate and opens GeneralsItemShowPopup with the equipped
            // list and that candidate.
            ItemValue itemValue = data as ItemValue;
            UpdateSelected(itemValue);
            GeneralsItemShowPopup.Show(mMain.mHaveValue, itemValue);
        }

        //更新选择状态
        public void UpdateSelected(ItemValue value)
        {
            // value must not be null. The old highlight is cleared before the new one is set, and
            // UpdateItem redraws each affected renderer.
            if (mCurValue != null)
            {
                mCurValue.isSelect = false;
                mListData.UpdateItem(mCurValue);

            }
            mCurValue = value;
            mCurValue.isSelect = true;
            mListData.UpdateItem(mCurValue);
        }

        private void Close()
        {
            // The owner is told only when something changed, and isChangeItem is reset so a later
            // Close does not repeat the call.
            if (mMain.eventHandler != null && isChangeItem == true)
            {
                mMain.eventHandler(null);
            }
            isChangeItem = false;
            if (mCurValue != null)
            {
                mCurValue.isSelect = false;
            }

            PopupManager.RemovePopup(gameObject, true);
            // Called directly so the model observers are removed as the popup goes away.
            OnDestroy();
        }

        private void ClickStroneItem()
        {
            // Ignores clicks while a request is pending; the flag stays set until StrengSueecss,
            // StringSuccess or SetIsTouch clears it.
            if (mIsTouch)
            {
                return;
            }
            mIsTouch = true;
            AudioManager.PlayButtonSound();
            mSmithyModel.RequestStrengthenTenTimesEquip(mMain.mHaveValue[0].tid);
        }

        /// <summary>
        /// Observer for the login model's EnterSucceed; releases the strengthen click guard.
        /// </summary>
        private void SetIsTouch(object obj = null)
        {
            mIsTouch = false;
        }

        private void StrengSueecss(System.Object data)
        {
            mLockWindow.gameObject.SetActive(true);
            // A string payload is an error result. One specific code opens the shop prompt and any
            // other is turned into a message by ActionResult.PrintMsg; both paths unlock input and
            // return early.
            if (data is string)
            {
                if (((string)data).Equals("2_25"))
                {
                    IsGoToShop();
                }
                else
                {
                    LabelAlert.Show(ActionResult.PrintMsg((string)data));
                }
                mIsTouch = false;
                mLockWindow.gameObject.SetActive(false);
                return;
            }
            isChangeItem = true;
            AudioManager.PlaySound("item_up");
            mSprEffect.gameObject.SetActive(true);
            mSprEffect.framerate = 15;
            mSprEffect.isPlay = true;
            // The effect hides itself when its animation ends.
            mSprEffect.onFinished = delegate
            {
                mSprEffect.gameObject.SetActive(false);
            };

            mStringthenSuccessValue = data as ResultStrengthenListValue;
            // The upgrade flags follow the first entry of listVO: they stay while its intensifyLv
            // is below the user's level and are removed once it reaches it.
            if (mStringthenSuccessValue.listVO[0].intensifyLv < mGlobalModel.User.level)
            {
                CityController.AddFlag(mItem.transform, 41f, -39f, "upFlag");
                CityController.AddFlag(mBtnStrone.transform, 77f, 30f, "flag");
            }
            else
            {
                CityController.RemoveFlag(mItem.transform);
                CityController.RemoveFlag(mBtnStrone.transform);
            }
            StringSuccess();
        }

        protected void ShowLabel(string text, Color color)
        {
            // Creates a new floating text label under mTextPanel at a fixed local position on each
            // call, then starts its tween.
            GameObject go = GameObject.Instantiate(mLabelPrefab) as GameObject;
            go.transform.parent = mTextPanel.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(250, 1, 1);
            UIBattleLabel label = go.GetComponent<UIBattleLabel>();
            label.label.color = color;
            label.label.text = text;
            label.StartTween(1, 1);
        }

        private void IsGoToShop(System.Object data = null)
        {
            // Confirming (detail 1) opens the Shop window and closes this popup; cancelling does
            // nothing.
            Alert.Show(XmlModel.GetLanguage("tavern_holy_water_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
            {
                if (detail == 1)
                {
                    Window.Show("Shop",3);

                    this.Close();

                }
            }, "com_confirm", "com_cancel");
        }

        /// <summary>
        /// Adds up the per-step is_crit values to get the level gain. The crit text is used only
        /// when the sum exceeds the number of steps: {1,1,2} gives 4, which is above 3, while
        /// {1,1,1} gives 3 and the normal "+ 3" text. The array is then collapsed to one element
        /// holding the sum, which is added to the equipped item's intensifyLv and copied to the
        /// global item with the same tid.
        /// </summary>
        private void StringSuccess()
        {
            int sum = 0;
            for (int i = 0; i < mStringthenSuccessValue.is_crit.Length; i++)
            {
                sum += mStringthenSuccessValue.is_crit[i];
            }
            if (sum > mStringthenSuccessValue.is_crit.Length)
            {
                ShowLabel(XmlModel.GetLanguage("smithy_crit_sstrengthen_success") + sum, ColorConfig.Green);
            }
            else
            {
                ShowLabel(XmlModel.GetLanguage("smithy_strengthen") + " + " + sum, new Color(255, 255, 0));
            }
            mStringthenSuccessValue.is_crit = new int[1];
            mStringthenSuccessValue.is_crit[0] = sum;
            mMain.mHaveValue[0].intensifyLv += mStringthenSuccessValue.is_crit[0];
            mItemDesc.SetData(mMain.mHaveValue[0], 4);
            mItemDesc.gameObject.SetActive(true);

            for (int i = 0; i < mGlobalModel.Items.Count; i++)
            {
                if (mGlobalModel.Items[i].tid == mMain.mHaveValue[0].tid)
                {
                    mGlobalModel.Items[i].intensifyLv = mMain.mHaveValue[0].intensifyLv;
                    break;
                }
            }

            // Unlocks input and recomputes the button cost from the new level.
            mLockWindow.gameObject.SetActive(false);
            mIsTouch = false;

            SetStringthenCost();
        }

        /// <summary>
        /// Splits the cost_client string of the XmlStrengthenGlod row for id on underscores and
        /// returns entry lv - 1. So lv counts from 1 and must not exceed the number of entries;
        /// callers parse the returned string.
        /// </summary>
        public string EquipmentGold(int lv, int id)
        {
            XmlStrengthenGlod mXmlStrengthenGlod = XmlModel.Get("XmlStrengthenGlod", id) as XmlStrengthenGlod;
            string[] aoStrGold = mXmlStrengthenGlod.cost_client.Split('_');
            return aoStrGold[lv - 1];
        }

        /// <summary>
        /// While intensifyLv is below the user's level, shows the summed gold for up to 10 steps.
        /// With user level 30 and intensifyLv 25, lv is 5 and the costs for levels 25 to 29 are
        /// added. Sums above 1000 show whole thousands with K, so 2500 shows "2K" while exactly
        /// 1000 shows "1000". At or above the user's level the button is disabled and the max label
        /// replaces the cost.
        /// </summary>
        private void SetStringthenCost()
        {
            if (mMain.mHaveValue[0].intensifyLv < mGlobalModel.User.level)
            {
                mBtnStrone.isEnabled = true;
                mLblBtnStringthenInfo.gameObject.SetActive(true);
                int lv = mGlobalModel.User.level - mMain.mHaveValue[0].intensifyLv < 10 ? mGlobalModel.User.level - mMain.mHaveValue[0].intensifyLv : 10;
                int sum = 0;
                for (int i = 0; i < lv; i++)
                {
                    sum += int.Parse(EquipmentGold(mMain.mHaveValue[0].intensifyLv + i, mMain.mHaveValue[0].item_id));
                }
                if (sum > 1000)
                {
                    mLblStringthenNum.text = sum / 1000 + "K";
                }
                else
                {
                    mLblStringthenNum.text = sum.ToString();
                }
                mSprStringthenIcon.gameObject.SetActive(true);
                // Moves the gold icon to the cost label's x position minus half the label's width.
                mSprStringthenIcon.transform.localPosition = new Vector3(mLblStringthenNum.transform.localPosition.x - mLblStringthenNum.localSize.x / 2, mSprStringthenIcon.transform.localPosition.y);
                mLblStringthenMax.gameObject.SetActive(false);
            }
            else
            {
                mBtnStrone.isEnabled = false;
                mLblBtnStringthenInfo.gameObject.SetActive(false);
                mLblStringthenNum.text = "";
                mLblStringthenMax.gameObject.SetActive(true);
                mSprStringthenIcon.gameObject.SetActive(false);
            }
        }
    }
}
