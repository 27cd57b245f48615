/*
 * Holds NGUI list renderers for the family contest screens: match report rows in two variants,
 * reward rows, chat lines, member heads, joined families and rank rows. Each renderer looks up its
 * child widgets by path in Start and fills them from mData in CommitData. Clickable rows send
 * their data to eventHandler under a fixed event name. Three renderers build crest icons the same
 * way, from a comma-separated id string in three sprite slots. Two renderers share the same
 * index-based background striping.
 */
using UnityEngine;

/// <summary>
/// Match report row whose mData is the BattleTeamReportListValue itself; a click sends it as
/// "gotoBattle".
/// </summary>
public class UIFamilyTianxiaAgainstVSItemRenderer : UIItemRenderer {
	UILabel mLblLeftName;
	UISprite mSprLeftIcon1;
	UISprite mSprLeftIcon2;
	UISprite mSprLeftIcon3;
	UISprite mSprLeftWin;
	
	UILabel mLblRightName;
	UISprite mSprRightIcon1;
	UISprite mSprRightIcon2;
	UISprite mSprRightIcon3;
	UISprite mSprRightWin;
	
	protected override void Start () {
		
		mLblLeftName = UnityHelper.GetLabel( transform, "Left/Name" );
		mSprLeftIcon1 = UnityHelper.GetSprite( transform, "Left/Icon/icon1" );
		mSprLeftIcon2 = UnityHelper.GetSprite( transform, "Left/Icon/icon2" );
		mSprLeftIcon3 = UnityHelper.GetSprite( transform, "Left/Icon/icon3" );
		mSprLeftWin = UnityHelper.GetSprite( transform, "Left/Win" );
		
		mLblRightName = UnityHelper.GetLabel( transform, "Right/Name" );
		mSprRightIcon1 = UnityHelper.GetSprite( transform, "Right/Icon/icon1" );
		mSprRightIcon2 = UnityHelper.GetSprite( transform, "Right/Icon/icon2" );
		mSprRightIcon3 = UnityHelper.GetSprite( transform, "Right/Icon/icon3" );
		mSprRightWin = UnityHelper.GetSprite( transform, "Right/Win" );
		
		UIEventListener.Get( this.gameObject ).onClick = OnPlayBattle;
		
		base.Start();
	}
	
	void OnPlayBattle( GameObject go )
	{	
		eventHandler( "gotoBattle", mData );
	}
	
	protected override void CommitData () {
		if (mData != null) {
			BattleTeamReportListValue val = mData as BattleTeamReportListValue;
			
			// Each of the three ids gets its slot number as a prefix, e.g. "5,2,7" gives "1_5",
			// "2_2" and "3_7". Any other part count clears all three icons.
			string[] arrLeft = val.Ak_family_huId.Split( ',' );
			if(arrLeft.Length == 3){
				mSprLeftIcon1.spriteName = "1_" + arrLeft[0];
				mSprLeftIcon2.spriteName = "2_" + arrLeft[1];
				mSprLeftIcon3.spriteName = "3_" + arrLeft[2];
			}else{
				mSprLeftIcon3.spriteName = mSprLeftIcon2.spriteName = mSprLeftIcon1.spriteName = string.Empty;
			}
			
			string[] arrRight = val.Df_family_huId.Split( ',' );
			if(arrRight.Length == 3){
				mSprRightIcon1.spriteName = "1_" + arrRight[0];
				mSprRightIcon2.spriteName = "2_" + arrRight[1];
				mSprRightIcon3.spriteName = "3_" + arrRight[2];
			}else{
				mSprRightIcon3.spriteName = mSprRightIcon2.spriteName = mSprRightIcon1.spriteName = string.Empty;
			}
			
			// All icons are reset to white first, so only the loser's crest ends up grey for this
			// match.
			mSprLeftIcon1.color = ColorConfig.White;
			mSprLeftIcon2.color = ColorConfig.White;
			mSprLeftIcon3.color = ColorConfig.White;
			mSprRightIcon1.color = ColorConfig.White;
			mSprRightIcon2.color = ColorConfig.White;
			mSprRightIcon3.color = ColorConfig.White;
			// Win_side 1 means the left side won and 2 means the right side won. For any other
			// value, the name labels and win markers are left as they were.
			if(val.Win_side == 1){
				mSprLeftWin.gameObject.SetActive( true );
				mSprRightWin.gameObject.SetActive( false );
				// "[rrggbb]…[-]" is NGUI colour markup: the winner's name is shown in gold and the
				// loser's in grey.
				mLblLeftName.text = "[fadc00]" + val.Ak_family_name + "[-]";
				mLblRightName.text = "[666666]" + val.Df_family_name + "[-]";
				
				mSprRightIcon1.color = ColorConfig.Gray;
				mSprRightIcon2.color = ColorConfig.Gray;
				mSprRightIcon3.color = ColorConfig.Gray;
			}else if(val.Win_side == 2){
				mSprLeftWin.gameObject.SetActive( false );
				mSprRightWin.gameObject.SetActive( true );
				mLblLeftName.text = val.Ak_family_name;
				mLblLeftName.text = "[666666]" + val.Ak_family_name + "[-]";
				mLblRightName.text = "[fadc00]" + val.Df_family_name + "[-]";
				
				mSprLeftIcon1.color = ColorConfig.Gray;
				mSprLeftIcon2.color = ColorConfig.Gray;
				mSprLeftIcon3.color = ColorConfig.Gray;
			}
		}
	}
}

