/*
 * Renders one row of the power ranking with the same layout as the prosperity row. It reads rank
 * from the entry's own order field, the hero icon from avatarID and the player id from userId.
 * Start finds each child and hooks the info button, and CommitData rebuilds the whole row from the
 * RankUserPowerValue in mData.
 */
using UnityEngine;



public class UIRankingUserPowerItemRender : UIItemRenderer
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
    private RankUserPowerValue mItemValue;
	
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

		mLblLv = UnityHelper.GetLabel (transform, "LabelLv");
		mSprLine = UnityHelper.GetSprite (transform, "Line");
		mSprHero = UnityHelper.GetSprite (transform, "Head/Icon");

        mLblTopNum = UnityHelper.GetLabel(transform, "Ranking/LabelNum");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
			mItemValue = mData as RankUserPowerValue;
           
			// Order 1 to 3 shows the medal, and 4 and above shows the number label.
			mSprMedal.gameObject.SetActive(mItemValue.order < 4);
            mLblNum.gameObject.SetActive(mItemValue.order > 3);

			// Order 0 or below matches no case and, with the medal shown, keeps whatever sprites
			// the row had.
			if (mItemValue.order == 1) {
				mSprNumBox.spriteName = "GoldenBox";
				mSprBg.spriteName = "no1_item_box";
			} else if (mItemValue.order == 2) {
				mSprNumBox.spriteName = "SilverBox";
				mSprBg.spriteName = "no2_item_box";
			} else if (mItemValue.order == 3) {
				mSprNumBox.spriteName = "CopperBox";
				mSprBg.spriteName = "no3_item_box";
			}

			// Both branches set every position and the top label, so reused rows reset. Order 2
			// puts the name at -143 and shows 2, while order 7 moves it to -203 and clears the
			// label.
			if (mItemValue.order > 3) {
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
                mLblTopNum.text = mItemValue.order.ToString();
            }

            mSprLine.gameObject.SetActive(mItemValue.order > 3);

            mLblNum.text = mItemValue.order.ToString();
			// The name reads [pname]nickname only when pname is neither null nor empty.
			mLblNickName.text = mItemValue.pname != null && !mItemValue.pname.Equals (string.Empty) ? "[" + mItemValue.pname + "]" + mItemValue.nickname : mItemValue.nickname;
			mLblProsperityNum.text = mItemValue.num.ToString ("N0");
            mLblLv.text = "Lv." + mItemValue.level;
            // The icon sprite name is h followed by the avatar id, so avatarID 5 gives h5.
            mSprHero.spriteName = "h" + mItemValue.avatarID;
        }
    }
	
    private void OnBtn()
    {
        AudioManager.PlayButtonSound();
        // Opens the popup for the userId of the entry set by the last CommitData.
        PlayerInfoPopup.Show(mItemValue.userId, false);
    }
}
