/*
 * Renders one row of the arena ranking from a DefianterValue: rank, level, name, family, portrait
 * sprite and an optional three-part emblem. A button on the row opens that player's info popup.
 * Start looks up the widgets and hooks the button before base.Start runs. CommitData casts the
 * data and keeps it in mValue for the button handler.
 */
using System;
using UnityEngine;

public class UIGloryArenaRankingItemRender : UIItemRenderer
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

    protected override void Start()
    {
        mPlayerIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mLblRanking = UnityHelper.GetLabel(transform, "LblRanking");
        mLblLv = UnityHelper.GetLabel(transform, "LblLv");
        mLblName = UnityHelper.GetLabel(transform, "LblName");
        mSprRanking = UnityHelper.GetSprite(transform, "SprRanking");
        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnShowInfo);
        mLblBtn = UnityHelper.GetLabel(mBtn, "Lbl");
        mLblBtn.text = XmlModel.GetLanguage("arena_ranking_view_item_text");
        mLblFamilyName = UnityHelper.GetLabel(transform, "LblFamilyName");
        Icon = UnityHelper.GetObject(transform, "Icon");
        mSprIcon1 = UnityHelper.GetSprite(Icon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(Icon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(Icon, "Icon3");
    
        base.Start();
    }

    private DefianterValue mValue;
	protected override void CommitData ()
    {
	    if (mData != null)
	    {
            mValue = mData as DefianterValue;

	        mLblRanking.text = mValue.order_num.ToString();
		    // The rank sprite is shown for order_num 1 or lower and hidden above 1.
		    if(mValue.order_num>1) {
			    mSprRanking.gameObject.SetActive(false);
		    } else {
			    mSprRanking.gameObject.SetActive(true);
		    }

            // Example: pic 5 gives the sprite "h5".
            mPlayerIcon.spriteName = "h" + mValue.pic;

		    mLblLv.text = "Lv."+mValue.level;
		    mLblName.text = mValue.nickname;
		    mLblFamilyName.text = mValue.familyname;

            // A null or empty huid hides the emblem instead of splitting it.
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
	
    /// <summary>
    /// Uses mValue from the most recent CommitData, so the popup is for the player currently shown
    /// in this row.
    /// </summary>
    private void OnShowInfo()
    {
        AudioManager.PlayButtonSound();
        PlayerInfoPopup.Show(mValue.user_id, false, null, null);
    }

    /// <summary>
    /// Needs at least three comma-separated parts: "a,b,c" gives the sprites "1_a", "2_b" and
    /// "3_c".
    /// </summary>
    private void CreateIcon(string str)
    {
        Icon.gameObject.SetActive(true);
        string[] s = str.Split(new char[] { ',' });
        mSprIcon1.spriteName = "1_" + s[0];
        mSprIcon2.spriteName = "2_" + s[1];
        mSprIcon3.spriteName = "3_" + s[2];
    }
}