/// <summary>
/// Same match row, but mData is a BattleTeamReportListData wrapper. Both names are first set
/// without colour, and only the loser's name is then tinted grey.
/// </summary>
public class UIFamilyTianxiaAgainstVSMoveItemRenderer : UIItemRenderer {
	UILabel mLblLeftName;
	UISprite mSprLeftIcon1;
	UISprite mSprLeftIcon2;
	UISprite mSprLeftIcon3;
	UISprite mSprLeftWin;
	
	UILabel mLblRightName;
	UISprite mSprRightIcon1;
	UISprite mSprRightIcon2;
	UISprite mSprRightIcon3;
	UISprite mSprRightWin;
	
	protected override void Start () {
		
		mLblLeftName = UnityHelper.GetLabel( transform, "Left/Name" );
		mSprLeftIcon1 = UnityHelper.GetSprite( transform, "Left/Icon/icon1" );
		mSprLeftIcon2 = UnityHelper.GetSprite( transform, "Left/Icon/icon2" );
		mSprLeftIcon3 = UnityHelper.GetSprite( transform, "Left/Icon/icon3" );
		mSprLeftWin = UnityHelper.GetSprite( transform, "Left/Win" );
		
		mLblRightName = UnityHelper.GetLabel( transform, "Right/Name" );
		mSprRightIcon1 = UnityHelper.GetSprite( transform, "Right/Icon/icon1" );
		mSprRightIcon2 = UnityHelper.GetSprite( transform, "Right/Icon/icon2" );
		mSprRightIcon3 = UnityHelper.GetSprite( transform, "Right/Icon/icon3" );
		mSprRightWin = UnityHelper.GetSprite( transform, "Right/Win" );
		
		UIEventListener.Get( this.gameObject ).onClick = OnPlayBattle;
		
		base.Start();
	}
	
	void OnPlayBattle( GameObject go )
	{	
		// Sends the wrapped value, so the handler gets the same type that the other report row
		// sends.
		eventHandler( "gotoBattle", (mData as BattleTeamReportListData).value );
	}
	
