/*
 * Shows a two-sided family city battle report as a popup, with attacker members on the left,
 * defender members on the right and battle rows in the center. Show creates or reuses the single
 * instance and hands it the report data. CommitData fills the family names and crest icons and
 * opens the main war, and the change button toggles warStatus between the two wars. Each switch
 * runs ChangeWar, which clears the views, builds ListReport from the chosen war's entries plus a
 * closing summary entry, creates the member rows and starts a repeating timer. Each timer tick
 * replays one entry: it slides the front member names, adds the battle row, lowers the remaining
 * counts and, after the tween, sends the loser to the bottom. The stop button skips the replay and
 * shows the end state at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyCityReportPopup : UIAutoCommitBehaviour {
	/// <summary>
	/// Single open instance: Show reuses it while it is non-null, and Close sets it back to null so
	/// the next Show builds a new popup.
	/// </summary>
	public static FamilyCityReportPopup mInstance;
	
	/// <summary>
	/// Set by Show; CommitData does nothing while it is null, and every rebuild reads its member
	/// lists and family records.
	/// </summary>
	public BattleCityReportInfoListValue mData;
	private FamilyModel mModel;
	//center
	private GameObject mSprWin;
	private UILabel mLblTitle;
	private UILabel mLblWarName;
	private UILabel mLblStop;
	private UILabel mLblChange;
	private UIButton mBtnStop;
	private UIButton mBtnChange;
	private UIButton mBtnClose;
	private UIRenderLayoutBox mLayCenter;
	//Left
	private UILabel mLblLeftFamilyName;
	private UILabel mLblLeftTitle;
	private UILabel mLblLeftNum;
	private UISprite mSprLeftIcon1;
	private UISprite mSprLeftIcon2;
	private UISprite mSprLeftIcon3;
	private UIRenderLayoutBox mLayLeft;
	//Right
	private UILabel mLblRightFamilyName;
	private UILabel mLblRightTitle;
	private UILabel mLblRightNum;
	private UISprite mSprRightIcon1;
	private UISprite mSprRightIcon2;
	private UISprite mSprRightIcon3;
	private UIRenderLayoutBox mLayRight;
	
	//Status
	private int warStatus;
	//report
	private int reportLength;
	/// <summary>
	/// Playback cursor into ListReport. PlayTweenFinished advances it for ordinary entries, and
	/// UpdateTweenTimer advances it itself for the last one.
	/// </summary>
	private int reportIndex;
	private List<BattleCityReportInfoBaseValue> ListReport;
	//Member
	private int akMaxNum;
	private int dfMaxNum;
	/// <summary>
	/// Remaining members per side: they start at the maximum, and AddReport lowers them as losses
	/// are played.
	/// </summary>
	private int akNum;
	private int dfNum;
	/// <summary>
	/// Report rows currently attached under the center layout; AddReport scans it to skip a row
	/// whose BattleKey is already shown.
	/// </summary>
	private List<UIFamilyCityReportItemRenderer> ListRenderReport;
	/// <summary>
	/// Member rows in display order. Index 0 is the front member whose loss is played next, and
	/// lost members are re-added at the end.
	/// </summary>
	private List<UIFamilyCityReportMemberItemRenderer> ListRenderLeft;
	private List<UIFamilyCityReportMemberItemRenderer> ListRenderRight;
	
	/// <summary>
	/// Name plates that slide toward the center during each replayed entry; ClearList and
	/// PlayTweenFinished put them back at x = -370 and 370.
	/// </summary>
	private GameObject goAnimateLeft;
	private GameObject goAnimateRight;
	private UILabel mLblNameAnimateLeft;
	private UILabel mLblNameAnimateRight;
	/// <summary>
	/// Only the left tween is kept, because its finish event alone drives PlayTweenFinished;
	/// ClearList uses it to remove that handler.
	/// </summary>
	private TweenPosition tweenPositionLeft;
	private UILabel mLblOffensive;
	private UILabel mLblDefensive;
	/// <summary>
	/// Looks up the child widgets by path and creates the four lists. The lists must exist before
	/// ChangeWar runs, since ClearList and CreateReport clear them and add to them.
	/// </summary>
	protected override void Start ()
	{
		mModel = ModelManager.GetModel<FamilyModel>();
		CreateCenter();
		CreateLeft();
		CreateRight();
		ListReport = new List<BattleCityReportInfoBaseValue>();
		ListRenderReport = new List<UIFamilyCityReportItemRenderer>();
		ListRenderLeft = new List<UIFamilyCityReportMemberItemRenderer>();
		ListRenderRight = new List<UIFamilyCityReportMemberItemRenderer>();
		goAnimateLeft = UnityHelper.GetObject(transform, "Animate/Left");
		goAnimateRight = UnityHelper.GetObject(transform, "Animate/Right");
		mLblNameAnimateLeft = UnityHelper.GetLabel(transform, "Animate/Left/ItemRender/Name");
		mLblNameAnimateRight = UnityHelper.GetLabel(transform, "Animate/Right/ItemRender/Name");
		mLblOffensive = UnityHelper.GetLabel(transform, "TitleLeft");
		mLblDefensive = UnityHelper.GetLabel(transform, "TitleRight");
		mLblOffensive.text = XmlModel.GetLanguage("family_cityReportOffensiveTitle");
		mLblDefensive.text = XmlModel.GetLanguage("family_cityReportDefensiveTitle");
		base.Start ();
	}
	
	/// <summary>
	/// Finds the center widgets and wires the stop, change and close buttons to their click
	/// handlers.
	/// </summary>
	private void CreateCenter() {
		mSprWin = UnityHelper.GetObject(transform, "Win");
		mLblTitle = UnityHelper.GetLabel(transform, "TitleLabel");
		mLblWarName = UnityHelper.GetLabel(transform, "Title/Label");
		mLblStop = UnityHelper.GetLabel(transform, "Btn_end/Label");
		mLblTitle.text = XmlModel.GetLanguage("family_tianxiaReport");
		mLblStop.text = XmlModel.GetLanguage("family_cityReportStopPlay");
		mLblChange = UnityHelper.GetLabel(transform, "Btn_change/Label");
		mBtnStop = UnityHelper.GetButton(transform, "Btn_end");
		mBtnChange = UnityHelper.GetButton(transform, "Btn_change");
		mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
		mLayCenter = UnityHelper.Get<UIRenderLayoutBox>(transform, "ListReport/List");
		EventDelegate.Add(mBtnStop.onClick, OnClickStop);
		EventDelegate.Add(mBtnChange.onClick, OnClickChange);
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
	}
	
	/// <summary>
	/// The left column belongs to the attacker: CommitData fills it from AkList, and the member
	/// rows come from the Ak lists.
	/// </summary>
	private void CreateLeft() {
		mLblLeftFamilyName = UnityHelper.GetLabel(transform, "Left/Name");
		mLblLeftNum = UnityHelper.GetLabel(transform, "Left/Num");
		mLblLeftTitle = UnityHelper.GetLabel(transform, "Left/Title");
		mLblLeftTitle.text = XmlModel.GetLanguage("family_cityReportLostMemberTitle");
		mSprLeftIcon1 = UnityHelper.GetSprite(transform, "Left/Icon/icon1");
		mSprLeftIcon2 = UnityHelper.GetSprite(transform, "Left/Icon/icon2");
		mSprLeftIcon3 = UnityHelper.GetSprite(transform, "Left/Icon/icon3");
		mLayLeft = UnityHelper.Get<UIRenderLayoutBox>(transform, "Left/ListMember/List");
	}
	
	/// <summary>
	/// The right column belongs to the defender and is filled from DfList and the Df lists.
	/// </summary>
	private void CreateRight() {
		mLblRightFamilyName = UnityHelper.GetLabel(transform, "Right/Name");
		mLblRightNum = UnityHelper.GetLabel(transform, "Right/Num");
		mLblRightTitle = UnityHelper.GetLabel(transform, "Right/Title");
		mLblRightTitle.text = XmlModel.GetLanguage("family_cityReportLostMemberTitle");
		mSprRightIcon1 = UnityHelper.GetSprite(transform, "Right/Icon/icon1");
		mSprRightIcon2 = UnityHelper.GetSprite(transform, "Right/Icon/icon2");
		mSprRightIcon3 = UnityHelper.GetSprite(transform, "Right/Icon/icon3");
		mLayRight = UnityHelper.Get<UIRenderLayoutBox>(transform, "Right/ListMember/List");
	}
	
	private void OnClickChange() {
		AudioManager.PlayButtonSound();
		// Any value other than 0 becomes 0, so the status stays within the two wars the rest of
		// the class handles.
		warStatus = warStatus == 0 ? 1 : 0;
		ChangeWar();
	}
	
	private void OnClickClose() {
		AudioManager.PlayCloseSound();
		Close();
	}
	
	/// <summary>
	/// Rebuilds the view for warStatus. It first stops any running playback so no tick runs while
	/// the lists are rebuilt, then sets the max counts from the chosen member lists (a null list
	/// counts as 0). It then clears, builds the report and builds the member rows, in that order,
	/// because CreateReport reads the max counts just set.
	/// </summary>
	private void ChangeWar() {
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
		// The language key is formed by appending the status digit, so wars 0 and 1 show different
		// names.
		mLblWarName.text = XmlModel.GetLanguage("family_cityReportWarName" + warStatus.ToString());
		if(warStatus == 0) {
			akMaxNum = mData.AkFoodList != null ? mData.AkFoodList.Length : 0;
			dfMaxNum = mData.DfFoodList != null ? mData.DfFoodList.Length : 0;
			mLblChange.text = XmlModel.GetLanguage("family_cityReportGotoAnotherWar1");
		} else if(warStatus == 1) {
			akMaxNum = mData.AkMainList != null ? mData.AkMainList.Length : 0;
			dfMaxNum = mData.DfMainList != null ? mData.DfMainList.Length : 0;
			mLblChange.text = XmlModel.GetLanguage("family_cityReportGotoAnotherWar1");
		}
		ClearList();
		CreateReport();
		CreateMember();
		// The first playback step runs after 0.5 seconds, and the timer below repeats it every 3
		// seconds. Each step's tween lasts 1 second, so reportIndex has advanced before the next
		// tick.
		UIDelayCall.Begin(gameObject, 0.5f, delegate {
			UpdateTweenTimer();	
		});
		
		UpdateManager.GetInstance().AddTimerHandler(UpdateTweenTimer, 3f, -1);
	}
	
	/// <summary>
	/// Destroys all report and member rows and resets the playback visuals. Member rows are removed
	/// with DestroyImmediate, and the layouts' children lists are then emptied by hand so later
	/// Layout calls start from nothing.
	/// </summary>
	private void ClearList() {
		//ItemRender
		for(int i = 0; i < ListRenderReport.Count; i++) {
			Destroy(ListRenderReport[i].gameObject);
		}
		//Left
		int cnt = mLayLeft.children.Count;
		for(int i = 0; i < cnt; i++) {
			Transform tChild = mLayLeft.GetChild(i);
			if(tChild != null) {
				DestroyImmediate(tChild.gameObject);
			}
		}
		mLayLeft.children.Clear();
		//Right
		cnt = mLayRight.children.Count;
		for(int i = 0; i < cnt; i++) {
			Transform tChild = mLayRight.GetChild(i);
			if(tChild != null) {
				DestroyImmediate(tChild.gameObject);
			}
		}
		mLayRight.children.Clear();
		ListReport.Clear();
		ListRenderLeft.Clear();
		ListRenderRight.Clear();
		ListRenderReport.Clear();
		// Drops the finish handler of the last left tween, so a tween still running cannot advance
		// reportIndex for the rebuilt view.
		if(tweenPositionLeft != null) {
			EventDelegate.Remove(tweenPositionLeft.onFinished, PlayTweenFinished);	
		}
		goAnimateLeft.SetActive(false);
		goAnimateRight.SetActive(false);
		goAnimateLeft.transform.localPosition = new Vector3(-370, 10, 0);
		goAnimateRight.transform.localPosition = new Vector3(370, 10, 0);
		
	}
	
	/// <summary>
	/// Fills ListReport for the shown war and sets reportLength. Each path that fills the list ends
	/// with an extra summary entry whose WinSide (5 or 6) costs no member in AddReport. When the
	/// war has no battles, it opens FamilyCityReportChangePopup instead, routes its events to
	/// ChangeAnotherWar, and leaves nothing to replay.
	/// </summary>
	private void CreateReport() {
		reportIndex = 0;
		akNum = akMaxNum;
		dfNum = dfMaxNum;
		if(dfNum < 0){
			dfNum = 0;	
		}
		if(akNum < 0){
			akNum = 0;	
		}
		mLblLeftNum.text = akNum.ToString() + "/" + akMaxNum.ToString();
		mLblRightNum.text = dfNum.ToString() + "/" + dfMaxNum.ToString();
		if(warStatus == 0) {
			if(mData.TwoList != null && mData.TwoList.Length > 0) {
				for(int i = 0; i < mData.TwoList.Length; i++) {
					ListReport.Add(mData.TwoList[i]);
				}
				// Summary entry for the granary war: WinSide 5, with the winner family's name
				// carried in AkNickname.
				BattleCityReportInfoBaseValue value = new BattleCityReportInfoBaseValue();
				//总结果
				value.WinSide = 5;
				value.AkNickname = mData.WinList.Family_name;
				ListReport.Add(value);
				reportLength = ListReport.Count;
			} else {
				// No granary battles: with both food lists null the popup reports the granary as
				// empty, and with only one side's list present it names that side's family as the
				// winner.
				GameObject go = AssetManager.LoadAtModule("FamilyCityReportChangePopup", "Family");
				GameObject goChange = Instantiate(go) as GameObject;
				PopupManager.AddPopup(goChange, true, false, null);
				FamilyCityReportChangePopup Change = goChange.GetComponent<FamilyCityReportChangePopup>();
				Change.eventHandler = ChangeAnotherWar;
				if(mData.AkFoodList == null && mData.DfFoodList == null){
				Change.SetData(XmlModel.GetLanguage("family_cityReportNoneInGranary"), 0);
				} else if(mData.AkFoodList != null && mData.AkFoodList.Length > 0 && mData.DfFoodList == null) {
					Change.SetData(string.Format(XmlModel.GetLanguage("family_cityReportWinnerPopReport1"), mData.AkList.Family_name), 0);
				} else if(mData.DfFoodList != null && mData.DfFoodList.Length > 0 && mData.AkFoodList == null) {
					Change.SetData(string.Format(XmlModel.GetLanguage("family_cityReportWinnerPopReport1"), mData.DfList.Family_name), 0);
				}
				reportLength = 0;
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
			}
		} else {
			if(mData.FirstList != null && mData.FirstList.Length > 0) {
				for(int i = 0; i < mData.FirstList.Length; i++) {
					ListReport.Add(mData.FirstList[i]);
				}
				// Summary entry for the main war. The winner comes from the last battle: WinSide 1
				// names the attacker family, and any other value names the defender family. For
				// example, a FirstList ending with WinSide 2 gives the defender's name.
				BattleCityReportInfoBaseValue value = new BattleCityReportInfoBaseValue();
				value.WinSide = 6;
				if(mData.FirstList[mData.FirstList.Length - 1].WinSide == 1) {
					value.AkNickname = mData.AkList.Family_name;
				} else {
					value.AkNickname = mData.DfList.Family_name;
				}
				ListReport.Add(value);
				reportLength = ListReport.Count;
			} else if(mData.AkMainList == null && mData.DfMainList == null) {
				GameObject go = AssetManager.LoadAtModule("FamilyCityReportChangePopup", "Family");
				GameObject goChange = Instantiate(go) as GameObject;
				PopupManager.AddPopup(goChange, true, false, null);
				FamilyCityReportChangePopup Change = goChange.GetComponent<FamilyCityReportChangePopup>();
				Change.eventHandler = ChangeAnotherWar;
				reportLength = 0;
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
			} else if(mData.AkMainList != null && mData.AkMainList.Length > 0 && mData.DfMainList == null) {
				BattleCityReportInfoBaseValue value = new BattleCityReportInfoBaseValue();
				value.WinSide = 6;
				value.AkNickname = mData.AkList.Family_name;
				ListReport.Add(value);
				reportLength = 1;
			} else if(mData.DfMainList != null && mData.DfMainList.Length > 0 && mData.AkMainList == null) {
				BattleCityReportInfoBaseValue value = new BattleCityReportInfoBaseValue();
				value.WinSide = 6;
				value.AkNickname = mData.DfList.Family_name;
				ListReport.Add(value);
				reportLength = 1;
			}
		}
	}
	
	/// <summary>
	/// Creates one member row per entry of the shown war's attacker and defender lists, all marked
	/// as not failed, and lays out after each row.
	/// </summary>
	private void CreateMember() {
		if(warStatus == 0) {
			if(mData.AkFoodList != null && mData.AkFoodList.Length > 0) {
				for(int i = 0; i < mData.AkFoodList.Length; i++) {
					FamilyBattleCityReportMemberData data = new FamilyBattleCityReportMemberData();
					data.isFail = false;
					data.isAk = true;
					data.Value = mData.AkFoodList[i];
					ListRenderLeft.Add(AddMember(mLayLeft));
					// ClearList emptied ListRenderLeft, so the row just added sits at index i.
					ListRenderLeft[i].Data = data;
					ListRenderLeft[i].Validate();
					mLayLeft.Layout();
				}
			}
			
			if(mData.DfFoodList != null && mData.DfFoodList.Length > 0) {
				for(int i = 0; i < mData.DfFoodList.Length; i++) {
					FamilyBattleCityReportMemberData data = new FamilyBattleCityReportMemberData();
					data.isFail = false;
					data.isAk = false;
					data.Value = mData.DfFoodList[i];
					ListRenderRight.Add(AddMember(mLayRight));	
					ListRenderRight[i].Data = data;
					ListRenderRight[i].Validate();
					mLayRight.Layout();
				}
			}
		} else {
			if(mData.AkMainList != null && mData.AkMainList.Length > 0) {
				for(int i = 0; i < mData.AkMainList.Length; i++) {
					FamilyBattleCityReportMemberData data = new FamilyBattleCityReportMemberData();
					data.isFail = false;
					data.isAk = true;
					data.Value = mData.AkMainList[i];
					ListRenderLeft.Add(AddMember(mLayLeft));
					ListRenderLeft[i].Data = data;
					ListRenderLeft[i].Validate();
					mLayLeft.Layout();
				}
			}
			
			if(mData.DfMainList != null && mData.DfMainList.Length > 0) {
				for(int i = 0; i < mData.DfMainList.Length; i++) {
					FamilyBattleCityReportMemberData data = new FamilyBattleCityReportMemberData();
					data.isFail = false;
					data.isAk = false;
					data.Value = mData.DfMainList[i];
					ListRenderRight.Add(AddMember(mLayRight));	
					ListRenderRight[i].Data = data;
					ListRenderRight[i].Validate();
					mLayRight.Layout();
				}
			}
		}
	}
	
	/// <summary>
	/// Skips the animated replay and shows the final state. It rebuilds the report, adds every
	/// report row at once while moving each lost member to the end of its side marked as failed,
	/// and then builds the member rows from the reordered lists.
	/// </summary>
	private void OnClickStop() {
		AudioManager.PlayButtonSound();
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
		reportIndex = 0;
		ClearList();
		
		CreateReport();
		
		List<FamilyBattleCityReportMemberData> akGranary = new List<FamilyBattleCityReportMemberData>();
		List<FamilyBattleCityReportMemberData> dfGranary = new List<FamilyBattleCityReportMemberData>();
		
		if(warStatus == 0) {
			if(mData.AkFoodList != null && mData.AkFoodList.Length > 0) {
				for(int i = 0; i < mData.AkFoodList.Length; i++) {
					FamilyBattleCityReportMemberData value = new FamilyBattleCityReportMemberData();
					value.Value = mData.AkFoodList[i];
					value.isAk = true;
					value.isFail = false;
					akGranary.Add(value);
				}
			}
			
			if(mData.DfFoodList != null && mData.DfFoodList.Length > 0) {
				for(int i = 0; i < mData.DfFoodList.Length; i++) {
					FamilyBattleCityReportMemberData value = new FamilyBattleCityReportMemberData();
					value.Value = mData.DfFoodList[i];
					value.isAk = false;
					value.isFail = false;
					dfGranary.Add(value);
				}
			}
		} else {
			if(mData.AkMainList != null && mData.AkMainList.Length > 0) {
				for(int i = 0; i < mData.AkMainList.Length; i++) {
					FamilyBattleCityReportMemberData value = new FamilyBattleCityReportMemberData();
					value.Value = mData.AkMainList[i];
					value.isAk = true;
					value.isFail = false;
					akGranary.Add(value);
				}
			}
			
			if(mData.DfMainList != null && mData.DfMainList.Length > 0) {
				for(int i = 0; i < mData.DfMainList.Length; i++) {
					FamilyBattleCityReportMemberData value = new FamilyBattleCityReportMemberData();
					value.Value = mData.DfMainList[i];
					value.isAk = false;
					value.isFail = false;
					dfGranary.Add(value);
				}
			}
		}
		
		if(ListReport != null && ListReport.Count > 0) {
			for(int i = 0; i < ListReport.Count; i++) {
				AddReport(ListReport[i]);
				// WinSide 1 or 4 costs the defender its front member, and 2 or 3 costs the
				// attacker its front member; the loser moves to the back. For example, defenders
				// A, B, C with two WinSide 1 entries end as C, A, B, with A and B failed.
				if(ListReport[i].WinSide == 1 || ListReport[i].WinSide == 4) {
					FamilyBattleCityReportMemberData item = dfGranary[0];
					item.isFail = true;
					dfGranary.RemoveAt(0);
					dfGranary.Add(item);
				} else if(ListReport[i].WinSide == 2 || ListReport[i].WinSide == 3) {
					FamilyBattleCityReportMemberData item = akGranary[0];
					item.isFail = true;
					akGranary.RemoveAt(0);
					akGranary.Add(item);
				}
			}
			// In the main war, the win marker goes over the side whose family name matches the
			// summary entry's AkNickname: x = -258 for the attacker and 270 for the defender.
			if(ListReport[ListReport.Count - 1].AkNickname == mData.AkList.Family_name && warStatus == 1) {
				mSprWin.SetActive(true);
				mSprWin.transform.localPosition = new Vector3(-258f, 175f, 0);
			} else if(ListReport[ListReport.Count - 1].AkNickname == mData.DfList.Family_name && warStatus == 1) {
				mSprWin.SetActive(true);
				mSprWin.transform.localPosition = new Vector3(270f, 175f, 0);
			}
		}
		
		if(akGranary != null && akGranary.Count > 0) {
			for(int i = 0; i < akGranary.Count; i++) {
				ListRenderLeft.Add(AddMember(mLayLeft));
				ListRenderLeft[i].Data = akGranary[i];
				ListRenderLeft[i].Validate();
			}
		}
		
		if(dfGranary != null && dfGranary.Count > 0) {
			for(int i = 0; i < dfGranary.Count; i++) {
				ListRenderRight.Add(AddMember(mLayRight));
				ListRenderRight[i].Data = dfGranary[i];
				ListRenderRight[i].Validate();
				
			}
		}
		
		// Both layouts are laid out once, after every row has been built.
		mLayLeft.Layout();
		mLayRight.Layout();
	}
	
	/// <summary>
	/// Applies new mData. It always opens on the main war (warStatus 1), fills each side's family
	/// name and three crest sprites, then rebuilds through ChangeWar. Family_huId must split into
	/// exactly three comma-separated parts; for "4,7,9" the icons become 1_4, 2_7 and 3_9.
	/// </summary>
	protected override void CommitData()
	{
		if(mData != null) {
			warStatus = 1;
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
			mLblLeftFamilyName.text = mData.AkList.Family_name;
			string [] str = mData.AkList.Family_huId.Split(new char[]{','});
			if(str.Length == 3) {
				mSprLeftIcon1.spriteName = "1_" + str[0];
				mSprLeftIcon2.spriteName = "2_" + str[1];
				mSprLeftIcon3.spriteName = "3_" + str[2];
			} else {
				mSprLeftIcon1.gameObject.SetActive(false);
				mSprLeftIcon2.gameObject.SetActive(false);
				mSprLeftIcon3.gameObject.SetActive(false);
			}
			
			mLblRightFamilyName.text = mData.DfList.Family_name;
			string[] strr = mData.DfList.Family_huId.Split(new char[]{','});
			if(strr.Length == 3) {
				mSprRightIcon1.spriteName = "1_" + strr[0];
				mSprRightIcon2.spriteName = "2_" + strr[1];
				mSprRightIcon3.spriteName = "3_" + strr[2];
			} else {
				mSprRightIcon1.spriteName = "1_13";
				mSprRightIcon2.spriteName = "2_11";
				mSprRightIcon3.spriteName = "3_20";
			}
			ChangeWar();
		}
	}
	
	/// <summary>
	/// One playback step. Entries before the last are animated: both front member names go on the
	/// sliding plates, the battle row is added, and a 1 second tween starts whose one-shot finish
	/// handler plays the loss and advances reportIndex. The last entry plays at once, stops the
	/// timer and advances the index itself.
	/// </summary>
	private void UpdateTweenTimer() {
		if(reportIndex >= reportLength) {
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
			return;
		}
		if(reportIndex < reportLength - 1) {
			goAnimateLeft.SetActive(true);
			goAnimateRight.SetActive(true);
			// Reads the first row of each layout, which is each side's front member, so both
			// layouts must hold at least one row here.
			mLblNameAnimateLeft.text = (mLayLeft.children[0].gameObject.GetComponent<UIFamilyCityReportMemberItemRenderer>().Data as FamilyBattleCityReportMemberData).Value.Nickname;
			mLblNameAnimateRight.text = (mLayRight.children[0].gameObject.GetComponent<UIFamilyCityReportMemberItemRenderer>().Data as FamilyBattleCityReportMemberData).Value.Nickname;
			AddReport(ListReport[reportIndex]);
			tweenPositionLeft = TweenPosition.Begin(goAnimateLeft, 1f, new Vector3(4f, 53f, 0));
			TweenPosition.Begin(goAnimateRight, 1f, new Vector3(4f, 53f, 0));
			EventDelegate.Add(tweenPositionLeft.onFinished, PlayTweenFinished, true);
			return;
		}
		if(reportIndex == reportLength - 1) {
			// A WinSide 4 final entry places the win marker at the same positions OnClickStop
			// uses.
			if(ListReport[reportIndex].WinSide == 4){
				if(ListReport[reportIndex].AkNickname == mData.AkList.Family_name) {
					mSprWin.SetActive(true);
					mSprWin.transform.localPosition = new Vector3(-258f, 175f, 0);
				} else if(ListReport[reportIndex].AkNickname == mData.DfList.Family_name) {
					mSprWin.SetActive(true);
					mSprWin.transform.localPosition = new Vector3(270f, 175f, 0);
				}
			}
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
			AddReport(ListReport[reportIndex]);	
			RushMember(ListReport[reportIndex]);
			reportIndex++;
		}
	}
	
	/// <summary>
	/// Runs when the left plate's tween ends. It starts the losing member's row animation for the
	/// current entry, hides the plates at their start positions and moves the cursor to the next
	/// entry.
	/// </summary>
	private void PlayTweenFinished() {
		RushMember(ListReport[reportIndex]);
		goAnimateLeft.SetActive(false);
		goAnimateRight.SetActive(false);
		goAnimateLeft.transform.localPosition = new Vector3(-370, 10, 0);
		goAnimateRight.transform.localPosition = new Vector3(370, 10, 0);
		reportIndex++;
	}
	
	/// <summary>
	/// Handles events from the change popup: "changeWar" switches to the other war, "backToCityWar"
	/// closes this popup, and any other type is ignored.
	/// </summary>
	private void ChangeAnotherWar(string type, object data) {
		if(type == "changeWar") { 
			OnClickChange();
		} else if(type == "backToCityWar") {
			Close();
		}
	}
	
	/// <summary>
	/// Instantiates a member row prefab under the given layout at zero local position and unit
	/// scale, and routes the row's events to PlayTweenFinish. The caller stores the row and sets
	/// its data.
	/// </summary>
	private UIFamilyCityReportMemberItemRenderer AddMember(UILayoutBox lay) {
		GameObject go = AssetManager.LoadAtModule("FamilyCityReportMemberItemRenderer", "Family");
		GameObject newOne = Instantiate(go) as GameObject;
		newOne.transform.parent = lay.transform;
		newOne.transform.localPosition = Vector3.zero;
		newOne.transform.localScale = Vector3.one;
		UIFamilyCityReportMemberItemRenderer uirender = newOne.GetComponent<UIFamilyCityReportMemberItemRenderer>();
		uirender.eventHandler = PlayTweenFinish;
		return uirender;
	}
	
	//播放动画
	private void PlayTweenFinish(string Type, object Data) {
		FamilyBattleCityReportMemberData data = Data as FamilyBattleCityReportMemberData;
		if(data.isAk) {
			FamilyBattleCityReportMemberData newdata = ListRenderLeft[0].Data as FamilyBattleCityReportMemberData;
			newdata.isFail = true;
			DestroyImmediate(ListRenderLeft[0].gameObject);
			ListRenderLeft.RemoveAt(0);
			ListRenderLeft.Add(AddMember(mLayLeft));
			ListRenderLeft[ListRenderLeft.Count - 1].Data = newdata;
			ListRenderLeft[ListRenderLeft.Count - 1].Validate();
			mLayLeft.Layout();
			mLayRight.Layout();
		} else {
			FamilyBattleCityReportMemberData newdata = ListRenderRight[0].Data as FamilyBattleCityReportMemberData;
			newdata.isFail = true;
			DestroyImmediate(ListRenderRight[0].gameObject);
			ListRenderRight.RemoveAt(0);
			ListRenderRight.Add(AddMember(mLayRight));
			ListRenderRight[ListRenderRight.Count - 1].Data = newdata;
			ListRenderRight[ListRenderRight.Count - 1].Validate();
			mLayRight.Layout();
			mLayLeft.Layout();
		}
	}
	
	/// <summary>
	/// Adds one battle row to the center list and applies that entry's losses to the counters. A
	/// row whose BattleKey is already shown is not attached, but its losses are still counted.
	/// WinSide 1 lowers the defender count, 2 lowers the attacker count, 3 and 4 lower both, and 5
	/// and 6 lower neither. Example: starting at 3/3 and 2/2, entries 1 then 3 leave the labels at
	/// 2/3 and 0/2.
	/// </summary>
	private void AddReport(BattleCityReportInfoBaseValue value) {
		GameObject go = AssetManager.LoadAtModule("FamilyCityReportItemRenderer", "Family");
		GameObject newOne = Instantiate(go) as GameObject;
		UIFamilyCityReportItemRenderer uirender = newOne.GetComponent<UIFamilyCityReportItemRenderer>();
		bool isNull = false;
		for(int i = 0; i < ListRenderReport.Count; i++) {
			BattleCityReportInfoBaseValue item = ListRenderReport[i].Data as BattleCityReportInfoBaseValue;
			if(item.BattleKey == value.BattleKey) {
				isNull = true;
			}
		}
		if(!isNull) {
			newOne.transform.parent = mLayCenter.transform;
			newOne.transform.localPosition = Vector3.zero;
			newOne.transform.localScale = Vector3.one;
			ListRenderReport.Add(uirender);
			uirender.eventHandler = OnPlayBattle;
			uirender.Data = value;
			uirender.Validate();
		}
		mLayCenter.layoutNow = true;
		if(value.WinSide == 1) {
			dfNum -= 1;
		} else if(value.WinSide == 2){
			akNum -= 1;
		} else if(value.WinSide == 3 || value.WinSide == 4) {
			dfNum -= 1;
			akNum -= 1;
		}
		// The counts are clamped at zero, so more losses than members never show a negative
		// number.
		if(dfNum < 0){
			dfNum = 0;	
		}
		if(akNum < 0){
			akNum = 0;	
		}
		mLblLeftNum.text = akNum.ToString() + "/" + akMaxNum.ToString();
		mLblRightNum.text = dfNum.ToString() + "/" + dfMaxNum.ToString();
	}
	
	/// <summary>
	/// Clicking a battle row shows the report for that row's BattleKey.
	/// </summary>
	private void OnPlayBattle(string type, object data){
		BattleCityReportInfoBaseValue value = data as BattleCityReportInfoBaseValue;
		BattleController.ShowReport(value.BattleKey, true);
	}
	
	/// <summary>
	/// Starts the front row's animation on the losing side for WinSide 1 and 2; any other value
	/// animates nothing.
	/// </summary>
	private void RushMember(BattleCityReportInfoBaseValue value) {
		if(value.WinSide == 1) {//aktk
			ListRenderRight[0].playTween();
		} else if(value.WinSide == 2) {//dftk
			ListRenderLeft[0].playTween();
		}
	}
	
	/// <summary>
	/// Registers this popup with PopupManager under the given parent.
	/// </summary>
	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject, true, true, parent);
	}
	
	/// <summary>
	/// Before removing the popup, it asks the model to open the current city's war, stops playback
	/// and clears mInstance so the next Show creates a fresh instance.
	/// </summary>
	private void Close() {
		mModel.RequestOpenCityWar(mModel.nowCityID);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}
	
	/// <summary>
	/// Creates and opens the popup only when no instance exists, and otherwise reuses the open one.
	/// In both cases it swaps in the new data and calls InvalidNow.
	/// </summary>
	public static void Show(BattleCityReportInfoListValue data, TypeEventHandler handler = null, Transform parent = null) 
	{
		if(mInstance == null) 
		{
			GameObject obj = AssetManager.LoadAtModule("FamilyCityReportPopup", "Family");
			GameObject popup = Instantiate(obj) as GameObject;
			mInstance = popup.GetComponent<FamilyCityReportPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
	}
	
	/// <summary>
	/// Does nothing when no popup is open.
	/// </summary>
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}

	protected void OnDestroy(){
	}
}
