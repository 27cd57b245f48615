/*
 * Drives an equipment-compose screen that lets the player upgrade owned gear, either from the bag
 * or from pieces a chosen hero is wearing. The user's non-temporary items of type 1 are split into
 * bag pieces and worn pieces, and bag pieces are merged by item id into compose entries. Entries
 * are then grouped by quality and shown with ready entries first. Selecting a hero attaches that
 * hero's worn pieces to matching entries. The compose button sends a colon-joined list of item
 * tids to the smithy model, and the "Compose_success" notification scrolls to the highlighted row,
 * plays an effect, then rebuilds the lists. A lock panel blocks input during the intro animation
 * and the effect, so the rebuild order SetItemValue, SetListNotEquipCompose, SortListCompose,
 * UpdateListContent must be kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SLGLibrary
{
    /// <summary>
    /// 装备合成
    /// </summary>
    class LSmithyComposeController : LSharpBehaviour
    {

        /// <summary>
        /// 模型
        /// </summary>
        private SmithyModel mModel;

        /// <summary>
        /// 登录器
        /// </summary>
        private LoginModel mLoginModel;

        /// <summary>
        /// 武将model
        /// </summary>
        private GeneralsModel mGeneralsModel;

        /// <summary>
        /// 滚动条
        /// </summary>
        private UIListContent mListContent;

        /// <summary>
        /// 全部装备集合
        /// </summary>
        private ListCollection mEquipmentCollection;

        /// <summary>
        /// 合成按钮
        /// </summary>
        private UIButton mBtnCompose;

        /// <summary>
        /// 合成按钮文本
        /// </summary>
        private UILabel mLblComposeBtn;

        /// <summary>
        /// 标签合成花费金币
        /// </summary>
        private UILabel mLabelComposeCost;

        /// <summary>
        /// 金币图标
        /// </summary>
        private UISprite mSpriteGold;

        /// <summary>
        /// 合成说明文本
        /// </summary>
        private UILabel mLblComposeExplainTitle;

        /// <summary>
        /// 选中道具
        /// </summary>
        private SmithyComposeItemValue mSelectItem;

        /// <summary>
        /// 合成成功的道具
        /// </summary>
        private ItemValue mComposeSuccessItem;

        /// <summary>
        /// 是否是第一次进入
        /// </summary>
        private bool mIsOpen;

        /// <summary>
        /// 精灵动画
        /// </summary>
        private UIAnimation mSprEffect;

        /// <summary>
        /// 锁屏面板
        /// </summary>
        private UIPanel mLockWindow;

        /// <summary>
        /// 父物体
        /// </summary>
        private Transform mParent;

        /// <summary>
        /// 前物体
        /// </summary>
        private GameObject mPrefab;

        /// <summary>
        /// 列表向上箭头
        /// </summary>
        private UISprite mListUp;

        /// <summary>
        /// 列表向下箭头
        /// </summary>
        private UISprite mListDown;
        /// <summary>
        /// 说明文本向上箭头
        /// </summary>
        private UISprite mExplainUp;

        /// <summary>
        /// 说明文本向下箭头
        /// </summary>
        private UISprite mExplainDown;

        /// <summary>
        /// 武将头像滚动条
        /// </summary>
        public UIListContent mHeadListContent;

        /// <summary>
        /// 全局model
        /// </summary>
        public GlobalModel mGlobalModel;

        /// <summary>
        /// 背包物体
        /// </summary>
        private GameObject mBagItem;

        /// <summary>
        /// 背包文本
        /// </summary>
        private UILabel mBagName;

        /// <summary>
        /// 金币数量
        /// </summary>
        private UILabel mLblGoldNum;

        /// <summary>
        /// 金币单位
        /// </summary>
        private UILabel mLblGoldUnit;

        /// <summary>
        /// 背包选择
        /// </summary>
        private GameObject mBagSelecet;
        /// <summary>
        /// 展示没有装备
        /// </summary>
        private UILabel mLblShowNotEquipCompose;

        /// <summary>
        /// 合成列表
        /// </summary>
        private Dictionary<string, List<SmithyComposeItemValue>> mListSort;

        /// <summary>
        /// 装备列表
        /// </summary>
        private List<ItemValue> itemEquip;

        /// <summary>
        /// 非装备列表
        /// </summary>
        private List<ItemValue> itemNotEquip;

        /// <summary>
        /// 道具列表
        /// </summary>
        private List<ItemValue> mItems;

        /// <summary>
        /// 未装备武将合成列表
        /// </summary>
        private List<SmithyComposeItemValue> listNotEquipCompose;

        /// <summary>
        /// 装备武将合成列表
        /// </summary>
        private List<SmithyComposeItemValue> listEquipCompose;

        /// <summary>
        /// 当前所选武将装备
        /// </summary>
        private List<ItemValue> listEquip;

        /// <summary>
        /// 单个武将列表初始偏移
        /// </summary>
        private float mTopNum = 45;

        /// <summary>
        /// 武将说明初始偏移
        /// </summary>
        private float mExplainTopNum = 112;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="data"></param>
        protected override void InitLSharp(object data)
        {
            // Only forwards to the base class; all UI lookup and data building happens in Start.
            base.InitLSharp(data);
        } 

        /// <summary>
        /// 开始
        /// </summary>
        protected override void Start()
        {
            // The hero head list is bound directly to the global hero collection, so flag changes
            // made here show in that shared collection too.
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mHeadListContent = UnityHelper.GetObject(transform, "HeadScrollView/ListContent").GetComponent<UIListContent>();
            mHeadListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
            mHeadListContent.eventHandler = OnClickHead;
            mHeadListContent.DataProvider = mGlobalModel.mHeroCollection;

            // Clears any hero selection left by another screen, so the screen opens in bag mode,
            // matching the bag highlight switched on further down.
            if (mGlobalModel.selectHero != null)
            {
                mGlobalModel.selectHero.isSelected = false;
                mHeadListContent.DataProvider.UpdateItem(mGlobalModel.selectHero);
                mGlobalModel.selectHero = null;
            }

            // Index 0 is read without a count check, so the hero collection must hold at least one
            // hero when this runs.
            GeneralsItemValue generalsItem = mGlobalModel.mHeroCollection[0] as GeneralsItemValue;
            if (generalsItem.isSelected)
            {
                generalsItem.isSelected = false;
                mHeadListContent.DataProvider.UpdateItem(mGlobalModel.selectHero);
            }


            // Observers added here are removed in OnDestroy; "Compose_success" starts the
            // post-compose flow and "EnterSucceed" unlocks the screen.
            mModel = ModelManager.GetModel<SmithyModel>();
            mModel.AddObserver("Compose_success", ComposeSuccess);
            mLoginModel = ModelManager.GetModel<LoginModel>();
            mLoginModel.AddObserver("EnterSucceed", SetIsTouch);
            mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
            // Each compose row is rendered with SmithyComposeItemRender, and row events reach
            // OnClickItem with the row's SmithyComposeItemValue.
            mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("SmithyComposeItemRender", "Smithy");
            mListContent.eventHandler = OnClickItem;

            mBtnCompose = UnityHelper.GetButton(transform, "Button");
            EventDelegate.Add(mBtnCompose.onClick, OnBtnCompose);
            mLblComposeBtn = UnityHelper.GetLabel(transform, "Button/Lbl");
            mLblComposeBtn.text = XmlModel.GetLanguage("smithy_compose");
            // The cost label sits inside the button, and OnBtnCompose parses its text with
            // int.Parse, so it must only ever hold a plain number written by OnClickItem.
            mLabelComposeCost = UnityHelper.GetLabel(mBtnCompose.transform, "Label");
            mSpriteGold = UnityHelper.GetSprite(mBtnCompose.transform, "Sprite");

            // The effect stays hidden until Effect moves it over the highlighted row.
            mSprEffect = UnityHelper.GetObject(transform, "EquipmentPanel/Effect").GetComponent<UIAnimation>();
            mSprEffect.gameObject.SetActive(false);

            // While active, this panel covers the screen and swallows input; it is shown for the
            // intro animation and the compose effect.
            mLockWindow = UnityHelper.GetObject(transform, "PanelLock").GetComponent<UIPanel>();
            mLockWindow.gameObject.SetActive(false);
            // Needs mListContent to be assigned already, because it hooks the list's scroll view.
            InitPanelCuesArrow();

            // The explanation text is built once here and never rebuilt.
            ShowExplain();

            // The bag entry is a separate object styled like a hero head; its Highlight child
            // being active is what marks bag mode.
            mBagItem = UnityHelper.GetObject(transform, "GeneralHeadItemRenderer");
            UIEventListener.Get(mBagItem).onClick = OnClickBag;
            mBagName = UnityHelper.GetLabel(mBagItem, "HeroItemRender/Level");
            mBagName.text = XmlModel.GetLanguage("smithy_bag");
            mBagSelecet = UnityHelper.GetObject(mBagItem, "Highlight");
            mBagSelecet.gameObject.SetActive(true);

            // Silver above 1000 is shown in whole thousands with a "K" unit, e.g. 25300 becomes
            // "25" and "K"; exactly 1000 shows "1000" with the unit hidden.
            mLblGoldNum = UnityHelper.GetLabel(transform, "GoldNumBox/Label");
            mLblGoldNum.text = mGlobalModel.User.silver.ToString();
            mLblGoldUnit = UnityHelper.GetLabel(transform, "GoldNumBox/LabelUnit");
            mLblGoldUnit.text = "K";
            mLblGoldUnit.gameObject.SetActive(mGlobalModel.User.silver > 1000);
            if (mGlobalModel.User.silver > 1000)
            {
                mLblGoldNum.text = (mGlobalModel.User.silver / 1000).ToString();
            }
            else
            {
                mLblGoldNum.text = mGlobalModel.User.silver.ToString();
            }

            // This hint is shown by UpdateListContent only when there is nothing to list.
            mLblShowNotEquipCompose = UnityHelper.GetLabel(transform, "Label");
            mLblShowNotEquipCompose.text = XmlModel.GetLanguage("smithy_show_not_equip_compose");
            mLblShowNotEquipCompose.gameObject.SetActive(false);

            // Builds the bag compose list and runs the one-time intro animation.
            UpdateData();

            // Consumes the global isCompose flag once; if isStrengthen is not set and the current
            // module is "Home", the marker on the Smithy building is removed.
            if (ModelManager.GetModel<GlobalModel>().isCompose)
            {
                ModelManager.GetModel<GlobalModel>().isCompose = false;

                if (!ModelManager.GetModel<GlobalModel>().isStrengthen)
                {
                    if (!ModelManager.GetModel<GlobalModel>().isCompose)
                    {
                        if (ModuleManager.CurDrag.name == "Home")
                        {
                            CityController.RemoveFlag(HomeController.GetBuildByName("Smithy").transform);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 摧毁
        /// </summary>
        protected override void OnDestroy()
        {
            // The null checks cover an object destroyed before Start fetched the models.
            base.OnDestroy();
            if (mModel != null)
            {
                mModel.RemoveObserver("Compose_success", ComposeSuccess);
            }
            if (mLoginModel != null)
            {
                mLoginModel.RemoveObserver("EnterSucceed", SetIsTouch);
            }
        }

        /// <summary>
        /// 点击背包
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBag(GameObject obj)
        {
            // Switching to bag mode turns the bag highlight on, clears the hero selection,
            // detaches worn pieces and drops the current selection before re-listing bag entries.
            if (!mBagSelecet.gameObject.activeSelf)
            {
                mBagSelecet.gameObject.SetActive(true);
            }

            if (mGlobalModel.selectHero != null)
            {
                mGlobalModel.selectHero.isSelected = false;
                mHeadListContent.DataProvider.UpdateItem(mGlobalModel.selectHero);
                mGlobalModel.selectHero = null;
            }

            // Hero entries can be the same objects as bag entries, so clearing itemEquip stops a
            // worn piece from still counting toward a bag recipe.
            if (listEquipCompose != null)
            {
                foreach (var item in listEquipCompose)
                {
                    item.itemEquip = null;
                }
            }

            // With no selection left, UpdateListContent picks its default first row again.
            if (mSelectItem != null)
            {
                mSelectItem.isLight = false;
                mSelectItem = null;
            }

            // listNotEquipCompose is reused without a rebuild, because bag contents do not change
            // when switching views.
            SortListCompose(listNotEquipCompose);
            UpdateListContent();


        }

        /// <summary>
        /// 选择头像
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void OnClickHead(string type, object data)
        {
            // Any head event turns off the bag highlight, but only "clickHead" changes the shown
            // hero.
            AudioManager.PlaySound("switch_interface");

            if (mBagSelecet.gameObject.activeSelf)
            {
                mBagSelecet.gameObject.SetActive(false);
            }

            if (type == "clickHead")
            {
                GeneralsItemValue hero = (GeneralsItemValue)data;
                // UpdateSelected is expected to set mGlobalModel.selectHero, which the next line
                // reads.
                mGeneralsModel.UpdateSelected(hero);
                ShowHeroEquipComposeItem(mGlobalModel.selectHero.hero);
            }
        }


        /// <summary>
        /// 按质量排序武将合成列表
        /// </summary>
        /// <param name="list"></param>
        private void SortListCompose(List<SmithyComposeItemValue> list)
        {
            // Rebuilds the grouping from scratch on every call: entries are keyed by quality_id as
            // a string, and each group is ordered by id descending, e.g. ids 3004, 3001, 3007
            // become 3007, 3004, 3001.
            mListSort = new Dictionary<string, List<SmithyComposeItemValue>>();
            foreach (var item in list)
            {
                string i = item.quality_id.ToString();
                if (!mListSort.ContainsKey(i))
                {
                    mListSort.Add(i, new List<SmithyComposeItemValue>());
                }

                mListSort[i].Add(item);
            }

            foreach (var item in mListSort)
            {
                item.Value.Sort((a, b) =>
                {
                    return b.id.CompareTo(a.id);
                });
            }
        }

        /// <summary>
        /// 更新列表
        /// </summary>
        private void UpdateListContent()
        {
            // An empty grouping means there is nothing to compose: the list is cleared, the button
            // disabled and the hint shown.
            if (mListSort.Count != 0)
            {
                mLblShowNotEquipCompose.gameObject.SetActive(false);

                // A fresh collection is filled and bound below, so rows never keep stale entries.
                mEquipmentCollection = new ListCollection();


                //按品质从高到低，先显示可合成的，再显示不可合成的
                for (int i = 0; i < 2; i++)
                {
                    // Two passes over qualities 6 down to 1. Pass 0 adds entries whose owned
                    // pieces (bag pieces plus one if a worn piece is attached) reach quantity, and
                    // pass 1 adds the rest. With quantity 3, two bag pieces and a worn piece, 3 >=
                    // 3 goes in pass 0. Quality keys outside 1 to 6 are never listed.
                    for (int j = 6; j > 0; j--)
                    {
                        string key = j.ToString();
                        if (mListSort.ContainsKey(key))
                        {
                            foreach (var item in mListSort[key])
                            {
                                //第一轮：道具数量大于等于配方数量
                                if (i == 0 && ((item.mListNotEquip != null ? item.mListNotEquip.Count : 0) + (item.itemEquip == null ? 0 : 1) >= item.quantity))
                                {
                                    mEquipmentCollection.Add(item);
                                }

                                //第二轮：道具数量小于配方数量
                                if (i == 1 && ((item.mListNotEquip != null ? item.mListNotEquip.Count : 0) + (item.itemEquip == null ? 0 : 1) < item.quantity))
                                {
                                    mEquipmentCollection.Add(item);
                                }

                                // Only if no selection survived, the first entry added becomes the
                                // default: the highest-quality ready entry, or the highest-quality
                                // entry overall if none is ready.
                                if (mEquipmentCollection.Count == 1 && mSelectItem == null)
                                {
                                    mSelectItem = item;
                                }
                            }
                        }
                    }
                }


                mListContent.DataProvider = mEquipmentCollection;

                // Routing through OnClickItem refreshes the button state, the cost label and the
                // highlight together.
                if (mSelectItem != null)
                {
                    OnClickItem("UpdateEquip", mSelectItem);
                }
                else
                {
                    // Without any selectable entry the gold icon is hidden next to the unset cost.
                    mSpriteGold.gameObject.SetActive(false);
                }
            }
            else
            {
                mListContent.DataProvider = null;
                mBtnCompose.isEnabled = false;
                mLblShowNotEquipCompose.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        private void UpdateData()
        {
            // Order matters: SetItemValue fills itemNotEquip, which SetListNotEquipCompose reads,
            // and the result is grouped before being displayed.
            SetItemValue();
            SetListNotEquipCompose();

            SortListCompose(listNotEquipCompose);

            UpdateListContent();
            InitListArrow();

            // Runs on the first call only. The screen is locked while rows animate in, and the
            // unlock timer allows 0.2 s per animated row, using the smaller of the row-object
            // count and entry count. For example, 8 entries with 5 row objects unlock after 1.0 s.
            if (!mIsOpen)
            {
                if (mEquipmentCollection != null)
                {
                    mIsOpen = true;
                    mLockWindow.gameObject.SetActive(true);
                    int times = mListContent.childrenCount > mEquipmentCollection.Count ? mEquipmentCollection.Count : mListContent.childrenCount;
                    mListContent.InvalidAnimateNow(1);
                    UpdateManager.GetInstance().AddTimerHandler(IsWinLock, times * (float)0.2, 1);
                }
            }
        }

        /// <summary>
        /// 设置道具值
        /// </summary>
        private void SetItemValue()
        {
            //清空
            itemEquip = new List<ItemValue>();
            // Both lists are rebuilt on each call. Only non-temporary items of type 1 count;
            // hero_id 0 means the piece is in the bag, any other value means that hero wears it.
            itemNotEquip = new List<ItemValue>();

            //获得用户拥有的道具
            mItems = ModelManager.GetModel<GlobalModel>().Items;
            for (int i = 0; i < mItems.Count; i++)
            {
                //排除掉临时道具
                if (mItems[i].isTemp == false)
                {
                    if (mItems[i].item_type == 1)
                    {
                        if (mItems[i].hero_id == 0)
                        {
                            itemNotEquip.Add(mItems[i]);
                        }
                        else
                        {
                            itemEquip.Add(mItems[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置未装备合成武将列表
        /// </summary>
        private void SetListNotEquipCompose()
        {
            // Bag pieces with the same item_id merge into one entry, with later copies appended to
            // mListNotEquip and count raised. Ids whose record has no next item get no entry, so
            // each of their copies goes through AddItemToListNotEquipCompose and is skipped again.
            listNotEquipCompose = new List<SmithyComposeItemValue>();
            bool isSame;
            foreach (var item in itemNotEquip)
            {
                if (listNotEquipCompose != null)
                {
                    isSame = false;
                    foreach (var notequip in listNotEquipCompose)
                    {
                        if (notequip.id == item.item_id)
                        {
                            notequip.mListNotEquip.Add(item);
                            notequip.count++;
                            isSame = true;
                            break;
                        }
                    }

                    if (!isSame)
                    {
                        AddItemToListNotEquipCompose(item);
                    }
                }
                else
                {
                    AddItemToListNotEquipCompose(item);
                }
            }
        }

        /// <summary>
        /// 添加不在合成列表中的物品到合成列表
        /// </summary>
        /// <param name="item"></param>
        private void AddItemToListNotEquipCompose(ItemValue item)
        {
            // The XmlEquip record for the piece gives the recipe: next_item 0 means no upgrade
            // exists, quantity is how many pieces one compose uses, and quality_id picks the
            // display group.
            XmlEquip xml = XmlModel.Get("XmlEquip", item.item_id) as XmlEquip;
            if (xml.next_item == 0)
            {
                return;
            }
            // A new entry starts with this single bag piece and no worn piece attached.
            SmithyComposeItemValue use = new SmithyComposeItemValue();
            use.id = item.item_id;
            use.quantity = xml.quantity;
            use.quality_id = xml.quality_id;
            use.mListNotEquip = new List<ItemValue>();
            use.mListNotEquip.Add(item);
            listNotEquipCompose.Add(use);
        }

        /// <summary>
        /// 显示指定武将对应的装备和合成道具
        /// </summary>
        /// <param name="hero"></param>
        private void ShowHeroEquipComposeItem(HeroValue hero)
        {
            // Detaches the previous hero's worn pieces from shared entries and clears the
            // selection before building the new hero's view.
            if (listEquipCompose != null)
            {
                foreach (var item in listEquipCompose)
                {
                    item.itemEquip = null;
                }
            }
            if (mSelectItem != null)
            {
                mSelectItem.isLight = false;
                mSelectItem = null;
            }
            // Keeps only the pieces worn by the given hero.
            listEquip = new List<ItemValue>();

            //筛选武将所装备装备
            foreach (var item in itemEquip)
            {
                if (item.hero_id == hero.hero_id)
                {
                    listEquip.Add(item);
                }
            }

            listEquipCompose = new List<SmithyComposeItemValue>();

            bool isSame;
            XmlEquip xml;
            SmithyComposeItemValue use;
            //生成装备武将合成列表
            foreach (var item in listEquip)
            {
                isSame = false;
                foreach (var notequip in listNotEquipCompose)
                {
                    if (notequip.id == item.item_id)
                    {
                        isSame = true;
                        notequip.itemEquip = item;
                        listEquipCompose.Add(notequip);
                        break;
                    }
                }

                if (!isSame)
                {
                    xml = XmlModel.Get("XmlEquip", item.item_id) as XmlEquip;
                    if (xml.next_item != 0)
                    {
                        use = new SmithyComposeItemValue();
                        use.id = item.item_id;
                        use.quantity = xml.quantity;
                        use.itemEquip = item;
                        use.quality_id = xml.quality_id;
                        listEquipCompose.Add(use);
                    }
                }
            }

            //更新合成列
            SortListCompose(listEquipCompose);
            // The hero view reuses the same grouping and display path as bag mode.
            UpdateListContent();
            InitListArrow();
        }

        /// <summary>
        /// 是否锁住
        /// </summary>
        private void IsWinLock()
        {
            // Timer callback scheduled by UpdateData to end the intro lock.
            mLockWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// 点击合成按钮
        /// </summary>
        private void OnBtnCompose()
        {
            // When the cost exceeds the user's silver, a confirm/cancel alert is shown, and
            // confirming (detail 1) opens the "ForceCollection" window.
            if (int.Parse(mLabelComposeCost.text) > ModelManager.GetModel<GlobalModel>().User.silver)
            {
                string content = XmlModel.GetLanguage("tavern_holy_water_shop_info");

                Alert.Show(content, XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
                        Window.Show("ForceCollection", 0);
                    }
                }, "com_confirm", "com_cancel");
            }
            else
            {
                // Disabling blocks repeat sends; the button is re-enabled only when OnClickItem
                // runs again after the list rebuild.
                mBtnCompose.isEnabled = false;
                AudioManager.PlayButtonSound();

                Debug.Log(mBagSelecet.activeSelf);
                // The request lists exactly quantity tids joined by ":". With a worn piece, its
                // tid comes first, then quantity-1 bag tids; e.g. quantity 3, worn tid 50 and bag
                // tids 71 and 72 give "50:71:72". Without a worn piece, the first quantity bag
                // tids are used. The enabled button implies enough pieces exist.
                string str = string.Empty;
                if (mSelectItem.itemEquip != null)
                {
                    str = mSelectItem.itemEquip.tid.ToString();
                    mSelectItem.mListNotEquip.Sort((x, y) =>
                    {
                        return x.item_id.CompareTo(y.item_id);
                    });
                    for (int i = 0; i < mSelectItem.quantity - 1; i++)
                    {
                        str += ":" + mSelectItem.mListNotEquip[i].tid;
                    }
                }
                else
                {
                    mSelectItem.mListNotEquip.Sort((x, y) =>
                    {
                        return x.item_id.CompareTo(y.item_id);
                    });

                    str = mSelectItem.mListNotEquip[0].tid.ToString();
                    for (int i = 1; i < mSelectItem.quantity; i++)
                    {
                        str += ":" + mSelectItem.mListNotEquip[i].tid;
                    }
                }

                mModel.RequestCompound(str);
            }
        }

        /// <summary>
        /// 添加道具事件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void OnClickItem(string type, object data)
        {
            // Only "UpdateEquip" is handled; it comes from row clicks and from UpdateListContent.
            if (type.Equals("UpdateEquip"))
            {
                SmithyComposeItemValue value = data as SmithyComposeItemValue;
                int num = 0;
                if (value.mListNotEquip != null)
                {
                    num = value.mListNotEquip.Count;
                }
                if (value.itemEquip != null)
                {
                    num++;
                }

                // The button is enabled when the owned pieces (bag count plus one worn) reach the
                // recipe quantity.
                mBtnCompose.isEnabled = num >= value.quantity;

                // The cost is read from the XmlEquip record whose id is one above the entry's id.
                XmlEquip xml = XmlModel.Get("XmlEquip", value.id + 1) as XmlEquip;
                mLabelComposeCost.text = xml.carft_cost.ToString();

                // The previous row is unhighlighted and refreshed before the new one is
                // highlighted, so only one row shows the highlight.
                if (mSelectItem != null)
                {
                    mSelectItem.isLight = false;
                    mListContent.DataProvider.UpdateItem(mSelectItem);
                }
                mSelectItem = value;
                mSelectItem.isLight = true;
                mListContent.DataProvider.UpdateItem(mSelectItem);
            }
        }
        /// <summary>
        /// 合成成功
        /// </summary>
        /// <param name="data"></param>
        private void ComposeSuccess(System.Object data)
        {
            // The screen stays locked until EffectEnd. The payload is expected to be an ItemValue
            // array whose first element is the produced item.
            mLockWindow.gameObject.SetActive(true);
            ItemValue[] temItems = data as ItemValue[];
            mComposeSuccessItem = temItems[0];

            UpdataList();
            mModel.UpdataStringthen();
        }

        /// <summary>
        /// 更新列表
        /// </summary>
        private void UpdataList()
        {
            // Finds the highlighted row and, if it is out of view, springs the scroll panel to it
            // before running Effect; otherwise Effect runs at once. Rows are 130 units apart,
            // starting from mTopNum, with x fixed at -150.
            for (int i = 0; i < mListContent.DataProvider.Count; i++)
            {
                if ((mListContent.DataProvider[i] as SmithyComposeItemValue).isLight)
                {
                    if (i == 0) //第一个
                    {
                        if (mTopNum != mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y)//如果不在当前位置
                        {
                            SpringPanel spring = SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-150, mTopNum), 100);//跳到初始位置
                            spring.onFinished = Effect;
                            return;
                        }
                    }
                    else if (i == 1)
                    {
                        // Row 1 counts as visible while the panel y is between mTopNum + 40 = 85
                        // and 65 + 130 + mTopNum = 240.
                        if (65 + i * 130 + mTopNum < mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y || mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y < mTopNum + 40)//如果不在可见范围
                        {
                            SpringPanel spring = SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-150, i * 130 + mTopNum), 100);//跳到对应位置
                            spring.onFinished = Effect;
                            return;
                        }
                    }
                    else
                    {
                        //如果不在可见范围
                        if (i < (mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y - mTopNum) / 130 || i > (mListContent.transform.parent.GetComponent<UIScrollView>().transform.localPosition.y - mTopNum) / 130 + 3)
                        {
                            SpringPanel spring = SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-150, i * 130 + mTopNum), 100);//跳到对应位置
                            spring.onFinished = Effect;
                            return;
                        }
                    }
                }
            }

            Effect();
        }

        /// <summary>
        /// 加载动画
        /// </summary>
        void Effect()
        {
            // Only rows that currently exist as children are scanned. The effect is placed on the
            // highlighted row's world position, then nudged by 22 and 16 local units.
            for (int i = 0; i < mListContent.transform.childCount; i++)
            {
                UISmithyComposeItemRender box = mListContent.transform.GetChild(i).GetComponent<UISmithyComposeItemRender>();
                if (box.mItemValue.isLight)
                {
                    //定位动画
                    this.mSprEffect.transform.position = new Vector3(box.transform.position.x, box.transform.position.y);
                    this.mSprEffect.transform.localPosition = new Vector3(this.mSprEffect.transform.localPosition.x + 22, this.mSprEffect.transform.localPosition.y + 16);
                    break;
                }
            }

            this.mSprEffect.gameObject.SetActive(true);
            this.mSprEffect.isPlay = true;
            // EffectEnd runs when the animation finishes and does the rebuild and the unlock.
            this.mSprEffect.onFinished = EffectEnd;
            AudioManager.PlaySound("item_up");

            //显示消耗
            if (mGlobalModel.User.silver > 1000)
            {
                UITweenNumber.Begin(mLblGoldNum, mGlobalModel.User.silver / 1000, 1, "", true);
            }
            else
            {
                UITweenNumber.Begin(mLblGoldNum, mGlobalModel.User.silver, 1, "", true);
            }
            mLblGoldUnit.gameObject.SetActive(mGlobalModel.User.silver > 1000);
        }

        /// <summary>
        /// 动画结束
        /// </summary>
        void EffectEnd()
        {
            // The consumed entry's id is saved before the selection is cleared, because the
            // success message needs it.
            int oldItemId = mSelectItem.id;
            // A produced item with hero_id 0 went to the bag, so the bag view is rebuilt from
            // GlobalModel.Items. The lines just before that rebuild only touch lists the rebuild
            // replaces.
            if (mComposeSuccessItem.hero_id == 0)
            {
                if (listNotEquipCompose != null)
                {
                    foreach (var notequip in listNotEquipCompose)
                    {
                        if (notequip.id == mComposeSuccessItem.item_id)
                        {
                            notequip.mListNotEquip.Add(mComposeSuccessItem);
                            notequip.count++;
                            break;
                        }
                    }
                    AddItemToListNotEquipCompose(mComposeSuccessItem);
                }
                else
                {
                    AddItemToListNotEquipCompose(mComposeSuccessItem);
                }


                mSelectItem.isLight = false;
                mSelectItem = null;

                SetItemValue();
                SetListNotEquipCompose();

                SortListCompose(listNotEquipCompose);

                UpdateListContent();
            }
            else
            {
                // For a worn piece, the produced item is found by tid among the user's items and
                // given the consumed piece's hero_id. That way SetItemValue files it as worn by
                // the same hero, and the hero view is rebuilt.
                foreach (var item in mItems)
                {
                    if (item.tid == mComposeSuccessItem.tid)
                    {
                        item.hero_id = mSelectItem.itemEquip.hero_id;
                        itemEquip.Remove(mSelectItem.itemEquip);
                        itemEquip.Add(item);
                        break;
                    }
                }

                SetItemValue();
                SetListNotEquipCompose();

                ShowHeroEquipComposeItem(mGlobalModel.selectHero.hero);
            }
            {

                // The success message names the item produced from the consumed entry: its
                // record's next_item is looked up and that record's item_name is used.
                XmlEquip xml = XmlModel.Get("XmlEquip", oldItemId) as XmlEquip;
                xml = XmlModel.Get("XmlEquip", xml.next_item) as XmlEquip;


                LabelAlert.Show(string.Format(XmlModel.GetLanguage("smithy_composesuccess"), xml.item_name));
                // Unlocking and hiding the effect come last, after both branches have rebuilt the
                // list.
                mLockWindow.gameObject.SetActive(false);
                mSprEffect.gameObject.SetActive(false);
            }



        }

        /// <summary>
        /// 合成说明
        /// </summary>
        private void ShowExplain()
        {
            // Each '|'-separated segment of the language string becomes one label, stacked
            // downward. total holds the next y offset: it starts at 10 and grows by label height
            // plus 10. With heights 26 and 52, labels sit at -10 and -46 and total ends at 108.
            mLblComposeExplainTitle = UnityHelper.GetLabel(transform, "EquipmentInfo/LblComposeTitle");
            mLblComposeExplainTitle.text = XmlModel.GetLanguage("smithy_composeTitle");

            mParent = UnityHelper.GetObject(transform, "EquipmentInfo/Panel/Info").transform;
            mParent.localScale = new Vector3(0.9f, 0.9f);
            //生成信息
            mPrefab = AssetManager.LoadAtControls("LabelScrollItem");
            // Setting the prefab's scale does not affect the instances, because each instance's
            // scale is reset to one below.
            mPrefab.transform.localScale = new Vector3(0.2f, 0.2f);

            float total = 10;

            string[] infos = XmlModel.GetLanguage("smithy_composeInfo").Split('|');

            for (int i = 0; i < infos.Length; i++)
            {
                GameObject obj = GameObject.Instantiate(mPrefab);
                obj.transform.parent = mParent;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(0, -total);
                UILabel label = obj.GetComponent<UILabel>();
                label.SetDimensions(285, 26);
                label.text = infos[i];
                label.color = new Color(0.19607843f, 0.039215688f, 0f, 1f);
                // MakePixelPerfect can change the label size, so total uses the height read after
                // it.
                label.MakePixelPerfect();
                total += label.height + 10;
            }


            // Runs after all labels exist, so the scroll bounds include every line.
            InitExplainArrow();
        }

        /// <summary>
        /// 限制是否点击
        /// </summary>
        /// <param name="obj"></param>
        void SetIsTouch(System.Object obj = null)
        {
            // Called on "EnterSucceed" to release the lock.
            mLockWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// 初始化面板提示箭头
        /// </summary>
        private void InitPanelCuesArrow()
        {
            // Only the list's scroll view is hooked here; the explanation's hook is set in
            // InitExplainArrow.
            mListUp = UnityHelper.GetSprite(transform, "EquipmentPanel/Up");
            mListDown = UnityHelper.GetSprite(transform, "EquipmentPanel/Down");
            mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow; //停止拖拽时刷新列表箭头


            mExplainUp = UnityHelper.GetSprite(transform, "EquipmentInfo/Up");
            mExplainDown = UnityHelper.GetSprite(transform, "EquipmentInfo/Down");
        }

        /// <summary>
        /// 初始化列表箭头
        /// </summary>
        private void InitListArrow()
        {
            // The down arrow shows when the rows' total height exceeds the viewport, e.g. 6 rows
            // of 130 = 780 against a 520-high view. The up arrow is hidden because a rebuilt list
            // starts at its top.
            if (mListContent.DataProvider != null)
            {
                mListDown.gameObject.SetActive(mListContent.DataProvider.Count * mListContent.itemSize > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
            }
            else
            {
                mListDown.gameObject.SetActive(false);
            }
            mListUp.gameObject.SetActive(false);
        }
        /// <summary>
        /// 刷新列表面板提示箭头
        /// </summary>
        private void RefreshListPanelCuesArrow()
        {
            #region 刷新面板箭头显示信息
            // The up arrow shows once the panel has scrolled past mTopNum. The down arrow shows
            // while the bottom of the content is still below the viewport.
            mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.y > mTopNum);
            mListDown.gameObject.SetActive(mTopNum + mListContent.DataProvider.Count * mListContent.itemSize - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y);
            #endregion
        }

        /// <summary>
        /// 初始化武将说明
        /// </summary>
        private void InitExplainArrow()
        {
            // The down arrow shows only when the text is taller than its viewport, and the
            // stop-moving hook keeps both arrows current.
            mExplainDown.gameObject.SetActive(mParent.parent.GetComponent<UIScrollView>().bounds.size.y > mParent.parent.GetComponent<UIPanel>().GetViewSize().y);
            mExplainUp.gameObject.SetActive(false);
            mParent.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshExplainPanelCuesArrow;
        }

        /// <summary>
        /// 刷新武将说明箭头信息
        /// </summary>
        private void RefreshExplainPanelCuesArrow()
        {
            //刷新面板箭头显示信息
            mExplainUp.gameObject.SetActive(mParent.parent.localPosition.y > mExplainTopNum);
            // The 5-unit margin hides the down arrow slightly before the exact bottom, so a
            // spring-back that stops just short still counts as the end.
            mExplainDown.gameObject.SetActive(mParent.parent.localPosition.y <= (mParent.parent.GetComponent<UIScrollView>().bounds.size.y + mExplainTopNum - (mParent.parent.GetComponent<UIPanel>().GetViewSize().y) - 5));
        }
    }
}