	protected override void CommitData () {
		if (mData != null) {
			
			BattleTeamReportListData item = mData as BattleTeamReportListData;
			mLblLeftName.text = item.value.Ak_family_name;
			string[] arrLeft = item.value.Ak_family_huId.Split( ',' );
			if(arrLeft.Length == 3){
				mSprLeftIcon1.spriteName = "1_" + arrLeft[0];
				mSprLeftIcon2.spriteName = "2_" + arrLeft[1];
				mSprLeftIcon3.spriteName = "3_" + arrLeft[2];
			}else{
				mSprLeftIcon3.spriteName = mSprLeftIcon2.spriteName = mSprLeftIcon1.spriteName = string.Empty;
			}
			mLblRightName.text = item.value.Df_family_name;
			string[] arrRight = item.value.Df_family_huId.Split( ',' );
			if(arrRight.Length == 3){
				mSprRightIcon1.spriteName = "1_" + arrRight[0];
				mSprRightIcon2.spriteName = "2_" + arrRight[1];
				mSprRightIcon3.spriteName = "3_" + arrRight[2];
			}else{
				mSprRightIcon3.spriteName = mSprRightIcon2.spriteName = mSprRightIcon1.spriteName = string.Empty;				
			}
			// Crest colours are reset to white here, so a recycled row never keeps grey icons
			// from a previous match.
			mSprLeftIcon1.color = ColorConfig.White;
			mSprLeftIcon2.color = ColorConfig.White;
			mSprLeftIcon3.color = ColorConfig.White;
			mSprRightIcon1.color = ColorConfig.White;
			mSprRightIcon2.color = ColorConfig.White;
			mSprRightIcon3.color = ColorConfig.White;
			if(item.value.Win_side == 1){
				mSprLeftWin.gameObject.SetActive( true );
				mSprRightWin.gameObject.SetActive( false );
				mLblRightName.text = "[666666]" + item.value.Df_family_name + "[-]";
				mSprRightIcon1.color = ColorConfig.Gray;
				mSprRightIcon2.color = ColorConfig.Gray;
				mSprRightIcon3.color = ColorConfig.Gray;				
			}else if(item.value.Win_side == 2){
				mSprLeftWin.gameObject.SetActive( false );
				mSprRightWin.gameObject.SetActive( true );
				mLblLeftName.text = "[666666]" + item.value.Ak_family_name + "[-]";
				mSprLeftIcon1.color = ColorConfig.Gray;
				mSprLeftIcon2.color = ColorConfig.Gray;
				mSprLeftIcon3.color = ColorConfig.Gray;
			}
		}
	}
}

/// <summary>
/// Reward row; the give button sends the wrapped entry as "clickGive".
/// </summary>
public class UIFamilyTianxiaAwardItemRenderer : UIItemRenderer {
	UILabel mLblName;
	UILabel mLblNum;
	UILabel mLblGive;
	UIButton mBtnGive;
	UISprite mSprBack;
	
	protected override void Start () {
		
		mLblName = UnityHelper.GetLabel( transform, "Name" );
		mLblNum = UnityHelper.GetLabel( transform, "Num" );
		mLblGive = UnityHelper.GetLabel( transform, "Btn_give/Label" );
		mLblGive.text = XmlModel.GetLanguage( "family_tianxiaPackageGive" );
		mBtnGive = UnityHelper.GetButton( transform, "Btn_give" );
		EventDelegate.Add( mBtnGive.onClick, OnClickGive );
		mSprBack = UnityHelper.GetSprite( transform, "BackGround" );
		
		base.Start();
	}
	
	void OnClickGive( )
	{	
		AudioManager.PlayButtonSound();
		eventHandler( "clickGive", (mData as BattleTeamAwardListData).value );
	}
	
	protected override void CommitData () {
		if (mData != null) {
			BattleTeamAwardListData val = mData as BattleTeamAwardListData;
			mLblName.text = val.value.Nickname;
			mLblNum.text = val.value.Num.ToString();
			// Indices up to 3 get their own background, e.g. index 2 shows "orange2". Above 3,
			// even indices hide the background and odd ones show "panel2", which stripes alternate
			// rows.
			if(val.index > 3){
				if(val.index %2 == 0){
					mSprBack.gameObject.SetActive( false );
				}else{
					mSprBack.gameObject.SetActive( true );
					mSprBack.spriteName = "panel2";
				}
			}else{
				mSprBack.gameObject.SetActive( true );
				mSprBack.spriteName = "orange" + val.index.ToString();
			}
		}
	}
}

