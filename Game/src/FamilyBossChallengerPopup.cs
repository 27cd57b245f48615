/*
 * Shows one boss challenger's details. Show stores the BossTopListValue on the single instance and
 * asks for a refresh. CommitData copies the avatar, level, name, rank, damage and power into
 * labels and fills the hero list. Closing goes through Hide and Close, which clear the instance so
 * a later Show builds a new popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyBossChallengerPopup : UIAutoCommitBehaviour
{
    private static FamilyBossChallengerPopup mInstance;

    private BossTopListValue mData;

    private UISprite mSprHead;
    private UILabel mLblLevel;
    private UILabel mLblName;
    private UILabel mLblRankTitle;
    private UILabel mLblHurtTitle;
    private UILabel mLblPowerTitle;
    private UILabel mLblRankNum;
    private UILabel mLblHurtNum;
    private UILabel mLblPowerNum;
    private UIButton mBtnClose;
    private UIListContent mList;

    protected override void Start()
    {
        mSprHead = UnityHelper.GetSprite(transform, "Head");
        mLblLevel = UnityHelper.GetLabel(transform, "Level/Label");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblRankTitle = UnityHelper.GetLabel(transform, "RankTitle");
        mLblHurtTitle = UnityHelper.GetLabel(transform, "HurtTitle");
        mLblPowerTitle = UnityHelper.GetLabel(transform, "PowerTitle");
        mLblRankNum = UnityHelper.GetLabel(transform, "RankNum");
        mLblHurtNum = UnityHelper.GetLabel(transform, "HurtNum");
        mLblPowerNum = UnityHelper.GetLabel(transform, "PowerNum");

        mLblRankTitle.text = XmlModel.GetLanguage("family_bossChallengerRank");
        mLblHurtTitle.text = XmlModel.GetLanguage("family_bossChallengerHurt");
        mLblPowerTitle.text = XmlModel.GetLanguage("family_bossRankPower");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mList = UnityHelper.Get<UIListContent>(transform, "ListHero/List");
        mList.ItemRenderer = AssetManager.LoadAtControls("HeroItemRender");
        mList.DataProvider = new ListCollection();

        base.Start();
    }

    #region ui event
    void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        Hide();
    }
    #endregion

    #region logic
    protected override void CommitData()
    {
        // Nothing is shown until Show has supplied data.
        if (mData != null)
        {
            // The avatar id, as text, selects the head sprite.
            mSprHead.spriteName = mData.AvatarID.ToString();
            mLblHurtNum.text = mData.Hurt_hp.ToString();
            mLblLevel.text = mData.Level.ToString();
            mLblName.text = mData.Nickname;
            mLblRankNum.text = mData.Order_num.ToString();
            mLblPowerNum.text = mData.Battle_num.ToString();

            // The list is cleared only when new heroes arrive, so a null or empty Hero_list leaves
            // the previous rows showing.
            if (mData.Hero_list != null && mData.Hero_list.Length > 0)
            {
                mList.DataProvider.Clear();
                for (int i = 0; i < mData.Hero_list.Length; i++)
                {
                    // Each hero is copied into a MapHeroValue for the shared HeroItemRender, with
                    // hero_lv going to cur_level.
                    MapHeroValue value = new MapHeroValue();
                    value.hero_id = mData.Hero_list[i].hero_id;
                    value.cur_level = mData.Hero_list[i].hero_lv;
                    mList.DataProvider.Add(value);
                }
            }
        }
    }

    void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, false, parent);
    }

    void Close()
    {
        // Cleared before removal so the next Show instantiates a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(BossTopListValue data, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyBossChallengerPopup","Family");
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<FamilyBossChallengerPopup>();
            mInstance.Open(parent);
        }


        // Also set on a reused instance, so calling Show again switches the open popup to the new
        // challenger.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {
    }
    #endregion
}
