/*
 * Shows a family boss's level, HP bar, countdown, damage ranking and the player's own damage per
 * attack, and lets the player act on it through its buttons. Show creates one shared popup and
 * stores the map cell, while Start looks up the widgets, fills in localized text, wires the
 * buttons, subscribes to the family model and requests the boss info. When the model's
 * notification arrives, the result is stored and CommitData redraws everything and, if the fight
 * is running, restarts a countdown timer. OnDestroy unregisters the timer and the observer.
 */
using UnityEngine;
using System;


public class FamilyBossDetailPopup : Popup
{
    /// <summary>
    /// Shared by every call to Show; a new popup is only created while this is null, and
    /// OnClickClose resets it.
    /// </summary>
    private static FamilyBossDetailPopup mInstance;
    private FamilyModel mModel;
    private UIListContent mListContent;
    private UIListContent mListContent2;
    private UIProgressBar mProgressBar;
    private UILabel mLblProgressBar;
    private UILabel mLblLevel;
    private UILabel mLblTimer;
    private UIButton mBtnAttack;
    private UILabel mLblAttack;
    private UILabel mLblAttackNum;
    /// <summary>
    /// Written by Show and later handed to the expedition view when the player attacks.
    /// </summary>
    private BigMapInfoListValue mCellData;
    /// <summary>
    /// Stays null until the first boss info reply arrives; CommitData does nothing while it is
    /// null.
    /// </summary>
    private PresultFamilyBossValue mData;
    private ListCollection mListCollection;
    private ListCollection mListCollection2;
    /// <summary>
    /// Countdown value copied from ctime in CommitData and lowered by one on each UpdateTimer tick.
    /// </summary>
    private int mTime;
    private BigMapModel mBigMapModel;

    protected override void Start()
    {
        this.mModel = ModelManager.GetModel<FamilyModel>();
        // Registered before the request at the end of Start, so the reply is picked up by
        // GetFamilyBossInfoSucceed.
        this.mModel.AddObserver("GET_FAMILY_BOSS_INFO_SUCCEED", new NotificationObserver(this.GetFamilyBossInfoSucceed));
        this.mBigMapModel = ModelManager.GetModel<BigMapModel>();
        UnityHelper.GetLabel(base.transform, "Background/Title/Label").text = XmlModel.GetLanguage("family_boss_title");
        this.mLblLevel = UnityHelper.GetLabel(base.transform, "Center/Level");
        this.mLblLevel.text = string.Format(XmlModel.GetLanguage("com_lv"), 1);
        this.mListContent = UnityHelper.Get<UIListContent>(base.transform, "Center/Rank/ScrollView/ListContent");
        this.mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyBossRankItemRender", "Family");
        this.mProgressBar = UnityHelper.Get<UIProgressBar>(base.transform, "Center/ProgressBar");
        this.mLblProgressBar = UnityHelper.GetLabel(this.mProgressBar, "Label");
        UnityHelper.GetLabel(base.transform, "Center/Timer/Title").text = XmlModel.GetLanguage("family_boss_attack_lefttime");
        this.mLblTimer = UnityHelper.GetLabel(base.transform, "Center/Timer/Label");
        this.mLblTimer.text = XmlModel.GetLanguage("family_boss_finish");
        UnityHelper.GetLabel(base.transform, "Center/CheckReward/Label").text = XmlModel.GetLanguage("family_boss_check_reward");
        // Header labels are filled in child order with keys family_boss_rank_title_1, _2 and so
        // on.
        UILabel[] labels = UnityHelper.GetObject(base.transform, "Center/Rank/Title").GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = XmlModel.GetLanguage("family_boss_rank_title_" + (i + 1));
        }
        this.mListContent2 = UnityHelper.Get<UIListContent>(base.transform, "Center/PDamage/ScrollView/ListContent");
        this.mListContent2.ItemRenderer = AssetManager.LoadAtModule("FamilyBossPDamageItemRnder", "Family");
        UnityHelper.GetLabel(base.transform, "Center/PDamage/Title/Label").text = XmlModel.GetLanguage("family_boss_gerenshanghaizonglan");
        UnityHelper.GetLabel(base.transform, "Bottom/Times/Title").text = XmlModel.GetLanguage("family_boss_day_attack_times");
        this.mLblAttackNum = UnityHelper.GetLabel(base.transform, "Bottom/Times/Title/Number");
        this.mLblAttackNum.text = "0";
        UnityHelper.GetLabel(base.transform, "Bottom/Times/Tips").text = string.Empty;
        this.mBtnAttack = UnityHelper.GetButton(base.transform, "Bottom/Attack");
        this.mLblAttack = UnityHelper.GetLabel(base.transform, "Bottom/Attack/Label");
        this.mLblAttack.text = XmlModel.GetLanguage("family_boss_attack");
        EventDelegate.Add(UnityHelper.GetButton(base.transform, "Center/CheckReward").onClick, new EventDelegate.Callback(this.OnClickCheckReward));
        EventDelegate.Add(this.mBtnAttack.onClick, new EventDelegate.Callback(this.OnClickAttack));
        EventDelegate.Add(UnityHelper.GetButton(base.transform, "Background/Close").onClick, new EventDelegate.Callback(this.OnClickClose));
        EventDelegate.Add(UnityHelper.GetButton(base.transform, "Background/Question").onClick, new EventDelegate.Callback(this.OnClickQuestion));

