/*
 * Unity controller for the equipment-strengthening screen. On Start it builds a sorted list of the
 * player's equipment from GlobalModel.Items, selects the first entry, and fills the one-step and
 * ten-step buttons with costs from the strengthen cost table. Button clicks go through SmithyModel
 * requests. The shared "strengSueecss" event then brings back either an error string or a result
 * whose per-step gains are shown as floating labels while the selected item's level is raised
 * locally. A lock panel blocks input from the moment a request is sent until the reply has been
 * handled. The selected ItemValue is the inventory object itself, so its isSelect flag and level
 * change in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmithyStrengthenController : Controller
{
    private UIListLayoutTiled mUIListContent;

    private ListCollection mListCollection;

    private GlobalModel mGlobalModel;

    private SmithyModel mSmithModel;

    private LoginModel mLoginModel;

    //强化按钮
    private UIButton mBtnStrengthenOnce;

    private UILabel mLblBtnStrengthenOnceInfo;

    private UILabel mLblBtnStrengthenOnceMax;

    //强化按钮十次
    private UIButton mBtnStrengthenTenTimes;

    private UILabel mLblBtnStrengthenTenTimesInfo;

    private UILabel mLblBtnStrengthenTenMax;

    //花费的银币or元宝
    private UILabel mLblStrengthenOnceCostNum;

    private UILabel mLblStrengthenTenCostNum;

    /// <summary>
    /// Buckets filled by SortEquip, keyed "intensifyLv_quality_id" (for example "35_4"); each list
    /// is sorted by item_id.
    /// </summary>
    private Dictionary<string, List<ItemValue>> mListStrengthenEquip = new Dictionary<string, List<ItemValue>>();

    /// <summary>
    /// Local y of the scroll panel at its top position; the up arrow shows once the panel has moved
    /// above it.
    /// </summary>
    private float mListTopNum = 269f;

    private UISprite mListUp;

    private UISprite mListDown;

    //强化显示花费的方式
    private UISprite mSprOnceCoin;

    private UISprite mSprTenCoin;

    //玩家金币数量
    private UILabel mLblGoldNum;

    private UILabel mLblDiamondNum;

    //锁着的界面
    private UIPanel mPanelLock;

    //物品desc界面
    private ItemDescView mItemDesc;

    //物品的渲染
    private UIItemItemRenderer mItemIcon;

    //选择的物品
    private ItemValue mSelectItemValue;

    //强化十次的花费价钱
    private int mTenCost;

    //强化成功返回的数据
    private ResultStrengthenListValue mStringthenSuccessValue;

    private UIAnimation mSprEffect;

    //强化成功的时候1属性显示计时器
    int times;

    private GameObject mLabelPrefab;
    private UIPanel mTextPanel;

    public SmithyStrengthenController()
    {
    }

    //检查所有强化装备，是否到了可升级的时间
    public static bool CheckStrengthenTip()
    {
        // Returns true at the first inventory item that is worn by a hero listed in
        // mAllIsOnHeroList and whose intensifyLv is below the user's level. The answer is stored
        // in GlobalModel.isStrengthen, which Start later reads to clear the building marker. An
        // empty inventory gives false.
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        for (int i = 0; i < model.Items.Count; i++)
        {
            if (!model.Items[i].hero_id.Equals(string.Empty) && CheckItemIsEquipInPlayHero(model.Items[i].hero_id, model.mAllIsOnHeroList) && model.Items[i].intensifyLv < model.User.level)
            {
                model.isStrengthen = true;
                return true;
            }
        }
        model.isStrengthen = false;
        return false;
    }

    /// <summary>
    /// Linear search by hero_id; an empty list returns false.
    /// </summary>
    public static bool CheckItemIsEquipInPlayHero(int heroId, List<GeneralsItemValue> heroList)
    {
        for (int i = 0; i < heroList.Count; i++)
        {
            if (heroList[i].hero.hero_id == heroId)
            {
                return true;
            }
        }
        return false;
    }

    #region Override API

    protected override void Start()
    {
        // Setup order matters. ShowStrengthenEquipUIList must fill DataProvider before
        // InitArrowTip reads its Count. mItemDesc and mItemIcon must be found before OnClickItem
        // selects the first item, because that call writes to both.
        mUIListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mUIListContent.ItemRenderer = AssetManager.LoadAtModule("SmithyItemEquipmentRender", "Smithy");
        mUIListContent.EventHandler = OnClickItem;
        mUIListContent.DataProvider = null;
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSmithModel = ModelManager.GetModel<SmithyModel>();
        mSmithModel.AddObserver("strengSueecss", StrengSueecss);
        mLoginModel = ModelManager.GetModel<LoginModel>();
        // EnterSucceed calls SetIsTouch, which hides the lock panel, so a re-login releases a
        // pending lock.
        mLoginModel.AddObserver("EnterSucceed", SetIsTouch);

        //强化所需要的强化钱数量
        mBtnStrengthenOnce = UnityHelper.GetButton(transform, "Bottom/Button");
        // Both buttons stay disabled until RefreshButton runs for a selected item, so neither
        // click handler fires while mSelectItemValue is unset.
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

        //强化消耗的币种图标
        mSprOnceCoin = UnityHelper.GetSprite(mBtnStrengthenOnce, "GameObject");
        mSprOnceCoin.gameObject.SetActive(false);
        mLblStrengthenTenCostNum = UnityHelper.GetLabel(mBtnStrengthenTenTimes, "Label");
        mSprTenCoin = UnityHelper.GetSprite(mBtnStrengthenTenTimes, "Sprite");
        mSprTenCoin.gameObject.SetActive(false);

        //自己的人民币数量 , 元宝
        mLblGoldNum = UnityHelper.GetLabel(transform, "Bottom/LblGoldNum");
        mLblGoldNum.text = mGlobalModel.User.silver.ToString();
        mLblDiamondNum = UnityHelper.GetLabel(transform, "Bottom/LblDiamondNum");
        mLblDiamondNum.text = mGlobalModel.User.gold.ToString();

        //显示文字用
        mTextPanel = UnityHelper.GetObject(transform, "TextPanel").GetComponent<UIPanel>();
        mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
        //强化成功后就显示的特效
        mSprEffect = UnityHelper.GetObject(transform, "TextPanel/Effect").GetComponent<UIAnimation>();
        mSprEffect.RebuildSpriteList();
        mSprEffect.gameObject.SetActive(false);

        //锁界面
        mPanelLock = UnityHelper.GetObject(transform, "PanelLock").GetComponent<UIPanel>();
        // The lock starts hidden and is moved to x = -585. Its active state doubles as the busy
        // flag checked by both button handlers.
        mPanelLock.gameObject.SetActive(false);
        mPanelLock.transform.localPosition = new Vector3(-585f, 0f, 0f);
        //展开自己拥有强化装备的列表
        ShowStrengthenEquipUIList();
        InitArrowTip();
        //显示选中的物品信息
        mItemDesc = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
        mItemDesc.gameObject.SetActive(false);
        //ItemRender
        mItemIcon = UnityHelper.GetObject(transform, "ItemDescView/ItemItemRender").GetComponent<UIItemItemRenderer>();
        // With an empty list nothing is selected, the icon is hidden and both buttons stay
        // disabled.
        if (mListCollection != null && mListCollection.Count > 0)
            OnClickItem(null, mListCollection[0]);
        else
            mItemIcon.gameObject.SetActive(false);
        mItemDesc.gameObject.SetActive(true);
        //打开界面 就检查新手引导注册的事件
        if (GlobalModel.GetInstance().isInGuide)
        {
            var guild = ModelManager.GetModel<GuideModel>();
            guild.NotifyAnObserver("OpenSmithy", null);
        }
        // Entering the screen clears the strengthen hint. The Smithy building's marker on the Home
        // map is removed only when the compose hint is also off.
        if (ModelManager.GetModel<GlobalModel>().isStrengthen)
        {
            ModelManager.GetModel<GlobalModel>().isStrengthen = false;
            if (!ModelManager.GetModel<GlobalModel>().isStrengthen && !ModelManager.GetModel<GlobalModel>().isCompose && ModuleManager.CurDrag.name == "Home")
            {
                CityController.RemoveFlag(HomeController.GetBuildByName("Smithy").transform, false);
            }
        }
    }

    #endregion

    #region 按钮事件相关

    /// <summary>
    /// 强化等级按钮事件
    /// </summary>
    private void OnBtnStrengthenOnce()
    {
        // A visible lock means a request is still pending, so repeated clicks are ignored until
        // the reply or a failure path hides it again.
        if(mPanelLock.gameObject.activeSelf)
        {
            return;
        }
        mPanelLock.gameObject.SetActive(true);

        AudioManager.PlayButtonSound();
        // The label holds the raw number from EquipmentGold, so it parses directly. With too
        // little silver the shop popup opens and the lock is lifted at once instead of waiting for
        // a reply.
        if (int.Parse(mLblStrengthenOnceCostNum.text) > mGlobalModel.User.silver)
        {
            IsGoToShop(int.Parse(mLblStrengthenOnceCostNum.text));
            mPanelLock.gameObject.SetActive(false);
        }
        else
        {
            mSmithModel.RequestStrengthenEquip(mSelectItemValue.tid);
        }
    }

    /// <summary>
    /// 强化10级按钮事件
    /// </summary>
    private void OnBtnStrengthenTenTimes()
    {
        if (mPanelLock.gameObject.activeSelf)
        {
            return;
        }
        mPanelLock.gameObject.SetActive(true);

        // Unlike the single step, there is no local silver check here; any shortage is left to the
        // server's error reply, which StrengSueecss handles.
        AudioManager.PlayButtonSound();
        //强化十级的时候需要的网络请求
        mSmithModel.RequestStrengthenTenTimesEquip(mSelectItemValue.tid);
    }

    //强化花费不足 自动跳转到商店获取
    private void IsGoToShop(int need = 0)
    {
        // OnHandler is the popup's callback and only refreshes both currency labels; need is the
        // amount passed on to the popup.
        BigMapResourceUsePopup.Show(OpenType.Gold, OnHandler, 33, need, 5);
    }
    #endregion

    #region 回调的监听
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
        // The selected ItemValue is the inventory object itself, so its isSelect flag is cleared
        // here rather than left set after the screen closes.
        if (mSelectItemValue != null)
        {
            mSelectItemValue.isSelect = false;//强化回来 
        }
    }

    /// <summary>
    /// 强化装备成功的时候的监听
    /// </summary>
    /// <param name="data"></param>
    private void StrengSueecss(object data)
    {
        //收到的是 错误代码 表示强化失败
        if (data is string)
        {
            // Error strings are split on '_'. A code starting "100_12" opens the shop with
            // mTenCost. Any other code such as "a_b_c" looks up language key "a_b" and formats it
            // with "c", so that branch needs at least three parts.
            string[] codes = ((string)data).Split('_');
            //判断强化的时候元宝不足
            if (codes[0].Equals("100") && codes[1].Equals("12"))
            {
                IsGoToShop(mTenCost);
            }
            else
            {
                LabelAlert.Show(string.Format(XmlModel.GetLanguage(codes[0] + "_" + codes[1]), codes[2]), null, 1.5f,
                    888);
            }
            // The lock is lifted on every failure. On success it stays up until CheckLockWindow
            // ends the display sequence.
            mPanelLock.gameObject.SetActive(false);
            return;
        }
        // The result is kept in a field because UpdataShowStrenghthenInfo reads it rather than
        // taking it as an argument.
        mStringthenSuccessValue = data as ResultStrengthenListValue;
        AudioManager.PlaySound("item_up");
        //强化装备成功的时候
        ShowStrengthenEffect();
        //强化成功的时候时间计时器显示属性
        TimeShowStrengthen();
        //refreash the gold
        UITweenNumber.Begin(mLblGoldNum, mGlobalModel.User.silver, .5f, string.Empty, true, null);
    }
    #endregion

    #region helper

    private void SetIsTouch(object obj = null)
    {
        mPanelLock.gameObject.SetActive(false);
    }

    //刷新货币显示
    private void OnHandler(string name, object data)
    {
        mLblGoldNum.text = mGlobalModel.User.silver.ToString();
        mLblDiamondNum.text = mGlobalModel.User.gold.ToString();
    }

    /// <summary>
    /// 点击列表内具体物品的回调
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnClickItem(string type, object data)
    {
        // The previous selection is cleared and redrawn before the new one is marked. data is cast
        // with as, so it must be an ItemValue.
        if (mSelectItemValue != null)
        {
            mSelectItemValue.isSelect = false;//强化回来 
            mUIListContent.DataProvider.UpdateItem(mSelectItemValue);
        }
        mSelectItemValue = data as ItemValue;
        mSelectItemValue.isSelect = true;
        mUIListContent.DataProvider.UpdateItem(mSelectItemValue);
        //显示选中的特效
        mItemDesc.SetData(mSelectItemValue, 0);
        mItemIcon.Data = "7," + mSelectItemValue.item_id + ",1";
        //刷新按钮的名称
        RefreshButton();
    }

    /// <summary>
    /// 刷新按钮的相关信息
    /// </summary>
    private void RefreshButton()
    {
        //强化的上限是100级
        if (mSelectItemValue.intensifyLv < 100)
        {
            // Below level 100, the one-step cost is the table entry for the current level. The
            // coin sprite is placed half the label's width to the left of the label's position.
            mLblStrengthenOnceCostNum.text = EquipmentGold(mSelectItemValue.intensifyLv, mSelectItemValue.item_id);
            mSprOnceCoin.gameObject.SetActive(true);
            mSprOnceCoin.transform.localPosition = new Vector3(mLblStrengthenOnceCostNum.transform.localPosition.x - mLblStrengthenOnceCostNum.localSize.x / 2, mSprOnceCoin.transform.localPosition.y);
            mLblBtnStrengthenOnceInfo.text = XmlModel.GetLanguage("smithy_strengthen");
            mLblBtnStrengthenTenTimesInfo.text = XmlModel.GetLanguage("smithy_strengthen5");
            mLblBtnStrengthenOnceMax.text = string.Empty;
            // Steps counted for the ten-times cost are capped at 10 and at the gap to the user's
            // level. For example, user level 45 with intensifyLv 40 gives 5, summing the costs at
            // levels 40 through 44. A gap of zero or less leaves mTenCost at 0, and both buttons
            // are disabled below.
            int addNum = mGlobalModel.User.level - mSelectItemValue.intensifyLv >= 10 ? 10 : mGlobalModel.User.level - mSelectItemValue.intensifyLv;
            mTenCost = 0;
            for (int i = 0; i < addNum; i++)
            {
                mTenCost += int.Parse(EquipmentGold(mSelectItemValue.intensifyLv + i, mSelectItemValue.item_id));
            }
            //当花费的益番超过1000 下面显示的花费要显示成1k 费用 除以1000
            if (mTenCost > 1000)
            {
                // Integer division truncates, so 2500 shows "2K". Exactly 1000 stays "1000"
                // because the test is strictly greater.
                mLblStrengthenTenCostNum.text = (mTenCost / 1000) + "K";
            }
            else
            {
                mLblStrengthenTenCostNum.text = mTenCost.ToString();
            }
            mSprTenCoin.gameObject.SetActive(true);
            mSprTenCoin.transform.localPosition = new Vector3(mLblStrengthenTenCostNum.transform.localPosition.x - mLblStrengthenTenCostNum.localSize.x / 2, mSprOnceCoin.transform.localPosition.y);
            mLblBtnStrengthenTenMax.text = string.Empty;

            // A step is allowed only while intensifyLv is below the user's level.
            mBtnStrengthenOnce.isEnabled = mGlobalModel.User.level > mSelectItemValue.intensifyLv;
            mBtnStrengthenTenTimes.isEnabled = mGlobalModel.User.level > mSelectItemValue.intensifyLv;
        }
        else
        {
            // At level 100 or above, costs and coins are hidden, both buttons show the max text,
            // and both are disabled.
            mLblStrengthenOnceCostNum.text = string.Empty;
            mLblStrengthenTenCostNum.text = string.Empty;
            mSprOnceCoin.gameObject.SetActive(false);
            mSprTenCoin.gameObject.SetActive(false);
            mLblBtnStrengthenOnceInfo.text = string.Empty;
            mLblBtnStrengthenTenTimesInfo.text = string.Empty;
            mLblBtnStrengthenOnceMax.text = XmlModel.GetLanguage("smithy_max");
            mLblBtnStrengthenTenMax.text = XmlModel.GetLanguage("smithy_max");
            mBtnStrengthenOnce.isEnabled = false;
            mBtnStrengthenTenTimes.isEnabled = false;
        }
    }

    public string EquipmentGold(int lv, int id)
    {
        // Looks up the cost record by item id and splits cost_client on '_'. The entry at lv - 1
        // is the cost for level lv, so "10_20_30" with lv 2 returns "20". lv must be between 1 and
        // the number of entries.
        XmlStrengthenGlod strenghtenGlodXml = XmlModel.Get("XmlStrengthenGlod", id) as XmlStrengthenGlod;
        string[] glodCost = strenghtenGlodXml.cost_client.Split('_');
        return glodCost[lv - 1];
    }

    /// <summary>
    /// 初始化强化装备列表
    /// </summary>
    private void ShowStrengthenEquipUIList()
    {
        //排序列表
        List<ItemValue> lockStrengthenEquipList = new List<ItemValue>();
        //排序列表
        List<ItemValue> beyondLvStrengthenEquipList = new List<ItemValue>();
        //排序列表
        List<ItemValue> freeStrengthenEquipList = new List<ItemValue>();
        SortEquip();
        // Keys are walked from level 100 down to 1 and quality 6 down to 1. This orders the list
        // by level, then quality, both descending, with item_id ascending inside a bucket. Items
        // whose level or quality falls outside those ranges are never listed.
        for (int i = 100; i > 0; i--)
        {
            for (int j = 6; j > 0; j--)
            {
                string key = i + "_" + j;
                if (mListStrengthenEquip.ContainsKey(key))
                {
                    foreach (ItemValue item in mListStrengthenEquip[key])
                    {
                        // Worn items below the user's level come first, then worn items already at
                        // or above it, then unworn items. Each group keeps the bucket order.
                        if (item.hero_id != 0)
                        {
                            if (item.intensifyLv >= mGlobalModel.User.level)
                            {
                                beyondLvStrengthenEquipList.Add(item);
                            }
                            else
                            {
                                lockStrengthenEquipList.Add(item);
                            }
                        }
                        else
                        {
                            freeStrengthenEquipList.Add(item);
                        }
                    }
                }
            }
        }
        mListCollection = new ListCollection();
        for(int i=0; i<lockStrengthenEquipList.Count; i++)
        {
            lockStrengthenEquipList[i].isSelect = false;
            mListCollection.Add(lockStrengthenEquipList[i]);
        }
        for (int i = 0; i < beyondLvStrengthenEquipList.Count; i++)
        {
            beyondLvStrengthenEquipList[i].isSelect = false;
            mListCollection.Add(beyondLvStrengthenEquipList[i]);
        }
        for (int i = 0; i < freeStrengthenEquipList.Count; i++)
        {
            freeStrengthenEquipList[i].isSelect = false;
            mListCollection.Add(freeStrengthenEquipList[i]);
        }
        mUIListContent.DataProvider = mListCollection;
        mUIListContent.InvalidAnimateNow(1);
        // The lock covers the list's entry animation and is lifted after 0.5 seconds by a delayed
        // call.
        mPanelLock.gameObject.SetActive(true);
        UpdateManager.GetInstance().DelayCall((delegate
        {
            mPanelLock.gameObject.SetActive(false);
        }), 0.5f);
    }
    private void SortEquip()
    {
        //排序列表
        mListStrengthenEquip.Clear();
        foreach (ItemValue item in mGlobalModel.Items)
        {
            // Only item_type 1 is kept, and items with a positive cancel_bind_time are skipped.
            if (item.item_type != 1)
            {
                continue;
            }
            //去除绑定过的
            if (item.cancel_bind_time > 0)
            {
                continue;
            }
            string key = item.intensifyLv + "_" + item.quality_id;
            if (!mListStrengthenEquip.ContainsKey(key))
            {
                List<ItemValue> freelist = new List<ItemValue>();
                mListStrengthenEquip.Add(key, freelist);
            }
            mListStrengthenEquip[key].Add(item);
        }
        //装备列表根据id排序
        foreach (KeyValuePair<string, List<ItemValue>> itemvlaue in mListStrengthenEquip)
        {
            itemvlaue.Value.Sort((x, y) => x.item_id.CompareTo(y.item_id));
        }
    }

    /// <summary>
    /// 强化装备成功的时候显示的特效
    /// </summary>
    private void ShowStrengthenEffect()
    {
        // The effect loops until CheckLockWindow turns looping off; it then hides itself when the
        // current cycle finishes.
        mSprEffect.gameObject.SetActive(true);
        mSprEffect.isPlay = true;
        mSprEffect.loop = true;
        mSprEffect.onFinished = null;
    }

    //计时 计时器用的
    private void TimeShowStrengthen()
    {
        // times restarts at 0 so the display begins with the first entry of is_crit.
        times = 0;
        UpdataShowStrenghthenInfo();
    }

    private void UpdataShowStrenghthenInfo()
    {
        // is_crit holds the levels gained per step. With several entries, they are summed into one
        // label: the green crit text when the sum exceeds the entry count, otherwise the plain "+
        // n" text. The array is then replaced by the single total. For example, [1,1,2,1] sums to
        // 5, which exceeds 4, so the crit label shows 5 and the array becomes [5].
        if (mStringthenSuccessValue.is_crit.Length > 1)
        {
            int countNum = 0;
            for (int i = 0; i < mStringthenSuccessValue.is_crit.Length; i++)
            {
                countNum += mStringthenSuccessValue.is_crit[i];
            }
            if (countNum > mStringthenSuccessValue.is_crit.Length)
            {
                ShowLabel(XmlModel.GetLanguage("smithy_crit_sstrengthen_success") + countNum, ColorConfig.Green);
            }
            else
            {
                ShowLabel(XmlModel.GetLanguage("smithy_strengthen") + " + " + countNum, new Color(255, 255, 0));
            }
            //让其显示1层级 一次性显示出来的
            this.mStringthenSuccessValue.is_crit = new int[1];
            this.mStringthenSuccessValue.is_crit[0] = countNum;
        }
        else//普通强化的值
        {
            //当前强化数量大于1 显示暴击
            if (this.mStringthenSuccessValue.is_crit[times] > 1)
            {
                // A single entry above 1 is shown as a crit with its value; otherwise the plain "+
                // 1" text is shown.
                ShowLabel(XmlModel.GetLanguage("smithy_crit_sstrengthen_success") + this.mStringthenSuccessValue.is_crit[times], ColorConfig.Green);
            }
            else//否则就是普通的强化显示
            {
                ShowLabel(XmlModel.GetLanguage("smithy_strengthen") + " + 1", new Color(255, 255, 0));
            }
        }
        // The gain is applied to the inventory item in place, then the list cell, description and
        // icon are redrawn with the new level.
        mSelectItemValue.intensifyLv += mStringthenSuccessValue.is_crit[times];
        mUIListContent.DataProvider.UpdateItem(mSelectItemValue);
        mItemDesc.SetData(mSelectItemValue, 0);
        mItemIcon.Data = "7," + mSelectItemValue.item_id + ",1";
        times++;
        // Once times reaches the array length, the sequence ends in CheckLockWindow.
        if (times == mStringthenSuccessValue.is_crit.Length)
        {
            //强化结束的时候 按钮界面才消失
            CheckLockWindow();
        }
        else
            UpdateManager.GetInstance().DelayCall(UpdataShowStrenghthenInfo, 0.08f);
    }

    //检测按钮界面有没有锁住
    private void CheckLockWindow()
    {
        //十次强化结束后让锁隐藏界面正常点击
        mPanelLock.gameObject.SetActive(false);
        // RefreshButton runs after the level change, so costs and enabled states match the new
        // intensifyLv.
        RefreshButton();
        //强化结束的时候 特效也要消失 
        mSprEffect.loop = false;
        // Clearing loop lets the current cycle finish, and the callback then hides the effect
        // object.
        mSprEffect.onFinished = () =>
        {
            mSprEffect.gameObject.SetActive(false);
        };
    }

    protected void ShowLabel(string text, Color color)
    {
        // Each call instantiates a new label from the prefab under the text panel, at a fixed
        // local position, and starts its tween.
        GameObject label = GameObject.Instantiate(mLabelPrefab) as GameObject;
        label.transform.parent = mTextPanel.transform;
        label.transform.localScale = Vector3.one;
        label.transform.localPosition = new Vector3(250, 60, 1f);

        UIBattleLabel battleLabel = label.GetComponent<UIBattleLabel>();
        battleLabel.label.color = color;
        battleLabel.label.text = text;
        battleLabel.StartTween(1f, 1f);
    }
    #endregion

    private void InitArrowTip()
    {
        mListUp = UnityHelper.GetSprite(transform, "Up");
        mListDown = UnityHelper.GetSprite(transform, "Down");

        mUIListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
        mListUp.gameObject.SetActive(false);
        // The down arrow shows when the list height (item count divided by columnLimit, times
        // cellHeight) exceeds the scroll view bounds. For example, 9 items in 3 columns of height
        // 100 give 300. The row count is not rounded up here.
        mListDown.gameObject.SetActive((float)mUIListContent.DataProvider.Count / mUIListContent.columnLimit * mUIListContent.cellHeight > mUIListContent.transform.parent.GetComponent<UIScrollView>().bounds.size.y);
    }

    private void RefreshListPanelCuesArrow()
    {
        // Here the row count is rounded up. For example, 10 items in 4 columns of height 100 give
        // 3 rows, or 300. With a view height of 250, the down arrow shows while the panel's y is
        // below 269 + 300 - 250 = 319.
        mListUp.gameObject.SetActive(mUIListContent.transform.parent.localPosition.y > mListTopNum);
        mListDown.gameObject.SetActive((mListTopNum + Mathf.Ceil((float)mUIListContent.DataProvider.Count / mUIListContent.columnLimit) * mUIListContent.cellHeight - mUIListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y) > mUIListContent.transform.parent.localPosition.y);
    }
}
