/*
 * Renders one row of the prosperity ranking: medal or rank number, name with optional pname
 * prefix, level, hero icon, formatted score, and a button that opens the player's info popup.
 * Start looks up each child once and hooks the button. CommitData redraws the row from the
 * BattleProsperityListValue in mData, whose mRanking is set by RankingController from list
 * position.
 */
using UnityEngine;



public class UIProsperityItemRender : UIItemRenderer
{
    private UILabel mLblNum;
    private UILabel mLblNickName;
    private UILabel mLblProsperityNum;
    private UISprite mSprMedal;
    private UISprite mSprNumBox;
	private UISprite mSprBg;
	private UIButton mBtnPlayerInfo;
	private UILabel mLblBtnPlayerInfo;
    private UILabel mLblLv;
    private UISprite mSprLine;
    private UISprite mSprHero;
    private UILabel mLblTopNum;
    private BattleProsperityListValue mItemValue;
	
    protected override void Start()
    {
		mLblNum = UnityHelper.GetLabel (transform, "Ranking/LblNum");
		mLblNickName = UnityHelper.GetLabel (transform, "LblNickName");
		mLblProsperityNum = UnityHelper.GetLabel (transform, "LblProsperityNum");
		mSprMedal = UnityHelper.GetSprite (transform, "Ranking/Medal");
		mSprNumBox = UnityHelper.GetSprite (transform, "LblProsperityNum/box");
		mSprBg = UnityHelper.GetSprite (transform, "Bg");

		mBtnPlayerInfo = UnityHelper.GetButton (transform, "Btn");
		EventDelegate.Add (mBtnPlayerInfo.onClick, OnBtn);

		mLblBtnPlayerInfo = UnityHelper.GetLabel (mBtnPlayerInfo, "Lbl");
		mLblBtnPlayerInfo.text = XmlModel.GetLanguage ("ranking_look");

		mSprLine = UnityHelper.GetSprite (transform, "Line");
		mLblLv = UnityHelper.GetLabel (transform, "LabelLv");
		mSprHero = UnityHelper.GetSprite (transform, "Head/Icon");

        mLblTopNum = UnityHelper.GetLabel(transform, "Ranking/LabelNum");
		// Called only after every lookup, so all fields are set before the base setup runs.
		base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
			mItemValue = mData as BattleProsperityListValue;
           
			// Ranks 1 to 3 show the medal and higher ranks the number label. A rank below 1 still
			// takes the medal side.
			mSprMedal.gameObject.SetActive(mItemValue.mRanking < 4);
            mLblNum.gameObject.SetActive(mItemValue.mRanking > 3);

			// Each top rank picks its own box and background. A rank below 1 matches none and
			// keeps the previous sprites.
			if (mItemValue.mRanking == 1) {
				mSprNumBox.spriteName = "GoldenBox";
				mSprBg.spriteName = "no1_item_box";
			} else if (mItemValue.mRanking == 2) {
				mSprNumBox.spriteName = "SilverBox";
				mSprBg.spriteName = "no2_item_box";
			} else if (mItemValue.mRanking == 3) {
				mSprNumBox.spriteName = "CopperBox";
				mSprBg.spriteName = "no3_item_box";
			}

			// Both branches set every position and the top label, so a reused row is fully reset.
			// Rows past third sit 60 units further left, at -203 against -143.
			if (mItemValue.mRanking > 3) {
				mSprNumBox.spriteName = "NumberBox";
				mSprBg.spriteName = "item_box";
                mLblNickName.transform.localPosition = new Vector3(-203, 16);
                mLblLv.transform.localPosition = new Vector3(-203, -18);
                mSprHero.transform.parent.localPosition = new Vector3(-251, 0);
                mLblTopNum.text = string.Empty;
            } else {
                mLblNickName.transform.localPosition = new Vector3(-143, 16);
                mLblLv.transform.localPosition = new Vector3(-143, -18);
                mSprHero.transform.parent.localPosition = new Vector3(-191, 0);
                mLblTopNum.text = mItemValue.mRanking.ToString();
            }

            mSprLine.gameObject.SetActive(mItemValue.mRanking > 3);

            mLblNum.text = mItemValue.mRanking.ToString();
			// A non-empty pname is put in brackets before the nickname, so pname A and nickname B
			// give [A]B.
			mLblNickName.text = mItemValue.pname != null && !mItemValue.pname.Equals (string.Empty) ? "[" + mItemValue.pname + "]" + mItemValue.nickname : mItemValue.nickname;
			// N0 adds group separators without decimals, so 1234567 shows as 1,234,567 under
			// comma-grouping cultures.
			mLblProsperityNum.text = mItemValue.num.ToString ("N0");
            mLblLv.text = "Lv." + mItemValue.level;
            mSprHero.spriteName = "h" + mItemValue.pic;
        }
    }
	
    private void OnBtn()
    {
        AudioManager.PlayButtonSound();
        PlayerInfoPopup.Show(mItemValue.use_id, false);
    }
}
