/*
 * Drives the equipment wash panel. It shows the selected item's base stats, a wash result and cap
 * for each row, the player's silver, gold and stone counts, and seven action buttons that switch
 * between two sets. Start fetches the GlobalModel, then InitView binds every label by hierarchy
 * path and draws once, then InitEvent hooks the three cost toggles. The owner assigns SelectedItem
 * and TypeEventHandler; clicks pass a currency check and go to the owner as named events with an
 * ASObject payload. The owner calls UpdateInfo to redraw, while mWashType, mLastWashCount and
 * mHeight carry state between clicks and redraws.
 */
using System;
using UnityEngine;

/// <summary>
/// 装备洗练
/// </summary>
public class SmityWashViewController : UIAutoCommitBehaviour
{

    /// <summary>
    /// Filled in InitView from the children of ButtonsView. Indices 0–3 form the first button set
    /// and 4–6 the second, switched by ChangeButtonType, and index 5 is renamed there to repeat the
    /// last wash count.
    /// </summary>
    private UIButton[] mBtnsWashControl; //按钮容器
    private UIToggle mToggleNormal; //普通洗练开关
    private UIToggle mToggleGold; //金钱洗练开关
    private UIToggle mToggleGem; //钻石洗练开关
    private UILabel mLblNormalCostValue1; //普通洗练道具消耗
    private UILabel mLblGoldCostValue1; //金钱洗练道具消耗
    private UILabel mLblGoldCostValue2; //金钱洗练金额消耗
    private UILabel mLblGemCostValue1; //钻石洗练道具消耗
    private UILabel mLblGemCostValue2; //钻石洗练金额消耗
    private GlobalModel mGlobalModel;//玩家数据
    private UILabel mLblGold;
    private UILabel mLblGem;
    private UILabel mLblStone;
    private UILabel mLblStoneValue;

    protected TypeEventHandler mTypeEventHandler;//重铸行为方法传入接口
    protected GameObject mDescPrefab;//描述文本预制
    protected UIScrollView mDescScroll;//描述文本容器
    /// <summary>
    /// Grows by each row's height plus padding in AddLabel, so the next row is placed at -mHeight;
    /// ClearDesc resets it to 0.
    /// </summary>
    protected float mHeight = 0;//描述文本容器当前高度
    protected ItemValue mSelectedItem;//选中道具
    protected UIItemItemRenderer mItem;//道具镶嵌宝石
    /// <summary>
    /// Captured from mDescScroll in InitView so ClearDesc can spring the list back to its top.
    /// </summary>
    private Vector3 mStartPosition;//滑块初始位置
    protected UILabel mLbLevel;
    protected UILabel mLbQuality;
    private UILabel mAddDescLabel1;//装备附加属性名称描述文本(标题)
    private UILabel mAddDescLabel2;//装备附加属性数值描述文本(内容)
    private UILabel mMaxDescLabel;//最大上限
    private UILabel mLabalWashAgain;//重锻按钮上的上一次重锻文字
    /// <summary>
    /// Set to 1, 2 or 3 by the 1-, 5- and 10-wash branches. ChangeButtonType uses it both as an
    /// index into mBtnsWashControl and as a label-key offset; 0 means no wash has been sent from
    /// this view yet.
    /// </summary>
    private int mLastWashCount = 0;//上一次重锻使用次数
    /// <summary>
    /// Set at the end of InitView; UpdateInfo redraws only once it is true, because the labels
    /// SetEquipAttribute writes are bound in InitView.
    /// </summary>
    private bool mIsInit = false;
    /// <summary>
    /// 1, 2 or 3 for mToggleNormal, mToggleGold and mToggleGem, written by OnChangeToggle; it stays
    /// 0 until a toggle changes.
    /// </summary>
    private int mWashType; //记录洗练类型

