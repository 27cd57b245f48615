/*
 * Draws one row of the arena ranking list and opens the full player profile from its button. Start
 * binds the widgets. CommitData reads mData and fills in the rank, portrait, level, name, guild
 * name and guild badge, and OnShowInfo passes the row's user id to PlayerInfoPopup.
 */
using UnityEngine;

public class UIArenaRankingItemRender : UIItemRenderer
{
    public UISprite mPlayerIcon;
    private UILabel mLblRanking;
    private UILabel mLblLv;
    private UILabel mLblName;
    private UISprite mSprRanking;
    private UIButton mBtn;
    private UILabel mLblBtn;
    private UILabel mLblFamilyName;
    private GameObject Icon;
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;


    private DefianterValue mValue;

    protected override void Start()
    {
        this.mPlayerIcon = UnityHelper.GetSprite(transform, "HeroItemRender/Head/Icon");
        this.mLblRanking = UnityHelper.GetLabel(transform, "LblRanking");
        this.mLblLv = UnityHelper.GetLabel(transform, "LblLv");
        this.mLblName = UnityHelper.GetLabel(transform, "LblName");
        this.mSprRanking = UnityHelper.GetSprite(transform, "SprRanking");
        this.mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, this.OnShowInfo);
        this.mLblBtn = UnityHelper.GetLabel(mBtn, "Lbl");
        this.mLblBtn.text = XmlModel.GetLanguage("arena_ranking_view_item_text");
        mLblFamilyName = UnityHelper.GetLabel(transform, "LblFamilyName");
        Icon = UnityHelper.GetObject(transform,"Icon");
        mSprIcon1 = UnityHelper.GetSprite(Icon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(Icon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(Icon, "Icon3");
        base.Start();
    }

    protected override void CommitData()
    {
       
        if (mData != null)
        {
            mValue = mData as DefianterValue;
            this.mLblRanking.text = mValue.order_num.ToString();

            // Ranks 1 to 3 get the rank sprite, and their number is wrapped in NGUI colour markup.
            // Higher ranks hide the sprite, and each commit sets the sprite either way.
            if (mValue.order_num > 3)
            {
                this.mSprRanking.gameObject.SetActive(false);
            }
            else
            {
                mLblRanking.text = "[e1ff00]" + this.mLblRanking.text + "[-]";
                this.mSprRanking.gameObject.SetActive(true);
            }
            this.mPlayerIcon.spriteName = "h"+ mValue.pic;
            this.mLblLv.text = "Lv." + mValue.level;
            this.mLblName.text = mValue.nickname;

            // The guild name is shown in brackets when present and cleared otherwise.
            mLblFamilyName.text = mValue.pname != null && !mValue.pname.Equals(string.Empty)? "[" + mValue.pname + "]": string.Empty;

            // The badge shows only for a non-empty huid; otherwise the whole Icon group is hidden.
            if (mValue.huid != null && !mValue.huid.Equals(string.Empty))
            {
                CreateIcon(mValue.huid);
            }
            else
            {
                Icon.gameObject.SetActive(false);
            }


        }
    }

    private void OnShowInfo()
    {
        AudioManager.PlayButtonSound();
        // mValue is set only in CommitData, so this needs the row to have received data first.
        PlayerInfoPopup.Show(mValue.user_id, false, null, null);
    }

    private void CreateIcon(string str)
    {
        Icon.gameObject.SetActive(true);
        // huid must hold at least three comma-separated parts, and each part picks one sprite
        // through the prefixes 1_, 2_ and 3_.
        string[] strIcons = str.Split(',');
        mSprIcon1.spriteName = "1_" + strIcons[0];
        mSprIcon2.spriteName = "2_" + strIcons[1];
        mSprIcon3.spriteName = "3_" + strIcons[2];
    }
}
