/*
 * Shows one expedition stage in a popup and starts its battle, sweep or attempt-reset flows. Start
 * looks up the widgets, sets the localized texts and wires the handlers. SetData then stores the
 * stage, shows or hides widgets by mission type and calls changeAward to paint the difficulty
 * tabs, the enemy power and the two reward lists. The fight and sweep clicks check remaining
 * attempts and energy before they offer a paid reset through sendToBuyTimes, open the sweep popup
 * or request a battle. goBattleHandler locks the buttons and schedules UpdateTimer as a timeout
 * fallback, which SetBtnState and OnDestroy cancel.
 */
using UnityEngine;
using System;

public class ExpeditionPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Raised with "showTalk" and the stage dialogue, or with "buyTimes" and mData. The owner must
    /// assign it before those clicks, since invoking a null delegate throws.
    /// </summary>
    public TypeEventHandler Handler;

    private ExpeditionModel mModel;
    private BattleModel mBattleModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Stage shown by the popup, set only by SetData. Every click handler dereferences it, so
    /// SetData must run before any tab or button is used.
    /// </summary>
    private NpcListValue mData;

    private UISprite mTabEasy;
    private UISprite mTabNormal;
    private UISprite mTabHard;

    private UILabel mLblEasy;
    private UILabel mLblNormal;
    private UILabel mLblHard;

    private UILabel mLblFormationTitle;
    private UILabel mLblFormation;

    private UILabel mLblMyPowerTitle;
    private UILabel mLblMyPower;

    private UILabel mLblPowerTitle;
    private UILabel mLblPower;

    private UISprite mSprFormation;
    private UISprite mSprFormationBack;

    private UILabel mLblEnergyNum;

    private UILabel mLblChallengeTitle;
    private UILabel mLblChallenge;

    private UILabel mLblTipsTitle;
    private UILabel mLblTips;

    private UILabel mAddition;

    private UILabel mLblAwardTitle;
    private UIListContent mListAward;

    private UIListContent mListMayAward;

    private UIButton mBtnClose;

    private UILabel mLblTitle;

    private UIButton mBtnFight;
    private UILabel mLblFight;

    private UIButton mBtnSweep;
    private UILabel mLblSweep;

    private UIButton mBtnReport;
    private UILabel mLblReport;

    /// <summary>
    /// Can run twice: once from Unity and once from SetData when the popup is not yet started. It
    /// fills every widget field that the later methods read.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<ExpeditionModel>();
        mBattleModel = ModelManager.GetModel<BattleModel>();
		mGlobalModel = ModelManager.GetModel<GlobalModel>();

        mTabEasy = UnityHelper.GetSprite(transform, "Toggle/Tab_easy");
        mTabNormal = UnityHelper.GetSprite(transform, "Toggle/Tab_normal");
        mTabHard = UnityHelper.GetSprite(transform, "Toggle/Tab_hard");

        mLblEasy = UnityHelper.GetLabel(transform, "Toggle/Tab_easy/Label");
        mLblEasy.text = XmlModel.GetLanguage("expedition_easy");
        mLblNormal = UnityHelper.GetLabel(transform, "Toggle/Tab_normal/Label");
        mLblNormal.text = XmlModel.GetLanguage("expedition_normal");
        mLblHard = UnityHelper.GetLabel(transform, "Toggle/Tab_hard/Label");
        mLblHard.text = XmlModel.GetLanguage("expedition_hard");


        mLblFormationTitle = UnityHelper.GetLabel(transform, "Top/Lbl_FormationTitle");
        mLblFormationTitle.text = XmlModel.GetLanguage("expedition_formationTitle");

        mLblFormation = UnityHelper.GetLabel(transform, "Top/Lbl_Formation");
        mLblFormation.text = XmlModel.GetLanguage("expedition_formation");

        mLblMyPowerTitle = UnityHelper.GetLabel(transform, "Top/Lbl_MyPowerTitle");
        mLblMyPowerTitle.text = XmlModel.GetLanguage("expedition_formationTitlePower1");
        mLblMyPower = UnityHelper.GetLabel(transform, "Top/Lbl_MyPower");
        // setAllPower is formatted with "N0", so 12345 shows with a group separator, as "12,345"
        // in an English culture. RefreshPower repeats this line.
        mLblMyPower.text = mGlobalModel.setAllPower().ToString("N0");

        mLblPowerTitle = UnityHelper.GetLabel(transform, "Top/Lbl_PowerTitle");
        mLblPowerTitle.text = XmlModel.GetLanguage("expedition_formationTitlePower2");
        // Filled per difficulty in changeAward, not here.
        mLblPower = UnityHelper.GetLabel(transform, "Top/Lbl_Power");


        mSprFormation = UnityHelper.GetSprite(transform, "Top/Formation");
        UIEventListener.Get(mSprFormation.gameObject).onClick = OnClickFormation;

        mSprFormationBack = UnityHelper.GetSprite(transform, "Top/Formation/FormationBack");

        mLblEnergyNum = UnityHelper.GetLabel(transform, "Top/Cost/Lbl_power");


        mLblChallengeTitle = UnityHelper.GetLabel(transform, "Top/Cost/Lbl_timeTitle");
        mLblChallenge = UnityHelper.GetLabel(transform, "Top/Cost/Lbl_time");


        mLblTipsTitle = UnityHelper.GetLabel(transform, "Top/Lbl_TipTitle");
        mLblTips = UnityHelper.GetLabel(transform, "Top/Lbl_Tip");

        mAddition = UnityHelper.GetLabel(transform, "Bottom/Addition");

        mLblAwardTitle = UnityHelper.GetLabel(transform, "Bottom/Title");
        mListAward = UnityHelper.Get<UIListContent>(transform, "Bottom/Award/List_award/List");
        mListAward.ItemRenderer = AssetManager.LoadAtModule("ExpeditionResourceItemRenderer", "Expedition");
        mListAward.DataProvider = new ListCollection();

        mListMayAward = UnityHelper.Get<UIListContent>(transform, "Bottom/MayAward/List_award/List");
        mListMayAward.ItemRenderer = AssetManager.LoadAtModule("ExpeditionAwardItemRenderer", "Expedition");
        mListMayAward.DataProvider = new ListCollection();

        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mBtnFight = UnityHelper.GetButton(transform, "Btn_fight");
        mBtnSweep = UnityHelper.GetButton(transform, "Btn_sweep");
        mBtnReport = UnityHelper.GetButton(transform, "Btn_report");

        mLblFight = UnityHelper.GetLabel(transform, "Btn_fight/Label");
        mLblFight.text = XmlModel.GetLanguage("expedition_fight");

        mLblSweep = UnityHelper.GetLabel(transform, "Btn_sweep/Label");
        mLblSweep.text = XmlModel.GetLanguage("expedition_sweep");

        mLblReport = UnityHelper.GetLabel(transform, "Btn_report/Label");
        mLblReport.text = XmlModel.GetLanguage("expedition_report");

        mLblChallengeTitle.text = XmlModel.GetLanguage("expedition_challengetime");

        mLblTipsTitle.text = XmlModel.GetLanguage("expedition_tipsTitle");

        mLblTips.text = XmlModel.GetLanguage("expedition_tips");

        UIEventListener.Get(mTabEasy.gameObject).onClick = OnClickEasy;
        UIEventListener.Get(mTabNormal.gameObject).onClick = OnClickNormal;
        UIEventListener.Get(mTabHard.gameObject).onClick = OnClickHard;

        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        EventDelegate.Add(mBtnFight.onClick, OnClickFight);
        EventDelegate.Add(mBtnSweep.onClick, OnClickSweep);
        EventDelegate.Add(mBtnReport.onClick, OnClickReport);

        // Called last, so the base Start runs with every widget field already assigned.
        base.Start();
    }

    protected void OnDestroy()
    {
        // Cancels a pending battle timeout so UpdateTimer cannot fire after the popup is gone.
        UpdateManager.GetInstance().RemoveDelayCall(UpdateTimer);
    }

    /// <summary>
    /// Reverts what goBattleHandler set: it unlocks the buttons and cancels the timeout. Setting
    /// alpha to 0 only makes the popup invisible; the object stays alive.
    /// </summary>
    public void SetBtnState()
    {
        mBtnClose.isEnabled = true;
        mBtnFight.isEnabled = true;
        mBtnSweep.isEnabled = true;
		gameObject.GetComponent<UIPanel>().alpha = 0;
        UpdateManager.GetInstance().RemoveDelayCall(UpdateTimer);
    }

	/// <summary>
	/// Easy is always selectable. Clicking the tab that is already selected returns early without a
	/// sound.
	/// </summary>
	private void OnClickEasy(GameObject go)
	{
		if (mModel.Difficulty==1)
		{
			return;
		}

		mModel.Difficulty=1;

		changeAward (mData);

		AudioManager.PlaySound ("switch_interface");
	}

	private void OnClickNormal(GameObject go)
	{
		if (mModel.Difficulty==2)
		{
			return;
		}

		// The sound plays before the unlock check, so a locked tab still clicks and then shows the
		// alert.
		AudioManager.PlaySound ("switch_interface");

		// Normal needs degree 1 or higher. Otherwise the difficulty stays unchanged and a hint
		// shows for 1.5 seconds.
		if (mData.degree >= 1)
		{
			mModel.Difficulty=2;
			changeAward (mData);
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("expedition_degreeTips1"), null, 1.5f, 888);
		}
	}

	private void OnClickHard(GameObject go)
	{
		if (mModel.Difficulty==3)
		{
			return;
		}

		AudioManager.PlaySound ("switch_interface");

		// Hard needs degree 2 or higher. Below that, the selected difficulty stays unchanged.
		if (mData.degree >= 2)
		{
			mModel.Difficulty=3;
			changeAward (mData);
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("expedition_degreeTips2"), null, 1.5f, 888);
		}
	}

    public void SetData(NpcListValue data)
    {
        // A null argument is ignored and leaves the previous stage on screen.
        if (data != null)
        {
            // Runs Start first so the widget fields exist before they are written.
            if (!mIsStart)
                Start();

            mData = data;

            XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mData.npc_id);

            mLblTitle.text = xml.name;

            // Mission type 4 has no formation and no enemy power display. gotoBattle also sends
            // this type to the siege module instead of a battle request.
            if (xml.mission_type == 4)
            {
                mSprFormation.gameObject.SetActive(false);
                mSprFormationBack.gameObject.SetActive(false);
                mLblFormationTitle.gameObject.SetActive(false);
                mLblFormation.gameObject.SetActive(false);
                mLblPower.gameObject.SetActive(false);
            }
            else
            {
                mSprFormation.gameObject.SetActive(true);
                mSprFormationBack.gameObject.SetActive(true);
                mLblFormationTitle.gameObject.SetActive(true);
                mLblFormation.gameObject.SetActive(true);
                mLblPower.gameObject.SetActive(true);

                mSprFormation.spriteName = xml.formation;
            }

            // Only mission type 2 offers the normal and hard tabs and the sweep button. Other
            // types can still carry a Difficulty left from an earlier stage, because this code
            // does not reset it.
            if (xml.mission_type == 2)
            {
                mTabNormal.gameObject.SetActive(true);
                mTabHard.gameObject.SetActive(true);
                mBtnSweep.gameObject.SetActive(true);
            }
            else
            {
                mTabNormal.gameObject.SetActive(false);
                mTabHard.gameObject.SetActive(false);
                mBtnSweep.gameObject.SetActive(false);
            }

            if (xml.mission_type != 4)
            {
                mBtnReport.gameObject.SetActive(true);
            }
            else 
            {
                mBtnReport.gameObject.SetActive(false);
            }


            // Uses the same first-clear test as changeAward, so the title matches the reward list
            // chosen there.
            if (mData.show == 1 && mData.is_beat == 0)
            {
                mLblAwardTitle.text = XmlModel.GetLanguage("expedition_firstAwardTitle");
            }
            else
            {
                mLblAwardTitle.text = XmlModel.GetLanguage("expedition_clearaward");
            }


            mLblEnergyNum.text = xml.cost_energy.ToString();

            // Shows the remaining attempts: with fight_times 5 and fight 2 the label reads "3/5".
            // At 5 or more it reads "0/5", with the zero in red by the [ff0000]…[-] color tag.
            if (mData.fight >= xml.fight_times)
            {
                mLblChallenge.text = "[ff0000]0[-]/" + xml.fight_times.ToString();
            }
            else
            {
                mLblChallenge.text = (xml.fight_times - mData.fight).ToString()+"/"+xml.fight_times.ToString();
            }
                
            changeAward(mData);
			// Lets the tutorial know the stage popup has opened.
			if(GlobalModel.GetInstance().isInGuide)
			{
				ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenMapPopup", null);
			}
        }
    }

    /// <summary>
    /// The data argument is treated as an NpcListValue throughout. Sweep is enabled only while
    /// degree is at least Difficulty: with degree 1, it is enabled on easy or normal and disabled
    /// on hard.
    /// </summary>
    private void changeAward(object data)
    {
        if ((data as NpcListValue).degree < mModel.Difficulty)
        {
            mBtnSweep.isEnabled = false;
        }
        else
        {
            mBtnSweep.isEnabled = true;
        }
        // Resets all three tabs to "hard3" in white. Tabs unlocked by degree then get their own
        // sprite in gray, and the selected tab is painted white below. With degree 1 on easy, easy
        // is "easy1" white, normal is "normal1" gray and hard stays "hard3" white. A degree
        // outside 0–3 leaves all three as "hard3".
        mTabEasy.spriteName = "hard3";
        mTabNormal.spriteName = "hard3";
        mTabHard.spriteName = "hard3";

        mTabEasy.color = ColorConfig.White;
        mTabNormal.color = ColorConfig.White;
        mTabHard.color = ColorConfig.White;

        switch ((data as NpcListValue).degree)
        {
            case 0:
                {
                    mTabEasy.spriteName = "easy1";
                    mTabEasy.color = ColorConfig.Gray;
                    break;
                }
            case 1:
                {
                    mTabEasy.spriteName = "easy1";
                    mTabNormal.spriteName = "normal1";

                    mTabEasy.color = ColorConfig.Gray;
                    mTabNormal.color = ColorConfig.Gray;
                    break;
                }
            case 2:
            case 3:
                {
                    mTabEasy.spriteName = "easy1";
                    mTabNormal.spriteName = "normal1";
                    mTabHard.spriteName = "hard1";

                    mTabEasy.color = ColorConfig.Gray;
                    mTabNormal.color = ColorConfig.Gray;
                    mTabHard.color = ColorConfig.Gray;
                    break;
                }
        }

        NpcListValue value = data as NpcListValue;
        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(value.npc_id);

        // power_easy holds the enemy power for all three difficulties, separated by '|'. A part is
        // used only when there are at least three parts; "a|b" leaves the label empty.
        string[] powers = xml.power_easy.Split('|');
        string strPower = string.Empty;

        switch (mModel.Difficulty)
        {
            case 1:
                {
                    mTabEasy.spriteName = "easy1";
                    mTabEasy.color = ColorConfig.White;

                    if (powers.Length > 2)
                    {
                        strPower = powers[0];
                    }
                    break;
                }
            case 2:
                {
                    mTabNormal.spriteName = "normal1";
                    mTabNormal.color = ColorConfig.White;

                    if (powers.Length > 2)
                    {
                        strPower = powers[1];
                    }
                    break;
                }
            case 3:
                {
                    mTabHard.spriteName = "hard1";
                    mTabHard.color = ColorConfig.White;

                    if (powers.Length > 2)
                    {
                        strPower = powers[2];
                    }
                    break;
                }
        }

        int intPower = 0;

        // A part that fails to parse leaves intPower at 0, so it shows as "0", while a missing
        // part shows nothing.
        int.TryParse(strPower, out intPower);

        mLblPower.text = strPower == string.Empty ? string.Empty : intPower.ToString("N0");

        mListAward.DataProvider.Clear();
        mListMayAward.DataProvider.Clear();

        string topValueString = string.Empty;
        string bottomValueString = string.Empty;
        // An unbeaten stage with show 1 offers its first-clear rewards whatever the difficulty.
        // Otherwise the pair for the selected difficulty is used. A Difficulty outside 1–3 leaves
        // both strings empty, so both lists stay empty.
        if (value.is_beat == 0 && value.show == 1)
        {
            topValueString = xml.first_rewards_1;
            bottomValueString = xml.first_rewards_2;
        }
        else
        {
            switch (mModel.Difficulty)
            {
                case 1:
                    {
                        topValueString = xml.rewards_easy_1;
                        bottomValueString = xml.rewards_easy_2;
                        break;
                    }
                case 2:
                    {
                        topValueString = xml.rewards_normal_1;
                        bottomValueString = xml.rewards_normal_2;
                        break;
                    }
                case 3:
                    {
                        topValueString = xml.rewards_hard_1;
                        bottomValueString = xml.rewards_hard_2;
                        break;
                    }
            }
        }

        // The bonus text is shown only on easy. goBattleHandler sends it only while it is visible.
        mAddition.gameObject.SetActive(mModel.Difficulty == 1);

        mAddition.text = xml.buff_client;
        // Green once the stage is beaten (is_beat 1), white otherwise.
        mAddition.color = value.is_beat != 1 ? Color.white : Color.green;

        CreateList(topValueString, bottomValueString);
    }

    /// <summary>
    /// Each argument is a '|'-separated list of reward entries. top fills mListAward and bottom
    /// fills mListMayAward.
    /// </summary>
    private void CreateList(string top, string bottom)
    {
        string[] topValue = top.Split('|');
        string[] bottomValue = bottom.Split('|');

        mListAward.DataProvider.Clear();
        mListMayAward.DataProvider.Clear();

        UserValue user = mGlobalModel.User;

        // Splitting an empty string yields one empty entry, so empty inputs are skipped rather
        // than added as a blank item.
        if (top != string.Empty)
        {
            for (int i = 0; i < topValue.Length; i++)
            {
                // IndexOf matches anywhere in the entry, and a matching entry is replaced by a
                // level-scaled one. At user level 30, an entry containing "2,1," becomes
                // "2,1,3000" (level × 100), and one containing "17,1," becomes "17,1,1500" (level
                // × 50).
                if (topValue[i].IndexOf("2,1,") != -1)
                {
                    mListAward.DataProvider.Add("2,1," + (user.level * 100));
                }
                else if (topValue[i].IndexOf("17,1,") != -1)
                {
                    mListAward.DataProvider.Add("17,1," + (user.level * 50));
                }
                else
                {
                    mListAward.DataProvider.Add(topValue[i]);
                }
            }
        }


        if (bottom != string.Empty)
        {
            for (int i = 0; i < bottomValue.Length; i++)
            {
                mListMayAward.DataProvider.Add(bottomValue[i]);
            }
        }
    }

    private void OnClickFormation(GameObject go)
    {
        // Opened under this popup's parent, so it sits beside the popup, not inside it.
        ExpeditionFormationPopup.Show(mData.npc_id, null, transform.parent);
    }

    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();

        // Hides by alpha only; the popup and its data stay in place for the next SetData.
        gameObject.GetComponent<UIPanel>().alpha = 0;
    }

    private void OnClickFight()
    {
        AudioManager.PlayButtonSound();

        NpcListValue npcListValue = mData;
        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(npcListValue.npc_id);
        // Checks run in this order: a first-clear dialogue, then the reset offer when attempts are
        // used up, then energy ("orders"), then the battle. A stage with a dialogue never reaches
        // the battle from this click; it sets isNpcTalk and hands the dialogue to Handler.
        if (npcListValue.is_beat == 0 && npcListValue.show == 1 && xml.if_dialogue == 1)
        {
			mModel.isNpcTalk=true;
            Handler("showTalk", xml.dialogue);
        }
        else
        {
            if (npcListValue.fight >= xml.fight_times)
            {
                // From 9 purchases on, the reset costs a flat 500. Before that, it is
                // strPrice[buyTimes] × 5, so a price of "20" asks 100. sendToBuyTimes checks gold
                // with the same formula, so the two must change together.
                if (mModel.buyTimes >= 9)
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), 500), XmlModel.GetLanguage("family_hint"), AlertType.DIALOG, null, sendToBuyTimes, null, null, false);
                }
                else
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), int.Parse(mModel.strPrice[mModel.buyTimes]) * 5), XmlModel.GetLanguage("family_hint"), AlertType.DIALOG, null, sendToBuyTimes, null, null, false);
                }
            }
            else
            {
                    if (GlobalModel.GetUser().orders < xml.cost_energy)
                    {
                        BuyOrdersPopup.Show();
                    }
                else
                {
                    gotoBattle();
                }
            }
        }
    }

    /// <summary>
    /// Uses the same reset offer as the fight click but has no energy check. The sweep popup
    /// reports back through ChangeFightNumForSweep.
    /// </summary>
    private void OnClickSweep()
    {
        AudioManager.PlayButtonSound();

        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mData.npc_id);
        if (mData.fight >= xml.fight_times)
        {
            if (mModel.buyTimes >= 9)
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), 500), XmlModel.GetLanguage("family_hint"), AlertType.DIALOG, null, sendToBuyTimes, null, null, false);
            }
            else
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), int.Parse(mModel.strPrice[mModel.buyTimes]) * 5), XmlModel.GetLanguage("family_hint"), AlertType.DIALOG, null, sendToBuyTimes, null, null, false);
            }
        }
        else
        {
            ExpeditionSweepPopup.Show(mData, ChangeFightNumForSweep, null);
        }
    }

    private void OnClickReport()
    {
		AudioManager.PlayButtonSound();

        mModel.RequestGetReport();
    }

    /// <summary>
    /// Copies only the fight count from the sweep result and redraws the attempts label the same
    /// way SetData does.
    /// </summary>
    private void ChangeFightNumForSweep(object data)
    {
        NpcListValue value = (data as NpcListValue);
        mData.fight = value.fight;

        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mData.npc_id);
        if (mData.fight >= xml.fight_times)
        {
            mLblChallenge.text = "[ff0000]0[-]/" + xml.fight_times.ToString();
        }
        else
        {
            mLblChallenge.text = (xml.fight_times - mData.fight).ToString()+"/"+xml.fight_times.ToString();
        }
    }

    private void sendToBuyTimes(int args)
    {
        // 1 is the confirm answer of the reset dialog; any other answer does nothing.
        if (args == 1)
        {
            // The gold test mirrors the reset price shown in the dialog. With enough gold, the
            // purchase is handed to Handler as "buyTimes".
            if((mModel.buyTimes >= 9 && mGlobalModel.User.gold >= 500) ||
               mModel.buyTimes < 9 && mGlobalModel.User.gold >= int.Parse(mModel.strPrice[mModel.buyTimes]) * 5)
            {
                Handler("buyTimes", mData);
            }
            else
            {
                // When gold is short, confirming this alert leaves for the pay module and hides
                // this popup.
                Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, AlertType.LABEL, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
                           ModuleManager.Hide();
                            ModuleManager.Show("Pay", false);
                            OnClickClose();
                        
                    }
                }, null, null, false);
                alert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }

    public void buyTimesSuccess()
    {
        // After a reset the full count shows: with fight_times 5 the label reads "5/5".
        mData.fight = 0;

        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mData.npc_id);
        if (mData.fight >= xml.fight_times)
        {
            mLblChallenge.text = "[ff0000]0[-]/" + xml.fight_times.ToString();
        }
        else
        {
            mLblChallenge.text = (xml.fight_times - mData.fight).ToString()+"/"+xml.fight_times.ToString();
        }
    }

	public void RefreshPower()
	{
		mLblMyPower.text = mGlobalModel.setAllPower ().ToString ("N0");
	}

    private void gotoBattle()
    {
        NpcListValue npcListValue = mData;
        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(npcListValue.npc_id);
        // Mission type 4 opens the siege module and hides this popup instead of sending a battle
        // request.
        if (xml.mission_type == 4)
        {
            ModuleManager.Show("Siege", null, true, true);
			gameObject.GetComponent<UIPanel>().alpha = 0;
        }
        else
        {
            // When CheckArmy fails, the army warning popup is shown with goBattleHandler as its
            // continuation.
            if (mModel.CheckArmy())
            {
                goBattleHandler();
            }
            else
            {
                ExpeditionArmyLessPopup.Show(goBattleHandler);
            }
        }
    }

    private void goBattleHandler()
    {
        // Sends the bonus text only when the addition label is visible, that is, on easy.
        string param = (!mAddition.gameObject.activeSelf) ? string.Empty : mAddition.text;

        // Sends the map, the stage, the difficulty and the bonus text. The third argument is false
        // only when the model's current stage is still in its first-clear state; this reads
        // mModel.nowNpcValue, not mData.
        mBattleModel.RequestBattleFight("battlemap", new object[]{mModel.nowMapID, mData.npc_id, mModel.Difficulty, param}, !(mModel.nowNpcValue.show == 1 && mModel.nowNpcValue.is_beat == 0), true, true);
        // Removing before adding keeps a single pending timeout per request.
        UpdateManager.GetInstance().RemoveDelayCall(UpdateTimer);
        UpdateManager.GetInstance().DelayCall(UpdateTimer, Config.Timeout);
        // Locks the buttons against repeat requests until SetBtnState or UpdateTimer unlocks them.
        mBtnFight.isEnabled = false;
        mBtnSweep.isEnabled = false;
        mBtnClose.isEnabled = false;
    }

    /// <summary>
    /// Runs when no battle reply arrived within Config.Timeout. It unlocks the buttons, removes the
    /// current map from mapList by map_id, flags isNeedCheckGoNext, reloads the map through
    /// ChangeMap and shows a network error alert. mapList is replaced before ChangeMap so that the
    /// reload sees the filtered list.
    /// </summary>
    private void UpdateTimer()
    {
        mBtnClose.isEnabled = true;
        mBtnFight.isEnabled = true;
        mBtnSweep.isEnabled = true;

        System.Collections.Generic.List<OpenMapListValue> remainingMaps = new System.Collections.Generic.List<OpenMapListValue>();
        for (int i = 0; i < mModel.mapList.Count; i++)
        {
            if (mModel.mapList[i].listVO.map_id != mModel.nowMapID)
            {
                remainingMaps.Add(mModel.mapList[i]);
            }
        }
        mModel.mapList = remainingMaps;
        mModel.isNeedCheckGoNext = true;
        mModel.ChangeMap(mModel.nowMapID);
        Alert.Show(XmlModel.GetLanguage("expedition_netError"), string.Empty, AlertType.BUTTON, null, null, null, null, false);
    }
}