    //装备属性数组
    protected readonly string[] EQUIP_NATURE = new string[] {
        string.Empty,
        XmlModel.GetLanguage("bag_miss"),
        XmlModel.GetLanguage("bag_hit"),
        XmlModel.GetLanguage("bag_crit"),
        XmlModel.GetLanguage("bag_cat"),
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        XmlModel.GetLanguage("bag_hp"),
        XmlModel.GetLanguage("town_bing"),
        XmlModel.GetLanguage("bag_phy_att"),
        XmlModel.GetLanguage("bag_phy_def"), 
        XmlModel.GetLanguage("bag_magic_att"), 
        XmlModel.GetLanguage("bag_magic_def"), 
        XmlModel.GetLanguage("bag_cat"), 
        XmlModel.GetLanguage("bag_crit"),
        XmlModel.GetLanguage("bag_hit"),
        XmlModel.GetLanguage("bag_miss")
    };

    /// <summary>
    /// 初始化视图
    /// </summary>
    protected override void Start()
    {
        // Fetched before InitView because the tweens and UpdateResource there read
        // mGlobalModel.User.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        InitView();
        // Must follow InitView, which looks up the toggles these handlers are added to.
        InitEvent();
    }
    private void InitView()
    {

        mDescPrefab = AssetManager.LoadAtModule("WashItemDescLabel", "Smithy");
        mBtnsWashControl = new UIButton[7];
        GameObject obj = UnityHelper.GetObject(this.gameObject, "ButtonsView");
        // The loop below and ChangeButtonType index up to 6, so ButtonsView needs at least seven
        // UIButton children in the order that logic expects.
        mBtnsWashControl = obj.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < 7; i++)
        {
            UILabel lblButton = UnityHelper.GetLabel(mBtnsWashControl[i],"Label");
            // Button i gets language key smithy_enchantControll(i+1), e.g. index 2 gets
            // smithy_enchantControll3; literal backslash-n sequences in the text become real line
            // breaks.
            lblButton.text = XmlModel.GetLanguage("smithy_enchantControll" + (i+1)).Replace("\\n","\n");;
            // Every button shares one click handler, which tells them apart by GameObject name.
            UIEventListener.Get(mBtnsWashControl[i].gameObject).onClick = OnClickBtnWashControl;
            if (i == 5)//重锻按钮为第5个下标
            {
                mLabalWashAgain = lblButton;
            }
        }
        ChangeButtonType(1);
        mLblGold = UnityHelper.GetLabel(transform, "ResourceView/LabelGold");
        // LabelGold is tweened to User.silver and LabelGem to User.gold, the same fields
        // CheckCanWash compares against.
        UITweenNumber.Begin(mLblGold,mGlobalModel.User.silver, 1f);
        mLblGem = UnityHelper.GetLabel(transform, "ResourceView/LabelGem");
        UITweenNumber.Begin(mLblGem,mGlobalModel.User.gold, 1f);
        mLblStone = UnityHelper.GetLabel(transform, "ResourceView/LabelStone");
        mLblStone.text = XmlModel.GetLanguage("smithy_enchantShengyu2");
        mLblStoneValue = UnityHelper.GetLabel(transform, "ResourceView/LabelStone/Value");
        UpdateResource();
        mToggleNormal = UnityHelper.Get<UIToggle>(transform, "WashSelectView/ToggleNormal");
        mToggleGold = UnityHelper.Get<UIToggle>(transform, "WashSelectView/ToggleGold");
        mToggleGem = UnityHelper.Get<UIToggle>(transform, "WashSelectView/ToggleGem");
        UILabel lblToggleNormal = UnityHelper.GetLabel(mToggleNormal, "LabelDesc");
        lblToggleNormal.text = XmlModel.GetLanguage("smithy_enchantNormal");
        UILabel lblToggleGold = UnityHelper.GetLabel(mToggleGold, "LabelDesc");
        lblToggleGold.text = XmlModel.GetLanguage("smithy_enchantGold");
        UILabel lblToggleGem = UnityHelper.GetLabel(mToggleGem, "LabelDesc");
        lblToggleGem.text = XmlModel.GetLanguage("smithy_enchantGem");
        UILabel lblNormalCost = UnityHelper.GetLabel(mToggleNormal, "LabelCost");
        lblNormalCost.text = XmlModel.GetLanguage("smithy_enchantXiaohao");
        UILabel lblGoldCost = UnityHelper.GetLabel(mToggleGold, "LabelCost");
        lblGoldCost.text = XmlModel.GetLanguage("smithy_enchantXiaohao");
        UILabel lblGemCost = UnityHelper.GetLabel(mToggleGem, "LabelCost");
        lblGemCost.text = XmlModel.GetLanguage("smithy_enchantXiaohao");
        mLblNormalCostValue1 = UnityHelper.GetLabel(lblNormalCost, "Cost1");
        mLblGoldCostValue1 = UnityHelper.GetLabel(lblGoldCost, "Cost1");
        mLblGoldCostValue2 = UnityHelper.GetLabel(lblGoldCost, "Cost2");
        mLblGemCostValue1 = UnityHelper.GetLabel(lblGemCost, "Cost1");
        mLblGemCostValue2 = UnityHelper.GetLabel(lblGemCost, "Cost2");
        // These cost texts come from language entries, and CheckCanWash later int.Parse's the
        // Cost2 texts. Those entries must therefore be plain integers.
        mLblNormalCostValue1.text = XmlModel.GetLanguage("smithy_enchantNormalCostValue1");
        mLblGoldCostValue1.text = XmlModel.GetLanguage("smithy_enchantGoldCostValue1");
        mLblGoldCostValue2.text = XmlModel.GetLanguage("smithy_enchantGoldCostValue2");
        mLblGemCostValue1.text = XmlModel.GetLanguage("smithy_enchantGemCostValue1");
        mLblGemCostValue2.text = XmlModel.GetLanguage("smithy_enchantGemCostValue2");
        mDescScroll = UnityHelper.Get<UIScrollView>(transform, "EquipInfoView/BaseAttribute/Desc");
        mStartPosition = mDescScroll.transform.localPosition; 
        