/// <summary>
/// Chat line with a fixed row height of 75. Markers are placed after the sender's name according to
/// the name label's width.
/// </summary>
public class UIFamilyTianxiaChatMessageRenderer : UIActualSizeItemRenderer {
	UILabel mLblName;
	UILabel mLblMessage;
	UISprite mSprSelf;
	UISprite mSprFlag;
	UISprite mSprBoom;
	
	protected override void Start () {
		
		this.ActualHeight = 75;
		mLblName = UnityHelper.GetLabel( transform, "Name" );
		mLblMessage = UnityHelper.GetLabel( transform, "Msg" );
		mSprSelf = UnityHelper.GetSprite( transform, "Self" );
		mSprFlag = UnityHelper.GetSprite( transform, "Flag" );
		mSprBoom = UnityHelper.GetSprite( transform, "Boom" );
		
		base.Start();
	}
	
	public override object Data {
		get {
			return mData;
		}
		// Only stores the value and sets mInvalidate; the widgets are updated later by CommitData.
		set {
			mData = value;
			mInvalidate = true;
		}
	}
	
	protected override void CommitData () {
		// CommitData can run before Unity has called Start, so Start is run here to fill the
		// widget fields first.
		if (!mIsStart)
			Start();
		
		ChatValue val = mData as ChatValue;
		if (val != null) {
			mLblName.text = val.playerName;
		
			// A message of exactly three '*'-separated parts whose first two are "S" and "1", e.g.
			// "S*1*Name", shows the third part in grey followed by a localized suffix. Every other
			// message is shown as sent.
			string[] strMsg = val.msg.Split( '*' );
			if(strMsg.Length == 3 && strMsg[0] == "S" && strMsg[1] == "1"){
				mLblMessage.text = "[666666]" + strMsg[2] + XmlModel.GetLanguage("family_tianxiaSelfInWar");
			}else{
				mLblMessage.text = val.msg;
			}
			// The x position advances along the row. With a name width of 100, the self marker
			// goes at 120, the flag at 140 and the Boom sprite at 180. With neither marker shown,
			// Boom goes at 120.
			int itemWidth = mLblName.width + 20;
			
			// The self marker appears only on the current user's own messages.
			if(val.playerId == GlobalModel.GetUser().id){
				mSprSelf.gameObject.SetActive( true );
				mSprSelf.gameObject.transform.localPosition = new Vector3( itemWidth, -20 );
				itemWidth += 20;
			}else{
				mSprSelf.gameObject.SetActive( false );
			}
			
			// The flag appears only when tname equals this exact title string.
			if(val.tname == "盟主"){
				mSprFlag.gameObject.SetActive( true );
				mSprFlag.gameObject.transform.localPosition = new Vector3( itemWidth, -20 );
				itemWidth += 40;
			}else{
				mSprFlag.gameObject.SetActive( false );
			}
			
			mSprBoom.gameObject.transform.localPosition = new Vector3( itemWidth, -20 );
		}
	}
}

/// <summary>
/// Member head cell that accepts either a BattleTeamMemberListData wrapper or a bare
/// BattleTeamMemberListValue; a click sends mData as "OnClick".
/// </summary>
public class UIFamilyTianxiaHeadItemRenderer : UIItemRenderer {
	UISprite mSprHead;
	UILabel mLblName;
	UISprite mSprBack;
	UILabel mLblLevel;
	
	protected override void Start () {
		
		mSprHead = UnityHelper.GetSprite( transform, "Head" );
		mLblName = UnityHelper.GetLabel( transform, "Name" );
		mSprBack = UnityHelper.GetSprite( transform, "Back" );
		mLblLevel = UnityHelper.GetLabel( transform, "Level" );
		
		UIEventListener.Get( this.gameObject ).onClick = OnClickItem;
		
		base.Start();
	}
	
