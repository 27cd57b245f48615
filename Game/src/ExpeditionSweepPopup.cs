/*
 * Sweeps one expedition map node once or up to ten times, then replays the returned results as
 * rows added every half second. Show creates or reuses the single instance and sets mData, and
 * CommitData loads the node's config into xml, which every button and model handler reads
 * afterwards. Clicks send sweep or buy-times requests through ExpeditionModel, and the popup
 * reacts to the model's sweepMap, SweepFailed and buyTimesSuccess notifications and to resource
 * updates from GlobalModel. Close stops the replay timer and clears the static instance, while
 * OnDestroy removes the observers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionSweepPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The one open popup; Show reuses it while it is set, and Close sets it back to null.
    /// </summary>
    public static ExpeditionSweepPopup mInstance;

    /// <summary>
    /// Called with mData after each successful sweep so the caller can refresh its own view of the
    /// node.
    /// </summary>
    public EventHandler eventHandler;

    private ExpeditionModel mModel;

    /// <summary>
    /// Node being swept; its fight field is the count already used, and it is changed here after
    /// sweeps and resets.
    /// </summary>
    public NpcListValue mData;

    /// <summary>
    /// Last sweep result, read by UpdatePlayTimer while its rows are replayed.
    /// </summary>
    private SweepFightMapValue value;

    /// <summary>
    /// playTimes and index drive the replay: index counts timer ticks, and playTimes is the result
    /// count plus one.
    /// </summary>
    private int playTimes;

    private int index;

    /// <summary>
    /// Config of the node, set in CommitData; fight_times minus mData.fight gives the fights left,
    /// and orders divided by cost_energy gives the affordable sweeps.
    /// </summary>
    private XmlExpeditionMapPos xml;

    private UILabel mLblTitle;

    private UILabel mLblOne;

    private UILabel mLblTen;

    private UILabel mLblTips;

    private UIButton mBtnClose;
    private UIButton mBtnOne;
    private UIButton mBtnTen;

    private UIScrollView mScrollView;
    private UIRenderLayoutBox mLayOut;
    private List<UIExpeditionSweepItemRenderer> mRenders;
    private GameObject mRenderPrefab;

    GlobalModel mGlobalModel;
    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Order changes can alter how many sweeps are affordable, so the Ten label is refreshed
        // whenever they happen.
        mGlobalModel.AddObserver("UpdateResource", OnUpdateOrder);

        mModel = ModelManager.GetModel<ExpeditionModel>();
        mModel.AddObserver("sweepMap", OnSweepMapSuccess);
        mModel.AddObserver("SweepFailed", OnSweepMapFailed);
        mModel.AddObserver("buyTimesSuccess", OnBuyTimesSuccess);

        mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
        mLblOne = UnityHelper.GetLabel(this.transform, "Btn_one/Label");
        mLblTen = UnityHelper.GetLabel(this.transform, "Btn_ten/Label");
        mLblTips = UnityHelper.GetLabel(this.transform, "Lbl_tips");
        mLblTitle.text = XmlModel.GetLanguage("expedition_sweep");
        mLblOne.text = XmlModel.GetLanguage("expedition_sweepOne");
        mLblTips.text = XmlModel.GetLanguage("expedition_saodaotips");

        mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
        mBtnOne = UnityHelper.GetButton(this.transform, "Btn_one");
        mBtnTen = UnityHelper.GetButton(this.transform, "Btn_ten");
        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnOne.onClick, OnClickOne);
        EventDelegate.Add(mBtnTen.onClick, OnClickTen);

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ListSweep");
        mLayOut = UnityHelper.Get<UIRenderLayoutBox>(transform, "ListSweep/List");
        mRenderPrefab = AssetManager.LoadAtModule("ExpeditionSweepItemRenderer", "Expedition");

        mRenders = new List<UIExpeditionSweepItemRenderer>();
        base.Start();
    }

    void OnUpdateOrder( object data)
    {
        // Ten-button count is the smallest of the fights left, the affordable sweeps and 10,
        // floored at 0. For example, fight_times 20, fight 15, orders 37 and cost_energy 6 give
        // min(5, min(6, 10)) = 5.
        var HarvestTimes = Mathf.Max(0, Mathf.Min(xml.fight_times - mData.fight, Mathf.Min(GlobalModel.GetUser().orders / xml.cost_energy, 10)));
        mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), HarvestTimes);
        mBtnTen.isEnabled = HarvestTimes>0;
    }

    void OnClickOne()
    {
        AudioManager.PlayButtonSound();
        // With no fights left, a paid reset is offered instead of a sweep; the shown price is 500
        // once buyTimes reaches 9, otherwise five times the strPrice entry at index buyTimes.
        if (xml.fight_times - mData.fight <= 0)
        {
            if (mModel.buyTimes >= 9)
                Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), 500), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes, null, null, false);
            else
                Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), int.Parse(mModel.strPrice[mModel.buyTimes]) * 5), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes, null, null, false);
        }
        else
        {
            // Too few orders for even one sweep opens the order purchase popup instead.
            if (GlobalModel.GetUser().orders < xml.cost_energy)
            {
                BuyOrdersPopup.Show();
                return;
            }
            // Close stays disabled until the model reports success or failure.
            mBtnClose.isEnabled = false;
            mModel.RequestSweep(mModel.nowMapID, mData.npc_id, mModel.Difficulty, 1);
        }
    }

    void OnClickTen()
    {
        AudioManager.PlayButtonSound();
        if (xml.fight_times - mData.fight <= 0)
        {
            if (mModel.buyTimes >= 9)
                Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), 500), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes, null, null, false);
            else
                Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), int.Parse(mModel.strPrice[mModel.buyTimes]) * 5), XmlModel.GetLanguage("family_hint"), 3, null, sendToBuyTimes, null, null, false);
        }
        else
        {
            // Same count as the Ten label, so the request size matches what the button shows.
            var HarvestTimes = Mathf.Max(0 , Mathf.Min(xml.fight_times - mData.fight,Mathf.Min(GlobalModel.GetUser().orders / xml.cost_energy, 10)));
            if (GlobalModel.GetUser().orders < xml.cost_energy * HarvestTimes )
            {
                BuyOrdersPopup.Show();
                return;
            }
            mBtnClose.isEnabled = false;
            mModel.RequestSweep(mModel.nowMapID, mData.npc_id, mModel.Difficulty, HarvestTimes);
        }
    }

    /// <summary>
    /// Alert callback for the reset offer; only args 1 goes on. Gold is checked against the
    /// strPrice entry at index buyTimes, or against 100 once buyTimes reaches 9. Short gold shows a
    /// pay prompt whose confirm hides modules, opens Pay and closes this popup.
    /// </summary>
    private void sendToBuyTimes(int args)
    {
        if (args == 1)
        {
            if (mModel.buyTimes < 9)
            {
                if (GlobalModel.GetUser().gold < int.Parse(mModel.strPrice[mModel.buyTimes]))
                {

                    Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (int detail) =>
                    {
                        if (detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay", false);
                            OnClickClose();
                        }
                    }, null, null, false);
                    a.LabelYes = XmlModel.GetLanguage("under_pay");
                    return;
                }
                mModel.RequestBuyTimes();
            }
            else
            {
                if (GlobalModel.GetUser().gold < 100)
                {

                    Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (int detail) =>
                    {
                        if (detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay", false);
                            OnClickClose();
                        }
                    }, null, null, false);
                    a.LabelYes = XmlModel.GetLanguage("under_pay");
                    return;
                }
                mModel.RequestBuyTimes();
            }
        }
    }

    /// <summary>
    /// Starts a new replay; any running timer is stopped and old rows are destroyed first, so two
    /// replays never interleave.
    /// </summary>
    void OnSweepMapSuccess(object data)
    {
        mLblTips.gameObject.SetActive(false);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);
        value = data as SweepFightMapValue;
        playTimes = value.resultVO.Length + 1;
        index = 0;

        if (mRenders != null && mRenders.Count > 0)
        {
            for (int i = 0; i < mRenders.Count; i++)
            {
                Destroy(mRenders[i].gameObject);
            }
            mRenders.Clear();
        }

        // Puts the list content back at its start position before new rows are added.
        mLayOut.transform.localPosition = new Vector3(0, 142f);
        mLayOut.Layout();

        // The first row shows at once, and the timer then adds one row every 0.5 seconds until
        // UpdatePlayTimer removes itself.
        UpdatePlayTimer();
        UpdateManager.GetInstance().AddTimerHandler(UpdatePlayTimer, 0.5f, -1);
        // The Ten button is set again below from the new count, so only the One button stays off
        // until the replay ends.
        mBtnOne.isEnabled = false;
        mBtnTen.isEnabled = false;
        // Adds the sweeps just done, e.g. fight 15 plus 5 results gives 20, before the caller is
        // notified and the Ten count is recomputed.
        mData.fight += value.resultVO.Length;
        if (eventHandler != null)
        {
            eventHandler(mData);
        }
        var HarvestTimes = Mathf.Max(0, Mathf.Min(xml.fight_times - mData.fight, Mathf.Min(GlobalModel.GetUser().orders / xml.cost_energy, 10)));
        mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), HarvestTimes);
        mBtnTen.isEnabled = HarvestTimes > 0;
        if (mData.fight >= xml.fight_times || HarvestTimes == 0)
        {
            mBtnTen.isEnabled = false;
        }
        else
        {
            mBtnTen.isEnabled = true;
        }

        mBtnClose.isEnabled = true;
    }

    /// <summary>
    /// Only Close is re-enabled; the rest of the popup is left as it was.
    /// </summary>
    void OnSweepMapFailed(object data)
    {
        mBtnClose.isEnabled = true;
    }

    void OnBuyTimesSuccess(object data)
    {
        // A bought reset clears the used count, so the Ten count is recomputed from the full
        // fight_times.
        mData.fight  = 0;
        var HarvestTimes = Mathf.Max(0, Mathf.Min(xml.fight_times - mData.fight, Mathf.Min(GlobalModel.GetUser().orders / xml.cost_energy, 10)));
        mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), HarvestTimes);
        mBtnTen.isEnabled = HarvestTimes > 0;
    }

    /// <summary>
    /// Each tick adds one row. With 3 results playTimes is 4: ticks 1 to 3 add results 0 to 2 with
    /// indices 1 to 3, tick 4 adds index 20004 carrying result 2 again, and tick 5 adds index 10005
    /// with no result, re-enables the buttons and removes the timer. Any later tick only removes
    /// the timer.
    /// </summary>
    private void UpdatePlayTimer()
    {
        index ++;
        if (index > playTimes + 1)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);
            return;
        }

        if (index == playTimes + 1)
        {
            FightMapResultData data2 = new FightMapResultData();
            // The +10000 and +20000 offsets keep these two rows apart from the numbered result
            // rows.
            data2.index = index + 10000;
            OnRecvSucceed(data2);

            mBtnOne.isEnabled = true;
            var HarvestTimes = Mathf.Max(0, Mathf.Min(xml.fight_times - mData.fight, Mathf.Min(GlobalModel.GetUser().orders / xml.cost_energy, 10)));
            if (mData.fight >= xml.fight_times || HarvestTimes == 0)
            {
                mBtnTen.isEnabled = false;
            }
            else
            {
                mBtnTen.isEnabled = true;
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);
        }
        else if (index == playTimes)
        {
            FightMapResultData data = new FightMapResultData();
            data.index = index + 20000;
            data.value = value.resultVO[index - 2];
            OnRecvSucceed(data);
        }
        else
        {
            FightMapResultData data1 = new FightMapResultData();
            data1.index = index;
            data1.value = value.resultVO[index - 1];
            OnRecvSucceed(data1);
        }
    }


    /// <summary>
    /// Adds one row under the layout box; it is kept in mRenders so the next sweep can destroy it.
    /// </summary>
    void OnRecvSucceed(FightMapResultData data)
    {
        GameObject go = GameObject.Instantiate(mRenderPrefab);
        go.transform.parent = mLayOut.transform;
        // Local position and scale are reset after parenting so the row sits where the layout box
        // places it.
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        var render = go.GetComponent<UIExpeditionSweepItemRenderer>();
        mRenders.Add(render);
        render.Data = data;
        render.Validate();
        mLayOut.Layout();
        UpdateScroll();
    }


    /// <summary>
    /// Once the rows are taller than 450 units, the view is set from the bottom-left pivot,
    /// otherwise from the top-left; bounds are invalidated first so the newest row is counted.
    /// </summary>
    void UpdateScroll()
    {
        if (mLayOut.bounds.size.y > 450)
        {
            var offset = NGUIMath.GetPivotOffset(UIWidget.Pivot.BottomLeft);
            mScrollView.InvalidateBounds();
            mScrollView.SetDragAmount(offset.x, 1 - offset.y, false);
        }
        else
        {
            var offset = NGUIMath.GetPivotOffset(UIWidget.Pivot.TopLeft);
            mScrollView.InvalidateBounds();
            mScrollView.SetDragAmount(offset.x, offset.y, false);
        }
    }

    /// <summary>
    /// Loads xml for mData's npc_id, which later handlers depend on, and sets the Ten label and
    /// button from the same capped count as OnUpdateOrder.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            xml = XmlModel.Get("XmlExpeditionMapPos", mData.npc_id) as XmlExpeditionMapPos;
            var strHpar = Mathf.Max(0, Mathf.Min(xml.fight_times  - mData.fight, Mathf.Min(GlobalModel.GetUser().orders / xml.cost_energy, 10)));
            mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), strHpar);

            if (mData.fight >= xml.fight_times || strHpar == 0)
            {
                mBtnTen.isEnabled = false;
            }
            else
            {
                mBtnTen.isEnabled = true;
            }
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true,parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// Reuses an open popup by replacing its handler and data, or loads and opens a new one.
    /// </summary>
    public static void Show(NpcListValue data,EventHandler handler=null,Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject popup = AssetManager.LoadAtModule("ExpeditionSweepPopup", "Expedition");
            GameObject go = GameObject.Instantiate(popup) as GameObject;
            mInstance = go.GetComponent<ExpeditionSweepPopup>();
            mInstance.Open(parent);
        }
        mInstance.eventHandler = handler;
        mInstance.mData = data;
        mInstance.InvalidNow();
    }

    void OnClickClose()
    {
        Hide();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    /// <summary>
    /// Observers are removed here rather than in Close, so they stay registered until the object is
    /// destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        BattleWinPopup.isPlay = false;
        if (mModel != null)
        {
            mModel.RemoveObserver("sweepMap", OnSweepMapSuccess);
            mModel.RemoveObserver("buyTimesSuccess", OnBuyTimesSuccess);
            mModel.RemoveObserver("SweepFailed", OnSweepMapFailed);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateOrder);
        }

    }
}
