/*
 * Runs a popup where a hero's talents are shown, locked and rerolled. Start finds and wires the
 * widgets and registers OnUpdateTalentBack for the model's "updatetalent" notification. CommitData
 * fills a grid of candidate talents and four slots from the hero's talent_id_arr. Locking adds up
 * to two talent ids to mLockArr and changes the cost label; OnClickReTalent later parses that
 * label and passes it with the locked ids through CheckGold to ReHeroUp. When new ids arrive, a
 * delayed animation runs, then the grid and slots are rebuilt the same way; quality and talents
 * come from selectHero, or the first hero in mHeroCollection when none is selected, while heroData
 * supplies hero_id and the head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneralsTalentManagePopup : UIAutoCommitBehaviour
{
	GeneralsModel mModel = null;
	GlobalModel mGlobalModel = null;
	UILabel mTalentName = null;
	UILabel mTalentDesc = null;
	UILabel mLblGoldNum = null;
	UILabel mLblCost = null;
	UILabel mLblLeave = null;
	UILabel mLblTitle = null;
	UILabel mLblSheng = null;
	UILabel mLblComTalent = null;
	UILabel mLblComTalentShow = null;
	UILabel mLblNullTalent = null;
	/// <summary>
	/// Index 0 colours the first combination name written by SetComTalentText, index 1 the second.
	/// </summary>
	string[] talentColors = new string[] { "[ff0000]", "[ff6600]" };
	/// <summary>
	/// Last talent clicked in the grid, set by OnClickHead.
	/// </summary>
	GeneralsTalentHeadData mData = null;
	/// <summary>
	/// Talent currently marked isSelect; UpdateSelected clears the flag on it before replacing it,
	/// and SetFirstTalentData resets it to whatever the detail head shows.
	/// </summary>
	GeneralsTalentHeadData mCurData = null;
	/// <summary>
	/// Four slot renderers; slot i pairs with mBtnLocks[i], whose GameObject name is parsed as the
	/// 1-based slot number.
	/// </summary>
	UIGeneralsTalentHeadItemRenderer[] mHeadSkills;
	UIButton[] mBtnLocks;
	GeneralsItemValue mHeroData = null;
	UIGeneralsHeadRenderer mHead = null;
	UIGeneralsTalentHeadItemRenderer mTalentHead = null;
	ListCollection talentListValue = null;
	UIListLayoutTiled mItemList;
	UIButton mBtnLook = null;
	UIButton mBtnReLock = null;
	UIButton mBtnClose = null;
	UIButton mBtnReTalent = null;
	UISprite mSpAnim;
	/// <summary>
	/// Set in OnDestroy so DelayCall callbacks queued by PlayAnim and OnUpdateTalentBack do nothing
	/// once the popup is gone.
	/// </summary>
	bool isReturn = false;
	/// <summary>
	/// Locked talent ids parsed from spriteName, at most two; the count picks both the price and
	/// the ReHeroUp arguments.
	/// </summary>
	List<int> mLockArr;
	/// <summary>
	/// Slot data in slot order, rebuilt by setSkillData and overwritten by index in
	/// OnUpdateTalentBack.
	/// </summary>
	List<GeneralsTalentHeadData> skillDate;
	UILabel mLblJuan = null;
	UISprite mSpC;
	UISprite mSpB;
	UISprite mSpA;

	protected override void Start ()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mModel = ModelManager.GetModel<GeneralsModel>();
		// Removed again in OnDestroy; OnUpdateTalentBack reads its payload as an int array.
		mModel.AddObserver ("updatetalent", OnUpdateTalentBack);
		mItemList = UnityHelper.Get<UIListLayoutTiled>(transform, "GridItemPanel/Layout");
		mItemList.ItemRenderer = AssetManager.LoadAtModule ("GeneralsTelentHeadItemRenderer", "Generals");
		mItemList.EventHandler = OnClickHead;
		mHead = UnityHelper.Get<UIGeneralsHeadRenderer>(transform, "leftPanel/GeneralHeadItemRenderer");
		mTalentHead = UnityHelper.Get<UIGeneralsTalentHeadItemRenderer>(transform, "leftPanel/talentShow/GeneralsTelentHeadItemRenderer");
		mTalentName = UnityHelper.GetLabel(transform, "leftPanel/talentShow/talentName");
		mTalentDesc = UnityHelper.GetLabel(transform, "leftPanel/talentShow/decs");
		mLblGoldNum = UnityHelper.GetLabel(transform, "buttom/bg/Label");
		mLblGoldNum.text = mGlobalModel.User.gold.ToString ();
		mHeadSkills = UnityHelper.GetObject(transform,"buttom/Grid").GetComponentsInChildren<UIGeneralsTalentHeadItemRenderer>();
		for (int i = 0; i < mHeadSkills.Length; i ++) {
			mHeadSkills[i].eventHandler = ShowSkillDetail;
		}
		mBtnLocks = UnityHelper.GetObject(transform,"buttom/buttonGrid").GetComponentsInChildren<UIButton>();
		for (int i = 0; i < mBtnLocks.Length; i ++) {
			UIEventListener.Get(mBtnLocks[i].gameObject).onClick = OnClickLock;
			UnityHelper.GetLabel (mBtnLocks [i].transform, "Label").text = XmlModel.GetLanguage ("generalsHeroPopu_lock");
		}
		mData = new GeneralsTalentHeadData();
		mCurData = new GeneralsTalentHeadData();
		mLblCost = UnityHelper.GetLabel(transform, "buttom/freeNum");
		mLblLeave = UnityHelper.GetLabel(transform, "buttom/takeNum");
		// The cost label doubles as the price: with a remaining free count or any item 12030201 an
		// unlocked reroll costs 0, otherwise 50. OnClickReTalent parses this text back into the
		// cost.
		mLblCost.text = (mModel.chongXiuTalentTimes > 0 || mGlobalModel.GetItemCount(12030201)>0) ? "0" : "50";
		mLblLeave.text = mModel.chongXiuTalentTimes.ToString();
		mLockArr = new List<int> ();
		skillDate = new List<GeneralsTalentHeadData> ();
		mBtnLook = UnityHelper.GetButton (transform, "buttom/TalentLook");
		EventDelegate.Add (mBtnLook.onClick, OnClickLook);
		// The language string stores line breaks as a literal backslash-n, turned into real
		// newlines here.
		UnityHelper.GetLabel (mBtnLook, "Label").text = XmlModel.GetLanguage ("generalsHeroPopu_look").Replace ("\\n", "\n");
		mBtnReLock = UnityHelper.GetButton (transform, "buttom/ReleseLock");
		EventDelegate.Add (mBtnReLock.onClick, OnClickReLock);
		UnityHelper.GetLabel (mBtnReLock, "Label").text = XmlModel.GetLanguage ("generalsHeroPopu_relock");
		mBtnReTalent = UnityHelper.GetButton (transform, "buttom/ReTalent");
		EventDelegate.Add (mBtnReTalent.onClick, OnClickReTalent);
		UnityHelper.GetLabel (mBtnReTalent, "Label").text = XmlModel.GetLanguage ("generalsHeroPopu_chongxiu");
		mBtnClose = UnityHelper.GetButton (transform, "close");
		EventDelegate.Add (mBtnClose.onClick, Close);
		mLblTitle = UnityHelper.GetLabel (transform, "Title/Label");
		mLblTitle.text = XmlModel.GetLanguage ("generalsHeroPopu_talentBg");
		mLblJuan = UnityHelper.GetLabel (transform, "buttom/freeBg/Label");
		mLblJuan.text = mGlobalModel.GetItemCount (12030201).ToString ();
		mLblSheng = UnityHelper.GetLabel (transform, "buttom/take");
		mLblSheng.text = XmlModel.GetLanguage ("generalsHeroPopu_shengyu");
		mLblComTalent = UnityHelper.GetLabel (transform, "comTalent");
		mLblComTalentShow = UnityHelper.GetLabel (transform, "comTalentShow");
		mLblComTalentShow.text = XmlModel.GetLanguage ("generalsHeroPopu_talentCombination");
		mLblNullTalent = UnityHelper.GetLabel (transform, "comNull");
		mLblNullTalent.text = XmlModel.GetLanguage ("generalsHeroPopu_nullTalentCom");
		mSpAnim = UnityHelper.GetSprite (transform, "GridItemPanel/Anim");
		mSpC = UnityHelper.GetSprite (transform, "openLimit/C");
		mSpC.gameObject.GetComponentInChildren<UILabel>().text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"),"C");
		mSpB = UnityHelper.GetSprite (transform, "openLimit/B");
		mSpB.gameObject.GetComponentInChildren<UILabel> ().text = string.Format (XmlModel.GetLanguage ("generalsHeroPopu_open"), "B");
		mSpA = UnityHelper.GetSprite (transform, "openLimit/A");
		mSpA.gameObject.GetComponentInChildren<UILabel> ().text = string.Format (XmlModel.GetLanguage ("generalsHeroPopu_open"), "A");
		// Each rank marker stays visible while quality_id is below its threshold: C below 2, B
		// below 3, A below 4. For quality 3 only the A marker shows.
		mSpC.gameObject.SetActive ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id < 2);
		mSpB.gameObject.SetActive ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id < 3);
		mSpA.gameObject.SetActive ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id < 4);
		isReturn = false;
		base.Start();
	}

	void OnClickLook(){
		AudioManager.PlayButtonSound ();
		// Combinations open only at quality_id 3 or higher; below that the B-rank message is shown
		// instead of GeneralsZuHePopup.
		if ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id < 3) {
			LabelAlert.Show (string.Format (XmlModel.GetLanguage ("generalsHeroPopu_open"), "B"), null, 1.5f, 888);
		} else {
			GeneralsZuHePopup.Show (null);
		}
	}

	/// <summary>
	/// Clears every grid highlight, disables selection and lock inputs, and moves the mSpAnim
	/// sprite across the grid one cell at a time. OnUpdateTalentBack turns inputs back on
	/// afterwards, re-enabling lock buttons only for filled, unlocked slots.
	/// </summary>
	void PlayAnim(){
		mSpAnim.gameObject.SetActive (true);
		for (int i = 0; i < talentListValue.Count; i++) {
			(talentListValue [i] as GeneralsTalentHeadData).isLight = false;
			talentListValue.UpdateItem (talentListValue [i]);
		}
		mBtnReLock.isEnabled = false;
		mBtnLook.isEnabled = false;
		for (int i = 0; i < mHeadSkills.Length; i ++) {
			mHeadSkills [i].GetComponent<BoxCollider> ().enabled = false;
			mBtnLocks [i].isEnabled = false;
		}

		int index = 0;
		// Cells stepped through, indexed by quality_id: 10 for 2, 20 for 3, 40 for 4 to 6,
		// matching the grid sizes kept by setTalentList.
		int[] lightNum = new int[]{0,0,10,20,40,40,40};
		for (int i = 0; i < lightNum [(mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id]; i++) {
			// Cells run ten per row, 80 units apart horizontally and 85 down; index 13 is column
			// 3, row 1, giving (-115, 44).
			Vector3 pos = new Vector3 (-355+80*(index%10),129-85*(index/10),0);
			// Each step is scheduled 0.015 s after the previous one, so 40 steps end at 0.585 s;
			// the target position travels as the callback data.
			UpdateManager.GetInstance().DelayCall(delegate(object data){
				if(isReturn)
				{
					return;
				}
				mSpAnim.transform.localPosition = (Vector3)data;
			},0.015f*index,pos);
			index++;
		}
	}

	/// <summary>
	/// Shows slot 0's talent in the detail area when slot 0 is filled, or when the detail head
	/// already holds something other than slot 0; otherwise a fresh unselected entry for 18010001
	/// is shown. Name and description come from XmlTalent looked up by the numeric spriteName.
	/// </summary>
	void SetFirstTalentData(){
		GeneralsTalentHeadData mData = new GeneralsTalentHeadData();
		mData.isLight = false;
		mData.isSelect = false;
		if(!(mHeadSkills[0].Data as GeneralsTalentHeadData).isNull && (mHeadSkills[0].Data as GeneralsTalentHeadData).spriteName != null || mTalentHead.Data != null && mTalentHead.Data != mHeadSkills[0].Data){
			mData = mHeadSkills[0].Data as GeneralsTalentHeadData;
			mCurData = mHeadSkills[0].Data as GeneralsTalentHeadData;
		}else{
			mData.spriteName = "18010001";
		}
		mTalentHead.Data = mData;
		mCurData = mData;
		if (mData.spriteName != null) {
			XmlTalent mXmlTalent = XmlModel.Get<XmlTalent> (int.Parse (mData.spriteName));
			mTalentName.text = mXmlTalent.name;
			mTalentDesc.text = mXmlTalent.details;
		}
	}

	/// <summary>
	/// Handler for the four slot renderers. A filled slot shows its talent and then goes through
	/// OnClickHead, which selects it in the grid and opens the description popup; an empty slot
	/// only shows a message naming the rank it needs, taken from num.
	/// </summary>
	void ShowSkillDetail (string type, object data)
	{
		GeneralsTalentHeadData mItemData = data as GeneralsTalentHeadData;
		if (!mItemData.isNull) {
			mTalentHead.Data = mItemData;
			XmlTalent mXmlTalent = XmlModel.Get<XmlTalent> (int.Parse (mItemData.spriteName));
			mTalentName.text = mXmlTalent.name;
			mTalentDesc.text = mXmlTalent.details;
			OnClickHead ("ClickHead", mItemData);
		} else {
			SetShowLabel (mItemData.num);
		}
	}

	/// <summary>
	/// num 1 to 4 map to ranks C, B, A and S; any other value shows nothing.
	/// </summary>
	void SetShowLabel(int name){
		switch (name) {
		//C
		case 1:
			LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"),"C"),null,1.5f,888);
			break;
		//B
		case 2:
			LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"),"B"),null,1.5f,888);
			break;
		//A
		case 3:
			LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"),"A"),null,1.5f,888);
			break;
		//S
		case 4:
			LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"),"S"),null,1.5f,888);
			break;
		}
	}

	/// <summary>
	/// Locks the talent in the slot whose button was clicked; a button named "2" addresses
	/// mHeadSkills[1]. At most two locks are allowed, and nothing can be locked while slot 0 is
	/// empty.
	/// </summary>
	void OnClickLock(GameObject go){
		AudioManager.PlayButtonSound();
		if (mLockArr.Count >= 2) {
			LabelAlert.Show (XmlModel.GetLanguage ("generalsHeroPopu_suo"), null, 1.5f, 888);
			return;
		}
		if (skillDate [0].spriteName == null) {
			LabelAlert.Show (XmlModel.GetLanguage ("generalsHeroPopu_suoNull"), null, 1.5f, 888);
			return;
		}
		if (go != null) {
			GeneralsTalentHeadData mData = mHeadSkills [int.Parse (go.name) - 1].Data as GeneralsTalentHeadData;
			// The slot data is the same object as the matching grid entry, so this flag also marks
			// that grid item, which the loop below refreshes.
			mData.isLock = true;
			mHeadSkills [int.Parse (go.name) - 1].Data = mData;
			int tablentId = int.Parse (mData.spriteName);
			// isLock is now true, so this disables the clicked button; the same rule elsewhere
			// enables buttons only on filled, unlocked slots.
			if ((mHeadSkills [int.Parse (go.name) - 1].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills [int.Parse (go.name) - 1].Data as GeneralsTalentHeadData).isLock) {
				mBtnLocks [int.Parse (go.name) - 1].isEnabled = false;
			} else {
				mBtnLocks [int.Parse (go.name) - 1].isEnabled = true;
			}
			// The id is recorded once a slot with the same id is found, or at once when mCurData
			// is lit; with one lock already held, the same id is not added a second time.
			for (int i = 0; i < skillDate.Count; i++) {
				if (skillDate [i].spriteName != null) {
					if (tablentId == int.Parse(skillDate [i].spriteName) || mCurData.isLight) {
						if (mLockArr.Count == 1) {
							if (tablentId != mLockArr [0]) {
								mLockArr.Add (tablentId);
							}
						} else {
							mLockArr.Add (tablentId);
						}
						break;
					}
				}
			}
			// One lock shows 100, otherwise 500; without a free count or item 12030201 each price
			// is 50 higher, 150 or 550.
			if (mModel.chongXiuTalentTimes > 0 || mGlobalModel.GetItemCount(12030201)>0) {
				mLblCost.text = mLockArr.Count == 1 ? "100" : "500";
			} else {
				mLblCost.text = mLockArr.Count == 1 ? "150" : "550";
			}
			for (int i = 0; i < talentListValue.Count; i++) {
				if ((talentListValue [i] as GeneralsTalentHeadData).spriteName == (mHeadSkills [int.Parse (go.name) - 1].Data as GeneralsTalentHeadData).spriteName) {
					(talentListValue [i] as GeneralsTalentHeadData).isLock = true;
					talentListValue.UpdateItem (talentListValue [i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Plays PlayAnim, then after a quality-based delay rebuilds the grid and slots from the new
	/// ids, reapplies locks, combination colours and prices, and re-enables inputs.
	/// </summary>
	void OnUpdateTalentBack(object talentData){
		PlayAnim ();
		// Delay per quality_id: 0.25 s for 2, 0.4 s for 3, 0.7 s for 4 to 6, a little longer than
		// the animation runs of 0.15, 0.3 and 0.585 s.
		float[] DelayArray = new float[]{ 0, 0, 0.25f, 0.4f, 0.7f, 0.7f ,0.7f};
		UpdateManager.GetInstance ().DelayCall (delegate() {
			if(isReturn)
			{
				return;
			}
			mSpAnim.gameObject.SetActive (false);
			mLblJuan.text = mGlobalModel.GetItemCount(12030201).ToString();
			// Talent ids start at index 2 of the payload and fill up to four slots; slots with no
			// entry stay null and become empty. A payload of 5 ints fills slots 0 to 2.
			int[] talentarr = talentData as  int[];
			string[] taltent = new string[4];
			for (int i = 0, count = talentarr.Length-2; i < count; i++) {
				taltent [i] = talentarr [i + 2].ToString ();
			}
			// The grid is rebuilt with new objects, so lock flags are copied back from mLockArr by
			// id.
			talentListValue = setTalentList (taltent);
			for (int i = 0; i < talentListValue.Count; i++) {
				for (int j = 0; j < mLockArr.Count; j++) {
					if (int.Parse ((talentListValue [i] as GeneralsTalentHeadData).spriteName) == mLockArr [j]) {
						(talentListValue [i] as GeneralsTalentHeadData).isLock = true;
						talentListValue.UpdateItem (talentListValue [i] as GeneralsTalentHeadData);
					}
				}
			}
			for (int i = 0; i < talentListValue.Count; i++) {
				GeneralsTalentHeadData data = new GeneralsTalentHeadData ();
				string str = (18010001 + i).ToString ();
				for (int j = 0; j < taltent.Length; j++) {
					if (str == taltent [j]) {
						data.isLight = true;
					}
				}
			}
			// Combination members are looked up only when SpecailTalentNum for the hero is above
			// zero.
			int specailNum = mGlobalModel.SpecailTalentNum ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue));
			List<int> specialIds = new List<int> ();
			if (specailNum > 0) {
				for (int i = 0; i < mModel.SpecailTalentIds (taltent).Count; i++) {
					specialIds.Add (mModel.SpecailTalentIds (taltent) [i]);
				}
			}
			SetComTalentText (taltent);
			// Count from the first combination's XmlTalentCombination entry, 0 when there is none.
			// In slot order the first that many combination members get isZuHeColor 1 and the rest
			// 0; with a count of 2 and members in slots 0, 1 and 3, slot 3 gets 0.
			int specialComListCount = mModel.SpecailTalentCombaindId (taltent).Count <= 0 ? 0 : XmlModel.Get<XmlTalentCombination> (mModel.SpecailTalentCombaindId (taltent) [0]).count;
			int index = 0;
			for (int i = 0; i < taltent.Length; i++) {
				GeneralsTalentHeadData data = new GeneralsTalentHeadData ();
				if (taltent [i] == null) {
					data.isNull = true;
				} else {
					for (int j = 0; j < talentListValue.Count; j++) {
						if ((talentListValue [j] as GeneralsTalentHeadData).spriteName == taltent [i]) {
							// The slot takes the grid's object itself, so later flag changes on
							// either side stay in step.
							data = talentListValue [j] as GeneralsTalentHeadData;
							if (specialIds.Count > 0) {
								for (int z = 0; z < specialIds.Count; z++) {
									if (data.spriteName == specialIds [z].ToString ()) {
										data.isZuHeColor = index >= specialComListCount ? 0 : 1;
										data.isZuHe = true;
										index++;
										break;
									} 
								}
							}
						}
					}
					data.isNull = false;
				}
				mHeadSkills [i].Data = data;
				// skillDate is indexed here rather than appended, so it must already hold four
				// entries from setSkillData.
				skillDate [i] = data;
				if ((mHeadSkills [i].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills [i].Data as GeneralsTalentHeadData).isLock) {
					mBtnLocks [i].isEnabled = false;
				} else {
					mBtnLocks [i].isEnabled = true;
				}
			}
			mItemList.DataProvider = talentListValue;
			mLblGoldNum.text = mGlobalModel.User.gold.ToString ();
			mLblLeave.text = mModel.chongXiuTalentTimes.ToString ();
			// Same price table as in OnClickLock and Start: 0, 100 or 500 for zero, one or two
			// locks, or 50, 150 or 550 without a free count or item 12030201.
			if (mModel.chongXiuTalentTimes > 0 || mGlobalModel.GetItemCount(12030201)>0) {
				if (mLockArr.Count == 1) {
					mLblCost.text = "100";
				} else if (mLockArr.Count == 2) {
					mLblCost.text = "500";
				} else {
					mLblCost.text = "0";
				}
			} else {
				if (mLockArr.Count == 1) {
					mLblCost.text = "150";
				} else if (mLockArr.Count == 2) {
					mLblCost.text = "550";
				} else {
					mLblCost.text = "50";
				}
			}
			// Resets the detail area to slot 0 now that the slot objects are new.
			SetFirstTalentData ();
			mBtnReLock.isEnabled = true;
			mBtnLook.isEnabled = true;
			for (int i = 0; i < mHeadSkills.Length; i ++) {
				mHeadSkills [i].GetComponent<BoxCollider> ().enabled = true;
			}
		}
		, DelayArray [(mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id]);
	}

	/// <summary>
	/// Writes each active combination name on its own line, wrapped in the colour code for its
	/// position and closed with [-]; the empty-combination label shows only when the list is empty.
	/// </summary>
	void SetComTalentText(string[] strTalent){
		mLblComTalent.text = string.Empty;
		List<int> specailIds;
		specailIds = mModel.SpecailTalentCombaindId (strTalent);
		if (specailIds.Count > 0) {
			for (int i = 0; i < specailIds.Count; i++) {
				XmlTalentCombination mXmlTalentCb = XmlModel.Get<XmlTalentCombination> (specailIds[i]);
				mLblComTalent.text += talentColors [i] + mXmlTalentCb.name + "[-]\n";
			}
		}
		mLblNullTalent.gameObject.SetActive (specailIds.Count == 0);
	}

	/// <summary>
	/// Unlocks everything: clears isLock on grid entries whose id is in mLockArr and on all four
	/// slots, empties mLockArr, re-enables lock buttons on filled slots and resets the price. With
	/// nothing locked it only shows a message.
	/// </summary>
	void OnClickReLock(){
		AudioManager.PlayButtonSound ();
		if (mLockArr.Count > 0) {
			mCurData.isLock = false;
			for (int i = 0; i < talentListValue.Count; i++) {
				for (int j = 0; j < mLockArr.Count; j++) {
					if (int.Parse ((talentListValue [i] as GeneralsTalentHeadData).spriteName) == mLockArr [j]) {
						(talentListValue [i] as GeneralsTalentHeadData).isLock = false;
						talentListValue.UpdateItem (talentListValue [i]);
					}
				}
			}
			mLockArr.Clear ();
			for (int i = 0; i < mHeadSkills.Length; i ++) {
				GeneralsTalentHeadData data = mHeadSkills [i].Data as GeneralsTalentHeadData;
				data.isLock = false;
				mHeadSkills [i].Data = data;
				if ((mHeadSkills [i].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills [i].Data as GeneralsTalentHeadData).isLock) {
					mBtnLocks [i].isEnabled = false;
				} else {
					mBtnLocks [i].isEnabled = true;
				}
			}
			if (mModel.chongXiuTalentTimes > 0 || mGlobalModel.GetItemCount(12030201)>0) {
				// mLockArr was just cleared, so this picks the unlocked price of 0 or 50.
				mLblCost.text = mLockArr.Count == 0 ? "0" : "100";
			} else {
				mLblCost.text = mLockArr.Count == 0 ? "50" : "150";
			}
		} else {
			LabelAlert.Show (XmlModel.GetLanguage ("generalsHeroPopu_relocked"), null, 1.5f, 888);
			return;
		}
	}

	/// <summary>
	/// Sends the reroll with the locked ids as num1 and num2, 0 where fewer than two are locked.
	/// When SettingConfig.isGoldReTalent is set a confirmation appears first, and only a choice of
	/// 1 continues. The cost is read back from mLblCost, so the label must hold a plain integer.
	/// </summary>
	void OnClickReTalent(){
		AudioManager.PlayButtonSound ();
		switch (mLockArr.Count) {
		
		case 0:
			if (SettingConfig.isGoldReTalent) {
				GoldAlert.Show (SettingConfig.isGoldReTalent, string.Format (XmlModel.GetLanguage ("generalsHeroPopu_rexiu_talent"), mLblCost.text), null, 15, null, delegate(int detail) {
					if (detail == 1) {
						CheckGold (int.Parse (mLblCost.text), heroData.hero.hero_id, 0, 0);
					}
				});			
			} else {
				CheckGold (int.Parse (mLblCost.text), heroData.hero.hero_id, 0, 0);
			}
			break;
		case 1:
			if (SettingConfig.isGoldReTalent) {
				GoldAlert.Show (SettingConfig.isGoldReTalent, string.Format (XmlModel.GetLanguage ("generalsHeroPopu_rexiuTalent"), mLblCost.text, 1), null, 15, null, delegate(int detail) {
					if (detail == 1) {
						CheckGold (int.Parse (mLblCost.text), heroData.hero.hero_id, mLockArr [0], 0);
					}
				});			
			} else {
				CheckGold (int.Parse (mLblCost.text), heroData.hero.hero_id, mLockArr [0], 0);
			}
			break;
		case 2:
			if (SettingConfig.isGoldReTalent) {
				GoldAlert.Show (SettingConfig.isGoldReTalent, string.Format (XmlModel.GetLanguage ("generalsHeroPopu_rexiuTalent"), mLblCost.text, 2), null, 15, null, delegate(int detail) {
					if (detail == 1) {
						CheckGold (int.Parse (mLblCost.text), heroData.hero.hero_id, mLockArr [0], mLockArr [1]);
					}
				});			
			} else {
				CheckGold (int.Parse (mLblCost.text), heroData.hero.hero_id, mLockArr [0], mLockArr [1]);
			}
			break;
		}
	}

	/// <summary>
	/// Blocks only when gold is below cost and no item 12030201 is held; then it offers the Pay
	/// module, opened on a choice of 1. Otherwise the request goes to ReHeroUp.
	/// </summary>
	void CheckGold(int cost,int heroId, int num1, int num2){
		if (mGlobalModel.User.gold < cost && mGlobalModel.GetItemCount(12030201) <= 0) {
		  Alert alert = 	Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int obj) {
			if(obj == 1){
				ModuleManager.Show("Pay", false); 

			}
			}, null, null, false);
			alert.LabelYes =  XmlModel.GetLanguage ("under_pay");
			return;
		}
		mModel.ReHeroUp (heroId, num1, num2);
	}



	protected override void CommitData ()
	{
		// Slot ids come from talent_id_arr split on underscores; "18010003_18010007" fills two
		// slots and leaves two empty.
		string[] hero = (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.talent_id_arr.Split ('_');
		// The grid is built first because setSkillData looks up each slot's object in
		// talentListValue.
		talentListValue = setTalentList (hero);
		for (int i = 0; i < setSkillData(hero).Count; i++) {
			mHeadSkills [i].Data = setSkillData(hero) [i];
			if ((mHeadSkills[i].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills[i].Data as GeneralsTalentHeadData).isLock) {
				mBtnLocks [i].isEnabled = false;
			} else {
				mBtnLocks [i].isEnabled = true;
			}
		}
		mItemList.DataProvider = talentListValue;
		mHead.Data = heroData;
		SetFirstTalentData ();
	}

	/// <summary>
	/// Builds entries for the 40 ids 18010001 to 18010040, lit when listed in mValue, sorted by
	/// XmlTalent view_no. Quality below 2 gives an empty list; quality 2 keeps the first 10 after
	/// sorting, quality 3 the first 20, quality 4 and up all 40.
	/// </summary>
	private ListCollection setTalentList(string[] mValue){
		ListCollection mList = new ListCollection ();
		if ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id >= 2) {
			List<GeneralsTalentHeadData> list = new List<GeneralsTalentHeadData> ();
			for (int i = 0; i < 40; i++) {
				GeneralsTalentHeadData data = new GeneralsTalentHeadData ();
				string str = (18010001 + i).ToString ();
				for (int j = 0; j < mValue.Length; j++) {
					if (str == mValue [j]) {
						data.isLight = true;
					}
				}
				data.spriteName = str;
				list.Add (data);
			}
			list.Sort ((GeneralsTalentHeadData left, GeneralsTalentHeadData right) => {
				XmlTalent ltalent = XmlModel.Get<XmlTalent> (int.Parse (left.spriteName));
				XmlTalent rtalent = XmlModel.Get<XmlTalent> (int.Parse (right.spriteName));
				return ltalent.view_no.CompareTo (rtalent.view_no);
			});
			if ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id < 4) {
				int[] talentId = new int[]{ 0, 0, 30, 20, 0, 0, 0 };
				int[] removeId = new int[]{ 0, 0, 10, 20, 0, 0, 0 };
				list.RemoveRange (removeId [(mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id], talentId [(mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue).hero.quality_id]);
			}
			for (int i = 0; i < list.Count; i++) {
				mList.Add (list [i]);
			}
		}
		return mList;
	}

	/// <summary>
	/// Builds exactly four slot entries: a listed id reuses the grid object with that id, while a
	/// missing or empty id gives a new entry marked isNull. It also refreshes the combination
	/// label, and since it clears and refills skillDate, the returned list is that same field.
	/// </summary>
	private List<GeneralsTalentHeadData> setSkillData(string[] mValue){
		skillDate.Clear ();
		List<int> specialIds = new List<int> ();
		int specailNum = mGlobalModel.SpecailTalentNum ((mGlobalModel.selectHero != null ? mGlobalModel.selectHero : mGlobalModel.mHeroCollection [0] as GeneralsItemValue));
		if (specailNum > 0) {
			for (int i = 0; i < mModel.SpecailTalentIds (mValue).Count; i++) {
				specialIds.Add (mModel.SpecailTalentIds (mValue) [i]);
			}
		}
		SetComTalentText (mValue);
		int specialComListCount = mModel.SpecailTalentCombaindId (mValue).Count <= 0 ? 0 :  XmlModel.Get<XmlTalentCombination> (mModel.SpecailTalentCombaindId (mValue) [0]).count;
		int index = 0;
		for (int i = 0; i < 4; i++) {
			GeneralsTalentHeadData data = new GeneralsTalentHeadData ();
			if (i < mValue.Length && mValue [i]!= string.Empty && mValue[i] != null) {
				for (int j = 0; j < talentListValue.Count; j++) {
					if ((talentListValue [j] as GeneralsTalentHeadData).spriteName == mValue [i]) {
						data = talentListValue [j] as GeneralsTalentHeadData;
						if (specialIds.Count > 0) {
							for (int z = 0; z < specialIds.Count; z++) {
								if (data.spriteName == specialIds [z].ToString ()) {
									data.isZuHeColor = index >= specialComListCount ? 0 : 1;
									data.isZuHe = true;
									index++;
									break;
								} 
							}
						}
					}
				}
			} else {
				data.isNull = true;
			}
			skillDate.Add (data);
		}
		return skillDate;
	}

	/// <summary>
	/// Grid handler, also reached from ShowSkillDetail: shows the talent in the detail area with
	/// isSelect cleared on the shared object, then UpdateSelected marks it selected again if it was
	/// not already current.
	/// </summary>
	void OnClickHead(string type, object data){
		mData = data as GeneralsTalentHeadData;
		GeneralsTalentHeadData mValue = mData;
		mValue.isSelect = false;
		mTalentHead.Data = mValue;
		XmlTalent mXmlTalent = XmlModel.Get<XmlTalent> (int.Parse (mData.spriteName));
		mTalentName.text = mXmlTalent.name;
		mTalentDesc.text = mXmlTalent.details;
		UpdateSelected (mData);
	}

	/// <summary>
	/// Moves isSelect from the previous mCurData to value and refreshes both grid items; the
	/// description popup opens on every call, even when value is already current.
	/// </summary>
	public void UpdateSelected (GeneralsTalentHeadData value)
	{
		if (mCurData != value)
		{
			if (mCurData != null)
			{
				mCurData.isSelect = false; 
				talentListValue.UpdateItem (mCurData);
			}
			mCurData = value;
			mCurData.isSelect = true;
			talentListValue.UpdateItem (mCurData);
		}
		GeneralsTalentDescPopup.Show (value);
	}

	/// <summary>
	/// Hero passed to Show; supplies hero_id for rerolls and the head display. Setting it clears
	/// its isSelected flag.
	/// </summary>
	public GeneralsItemValue heroData {
		get {
			return mHeroData;
		}
		set {
			mHeroData = value;
			mHeroData.isSelected = false;
		}
	}

	/// <summary>
	/// Instantiates the popup prefab from the Generals module, adds it through PopupManager under
	/// parent, assigns the hero and calls InvalidNow.
	/// </summary>
	public static void Show (GeneralsItemValue heroValue,Transform parent)
	{
		GameObject item = AssetManager.LoadAtModule("GeneralsTalentManage", "Generals");
		GameObject itemGame = GameObject.Instantiate (item) as GameObject;
		GeneralsTalentManagePopup window = itemGame.GetComponent<GeneralsTalentManagePopup> ();
		PopupManager.AddPopup (itemGame, true,false,parent);
		window.heroData = heroValue;
		window.InvalidNow ();
	}

	void Close ()
	{
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup (gameObject, true);
	}

	/// <summary>
	/// Stops listening for "updatetalent" and sets isReturn so already scheduled DelayCall
	/// callbacks return before touching widgets.
	/// </summary>
	void OnDestroy ()
	{
		if (mModel != null) {
			mModel.RemoveObserver ("updatetalent", OnUpdateTalentBack);
		}
		isReturn = true;
	}
}
