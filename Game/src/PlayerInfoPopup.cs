/*
 * Shows another player's profile in a modal popup. Show loads and instantiates the prefab, adds it
 * with a scale-in, sets the user id, arena flag and handler, and calls InvalidNow. Start binds the
 * arena model's two reply notifications and finds the widgets. The first CommitData sends both
 * requests. The lineup reply stores mValue and invalidates again so CommitData draws it, while the
 * stats reply fills the detail list directly. OnClose unbinds both notifications.
 */
using UnityEngine;

/// <summary>
/// 玩家信息: another player's profile by user id. It asks the arena model for the player's lineup
/// (DoGetPlayerInfo) and stats (DoGetPlayerDetail) and shows them; opened from the arena it also
/// offers the challenge, which it reports to its handler as "DoRankingFight".
/// </summary>
public class PlayerInfoPopup : Popup
{
    private int mUserId;
    private bool mIsArena;
    private TypeEventHandler mHandler;
    /// <summary>
    /// Stays null until a DefianterValue arrives; CommitData uses it to choose between requesting
    /// and drawing.
    /// </summary>
    private DefianterValue mValue;
    private ArenaModel mModel;

    private UISprite mSprHead;
    private UILabel mLblName;
    private UILabel mLblLv;
    private UILabel mLblPowerNum;
    private UILabel mLblFormation;
    private UILabel mLblFormationInfo;
    private UISprite mSprFormation;
    private UILabel mLblGuild;
    private UILabel mLblGuildInfo;
    private GameObject mIcon;
    private UIListContent mHeroList;
    private UIListContent mDetailList;
    private UIButton mBtnFight;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();
        // Both observers are removed in OnClose; every added observer needs its matching removal
        // there.
        mModel.AddObserver(ArenaModel.GET_PLAYER_INFO_SUCCEED, OnPlayerInfo);
        mModel.AddObserver(ArenaModel.PlAYER_DETAIL_SUCCEED, OnPlayerDetail);

        mSprHead = UnityHelper.GetSprite(transform, "HeroItemRender/Head/Icon");
        mLblName = UnityHelper.GetLabel(transform, "LblName");
        mLblLv = UnityHelper.GetLabel(transform, "LblLv");
        mLblPowerNum = UnityHelper.GetLabel(transform, "LblPowerNum");
        mLblFormation = UnityHelper.GetLabel(transform, "LblFormation");
        mLblFormationInfo = UnityHelper.GetLabel(transform, "LblFormationInfo");
        mSprFormation = UnityHelper.GetSprite(transform, "SprFormation");
        mLblGuild = UnityHelper.GetLabel(transform, "LblGuild");
        mIcon = UnityHelper.GetObject(transform, "Icon");
        // The guild-info label sits under the Icon object, so hiding mIcon also hides the guild
        // name.
        mLblGuildInfo = UnityHelper.GetLabel(mIcon, "LblGuildInfo");

        mHeroList = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mHeroList.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mHeroList.eventHandler = OnHeroItem;
        mDetailList = UnityHelper.Get<UIListContent>(transform, "DetailView/ListContent");
        mDetailList.ItemRenderer = AssetManager.LoadAtModule("PlayerDetailItemRenderer", "Controls");

        EventDelegate.Add(UnityHelper.GetButton(transform, "BtnClose").onClick, OnClose);
        mBtnFight = UnityHelper.GetButton(transform, "Button");
        UnityHelper.GetLabel(mBtnFight, "Label").text = XmlModel.GetLanguage("arena_button_fight");
        EventDelegate.Add(mBtnFight.onClick, OnClickFight);
        // Stays hidden until the lineup is drawn, and then shows only when mIsArena is set.
        mBtnFight.gameObject.SetActive(false);

