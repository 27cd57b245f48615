/*
 * Binds one clan row of the ranking list. CommitData reads a RankFamilyListValue whose mRanking
 * the controller sets from list position, then switches between medal and plain number and sets
 * sprites and positions by that rank. Start has to run first, since it looks up the labels,
 * sprites and crest parts by child path and hooks a tap on the whole row to OnChooseItem. The
 * crest is three layered sprites that CreateIcon builds from the comma-separated huid. A tap uses
 * the row last bound by CommitData to open that clan's public information popup.
 */
using UnityEngine;



public class UIRankingFamilyItemRender : UIItemRenderer
{
	private UILabel mLblNum;
	private UILabel mLblFamilyName;
	private UILabel mLblOwerName;
	private UILabel mLblLevel;
	private UISprite mSprMedal;
    private UISprite mSprBg;
    private UISprite mSprLevelBg;
    private UISprite mSprLine;
    private UILabel mLblTopNum;

    /// <summary>
    /// Parent of the three crest sprites; CommitData moves it as one block and CreateIcon shows it.
    /// </summary>
    private GameObject Icon;
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;
	
	private RankFamilyListValue mItemValue;

    
	protected override void Start ()
	{
		mLblNum = UnityHelper.GetLabel (transform, "Ranking/LblNum");
        mLblFamilyName = UnityHelper.GetLabel (transform, "LblFamilyName");
        mLblOwerName = UnityHelper.GetLabel (transform, "LblOwerName");
        mLblLevel = UnityHelper.GetLabel (transform, "LblLevel");
        mSprMedal = UnityHelper.GetSprite (transform, "Ranking/Medal");
        mSprBg = UnityHelper.GetSprite (transform, "Bg");
		// The level background is a child of the level label, so it is looked up from that label
		// rather than from the row.
		mSprLevelBg = UnityHelper.GetSprite (mLblLevel, "bg");
        mSprLine = UnityHelper.GetSprite(transform, "Line");
        mLblTopNum = UnityHelper.GetLabel(transform, "Ranking/LabelNum");

        Icon = UnityHelper.GetObject(transform, "Icon");
        mSprIcon1 = UnityHelper.GetSprite (Icon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite (Icon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite (Icon, "Icon3");

		// The listener is on the row object itself, so a tap anywhere on the row reaches
		// OnChooseItem.
		UIEventListener.Get(gameObject).onClick = OnChooseItem;

		base.Start ();
	}

    protected override void CommitData()
    {
		if (mData != null) {
			mItemValue = mData as RankFamilyListValue;

			// Same rank rules as the player rows: medal for 1 to 3, plain number from 4.
			mSprMedal.gameObject.SetActive (mItemValue.mRanking < 4);
            mLblNum.gameObject.SetActive (mItemValue.mRanking > 3);

            // Only ranks 1 to 3 match here. A rank of 0 or less matches neither this chain nor the
            // branch below, so it keeps the sprites, positions and top number left by an earlier
            // row.
            if (mItemValue.mRanking == 1) {
				mSprLevelBg.spriteName = "GoldenBox";
                mSprBg.spriteName = "no1_item_box";
            } else if (mItemValue.mRanking == 2) {
				mSprLevelBg.spriteName = "SilverBox";
                mSprBg.spriteName = "no2_item_box";
            } else if (mItemValue.mRanking == 3) {
				mSprLevelBg.spriteName = "CopperBox";
                mSprBg.spriteName = "no3_item_box";
            } 

            if (mItemValue.mRanking > 3){
				mSprLevelBg.spriteName = "NumberBox";
                mSprBg.spriteName = "item_box";
                mLblTopNum.text = string.Empty;
				// From rank 4 the name and crest move 60 units left, into the space the medal uses
				// in top rows.
				mLblFamilyName.transform.localPosition = new Vector3 (-190, 0);
				Icon.transform.localPosition = new Vector3 (-251, 0);
            } else {
                mLblTopNum.text = mItemValue.mRanking.ToString();
				mLblFamilyName.transform.localPosition = new Vector3 (-130, 0);
				Icon.transform.localPosition = new Vector3 (-191, 0);
            }

            mSprLine.gameObject.SetActive(mItemValue.mRanking > 3);

            // Set on every row, though the label is visible only from rank 4.
            mLblNum.text = mItemValue.mRanking.ToString();
			mLblFamilyName.text = mItemValue.familyName;
            mLblOwerName.text = mItemValue.pname != null && !mItemValue.pname.Equals(string.Empty) ? "[" + mItemValue.pname + "]" + mItemValue.owerName : mItemValue.owerName;
            // The level label shows battle_num grouped with separators, not a level.
            mLblLevel.text = mItemValue.battle_num.ToString("N0");
			// huid must hold at least three comma-separated parts, e.g. "4,7,2" gives sprites 1_4,
			// 2_7 and 3_2; fewer parts throw.
			CreateIcon(mItemValue.huid);
		}

	}

	//创建头像
	private void CreateIcon(string str){
		Icon.gameObject.SetActive (true);
		string[] array =  str.Split(',');
		mSprIcon1.spriteName = "1_" + array[0];
		mSprIcon2.spriteName = "2_" + array[1];
		mSprIcon3.spriteName = "3_" + array[2];
	}

	/// <summary>
	/// Reads mItemValue from the last CommitData; a tap before any data is bound finds it null.
	/// </summary>
	private void OnChooseItem(GameObject go) {
		// Rows with no clan id of 1 or more open nothing when tapped.
		if (mItemValue.family_id > 0) {
			FamilyPublicInformationPopup.Show (null, null, 2, mItemValue.family_id);
		}
	}
}
