/*
 * Shows the defeat popup after a lost battle and reports the player's choice back to whoever
 * opened it. Show instantiates the prefab, registers it with PopupManager, passes the result and
 * replay flag to SetData, then stores the caller's handler. Start looks up the widgets, wires the
 * confirm, replay and tip links, and filters the tips by player level before calling base.Start.
 * CommitData reads the fields SetData stored and the shared BattleModel battle type to decide what
 * is visible and to start the entrance tweens. Every exit goes through Close, which passes 0 for
 * confirm or a tip link and 1 for replay.
 */
using UnityEngine;

public class BattleLosePopup : UIAutoCommitBehaviour
{
    public EventHandler eventHandler;

    private UILabel mLbLose;
    private UISprite mLose;
    private GameObject mTipsPanel;
    private GameObject mButtons;
    private UIButton mBtnConfirm;
    private UIButton mBtnAgain;
    private bool mCanReplay;
    private BattleLoseArmyValue mData;
    private BattleModel mBattleModel;

    public GameObject tipsPanel
    {
        get
        {
            return mTipsPanel;
        }
    }

    protected override void Start()
    {
        AudioManager.GetInstance().PlayMusic("battle_defeat", false, false);
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mLose = UnityHelper.GetSprite(transform, "Lose");
        mLbLose = UnityHelper.GetLabel(mLose.transform, "lbLose");
        mTipsPanel = UnityHelper.GetObject(transform, "Tips");
        UnityHelper.GetLabel(mTipsPanel.transform, "Label").text = XmlModel.GetLanguage("battle_losetips");
        UnityHelper.Get<UIGrid>(mTipsPanel.transform, "Navigations").enabled = true;
        mButtons = UnityHelper.GetObject(transform, "Buttons");
        mBtnConfirm = UnityHelper.GetButton(mButtons.transform, "btnConfirm");
        EventDelegate.Add(mBtnConfirm.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            Close(0);
        });
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        mBtnAgain = UnityHelper.GetButton(mButtons.transform, "btnAgain");
        EventDelegate.Add(mBtnAgain.onClick, delegate ()
        {
            AudioManager.PlayButtonSound();
            Close(1);
        });
        UnityHelper.GetLabel(mBtnAgain.transform, "Label").text = XmlModel.GetLanguage("battle_replay");

        // Each clickable tip is a BoxCollider under the Tips panel, including inactive ones, and
        // its position in this array picks both its text key and its level rule below.
        BoxCollider[] tipList = mTipsPanel.GetComponentsInChildren<BoxCollider>(true);
        int lv = GlobalModel.GetUser().level;
        // Example at level 20: tips 0, 5, 6, 7 and 8 are shown, and 1, 3 and 4 are hidden because
        // 4 needs level 24. Tip 2 is hidden at every level, and any index above 8 stays hidden
        // because visible starts false.
        for (int i = 0; i < tipList.Length; i++)
        {
            UnityHelper.GetLabel(tipList[i].transform, "Label").text = XmlModel.GetLanguage("battle_losetip" + i);
            UIEventListener.Get(tipList[i].gameObject).onClick = OnClickTips;

            bool visible = false;
            switch (i)
            {
                case 0:
                    visible = lv >= 17 && lv < 65;
                    break;
                case 1:
                    visible = lv >= 65;
                    break;
                case 2:
                    visible = false;
                    break;
                case 3:
                    visible = lv >= 55;
                    break;
                case 4:
                    visible = lv >= 24;
                    break;
                case 5:
                    visible = lv >= 20;
                    break;
                case 6:
                    visible = lv >= 8;
                    break;
                case 7:
                    visible = lv >= 8;
                    break;
                case 8:
                    visible = lv >= 8 && lv < 24;
                    break;
            }

            tipList[i].gameObject.SetActive(visible);
        }
        base.Start();
    }

    protected override void CommitData()
    {
        // Timing: the buttons appear at 1.8s, the lose sprite fades to full alpha over 1s starting
        // at 0.5s, and the tips slide to y = -80 over 0.5s starting at 1.2s.
        UIDelayCall.Begin(gameObject, 1.8f, delegate ()
        {
            mButtons.SetActive(true);
        });
        TweenAlpha tw = TweenAlpha.Begin(mLose.gameObject, 1.0f, 1.0f);
        tw.method = UITweener.Method.EaseOut;
        tw.delay = 0.5f;

        TweenPosition tp = TweenPosition.Begin(mTipsPanel.gameObject, 0.5f, new Vector3(0, -80f));
        tp.method = UITweener.Method.EaseOut;
        tp.delay = 1.2f;
        mBtnAgain.gameObject.SetActive(mCanReplay);
        // Tips are not shown during report playback.
        mTipsPanel.SetActive(mBattleModel.battleType != BattleType.BATTLE_REPORT);
        // The back-order text needs loss-army data from SetData and is suppressed for underground
        // palace and farm battles, so in every other case the label is cleared.
        if (mData != null && mBattleModel.battleType!=BattleType.BATTLE_UNDERPALACE && mBattleModel.battleType != BattleType.BATTLE_FARM)
        {
            mLbLose.text = XmlModel.GetLanguage("battle_loseBackOrder");
        }
        else
        {
            mLbLose.text = string.Empty;
        }
    }

    public void OnClickTips(GameObject go)
    {
        // The popup closes with type 0 first, so the caller's handler runs before the linked
        // module window opens.
        Close(0);
        // A tip object's name is a module name followed by one digit. For example, "Shop2" opens
        // module "Shop" at index 2. Only the last character is parsed, so indices are limited to
        // 0–9, and a name not ending in a digit makes int.Parse throw.
        int index = int.Parse(go.name.Substring(go.name.Length - 1));
        string moduleName = go.name.Substring(0, go.name.Length - 1);
        Window.Show(moduleName, index);
        UnderBattlePopup.Hide();
    }

    public void SetData(BattleMapResultValue data, bool canReplay)
    {
        // With null data mData keeps its earlier value, which is null on a freshly shown popup, so
        // the back-order text stays hidden.
        if (data != null)
        {
            mData = data.losearmy;
        }
        mCanReplay = canReplay;
        InvalidNow();
    }

    private void Close(int type)
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke(type);
        }
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(BattleMapResultValue vo, EventHandler eventHandler = null, bool canRepaly = true, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("BattleLosePopup", "Battle");
        GameObject go = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, false, parent);
        BattleLosePopup script = go.GetComponent<BattleLosePopup>();
        // SetData runs before eventHandler is assigned, but the handler is only read by Close,
        // which needs a click.
        script.SetData(vo, canRepaly);
        script.eventHandler = eventHandler;
    }
}