        base.Start();
    }

    /// <summary>
    /// Until the lineup has come back this asks for it and the stats; afterwards it draws them.
    /// </summary>
    protected override void CommitData()
    {
        if (mValue == null)
        {
            // Both requests go out together, but only the lineup reply sets mValue and triggers a
            // redraw; the stats reply fills its own list.
            mModel.DoGetPlayerInfo(mUserId);
            mModel.DoGetPlayerDetail(mUserId);
            return;
        }

        mSprHead.spriteName = "h" + mValue.pic;
        mLblName.text = mValue.nickname;
        mLblLv.text = "Lv." + mValue.level;
        mLblPowerNum.text = mValue.power.ToString();

        // Form 0 means the player has set no formation.
        if (mValue.form_id != 0)
        {
            mLblFormation.text = XmlModel.GetLanguage("arena_formation");
            mLblFormationInfo.text = XmlModel.Get<XmlFormation>(mValue.form_id).name;
            mSprFormation.spriteName = mValue.form_id.ToString();
        }
        else
        {
            mLblFormation.text = string.Empty;
            mLblFormationInfo.text = string.Empty;
            mSprFormation.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(mValue.familyname))
        {
            mLblGuild.gameObject.SetActive(false);
            mIcon.SetActive(false);
        }
        else
        {
            mLblGuild.text = XmlModel.GetLanguage("arena_guild");
            mLblGuildInfo.text = mValue.familyname;
            // huid holds the three emblem parts "a,b,c"; without it only the guild name shows.
            if (!string.IsNullOrEmpty(mValue.huid))
            {
                // For example, "3,7,12" gives the sprites "1_3", "2_7" and "3_12".
                string[] icons = mValue.huid.Split(',');
                UnityHelper.GetSprite(mIcon, "Icon1").spriteName = "1_" + icons[0];
                UnityHelper.GetSprite(mIcon, "Icon2").spriteName = "2_" + icons[1];
                UnityHelper.GetSprite(mIcon, "Icon3").spriteName = "3_" + icons[2];
            }
        }

        // Each hero summary is copied into a new HeroValue wrapped in a GeneralsItemValue, and any
        // HeroValue field not set here keeps its default. A fresh collection is bound on every
        // draw.
        ListCollection heroes = new ListCollection();
        if (mValue.hero_info != null)
        {
            for (int i = 0; i < mValue.hero_info.Length; i++)
            {
                GeneralsItemValue item = new GeneralsItemValue();
                item.hero = new HeroValue();
                item.hero.hero_id = mValue.hero_info[i].hero_id;
                item.hero.level = mValue.hero_info[i].hero_lv;
                item.hero.quality_id = mValue.hero_info[i].quality;
                item.hero.star = mValue.hero_info[i].star;
                item.hero.new_star = mValue.hero_info[i].new_star;
                heroes.Add(item);
            }
        }
        mHeroList.DataProvider = heroes;

        mBtnFight.gameObject.SetActive(mIsArena);
    }

    private void OnPlayerInfo(object data)
    {
        // A reply that is not a DefianterValue leaves mValue null, so nothing redraws and the next
        // CommitData requests again.
        mValue = data as DefianterValue;
        if (mValue != null)
        {
            InvalidNow();
        }
    }

    /// <summary>
    /// The stats come grouped by the hundreds of their id (101, 102 ... 201 ...); each group above 0
    /// opens with a title row whose type is the group, and the rows of a group are striped by index.
    /// </summary>
    private void OnPlayerDetail(object data)
    {
        UsercDetailValue[] list = data as UsercDetailValue[];
        ListCollection rows = new ListCollection();
        if (list != null)
        {
            int group = 0;
            int index = 0;
            for (int i = 0; i < list.Length; i++)
            {
                // Example: ids 101, 102, 201 give a type-1 title, 101 with index 0, 102 with index
                // 1, a type-2 title, then 201 with index 0. Ids below 100 fall in group 0, which
                // matches the starting value, so they get no title. The index is written into the
                // reply objects themselves.
                if (list[i].id / 100 != group)
                {
                    group = list[i].id / 100;
                    index = 0;
                    UsercDetailValue title = new UsercDetailValue();
                    title.type = group;
                    rows.Add(title);
                }
                list[i].index = index++;
                rows.Add(list[i]);
            }
        }
        mDetailList.DataProvider = rows;
    }

    private void OnHeroItem(string type, object data)
    {
        // Needs mValue for the owner's nickname and id, so head clicks do nothing until the lineup
        // has arrived.
        if (type == "clickHead" && mValue != null)
        {
            GeneralsItemValue item = data as GeneralsItemValue;
            CheckHeroPopup.Show(item.hero.hero_id, item.hero.level, mValue.nickname, mValue.user_id);
        }
    }

    private void OnClickFight()
    {
        if (mHandler != null)
        {
            // The handler receives the whole lineup value, and the popup closes whether or not a
            // handler was given.
            mHandler("DoRankingFight", mValue);
        }
        OnClose();
    }

    protected override void OnClose()
    {
        AudioManager.PlayCloseSound();
        // With these observers removed, later replies from the model no longer reach this closed
        // popup.
        mModel.RemoveObserver(ArenaModel.GET_PLAYER_INFO_SUCCEED, OnPlayerInfo);
        mModel.RemoveObserver(ArenaModel.PlAYER_DETAIL_SUCCEED, OnPlayerDetail);
        base.OnClose();
    }

    public static void Show(int userId, bool isArena = false, TypeEventHandler handler = null, Transform parent = null)
    {
        GameObject obj = AssetManager.LoadAtModule("PlayerInfoPopup", "Controls");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        // Added as modal with the scale-in action; the fields below are set after the popup is
        // parented.
        PopupManager.AddPopup(go, true, true, parent);
        PlayerInfoPopup popup = go.GetComponent<PlayerInfoPopup>();
        popup.mUserId = userId;
        popup.mIsArena = isArena;
        popup.mHandler = handler;
        popup.InvalidNow();
    }
}