        mAddDescLabel1 = UnityHelper.GetLabel(transform, "EquipInfoView/AddAttribute/AddDesc/Desc1");
        mAddDescLabel2 = UnityHelper.GetLabel(transform, "EquipInfoView/AddAttribute/AddDesc/Desc2");
        mMaxDescLabel = UnityHelper.GetLabel(transform, "EquipInfoView/AddAttribute/MaxDesc/Desc");
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "EquipInfoView/ItemItemRender");
        mLbLevel = UnityHelper.GetLabel(transform, "EquipInfoView/lbLevel");
        mLbQuality = UnityHelper.GetLabel(transform, "EquipInfoView/lbQuality");
        UIButton buttonQuestion = UnityHelper.GetButton(transform, "Question");
        EventDelegate.Add(buttonQuestion.onClick, OnClickQuestion);

        UILabel lblTitle1 = UnityHelper.GetLabel(transform, "EquipInfoView/BaseAttribute/Title");
        lblTitle1.text = XmlModel.GetLanguage("smithy_enchantZhuangbeishuxing");
        UILabel lblTitle2 = UnityHelper.GetLabel(transform, "EquipInfoView/AddAttribute/AddTitle");
        lblTitle2.text = XmlModel.GetLanguage("smithy_enchantShuxing");
        UILabel lblTitle3 = UnityHelper.GetLabel(transform, "EquipInfoView/AddAttribute/MaxTitle");
        lblTitle3.text = XmlModel.GetLanguage("smithy_enchantFumoshangxian");
        mIsInit = true;
        // Draws the item if the owner assigned SelectedItem before Start; otherwise
        // SetEquipAttribute returns at once.
        SetEquipAttribute();
    }
    /// <summary>
    /// 初始化事件
    /// </summary>
    private void InitEvent()
    {
        // All three toggles share OnChangeToggle, which reads every toggle's value rather than the
        // sender.
        EventDelegate.Add(mToggleNormal.onChange, OnChangeToggle);
        EventDelegate.Add(mToggleGold.onChange, OnChangeToggle);
        EventDelegate.Add(mToggleGem.onChange, OnChangeToggle);
    }
    public TypeEventHandler TypeEventHandler
    {
        get { return mTypeEventHandler; }
        set { mTypeEventHandler = value; }
    }
    /// <summary>
    /// 弹出问号提示框
    /// </summary>
    private void OnClickQuestion()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("smithy_enchantFumoshuomingneirong"), 
            XmlModel.GetLanguage("smithy_enchantFumoshuoming"), null);
    }
    /// <summary>
    /// 更新元宝石栏
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void eventHandler(string type, object data)
    {
        // Callback passed to BigMapResourceUsePopup in CheckCanWash; type and data are ignored and
        // only the resource labels are refreshed.
        UpdateResource();
    }
    /// <summary>
    /// Returns false and opens a prompt when the balance can't cover num washes. Type 2 checks
    /// User.silver against the gold toggle's Cost2, type 3 checks User.gold against the gem
    /// toggle's Cost2, and any other type passes, including 1 and the initial 0. Example: Cost2
    /// text "200" with num 5 needs 1000 silver.
    /// </summary>
    private bool CheckCanWash(int type, int num)
    {
        if (type == 2)
        {
            if (GlobalModel.GetUser().silver < (int.Parse(mLblGoldCostValue2.text) * num))
            {
                // Opens the resource-use popup with the full required total; eventHandler
                // refreshes the labels when it calls back.
                BigMapResourceUsePopup.Show(OpenType.Gold, eventHandler, 33, int.Parse(mLblGoldCostValue2.text) * num, 5);
                return false;
            }

        }
        else if (type == 3)
        {
            if (GlobalModel.GetUser().gold < (int.Parse(mLblGemCostValue2.text) * num))
            {
                Alert.Show(XmlModel.GetLanguage("alchemy_alchemyPopAlertLessDiamond"), null,
                    AlertType.YES_NO, null, (detail) =>
                    {
                        // Only detail 1 from the YES_NO alert opens the Pay module; any other
                        // answer just closes.
                        if (detail == 1)
                        {
                            ModuleManager.Show("Pay");
                        }
                    });
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 点击洗练按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClickBtnWashControl(GameObject go)
    {
        // Dispatch is by object name, which is why ChangeButtonType renames button 5 to reuse one
        // of these branches.
        if (go.name == "Button1")
        {
            mTypeEventHandler.Invoke("OnClickBack", null);
        }
        else if (go.name == "Button2")
        {
            // Checked before the payload is built, so nothing reaches the owner when currency is
            // short.
            if (!CheckCanWash(mWashType, 1))
            {
                return;
            }
            // Payload for the owner's OnClickWash: tid of the selected item, the chosen wash type,
            // a wash count of 1 and active fixed at 0.
            ASObject data = new ASObject();
            data["tid"] =mSelectedItem.tid;
            data["type"] = mWashType;
            data["active"] = 0;
            data["num"] = 1;
            mTypeEventHandler.Invoke("OnClickWash", data);
            // 1, 5 and 10 washes record 1, 2 and 3 here; ChangeButtonType reads the value when the
            // second button set is shown.
            mLastWashCount = 1;
        }
        else if (go.name == "Button3")
        {
            if (!CheckCanWash(mWashType, 5))
            {
                return;
            }
            ASObject data = new ASObject();
            data["tid"] = mSelectedItem.tid;
            data["type"] = mWashType;
            data["active"] = 0;
            data["num"] = 5;
            mTypeEventHandler.Invoke("OnClickWash", data);     
            mLastWashCount = 2;       
        }
        else if (go.name == "Button4")
        {
            if (!CheckCanWash(mWashType, 10))
            {
                return;
            }
            ASObject data = new ASObject();
            data["tid"] = mSelectedItem.tid;
            data["type"] = mWashType;
            data["active"] = 0;
            data["num"] = 10;
            mTypeEventHandler.Invoke("OnClickWash", data);
            mLastWashCount = 3;
        }
        else if (go.name == "Back")
        {
            // Asks for confirmation first; only detail 1 returns to the first button set and tells
            // the owner to cancel.
            Alert a = Alert.Show(XmlModel.GetLanguage("smithy_enchantFangqishuxingtishi"), null, AlertType.TWO, null, (Detail) => 
            {
                if (Detail == 1)
                {
                    ChangeButtonType(1);
                    mTypeEventHandler.Invoke("OnClickCancelWash", null);         
                }
            });

        }
        else if (go.name == "Change")
        {
            // Unlike Back, Change resets the buttons and notifies the owner immediately, without a
            // prompt.
            ChangeButtonType(1);
            mTypeEventHandler.Invoke("OnClickChange", null);
        }
    }
    /// <summary>
    /// 切换洗练类型
    /// </summary>
    private void OnChangeToggle()
    {
        // Checked in the order normal, gold, gem, so the first toggle that is on wins. If none is
        // on, mWashType keeps its previous value.
        if (mToggleNormal.value)
        {
            mWashType = 1;
        }
        else if (mToggleGold.value)
        {
            mWashType = 2;
        }
        else if (mToggleGem.value)
        {
            //弹出提示框
            Alert.Show(XmlModel.GetLanguage("smithy_enchantXuayobaoshi"),string.Empty,AlertType.ONE);
            mWashType = 3;
        }
    }
    /// <summary>
    /// 设置需要洗练的装备
    /// </summary>
    public void SetEquipAttribute()
    {
        // Nothing is drawn until the owner sets SelectedItem.
        if (SelectedItem == null)
        {
            return;
        }
        // Every Add call below appends, so the old rows, the add and max texts, and the scroll
        // position are reset first.
        ClearDesc();
        UpdateResource();
        ItemValue item = SelectedItem;
        // isSelect and isNew are cleared before the item is handed to mItem for display.
        item.isSelect = false;
        item.isNew = false;
        mItem.Data = item;
        XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(item.item_id);
        // Looked up by the same item_id; supplies the per-level increment for each base stat.
        XmlStrengthen strength = XmlModel.Get<XmlStrengthen>(item.item_id);
        mLbLevel.text = "[ffff00]Lv." + item.intensifyLv + "[-]";
        // quality_id indexes ColorConfig.QulityStr for the colour prefix, which [-] closes.
        mLbQuality.text = ColorConfig.QulityStr[xmlEquip.quality_id]
            + xmlEquip.quality + "[-]";
        if (item.wash_add != null)//有附加属性说明洗练过是新装备可以继续洗练
        {
            ChangeButtonType(2);
        }
        else//没有附加属性说明没洗练过是旧装备不可以继续洗练
        {
            ChangeButtonType(1);
        }
        if (item.equip_phy_att > 0)//物理攻击力
        {
            // Each shown base stat also calls AddExtraLabel(1) for one cap line and one wash row.
            // The value adds one increment per level above 1: a per-level 5 at intensifyLv 3 on
            // base 20 gives 5*2+20 = 30.
            AddExtraLabel(1);
            AddLabel(XmlModel.GetLanguage("bag_phy_att"),
                strength.equip_phy_att * (item.intensifyLv - 1) + item.equip_phy_att,
                    "[ff6600]");
        }
        if (item.equip_phy_def > 0)//物理防御力
        {
            AddExtraLabel(1);
            AddLabel(XmlModel.GetLanguage("bag_phy_def"),
                strength.equip_phy_def * (item.intensifyLv - 1) + item.equip_phy_def,
                   "[ff6600]");
        }
        if (item.equip_magic_att > 0)//魔法攻击力
        {
            AddExtraLabel(1);
            AddLabel(XmlModel.GetLanguage("bag_magic_att"),
                strength.equip_magic_att * (item.intensifyLv - 1) + item.equip_magic_att,
                    "[ff6600]");
        }
        if (item.equip_magic_def > 0)//魔法防御力
        {
            AddExtraLabel(1);
            AddLabel(XmlModel.GetLanguage("bag_magic_def"),
                strength.equip_magic_def * (item.intensifyLv - 1) + item.equip_magic_def,
                   "[ff6600]");
        }
        if (item.equip_hp > 0)//HP
        {
            AddExtraLabel(1);
            AddLabel(XmlModel.GetLanguage("bag_hp"),
                strength.equip_hp * (item.intensifyLv - 1) + item.equip_hp,
                    "[ff6600]");
        }
        if (item.property != null && item.property.Length > 0)//隐藏属性
        {
            for (int i = 0; i < item.property.Length; i++)
            {
                AddExtraLabel(i + 2);//附加属性从第二个开始
                // The name comes from EQUIP_NATURE by the property's idx, where idx 0 and 5–8 give
                // an empty name; the value is cast to float for the float AddLabel overload.
                AddLabel(EQUIP_NATURE[item.property[i].idx],
                    (float)item.property[i].num);
            }
        }
    }
    /// <summary>
    /// Adds one cap line through AddMaxLabel, then the wash row for slot index-1. With wash_finall
    /// it shows that slot's final value and the matching wash_add delta, and adds nothing if index
    /// is past the end of wash_finall. Without wash_finall it always adds a row reading +0 plus
    /// that slot's wash_add delta.
    /// </summary>
    private void AddExtraLabel(int index)
    {
        AddMaxLabel(index);
        if (mSelectedItem.wash_finall != null)//连续洗练2次以上的装备
        {
            
            // Only the iteration where i equals index-1 fills desc1, so at most one row is
            // appended per call.
            for (int i = 0; i < mSelectedItem.wash_finall.Length; i++)
            {
                bool IsAddDesc = false;
                string desc1 = string.Empty;
                string desc2 = string.Empty;
                //先添加最终值
                if (index == i + 1)//装备从技能属性开始
                {
                    IsAddDesc = true; ;
                    // An empty final value is shown as + 0 rather than skipped, so the row still
                    // appears.
                    if (mSelectedItem.wash_finall[i].value == string.Empty)//如果没洗过这条属性则不添加
                    {
                        desc1 += "[0088FF]+ 0[-]";
                    }
                    else
                    {
                        desc1 += "[0088FF]+ " + mSelectedItem.wash_finall[i].value + "[-]";
                    }
                    //再添加上次洗练的属性升降
                    if (mSelectedItem.wash_add != null)
                    {
                        for (int j = 0; j < mSelectedItem.wash_add.Length; j++)
                        {
                            if (j == i)
                            {
                                if (mSelectedItem.wash_add[j].value == string.Empty)
                                {
                                    desc2 += " ";//如果添加的属性为空则不添加
                                }
                                else
                                {
                                    // The sign picks the colour: "3" gives [00ff00](+3)↑ and "-2"
                                    // gives [ff0000](-2)↓, while zero takes the red branch.
                                    // float.Parse needs the value to be numeric.
                                    if (float.Parse(mSelectedItem.wash_add[j].value) > 0)
                                    {
                                        desc2 += "[00ff00](+" + mSelectedItem.wash_add[j].value + ")↑";
                                    }
                                    else
                                    {
                                        desc2 += "[ff0000](" + mSelectedItem.wash_add[j].value + ")↓";
                                    }
                                }
                                
                            }
                        }
                    }
                      
                }
                if (desc1 != string.Empty)//如果不为空则添加描述文本
                {
                    AddExtraLabelValue(desc1,desc2);
                }
            }
        }
        else//只洗练过一次的装备
        {
            // Without final values the first column always reads +0, and desc2 stays empty when
            // wash_add has no slot index-1.
            string desc1 = "[0088FF]+0[-]";
            string desc2 = string.Empty;
            //再添加上次洗练的属性升降
            if (mSelectedItem.wash_add != null && mSelectedItem.wash_add!= null)
            {
                for (int i = 0; i < mSelectedItem.wash_add.Length; i++)
                {
                    if (index == i + 1)//装备从技能属性开始
                    {
                        if (mSelectedItem.wash_add[i].value == string.Empty)
                        {
                            desc2 += " ";//如果添加的属性为空则不添加
                        }
                        else
                        {
                            if (float.Parse(mSelectedItem.wash_add[i].value) > 0)
                            {
                                desc2 += "[00ff00](" + mSelectedItem.wash_add[i].value + ")↑";
                            }
                            else
                            {
                                desc2 += "[ff0000](" + mSelectedItem.wash_add[i].value + ")↓";
                            }
                        }
                    }
                }
            }
            // Appended even when desc2 is empty, so every call in this branch adds a row.
            AddExtraLabelValue(desc1,desc2);
        }
    }
    /// <summary>
    /// 添加重锻上限
    /// </summary>
    /// <param name="index"></param>
    private void AddMaxLabel(int index)
    {
        // Index 1, used for every base stat, caps at intensifyLv * limit_lv * 2, e.g. level 3 with
        // limit_lv 4 gives 24. Any other index caps at intensifyLv * 20, e.g. level 3 gives 60.
        // Lines after the first are joined with a newline.
        if (index == 1)
        {
            XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(mSelectedItem.item_id);
            if (mMaxDescLabel.text != string.Empty)
            {
                mMaxDescLabel.text += "\n[FF6600]" + 
                    XmlModel.GetLanguage("smithy_enchantMax") +
                    " " + 
                    mSelectedItem.intensifyLv * xmlEquip.limit_lv * 2 + 
                    "[-]";
            }
            else
            {
                mMaxDescLabel.text += "[FF6600]" + 
                    XmlModel.GetLanguage("smithy_enchantMax") + 
                    " " + 
                    mSelectedItem.intensifyLv * xmlEquip.limit_lv * 2 + 
                    "[-]";
            }
        }
        else
        {
            if (mMaxDescLabel.text != string.Empty)
            {
                mMaxDescLabel.text += "\n[FF6600]" + 
                    XmlModel.GetLanguage("smithy_enchantMax") + 
                    " " + 
                    mSelectedItem.intensifyLv * 20 + 
                    "[-]";
            }
            else
            {
                mMaxDescLabel.text += "[FF6600]" + 
                    XmlModel.GetLanguage("smithy_enchantMax") + 
                    " " + 
                    mSelectedItem.intensifyLv * 20 + 
                    "[-]";
            }
        }

    }
    /// <summary>
    /// 添加描述文本容器
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <param name="value">属性值</param>
    /// <param name="typeColor">类型颜色</param>
    /// <param name="fontSize">文本字号大小，默认22</param>
    /// <param name="padding">间隙，默认8像素</param>
    protected void AddLabel(string type, float value, string typeColor = "[ffffff]", 
        int fontSize = 22, float padding = 8)
    {
        // Formats the number with ToString and leaves title and desc empty before going through
        // the full overload.
        AddLabel(type, value.ToString(), string.Empty, string.Empty, typeColor, fontSize, padding);
    }
    /// <summary>
    /// 添加描述文本容器
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="value">值</param>
    /// <param name="typeColor">类型颜色</param>
    /// <param name="fontSize">文本字号大小，默认22</param>
    protected void AddLabel(string type, string value, string typeColor = "[ffffff]", 
        int fontSize = 22, float padding = 8)
    {
        AddLabel(type, value, string.Empty, string.Empty, typeColor, fontSize, padding);
    }
    /// <summary>
    /// 添加描述文本容器
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="value">值</param>
    /// <param name="desc">增减描述</param>
    /// <param name="typeColor">类型颜色</param>
    /// <param name="fontSize">文本字号大小，默认22</param>
    protected void AddLabel(string type, string value, string title,
        string desc, string typeColor, int fontSize, float padding)
    {
        // Rows stack downward: each clone is parented to the scroll and placed at -mHeight, then
        // mHeight grows by the row height plus padding. A 30-high row with padding 8 puts the next
        // row at y -38.
        GameObject clone = GameObject.Instantiate(mDescPrefab) as GameObject;
        clone.transform.parent = mDescScroll.transform;
        clone.transform.localScale = Vector3.one;
        clone.transform.localPosition = new Vector3(0,-mHeight);
        clone.transform.localRotation = Quaternion.identity;
        UIItemDescLabel lable = clone.GetComponent<UIItemDescLabel>();
        // The type text is always wrapped in [220e05]; value, title and desc each take typeColor.
        lable.SetData("[220e05]" + type + "[-]",
            typeColor + value + "[-]",typeColor + title + "[-]",
            typeColor + desc + "[-]",fontSize);
        mHeight += lable.size.y + padding;
    }
    /// <summary>
    /// 添加附加属性数值与增减描述文本
    /// </summary>
    /// <param name="value"></param>
    /// <param name="value2"></param>
    protected void AddExtraLabelValue(string value,string value2)
    {
        // Appends value to the name column and value2 to the delta column, adding a newline only
        // when a label already holds text.
        if (mAddDescLabel1.text != string.Empty)
        {
            mAddDescLabel1.text += "\n" + value;
        }
        else
        {
            mAddDescLabel1.text += value;
        }
        if (mAddDescLabel2.text != string.Empty)
        {
            mAddDescLabel2.text += "\n" + value2;
        }
        else
        {
            mAddDescLabel2.text += value2;
        }     
    }
    /// <summary>
    /// 清除显示的属性描述文本
    /// </summary>
    protected void ClearDesc()
    {
        // Passing true also collects inactive rows, so hidden rows are destroyed too.
        UIItemDescLabel[] labels = mDescScroll.GetComponentsInChildren<UIItemDescLabel>(true);
        foreach (UIItemDescLabel label in labels)
        {
            GameObject.Destroy(label.gameObject);
        }
        mHeight = 0;
        // Springs the scroll back to the position recorded in InitView, with strength 10, because
        // new rows start again from offset 0.
        SpringPanel.Begin(mDescScroll.gameObject,mStartPosition, 10);
        mAddDescLabel1.text = string.Empty;
        mAddDescLabel2.text = string.Empty;
        mMaxDescLabel.text = string.Empty;
    }
    /// <summary>
    /// 改变按钮类型
    /// </summary>
    /// <param name="type"></param>
    private void ChangeButtonType(int type)
    {
        // Type 1 shows buttons 0–3 and hides 4–6, type 2 does the reverse, and any other value
        // changes nothing.
        if (type == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                mBtnsWashControl[i].gameObject.SetActive(true);
            }
            for (int i = 4; i < 7; i++)
            {
                mBtnsWashControl[i].gameObject.SetActive(false);
            }
        }
        else if (type == 2)
        {
            for (int i = 0; i < 4; i++)
            {
                mBtnsWashControl[i].gameObject.SetActive(false);
            }
            for (int i = 4; i < 7; i++)
            {
                mBtnsWashControl[i].gameObject.SetActive(true);
            }
            // Button 5 takes the name of button 1, or of button mLastWashCount, so
            // OnClickBtnWashControl runs that button's branch. Its label uses the key InitView
            // gave that button: mLastWashCount 2 copies button 2's name and uses
            // smithy_enchantControll3.
            if (mLastWashCount == 0)
            {
                mBtnsWashControl[5].name = mBtnsWashControl[1].name;
                mLabalWashAgain.text = XmlModel.GetLanguage("smithy_enchantControll2").Replace("\\n", "\n");
            }
            else
            {
                mBtnsWashControl[5].name = mBtnsWashControl[mLastWashCount].name;
                mLabalWashAgain.text = XmlModel.GetLanguage("smithy_enchantControll" + (mLastWashCount+1)).Replace("\\n", "\n");
            }
        }

    }
    /// <summary>
    /// 更新金钱，元宝，洗练石数量
    /// </summary>
    private void UpdateResource()
    {
        // The count returned for this item id is shown as the stone total.
        int num = mGlobalModel.GetItemsCountByID(12030055);
        // A zero count is written straight to the label; a non-zero count tweens to its value over
        // one second, and the two currencies below follow the same rule.
        if (num == 0)
        {
            mLblStoneValue.text = "0";
        }
        else
        {
            UITweenNumber.Begin(mLblStoneValue, num, 1f);
        }
        if (mGlobalModel.User.silver == 0)
        {
            mLblGold.text = mGlobalModel.User.silver.ToString();
        }
        else
        {
            UITweenNumber.Begin(mLblGold, mGlobalModel.User.silver, 1f);
        }
        if (mGlobalModel.User.gold == 0)
        {
            mLblGem.text = mGlobalModel.User.gold.ToString();
        }
        else
        {
            UITweenNumber.Begin(mLblGem, mGlobalModel.User.gold, 1f);
        }
    }
    public void UpdateInfo()
    {
        // Calls before InitView finishes are ignored, since the labels are still unbound.
        if (mIsInit)
        {
            SetEquipAttribute();
        }
    }
    /// <summary>
    /// Setting it does not redraw; the owner calls UpdateInfo afterward.
    /// </summary>
    public ItemValue SelectedItem
    {
        get
        {
            return mSelectedItem;
        }
        set 
        {
            mSelectedItem = value;
        }
    }
}