	void OnClickItem( GameObject go ){
		if(eventHandler != null){
			eventHandler( "OnClick", mData );
		}
	}
	
	protected override void CommitData () {
		if (mData != null) {
			if(mData is BattleTeamMemberListData){
				BattleTeamMemberListData val = mData as BattleTeamMemberListData;
				
				// AvatarID 0 hides both the head and its frame; otherwise the sprite name is "h"
				// plus the id, e.g. 12 gives "h12".
				if(val.value.AvatarID != 0){
					mSprHead.gameObject.SetActive( true );
					mSprHead.spriteName = "h" + val.value.AvatarID.ToString();
					mSprBack.gameObject.SetActive( true );
				}else{
					mSprHead.gameObject.SetActive( false );
					mSprBack.gameObject.SetActive( false );
				}
				
				// An empty nickname hides the name label instead of showing blank text.
				if(val.value.Nickname != string.Empty){
					mLblName.text = val.value.Nickname;
					mLblName.gameObject.SetActive( true );
				}else{
					mLblName.gameObject.SetActive( false );
				}
				
				// The label is hidden for Level 0 or below, but its text is still set.
				mLblLevel.gameObject.SetActive( val.value.Level <= 0 ? false : true );							
				mLblLevel.text = "Lv." +  val.value.Level;
				
				// Select and Light are looked up again on every commit and are only set for
				// wrapped data. The bare-value branch leaves them as they were.
				GameObject goSelect = UnityHelper.GetObject( this.transform, "Select" );				
				goSelect.SetActive( val.isSelected );
				
				GameObject goLight = UnityHelper.GetObject( this.transform, "Light" );
				goLight.SetActive( val.isLight );				
			}else if(mData is BattleTeamMemberListValue){
				BattleTeamMemberListValue val = mData as BattleTeamMemberListValue;
				
				if(val.AvatarID != 0){
					mSprHead.gameObject.SetActive( true );
					mSprHead.spriteName = "h" + val.AvatarID.ToString();
					mSprBack.gameObject.SetActive( true );
				}else{
					mSprHead.gameObject.SetActive( false );
					mSprBack.gameObject.SetActive( false );
				}
				
				if(val.Nickname != string.Empty){
					mLblName.text = val.Nickname;
					mLblName.gameObject.SetActive( true );
				}else{
					mLblName.gameObject.SetActive( false );
				}
				
				mLblLevel.gameObject.SetActive( val.Level <= 0 ? false : true );							
				mLblLevel.text = "Lv." +  val.Level;
			}
		}
	}
}

/// <summary>
/// Row for a family that has joined, showing its name, level and player count, with the same
/// index-based background as the reward rows.
/// </summary>
public class UIFamilyTianxiaJoinerItemRenderer : UIItemRenderer {
	UILabel mLblName;
	UILabel mLblLevel;
	UILabel mLblNum;
	UISprite mSprBack;
	
	protected override void Start () {
		
		mLblName = UnityHelper.GetLabel( transform, "Name" );
		mLblLevel = UnityHelper.GetLabel( transform, "Level" );
		mLblNum = UnityHelper.GetLabel( transform, "Num" );
		mSprBack = UnityHelper.GetSprite( transform, "BackGround" );
		
		base.Start();
	}
	
	protected override void CommitData () {
		if (mData != null) {
			BattleTeamJoinListData val = mData as BattleTeamJoinListData;
			mLblName.text = val.value.FamilyName;
			mLblLevel.text = val.value.FamilyLevel.ToString();
			mLblNum.text = val.value.FamilyPlayer.ToString();
			if(val.index > 3){
				if(val.index %2 == 0){
					mSprBack.gameObject.SetActive( false );
				}else{
					mSprBack.gameObject.SetActive( true );
					mSprBack.spriteName = "panel2";
				}
			}else{
				mSprBack.gameObject.SetActive( true );
				mSprBack.spriteName = "orange" + val.index.ToString();
			}
		}
	}
}