        // The answer arrives later through the observer registered above, not as a return value.
        this.mModel.DoGetFamilyBossInfo();
        base.Start();
    }

    protected void OnDestroy()
    {
        // mModel is only set in Start, so if Start never ran, nothing was registered here. New
        // delegates built from the same instance method compare equal to the ones that were added.
        if (mModel != null)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
            this.mModel.RemoveObserver("GET_FAMILY_BOSS_INFO_SUCCEED", new NotificationObserver(this.GetFamilyBossInfoSucceed));
        }
    }

    private void GetFamilyBossInfoSucceed(object data)
    {
        // The as cast yields null for any other type, and CommitData then returns early.
        PresultFamilyBossValue value = data as PresultFamilyBossValue;
        this.mData = value;
        this.CommitData();
    }

    private void OnClickCheckReward()
    {
        FamilyBossRewardDetailPopup.Show(this.mData, null);
    }

    private void OnClickAttack()
    {
        // The fight is over when the countdown has run out or the boss has no HP left. If the big
        // map is the current module it is hidden and an alert is shown; otherwise the big map
        // opens on the Supermine view. In both cases the popup closes.
        if (mTime <= 0 || mData.listvo.curhp == 0)
        {
            if (ModuleManager.CurDrag.name == "BigMap")
            {
                ModuleManager.Hide();
                LabelAlert.Show(XmlModel.GetLanguage("bigmap_dianfangzhikuang"), null, 1.5f, 888);
            }
            else
            {
                mBigMapModel.DefaultType = BigMapModel.OpenType.Supermine;
                ModuleManager.Show("BigMap", false);
            }

            this.OnClickClose();
        }
        else if (this.mData.listvo.fightnum > 0)
        {
            GameObject obj = AssetManager.LoadAtModule("BigMapExpedition", "BigMap");
            GameObject btn = NGUITools.AddChild(transform.parent.gameObject, obj);
            UIBigMapExpedition controller = btn.GetComponent<UIBigMapExpedition>();
            controller.type = UIBigMapExpedition.Type.Boss;
            controller.Data = this.mCellData;
            this.OnClickClose();
        }
        else
        {
            // No attempts left, so only an alert is shown and the popup stays open.
            LabelAlert.Show(XmlModel.GetLanguage("family_boss_gongjicishubuzu"), null, 1.5f, 888);
        }
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(this.gameObject, true);
        // Cleared so that the next Show builds a fresh popup instead of reusing a destroyed one.
        mInstance = null;
    }

    private void OnClickQuestion()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("family_boss_desc"), XmlModel.GetLanguage("com_tips"), null, true);
    }

    protected override void CommitData()
    {
        if (this.mData == null) return;
        // An endStatus of 1 shows the attack text, and any other value shows the alternative text.
        this.mLblAttack.text = this.mData.listvo.endStatus != 1 ? XmlModel.GetLanguage("family_boss_fangzhi") : XmlModel.GetLanguage("family_boss_attack");
        // The button is hidden only when endStatus is 0 and the user's family_place is neither 1
        // nor 2.
        if (mData.listvo.endStatus == 0 && GlobalModel.GetUser().family_place != 1 && GlobalModel.GetUser().family_place != 2)
        {
            this.mBtnAttack.gameObject.SetActive(false);
        }
        else
        {
            this.mBtnAttack.gameObject.SetActive(true);
        }
        // N0 adds group separators, so 12345 and 50000 read "12,345/50,000" in an English culture.
        this.mLblProgressBar.text = this.mData.listvo.curhp.ToString("N0") + "/" + this.mData.listvo.maxhp.ToString("N0");
        this.mLblLevel.text = string.Format(XmlModel.GetLanguage("com_lv"), this.mData.listvo.level);
        // The formatted countdown appears only when endStatus is nonzero and ctime is positive;
        // otherwise the finished text appears.
        this.mLblTimer.text = (this.mData.listvo.endStatus != 0 && this.mData.listvo.ctime > 0) ? TimeHelper.GetStringAllHour(this.mData.listvo.ctime) : XmlModel.GetLanguage("family_boss_finish");
        this.mLblAttackNum.text = this.mData.listvo.fightnum.ToString();
        // Both sides are cast to float so the division is not integer division, which would
        // truncate to 0. For example, 12345/50000 gives 0.2469.
        this.mProgressBar.value = (float)this.mData.listvo.curhp / (float)this.mData.listvo.maxhp;

        // The same collection object is reused and emptied on every refresh.
        if (mListCollection == null)
        {
            this.mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        if (this.mData.listvo.showlist != null && this.mData.listvo.showlist.Count > 0)
        {
            // Sorts the model's own list in place by damage, highest first, and then numbers the
            // ranks from 1. For example, hurts of 300, 500 and 100 get ranks 2, 1 and 3. List.Sort
            // is not stable, so equal damages may swap places.
            this.mData.listvo.showlist.Sort((GuildSlefBossValue x, GuildSlefBossValue y) =>
            {
                return y.hurt_hp.CompareTo(x.hurt_hp);
            });
            int i = 1;
            foreach (GuildSlefBossValue v in this.mData.listvo.showlist)
            {
                v.rank = i;
                this.mListCollection.Add(v);
                i++;
            }
            this.mListContent.DataProvider = this.mListCollection;
        }

        if (mListCollection2 == null)
        {
            this.mListCollection2 = new ListCollection();
        }
        mListCollection2.Clear();
        if (this.mData.listvo.user_hurt != null && this.mData.listvo.user_hurt.Count > 0)
        {
            // Each entry becomes one row numbered by its position, so [800, 1200] gives attack 1
            // with 800 and attack 2 with 1200.
            int i = 1;
            foreach (int hp in this.mData.listvo.user_hurt)
            {
                FamilyBossPDamageValue value = new FamilyBossPDamageValue();
                value.time = i;
                value.damage = hp;
                this.mListCollection2.Add(value);
                i++;
            }
            this.mListContent2.DataProvider = this.mListCollection2;
        }
        this.mTime = this.mData.listvo.ctime;
        // Removed first so that each refresh starts from one registration rather than adding
        // another.
        UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
        // The countdown ticks only while the fight is active (endStatus 1) and time is left.
        if (this.mTime > 0 && this.mData.listvo.endStatus == 1)
        {
            UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.UpdateTimer), 1, -1);
        }
    }

    private void UpdateTimer()
    {
        // Starting from 2, the first tick shows the formatted 1, and the next reaches 0, shows the
        // finished text and unregisters itself.
        this.mTime--;
        this.mLblTimer.text = this.mTime > 0 ? TimeHelper.GetStringAllHour(this.mTime) : XmlModel.GetLanguage("family_boss_finish");
        if (this.mTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateTimer));
        }
    }

    /// <summary>
    /// When a popup already exists, only its cell data is replaced; parent is used only when a new
    /// popup is created.
    /// </summary>
    static public void Show(BigMapInfoListValue cellData, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyBossDetailPopup", "Family");
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

            PopupManager.AddPopup(go, true, true, parent);
            mInstance = go.GetComponent<FamilyBossDetailPopup>();
        }
        mInstance.mCellData = cellData;
    }
}
