/*
 * Runs a betting slot machine in an activity tab. Bet buttons add coins through OnSlot, which caps
 * the total at MAXSLOT and at the gold held. Dragging the start button then sends the bet. The
 * "StartSlot" reply gives each reel's symbol, and OnStartSlot spins every reel panel up and
 * springs it to that symbol after staggered delays. A delayed OnFinishRoll reports a win when the
 * first three reels match, then calls OnReset, which re-enables the controls and reloads gold. The
 * bet, spin, reset and resource-push handlers all share mGold and mAllGold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 活动中老虎机视图 
/// </summary>
public class ActivitySlotMachineView : TabView {
    /// <summary>
    /// Upper limit for the total bet held in mGold.
    /// </summary>
    public const int MAXSLOT = 9999;
    /// <summary>
    /// Height of one symbol along a reel. Reel stop positions are multiples of this value.
    /// </summary>
    public const int ITEMWIDTH = 130;//条目的宽度

    public UIPanel[] slotPanels;    //老虎机的滚动列表

    private UILabel mLbTips;    //提示信息
    /// <summary>
    /// Keyed as "panel-item", so "1-3" is the fourth renderer in the second reel panel.
    /// </summary>
    private Dictionary<string, UIItemRenderer> mAllSlots;   //所有的滚动列表项
    private int mGold;      //使用的金币数量
    /// <summary>
    /// Gold left after the current bet. OnSlot clamps each new bet against it.
    /// </summary>
    private int mAllGold;      
    private UILabel mLbGold;//使用金币数量的Label
    private UILabel mLbAllGold; //拥有金币数量的Label
    private UIButton[] mBtnSlots;   //投币按钮数组
    private UIButton mBtnReset; //重置按钮
    private UIButton mBtnTips;  //游戏提示按钮
    private UIButton mStartBtn; //开始滚动按钮
    private UIAnimation mStartBtnAnim;  //开始按钮动画
    

    private TigerMachineListValue mData;   //活动数据
    private TigerChooseValue mChooseData;  //本次滚动数据

    private ActivityModel mModel;
    private GlobalModel mGlobalModel;
    private UIListContent mLightList;
    /// <summary>
    /// True from the spin reply until OnReset runs. OnDestroy checks it to settle a spin still in
    /// progress.
    /// </summary>
    private bool mIsSlotStart = false;//是否正在滚动中

    protected override void Start()
    {
        base.Start();
        mAllSlots = new Dictionary<string, UIItemRenderer>();

        mModel = ModelManager.GetModel<ActivityModel>();
        mModel.AddObserver("OpenSlot", OnOpenView);
        mModel.AddObserver("StartSlot", OnStartSlot);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", OnUpdateGold);

        mAllGold = mGlobalModel.User.gold;

        mLbTips = UnityHelper.GetLabel(transform, "TipsScrollView/lbTips");

        for (var i = 0; i < slotPanels.Length; i++)
        {
            var itemRenders = slotPanels[i].GetComponentsInChildren<UIItemRenderer>();
            for (var j = 0; j < itemRenders.Length; j++)
            {
                mAllSlots.Add(i + "-" + j, itemRenders[j]);
            }
        }

        var trf = UnityHelper.GetObject(transform, "BottomView/SlotMachine").transform;
        mLbAllGold = UnityHelper.GetLabel(trf, "Own/Label");
        mLbGold = UnityHelper.GetLabel(trf, "Bets/Label");
        mBtnReset = UnityHelper.GetButton(trf, "btnReset");
        UnityHelper.GetLabel(mBtnReset, "Label").text = XmlModel.GetLanguage("activity_slotreset");
        EventDelegate.Add(mBtnReset.onClick, OnReset);

        mStartBtn = UnityHelper.GetButton(trf, "StartBtn");

        UIEventTrigger triger = mStartBtn.gameObject.GetComponent("UIEventTrigger") as UIEventTrigger;
        // A spin starts when a drag on the start button ends, not on a click.
        EventDelegate.Add(triger.onDragEnd, OnStart);

        UIAnimation anim = mStartBtn.gameObject.GetComponent("UIAnimation") as UIAnimation;
        mStartBtnAnim = anim;

        mBtnTips = UnityHelper.GetButton(transform, "BottomView/btnTips");
        EventDelegate.Add(mBtnTips.onClick, OnShowTips);

        mBtnSlots = UnityHelper.GetObject(transform, "BottomView/SlotButtons").GetComponentsInChildren<UIButton>();
        foreach (var btn in mBtnSlots)
        {
            UIEventListener.Get(btn.gameObject).onClick = OnSlotGold;
        }

        mLightList = UnityHelper.GetComponent(trf, "lightView/ListContent", "UIListContent") as UIListContent;
        mLightList.ItemRenderer = LoadItemAtModule("SlotLightItemRender", "Activity");
        
        // Runs before any data arrives. OnSlot(0) sets the bet label to 0 and the gold label to
        // the user's current gold.
        OnReset();
        mModel.RequestOpenTigerMachine();

    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenSlot", OnOpenView);
            mModel.RemoveObserver("StartSlot", OnStartSlot);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateGold);
        }

        // If the view is destroyed mid-spin, the result is shown at once and the pending delayed
        // call is removed, so it cannot fire later.
        if (mIsSlotStart)
        {
            OnFinishRoll();
        }
        UpdateManager.GetInstance().RemoveDelayCall(OnFinishRoll);
    }
    /// <summary>
    /// 加载视图数据
    /// </summary>
    /// <param name="data">老虎机数据.</param>
    private void OnOpenView(object data)
    {
        mData = data as TigerMachineListValue;
        
        var tsData = mTabData as ActTabData;
        mLbTips.text = string.Format(XmlModel.GetLanguage("activity_slot_time"), tsData.stime, tsData.etime, mData.active_desc).Replace("\\n","\n");
        // Entry i of chooselist goes into renderer i of every panel, so all reels show the same
        // symbols in the same order. Renderers beyond the list keep their old data.
        for (var i = 0; i < mData.chooselist.Length; i++)
        {
            for (var j = 0; j < slotPanels.Length; j++)
            {
                var path = j + "-" + i;
                if (mAllSlots.ContainsKey(path))
                {
                    mAllSlots[path].Data = mData.chooselist[i];
                }
            }
        }

        // Needs at least as many bet buttons as votetype entries. Each button label shows that
        // entry's gold cost.
        for (int i = 0; i < mData.votetype.Length; i++)
        {
            var value = mData.votetype[i];
            mBtnSlots[i].GetComponentInChildren<UILabel>().text = string.Format(XmlModel.GetLanguage("activity_slot"), value.gold).Replace("\\n","\n");
            mBtnSlots[i].GetComponentInChildren<UIAddSpriteAtLabel>().Refresh();
        }
    }
    /// <summary>
    /// 重置状态
    /// </summary>
    private void OnReset()
    {
        // OnReset also runs from Start and after each spin, so the sound plays then as well.
        AudioManager.PlayButtonSound();
        foreach (var btn in mBtnSlots)
        {
            btn.isEnabled = true;
        }
        mIsSlotStart = false;
        mBtnReset.isEnabled = true;
        PlayLightAnimation(false);
        mStartBtn.isEnabled = true;
        mGold = 0;
        mAllGold = GlobalModel.GetUser().gold;
        OnSlot(0);
    }
    /// <summary>
    /// 显示Tips
    /// </summary>
    private void OnShowTips()
    {
        AudioManager.PlayButtonSound();
        SlotMachinePopup.Show(mData.chooselist);
    }
    /// <summary>
    /// 点击投币按钮
    /// </summary>
    /// <param name="go">按钮对象.</param>
    private void OnSlotGold(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Bet buttons are named by a 1-based number. The button named "2" bets votetype[1].gold,
        // parsed from a string.
        var index = int.Parse(go.name);
        OnSlot(int.Parse(mData.votetype[index - 1].gold));
    }
    
    private void OnSlot(int num)
    {
        // Example: with mGold at 9950 and num 100, num becomes 49. If only 30 gold remain, the
        // check below lowers it to 30.
        if (mGold + num > MAXSLOT)
        {
            num = MAXSLOT - mGold;
        }

        // With no gold left, any positive bet opens an alert instead of betting. Choosing option 1
        // hides the current modules and opens "Pay".
        if (mAllGold == 0 && num > 0)
        {
            var alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null,
                2, null, (int Detail) =>
                {
                    if (Detail == 1)
                    {
                        ModuleManager.Hide();
                        ModuleManager.Show("Pay", false);
                    }
                });
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
            return;
        }

        // 与拥有金币比较
        if (num > mAllGold)
        {
            num = mAllGold;
        }

        // Positive bets update the totals at once, so the next tap is clamped against them, and
        // their labels only when the scale tween finishes. A zero bet, as sent by OnReset, updates
        // both at once.
        if (num > 0)
        {            
            mGold += num;
            mAllGold -= num;
            var tween = TweenScale.Begin(mLbGold.gameObject, 0.6f, new Vector3(2, 2));
            tween.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tween.onFinished, ()=>{
				mLbGold.text=mGold.ToString();
                mLbAllGold.text = mAllGold.ToString();
                mLbGold.transform.localScale = Vector3.one;
            }, true);
        }
        else
        {
            mGold += num;
			mLbGold.text=mGold.ToString();
            mAllGold -= num;
            mLbAllGold.text = mAllGold.ToString();
        }
    }
    /// <summary>
    /// 开始滚动
    /// </summary>
    private void OnStart()
    {
        // Without a bet, a short tip is shown and no request is sent.
        if (mGold > 0)
        {
            AudioManager.PlayButtonSound();
            mStartBtn.isEnabled = false;
            mStartBtnAnim.Play();
            // The server reply returns as "StartSlot" and is handled by OnStartSlot.
            mModel.RequestTigerAward(mGold);

        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("activity_slottips"), null, 1.5f, 888);
        }
    }
    /// <summary>
    /// 开始滚动返回
    /// </summary>
    /// <param name="data">滚动数据.</param>
    private void OnStartSlot(object data)
    {
        mIsSlotStart = true;
        mChooseData = data as TigerChooseValue;
        for (var i = 0; i < slotPanels.Length; i++)
        {

            //先回到最上方
            SpringPanel.Begin(slotPanels[i].gameObject, slotPanels[i].transform.localPosition + new Vector3(0, 16 * ITEMWIDTH * 10), 0.1f);
            // Reel i stops after a delay of 2 * (i + 1), which gives 2, 4 and 6 for three reels.
            // The delayed call receives the panel object.
            UpdateManager.GetInstance().DelayCall(obj =>
            {
                //再滚动到目标位置
                var go = obj as GameObject;
                if (go == null)
                {
                    return;
                }
                // Reel panels are named by a 1-based number, which indexes choose. Because the
                // spring strength is 10f / index, later reels settle more slowly.
                var index = int.Parse(go.name);
                // cycleOffset is the offset within the current 8-symbol cycle. target is where the chosen
                // symbol sits, using 1-based choose values. Example: at y 2500, cycleOffset is 420 and
                // time is 2. For choose 3, target is 260. Because 420 > 260, the reel moves ahead
                // to 3*1040+260 = 3380.
                var cycleOffset = (int)go.transform.localPosition.y % (8 * ITEMWIDTH);
                var target = (mChooseData.choose[index - 1] - 1) * ITEMWIDTH;
                var time = (int)go.transform.localPosition.y / (8 * ITEMWIDTH);
                if (cycleOffset > target)
                {
                    time = (time + 1) * 8 * ITEMWIDTH + target;
                }
                else
                {
                    time = time * 8 * ITEMWIDTH + target;
                }
                SpringPanel.Begin(go, new Vector3(go.transform.localPosition.x, time), 10f / index);
            }, (i + 1) * 2, slotPanels[i].gameObject);
            
        }

        // Bet and reset buttons stay disabled for the whole spin. OnStart has already disabled the
        // start button.
        foreach (var btn in mBtnSlots)
        {
            btn.isEnabled = false;
        }
        mBtnReset.isEnabled = false;

        // The result comes after a delay of 7, after the last reel's stop call.
        UpdateManager.GetInstance().DelayCall(OnFinishRoll, 7);
        PlayLightAnimation(true);

    }
    /// <summary>
    /// 滚动结束
    /// </summary>
    private void OnFinishRoll()
    {
        // Only the first three choose values are compared. The win is num times mGold, read before
        // OnReset zeroes mGold. For num 5 and a bet of 200, the alert appends 1000.
        if (mChooseData.choose[0] == mChooseData.choose[1] && mChooseData.choose[1] == mChooseData.choose[2])
        {
            Alert.Show(XmlModel.GetLanguage("activity_slotgongxi") + mChooseData.num * mGold, string.Empty);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("activity_slotjixu"), null, 1.5f, 888);
        }
        OnReset();
    }

    /// <summary>
    /// Takes the gold value from a resource push. The labels keep their text until the next bet or
    /// reset.
    /// </summary>
    private void OnUpdateGold(object data)
    {
        foreach (var res in data as PushResourceValue[])
        {
            if (res.type == "gold")
            {
                mAllGold = res.value;
            }
        }
    }

    /// <summary>
    /// Replaces the light list data with one entry per existing child, either all playing or all
    /// stopped.
    /// </summary>
    private void PlayLightAnimation(bool isPlay)
    {
        var values = new ListCollection();
        for (int i = 0; i < mLightList.childrenCount; i++)
        {
            var data = new SlotLightValue();
            data.id = i;
            data.isPlay = isPlay;
            values.Add(data);
        }
        mLightList.DataProvider = values;
    }
}
