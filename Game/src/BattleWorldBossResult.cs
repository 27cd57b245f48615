/*
 * Shows the result popup after a world-boss battle: the rewards that are not filtered out, the
 * kill_hp value and two buttons. Show instantiates the prefab, registers it with PopupManager and
 * passes the data to SetData. Invalidate looks up the child widgets and wires the buttons once,
 * guarded by mInvalidate, so it does not matter whether SetData or Unity's Start runs first.
 * CommitData fills the list, tweens the panel in and reveals the buttons after a delay. Close
 * reports 0 for confirm or 1 for again to eventHandler before removing the popup.
 */
using UnityEngine;

public class BattleWorldBossResult : Script
{
    public static bool isPlay;

    public EventHandler eventHandler;
    private object mData;
    private GameObject mRewardPanel;
    private UIListContent mItemList;
    private GameObject mButtons;
    private UIButton mBtnConfirm;
    private UIButton mBtnAgain;
    private UILabel mLabel;
    private UILabel mNumber;
    private BattleModel mBattleModel;
    /// <summary>
    /// Set at the end of Invalidate; without this guard, a second Invalidate would add a second
    /// copy of each onClick delegate.
    /// </summary>
    private bool mInvalidate;

    protected override void Start()
    {
        // Show calls SetData right after instantiation, so Invalidate has usually run already when
        // Unity calls Start.
        if (!mInvalidate) Invalidate();
    }

    private void Invalidate()
    {
        mRewardPanel = UnityHelper.GetObject(transform, "Reward");
        mItemList = UnityHelper.Get<UIListContent>(mRewardPanel.transform, "ItemScrollView/ListContent");
        mItemList.ItemRenderer = AssetManager.LoadAtControls("ItemNameRender");
        mItemList.eventHandler = OnClickItem;
        mLabel = UnityHelper.GetLabel(transform, "Reward/Label");
        mLabel.text = XmlModel.GetLanguage("battle_damage");
        mNumber = UnityHelper.GetLabel(transform, "Reward/Number");
        mButtons = UnityHelper.GetObject(transform, "Buttons");
        mBtnConfirm = UnityHelper.GetButton(transform, "Buttons/btnConfirm");
        EventDelegate.Add(mBtnConfirm.onClick, delegate { AudioManager.PlayButtonSound(); Close(0); });
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        mBtnAgain = UnityHelper.GetButton(transform, "Buttons/btnAgain");
        EventDelegate.Add(mBtnAgain.onClick, delegate { AudioManager.PlayButtonSound(); Close(1); });
        UnityHelper.GetLabel(mBtnAgain.transform, "Label").text = XmlModel.GetLanguage("battle_replay");
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mInvalidate = true;
    }

    protected void OnDestroy()
    {
        // Clears the BattleWinPopup flag that CommitData sets once the buttons appear.
        BattleWinPopup.isPlay = false;
    }

    private void CommitData()
    {
        // With no data, the reward panel is hidden and the buttons appear at once, with no tween.
        if (mData != null)
        {
            ListCollection list = new ListCollection();
            if (mData is BattleMapResultValue)
            {
                BattleMapResultValue vo = mData as BattleMapResultValue;
                if (vo.rewardinfo != null)
                {
                    for (int i = 0; i < vo.rewardinfo.Length; i++)
                    {
                        // Entries with bid 16, 17 or 18 are left out of the list; any other bid is
                        // shown.
                        if (vo.rewardinfo[i].bid > 15 && vo.rewardinfo[i].bid < 19)
                        {
                            continue;
                        }
                        list.Add(vo.rewardinfo[i]);
                    }
                }
                // Only a BattleMapResultValue fills the list and damage label; any other non-null
                // object still gets the tween and delayed buttons, with an empty list.
                mItemList.DataProvider = list;
                mNumber.text = vo.kill_hp.ToString();
            }
            var tween = TweenPosition.Begin(mRewardPanel, 0.5f, new Vector3(0, 20f));
            tween.method = UITweener.Method.EaseOut;
            tween.delay = 0.5f;
            // The delay of 1 equals the tween's 0.5 delay plus its 0.5 duration, so the buttons
            // appear as the panel stops moving.
            UpdateManager.GetInstance().DelayCall(delegate
            {
                mButtons.SetActive(true);
                BattleWinPopup.isPlay = true;
            }, 1);
        }
        else
        {
            mRewardPanel.gameObject.SetActive(false);
            mButtons.SetActive(true);
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "Select")
        {
            ItemDescPopup.Show(data, null, 1);
        }
    }

    public void SetData(object data)
    {
        mData = data;
        if (!mInvalidate) Invalidate();
        CommitData();
    }

    private void Close(int type)
    {
        // The handler runs before the popup is removed, so it can still read this component.
        if (eventHandler != null) eventHandler(type);
        PopupManager.RemovePopup(gameObject, true);
        AudioManager.PlayCloseSound();
    }

    public static void Show(object data, EventHandler eventHandler = null, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("BattleWorldBossResult", "Battle");
        GameObject instance = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(instance, true, false, parent);
        var battleResult = instance.GetComponent<BattleWorldBossResult>();
        // SetData runs before eventHandler is assigned; this causes no problem because the handler
        // is only read later, in Close, when a button is clicked.
        battleResult.SetData(data);
        battleResult.eventHandler = eventHandler;
    }
}