/// <summary>
/// Rank row: the rank label and the first reward come from the XmlContest entry keyed by val.rank,
/// and the family crest comes from the ranked family's data.
/// </summary>
public class UIFamilyTianxiaRankItemRenderer : UIItemRenderer {
	UILabel mLblRank;
	UILabel mLblName;
	UILabel mLblFirstTitle;
	UILabel mLblSecondTitle;
	UILabel mLblFirstNum1;
	UILabel mLblSecondNum;
	
	UISprite mSprIcon1;
	UISprite mSprIcon2;
	UISprite mSprIcon3;
	UISprite mSprFirstIcon1;
	UISprite mSprSecondIcon;
	
	GameObject goSecond;
	
	
	protected override void Start () {
		
		mLblRank = UnityHelper.GetLabel( transform, "Rank" );
		mLblName = UnityHelper.GetLabel( transform, "Name" );
		mLblFirstTitle = UnityHelper.GetLabel( transform, "First/Title" );
		mLblSecondTitle = UnityHelper.GetLabel( transform, "Second/Title" );
		mLblFirstNum1 = UnityHelper.GetLabel( transform, "First/Num1" );
		mLblSecondNum = UnityHelper.GetLabel( transform, "Second/Num" );
		mLblFirstTitle.text = XmlModel.GetLanguage("family_tianxiaRankItemTitle1");
		mLblSecondTitle.text = XmlModel.GetLanguage("family_tianxiaRankItemTitle2");
		
		mSprIcon1 = UnityHelper.GetSprite( transform, "Icon/icon1" );
		mSprIcon2 = UnityHelper.GetSprite( transform, "Icon/icon2" );
		mSprIcon3 = UnityHelper.GetSprite( transform, "Icon/icon3" );
		mSprFirstIcon1 = UnityHelper.GetSprite( transform, "First/Icon1" );
		mSprSecondIcon = UnityHelper.GetSprite( transform, "Second/Icon" );
		goSecond = UnityHelper.GetObject( transform, "Second" );
		
		base.Start();
	}
	
	protected override void CommitData () {
		if (mData != null) {
			FamilyTianxiaRankData val = mData as FamilyTianxiaRankData;
			XmlContest xmlContest = XmlModel.Get<XmlContest>(val.rank);
			mLblRank.text = xmlContest.explain;
			// A non-empty family name is shown as "[pname]Family_name"; an empty one blanks the
			// label.
			if(val.value.Family_name != string.Empty){
				mLblName.text = "[" + val.value.pname + "]" + val.value.Family_name;
			}else{
				mLblName.text = string.Empty;
			}
			
			// Same crest rule as the match rows: exactly three comma-separated ids fill the slots,
			// and any other count clears them.
			string[] arr = val.value.Family_huId.Split( ',' );
			if(arr.Length == 3){
				mSprIcon1.spriteName = "1_" + arr[0];
				mSprIcon2.spriteName = "2_" + arr[1];
				mSprIcon3.spriteName = "3_" + arr[2];
			}else{
				mSprIcon3.spriteName = mSprIcon2.spriteName = mSprIcon1.spriteName = string.Empty;
			}
			
			// Only the first comma-separated entry of award_1 is used. Its '_' parts give the icon
			// (part 0) and the amount (part 2), e.g. "2_x_15000" shows a "G" icon and "15,000". A
			// part 2 that is not an integer makes int.Parse throw.
			mLblFirstNum1.text = int.Parse(xmlContest.award_1.Split(',')[0].Split('_')[2]).ToString("N0");
			mSprFirstIcon1.spriteName = GetSpriteName(xmlContest.award_1.Split(',')[0].Split('_')[0]);
		}
	}
	
	/// <summary>
	/// Maps "1", "2" and "3" to the sprite names "D", "G" and "W". Any other value is used directly
	/// as the sprite name.
	/// </summary>
	string GetSpriteName(string str){
		if(str == "1"){
			return "D";
		}else if(str == "2"){
			return "G";
		}else if(str == "3"){
			return "W";
		}
		return str;
	}
}
