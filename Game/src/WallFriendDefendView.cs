/*
 * Shows the ally troop stationed on the player's wall: the ally's avatar, name, level, soldier
 * count, heroes and soldier types, or a placeholder label when none is stationed. Start wires the
 * buttons and lists, subscribes to two WallModel notifications and then requests the data. The
 * fetch-success notification calls InvalidNow, which leads to CommitData redrawing from
 * WallModel.WallFriendDefendData. The return button sends the ally's troops back, and its success
 * notification triggers a fresh fetch so the view redraws. OnDestroy clears the model and
 * unsubscribes the same handlers.
 */
using System;
using System.Collections.Generic;

public class WallFriendDefendView : Controller
{
    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("无盟友驻防标签")]
    UILabel mLbNoFriendDesc;

    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("有盟友驻防界面")]
    UnityEngine.GameObject mFriendDefendView;

    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("盟友角色头像精灵")]
    UISprite mHeroHead;

    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("盟友名称及等级标签")]
    UILabel mLbNameLevel;

    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("盟友士兵数量标签")]
    UILabel mLbArmyNum;

    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("盟友驻防英雄列表")]
    UIListContent mHeroList;

    [UnityEngine.SerializeField]
    [UnityEngine.TooltipAttribute("盟友驻防士兵列表")]
    UIListContent mSoldierList;

    private WallModel mModel;

    /// <summary>
    /// Start this instance.
    /// </summary>
    override protected void Start()
    {
        base.Start();
        // Both panels stay hidden until the first fetch result reaches CommitData, so neither the
        // placeholder nor old ally data appears before the server answers.
        mFriendDefendView.SetActive(false);
        mLbNoFriendDesc.gameObject.SetActive(false);
        mModel = ModelManager.GetModel<WallModel>();
        if (mModel != null)
        {
            mModel.AddObserver("Get_Wall_Friend_Defend_List_Succ", OnInitWallFriendDefendData);
            mModel.AddObserver("ReturnDefendArmySuccess", OnReturnArmySuccess);
        }
        mLbNoFriendDesc.text = XmlModel.GetLanguage("wall_nofrienddefend");

        UIButton btnReturn = UnityHelper.GetButton(mFriendDefendView, "btnReturn");
        EventDelegate.Add(btnReturn.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            // The button does nothing until ally data has arrived, because the return request
            // needs the stationed ally's userid.
            if (mModel.WallFriendDefendData != null && mModel.WallFriendDefendData.data != null)
            {
                mModel.ReturnDefendArmy(mModel.WallFriendDefendData.data.userid);
            }
        });
        UILabel lbReturn = UnityHelper.GetLabel(btnReturn, "Label");
        lbReturn.text = XmlModel.GetLanguage("wall_return");

        UIButton btnTips = UnityHelper.GetButton(mFriendDefendView, "btnTips");
        EventDelegate.Add(btnTips.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("wall_wallfrienddefenddesclabel"), XmlModel.GetLanguage("com_shuoming"));
        });

        //有盟友驻防信息
        UILabel lbHeroListTitle = UnityHelper.GetLabel(mFriendDefendView, "HeroList/lbTitle");
        lbHeroListTitle.text = XmlModel.GetLanguage("wall_defend_hero_title");
        mHeroList.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mHeroList.DataProvider = new ListCollection();
        mHeroList.eventHandler = OnOpenHeroDetail;

        UILabel lbSoldirListTitle = UnityHelper.GetLabel(mFriendDefendView, "SoldierList/lbTitle");
        lbSoldirListTitle.text = XmlModel.GetLanguage("wall_friendsolidertitle");
        mSoldierList.ItemRenderer = AssetManager.LoadAtModule("TreatSoldierInfoItemRenderer", "Training/item");
        mSoldierList.DataProvider = new ListCollection();

        if (mModel != null)
        {
            // Requested last, after the lists have their renderers and empty collections, because
            // CommitData fills those collections when the answer arrives.
            mModel.ResquetGetWallFriendDefendInfo();
        }
    }


    /// <summary>
    /// Raises the initial wall friend defend data event.
    /// </summary>
    /// <param name="data">Data.</param>
    private void OnInitWallFriendDefendData(object data = null)
    {
        // Only marks the view dirty; the redraw itself happens in CommitData.
        InvalidNow();
    }

    protected override void CommitData()
    {
        // A missing response and a response with null data both count as no ally stationed, which
        // switches to the placeholder label.
        bool noData = mModel.WallFriendDefendData == null ||
            null == mModel.WallFriendDefendData.data;
        mFriendDefendView.SetActive(!noData);
        mLbNoFriendDesc.gameObject.SetActive(noData);
        if (!noData)
        {
            WallFriendSupTeamVO vo = mModel.WallFriendDefendData.data;
            // The avatar sprite name is "h" followed by the avatar id, e.g. id 12 gives "h12".
            mHeroHead.spriteName = string.Format("h{0}", vo.avatarID);
            mLbNameLevel.text = string.Format("{0}\nLv.{1}", vo.nickname, vo.level);
            mLbArmyNum.text = string.Format("[f0aa06]{0}[-] {1}", XmlModel.GetLanguage("wall_solidernum"), vo.snum);

            // Collections are cleared on every redraw, so repeated fetches replace entries instead
            // of appending to them.
            mHeroList.DataProvider.Clear();
            if (vo.herovo != null)
            {
                mHeroList.childrenCount = vo.herovo.Length;
                foreach (var hero in vo.herovo)
                {
                    mHeroList.DataProvider.Add(hero.GeneralData);
                }
                mHeroList.InvalidAnimateNow();
            }

            mSoldierList.DataProvider.Clear();
            if (vo.soldiervo != null)
            {
                mSoldierList.childrenCount = vo.soldiervo.Length;
                foreach (var soldier in vo.soldiervo)
                {
                    // Soldier ids without a training config entry are skipped; each listed item
                    // pairs the config's soldier name with the stationed count.
                    XmlSTrain trainSoldier = XmlModel.Get<XmlSTrain>(soldier.sid);
                    if (trainSoldier != null)
                    {
                        mSoldierList.DataProvider.Add(new KeyValuePair<string, int>(trainSoldier.name, soldier.num));
                    }
                }
                mSoldierList.InvalidAnimateNow();
            }
        }
    }


    /// <summary>
    /// Raises the return army success event.
    /// </summary>
    /// <param name="data">Data.</param>
    private void OnReturnArmySuccess(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("wall_defend_return_success"), null, 1.5f, 888);
        // Refetching lets the fetch-success notification redraw the view from the new server
        // state.
        mModel.ResquetGetWallFriendDefendInfo();
    }

    /// <summary>
    /// Raises the open hero detail event.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="obj">Object.</param>
    private void OnOpenHeroDetail(string type, object obj)
    {
        // Other event types raised by the hero list are ignored.
        if ("clickHead" == type)
        {
            GeneralsItemValue heroVal = obj as GeneralsItemValue;
            if (mModel.WallFriendDefendData != null && mModel.WallFriendDefendData.data != null)
            {
                WallFriendSupTeamVO vo = mModel.WallFriendDefendData.data;
                CheckHeroPopup.Show(heroVal.hero.hero_id, heroVal.hero.level, vo.nickname, vo.userid);
            }
        }
    }


    /// <summary>
    /// Unsubscribes with the same notification names and handlers that Start registered.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.Clear();
            mModel.RemoveObserver("Get_Wall_Friend_Defend_List_Succ", OnInitWallFriendDefendData);
            mModel.RemoveObserver("ReturnDefendArmySuccess", OnReturnArmySuccess);
        }
    }
}
