/*
 * 大地图部队信息界面战术详细信息显示Item
 * */
using UnityEngine;

public class UIMailKingBigMapBattleDetailItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Filled from the labels under SoldierInfo/Title in hierarchy order; Start writes the first
    /// four, so at least four labels must exist.
    /// </summary>
    private UILabel[] mLblSoldierTitles;
    private GameObject mGoSoldierTitle;
    private UIGrid mDetailGrid;

    private GameObject mPerfer;

    private UISprite mSprBg;
    private UILabel mLblPlayerName;
    private UILabel mLblTilte;

    /// <summary>
    /// Selects the title text, the red or blue background, the upward shift and the name of the
    /// init event.
    /// </summary>
    public BattleSide battleSide;

	protected override void Start(){
        mGoSoldierTitle = UnityHelper.GetObject(transform, "SoldierInfo/Title");
        mLblSoldierTitles = mGoSoldierTitle.GetComponentsInChildren<UILabel>();
        mDetailGrid = UnityHelper.Get<UIGrid>(transform, "SoldierInfo/DetailGrid");

        mPerfer = AssetManager.LoadAtModule("MailBigMapBattleSoldierInfoItemRenderer", "Mail");

        mLblPlayerName = UnityHelper.GetLabel(transform, "PlayerName");
        mLblTilte = UnityHelper.GetLabel(transform, "Title/Label");
        mSprBg = gameObject.GetComponent<UISprite>();

        for (int i = 0; i < 4; i++)
        {
            mLblSoldierTitles[i].text = XmlModel.GetLanguage("mail_soldier_detail_" + (i + 1));
        }

        base.Start();
    }

    /// <summary>
    /// Reacts only to "clickHead"; it opens the hero popup with the hero's id and level plus the
    /// owner's nickname and userid, and does nothing when the mail entry has no userinfo.
    /// </summary>
    private void onHeroItem(string type, object data)
    {
        if (type == "clickHead")
        {
            GeneralsItemValue value = data as GeneralsItemValue;
            if (mData != null && (mData as PersonMailInfoValue).userinfo != null)
            {
                CheckHeroPopup.Show(value.hero.hero_id, value.hero.level, (mData as PersonMailInfoValue).userinfo.nickname,(mData as PersonMailInfoValue).userinfo.userid);
            }
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            PersonMailInfoValue mailInfo = mData as PersonMailInfoValue;
            if (mailInfo.userinfo != null)
            {
                mLblPlayerName.text = mailInfo.userinfo.nickname;
            }

            if (battleSide == BattleSide.Attack)
            {
                mLblTilte.text = XmlModel.GetLanguage("mali_jingongfang");
            }else if(battleSide==BattleSide.Defense)
            {
                mLblTilte.text = XmlModel.GetLanguage("mali_fangyufang");
            }
            
            // Every side other than Attack gets the blue background.
            mSprBg.spriteName = battleSide == BattleSide.Attack ? "red_bg" : "blue_bg";

            if (mailInfo.soldier != null)
            {
                for (int i = 0; i < mailInfo.soldier.Length; i++)
                {
                    MailBigMapBattleSoldierInfoItemValue value = new MailBigMapBattleSoldierInfoItemValue();
                    value.soldierValue = mailInfo.soldier[i];
                    // Marks only the last soldier row; with 3 soldiers, index 2 is the last.
                    if (i == mailInfo.soldier.Length - 1)
                    {
                        value.isLast = true;
                    }
                    else
                    {
                        value.isLast = false;
                    }
                    GameObject obj = (GameObject)GameObject.Instantiate(mPerfer);
                    obj.transform.parent = mDetailGrid.transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    UIMailBigMapBattleSoldierInfoItemRenderer component = obj.GetComponent<UIMailBigMapBattleSoldierInfoItemRenderer>();
                    component.Data = value;
                }

                // The background grows 35 per soldier row on a base of 137; for example 3 soldiers
                // give 137 + 105 = 242.
                mSprBg.height = 137 + 35 * mailInfo.soldier.Length;
            }
            mDetailGrid.repositionNow = true;

            if (battleSide == BattleSide.Attack)
            {
                // The attack item is raised by its background height plus 5, so that it sits above
                // the defense item; a height of 242 lifts it by 247. A null soldier array keeps
                // the prefab's height here.
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + mSprBg.height+5);
            }

            // The event carries the entry's index, named "AkInfoInit" for the attack side and
            // "DfInfoInit" for any other side.
            if (eventHandler != null)
            {
                if (battleSide == BattleSide.Attack)
                {
                    eventHandler("AkInfoInit", mailInfo.index);
                }
                else
                {
                    eventHandler("DfInfoInit", mailInfo.index);
                }
            }
        }
    }
}
