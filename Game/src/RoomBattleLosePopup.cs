/*
 * Defeat popup for a room battle. Show loads the prefab, adds it through PopupManager, stores the
 * lose-army data with SetData and sets the callback. CommitData runs the timed entrance: the
 * defeat sprite fades in from 0.5 s, the tips slide to y -80 from 1.2 s and the buttons appear at
 * 1.8 s. Confirm and again both go through Close, which passes 0 or 1 to eventHandler and then
 * removes the popup.
 */
using System;
using UnityEngine;

public class RoomBattleLosePopup : UIAutoCommitBehaviour
{
    UISprite mLose;
    GameObject mTipsPanel;
    GameObject mButtons;
    UIButton mBtnConfirm;
    UIButton mBtnAgain;
    /// <summary>
    /// Gets 0 from confirm and 1 from again; RoomBattleController.CloseResult treats 0 as close and
    /// 1 as replay.
    /// </summary>
    public EventHandler eventHandler;
    BattleLoseArmyValue mData;
    BattleModel mBattleModel;

    public GameObject tipsPanel
    {
        get { return mTipsPanel; }
    }

    protected override void Start()
    {
        AudioManager.GetInstance().PlayMusic("battle_defeat", false,false);
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mLose = UnityHelper.GetSprite(transform, "Lose");
        mTipsPanel = UnityHelper.GetObject(transform, "Tips");
        UnityHelper.GetLabel(mTipsPanel.transform, "Label").text = XmlModel.GetLanguage("battle_roomlose");
        mButtons = UnityHelper.GetObject(transform, "Buttons");
        mBtnConfirm = UnityHelper.GetButton(mButtons.transform, "btnConfirm");
        EventDelegate.Add(mBtnConfirm.onClick, delegate
        {
            AudioManager.PlayButtonSound();
            Close(0);
        });
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        mBtnAgain = UnityHelper.GetButton(mButtons.transform, "btnAgain");
        EventDelegate.Add(mBtnAgain.onClick, delegate
        {
            AudioManager.PlayButtonSound();
            Close(1);
        });
        UnityHelper.GetLabel(mBtnAgain.transform, "Label").text = XmlModel.GetLanguage("battle_replay");
        base.Start();
    }

    protected override void CommitData()
    {
        UIDelayCall.Begin(gameObject, 1.8f, delegate
        {
            mButtons.SetActive(true);
        });
        TweenAlpha tween = TweenAlpha.Begin(mLose.gameObject, 1f, 1f);
        tween.method = UITweener.Method.EaseOut;
        tween.delay = 0.5f;
        TweenPosition pos = TweenPosition.Begin(mTipsPanel.gameObject, 0.5f, new Vector3(0, -80f));
        pos.method = UITweener.Method.EaseOut;
        pos.delay = 1.2f;
    }

    /// <summary>
    /// A null data leaves mData as it was, but InvalidNow is still called.
    /// </summary>
    public void SetData(BattleMapResultValue data)
    {
        if (data != null)
        {
            mData = data.losearmy;
        }
        InvalidNow();
    }

    void Close(int type)
    {
        if (eventHandler != null)
        {
            eventHandler(type);
        }
        // The handler runs before the popup is removed.
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(BattleMapResultValue vo, EventHandler eventHandler = null, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("RoomBattleLosePopup", "RoomBattle");
        GameObject clone = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(clone, true,false,parent);
        RoomBattleLosePopup popup = clone.GetComponent<RoomBattleLosePopup>();
        popup.SetData(vo);
        // Set after SetData, so the handler is only used by later button clicks.
        popup.eventHandler = eventHandler;
    }
}
