/*
 * Drives a popup for rerolling a hero's talents. It shows a grid of the talents the hero's quality
 * unlocks, four slots with the hero's current talents, a lock button per slot, and a reroll button
 * whose price sits in a label. After Start wires up the widgets, CommitData (with heroData set)
 * fills the grid through setTalentList and the slots through setSkillData, which share the same
 * data objects. Locking adds up to two talent ids to mLockArr and reprices the reroll, and
 * rerolling reads that price and calls ReHeroUp. When the model raises "updatetalent", a sweep
 * animation plays and a delayed callback rebuilds grid and slots from the returned ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	/// <summary>
	/// Every widget lookup in Start is a path relative to this component's transform, so renaming
	/// or moving objects in the popup's hierarchy makes those lookups fail.
	/// </summary>
	internal class LGeneralsTalentManagePopup : LSharpBehaviour
	{
		private GeneralsModel mModel;

		private GlobalModel mGlobalModel;

		private UILabel mTalentName;

		private UILabel mTalentDesc;

		private UILabel mLblGoldNum;

		private UILabel mLblCost;

		private UILabel mLblLeave;

		private UILabel mLblTitle;

		private UILabel mLblSheng;

		/// <summary>
		/// Last talent passed to OnClickHead; OnClickHead only writes it.
		/// </summary>
		private GeneralsTalentHeadData mData;

		/// <summary>
		/// Talent currently highlighted as selected in the grid; UpdateSelected clears isSelect on
		/// it before moving the highlight, and OnClickLock reads its isLight.
		/// </summary>
		private GeneralsTalentHeadData mCurData;

		/// <summary>
		/// The four talent slots, matched by index with mBtnLocks and skillDate; CommitData and
		/// OnUpdateTalentBack write their Data.
		/// </summary>
		private UIGeneralsTalentHeadItemRenderer[] mHeadSkills;

		private UIButton[] mBtnLocks;

		private GeneralsItemValue mHeroData;

		private UIGeneralsHeadRenderer mHead;

		private UIGeneralsTalentHeadItemRenderer mTalentHead;

		/// <summary>
		/// Grid data built by setTalentList; its entries are the same objects placed in the slots,
		/// so flag changes made through either show in both after UpdateItem.
		/// </summary>
		private ListCollection talentListValue;

		private UIListLayoutTiled mItemList;

		private UIButton mBtnLook;

		private UIButton mBtnReLock;

		private UIButton mBtnClose;

		private UIButton mBtnReTalent;

		private UISprite mSpAnim;

		/// <summary>
		/// Set in OnDestroy; delayed callbacks check it and skip all UI work once the popup is
		/// gone.
		/// </summary>
		private bool isReturn;

		/// <summary>
		/// Ids of locked talents, at most two; its count picks both the reroll price and which ids
		/// OnClickReTalent sends.
		/// </summary>
		private List<int> mLockArr;

		/// <summary>
		/// Per-slot data kept in step with mHeadSkills; setSkillData fills it with four entries,
		/// which OnUpdateTalentBack then overwrites by index.
		/// </summary>
		private List<GeneralsTalentHeadData> skillDate;

		private UILabel mLblJuan;

		private UISprite mSpC;

		private UISprite mSpB;

		private UISprite mSpA;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			mModel = ModelManager.GetModel<GeneralsModel>();
			// The observer is removed again in OnDestroy; its callback is what refreshes the popup
			// after a reroll.
			mModel.AddObserver("updatetalent", OnUpdateTalentBack);
			mItemList = UnityHelper.Get<UIListLayoutTiled>(base.transform, "GridItemPanel/Layout");
			mItemList.ItemRenderer = AssetManager.LoadAtModule("GeneralsTelentHeadItemRenderer", "Generals");
			mItemList.EventHandler = OnClickHead;
			mHead = UnityHelper.Get<UIGeneralsHeadRenderer>(base.transform, "leftPanel/GeneralHeadItemRenderer");
			mTalentHead = UnityHelper.Get<UIGeneralsTalentHeadItemRenderer>(base.transform, "leftPanel/talentShow/GeneralsTelentHeadItemRenderer");
			mTalentName = UnityHelper.GetLabel(base.transform, "leftPanel/talentShow/talentName");
			mTalentDesc = UnityHelper.GetLabel(base.transform, "leftPanel/talentShow/decs");
			mLblGoldNum = UnityHelper.GetLabel(base.transform, "buttom/bg/Label");
			mLblGoldNum.text = mGlobalModel.User.gold.ToString();
			// Slot and lock-button arrays come from child order under two grids, so both grids
			// must hold children in matching order.
			mHeadSkills = UnityHelper.GetObject(base.transform, "buttom/Grid").GetComponentsInChildren<UIGeneralsTalentHeadItemRenderer>();
			for (int i = 0; i < mHeadSkills.Length; i++)
			{
				mHeadSkills[i].eventHandler = ShowSkillDetail;
			}
			mBtnLocks = UnityHelper.GetObject(base.transform, "buttom/buttonGrid").GetComponentsInChildren<UIButton>();
			for (int j = 0; j < mBtnLocks.Length; j++)
			{
				UIEventListener.Get(mBtnLocks[j].gameObject).onClick = OnClickLock;
				UnityHelper.GetLabel(mBtnLocks[j].transform, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_lock");
			}
			mData = new GeneralsTalentHeadData();
			mCurData = new GeneralsTalentHeadData();
			mLblCost = UnityHelper.GetLabel(base.transform, "buttom/freeNum");
			mLblLeave = UnityHelper.GetLabel(base.transform, "buttom/takeNum");
			// Starting price: 0 while free rerolls remain (chongXiuTalentTimes above 0), otherwise
			// 10. The reroll code later parses this label back into the cost.
			mLblCost.text = ((mModel.chongXiuTalentTimes <= 0) ? 10 : 0).ToString();
			mLblLeave.text = mModel.chongXiuTalentTimes.ToString();
			mLockArr = new List<int>();
			skillDate = new List<GeneralsTalentHeadData>();
			mBtnLook = UnityHelper.GetButton(base.transform, "buttom/TalentLook");
			EventDelegate.Add(mBtnLook.onClick, OnClickLook);
			UnityHelper.GetLabel(mBtnLook, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_look");
			mBtnReLock = UnityHelper.GetButton(base.transform, "buttom/ReleseLock");
			EventDelegate.Add(mBtnReLock.onClick, OnClickReLock);
			UnityHelper.GetLabel(mBtnReLock, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_relock");
			mBtnReTalent = UnityHelper.GetButton(base.transform, "buttom/ReTalent");
			EventDelegate.Add(mBtnReTalent.onClick, OnClickReTalent);
			UnityHelper.GetLabel(mBtnReTalent, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_chongxiu");
			mBtnClose = UnityHelper.GetButton(base.transform, "close");
			EventDelegate.Add(mBtnClose.onClick, Close);
			mLblTitle = UnityHelper.GetLabel(base.transform, "Title/Label");
			mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_talentBg");
			mLblJuan = UnityHelper.GetLabel(base.transform, "buttom/freeBg/Label");
			mLblJuan.text = mGlobalModel.GetItemCount(12030201).ToString();
			mLblSheng = UnityHelper.GetLabel(base.transform, "buttom/take");
			mLblSheng.text = XmlModel.GetLanguage("generalsHeroPopu_shengyu");
			mSpAnim = UnityHelper.GetSprite(base.transform, "GridItemPanel/Anim");
			mSpC = UnityHelper.GetSprite(base.transform, "openLimit/C");
			mSpC.gameObject.GetComponentInChildren<UILabel>().text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), "C");
			mSpB = UnityHelper.GetSprite(base.transform, "openLimit/B");
			mSpB.gameObject.GetComponentInChildren<UILabel>().text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), "B");
			mSpA = UnityHelper.GetSprite(base.transform, "openLimit/A");
			mSpA.gameObject.GetComponentInChildren<UILabel>().text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), "A");
			// The selected hero is selectHero, or the first entry of mHeroCollection when none is
			// selected; its quality_id hides the C, B and A limit notices once quality reaches 2,
			// 3 and 4.
			mSpC.gameObject.SetActive(((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id < 2);
			mSpB.gameObject.SetActive(((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id < 3);
			mSpA.gameObject.SetActive(((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id < 4);
			isReturn = false;
		}

		private void OnClickLook()
		{
			AudioManager.PlayButtonSound();
			// The combination view opens only for quality 3 or above; lower qualities get the
			// B-rank open notice instead.
			if (((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id < 3)
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), "B"));
			}
			else
			{
				GeneralsZuHePopup.Show(null);
			}
		}

		/// <summary>
		/// Clears every grid highlight, disables the lock, look and slot controls until the delayed
		/// refresh re-enables them, then schedules the sweep sprite across the grid.
		/// </summary>
		private void PlayAnim()
		{
			mSpAnim.gameObject.SetActive(true);
			for (int i = 0; i < talentListValue.Count; i++)
			{
				(talentListValue[i] as GeneralsTalentHeadData).isLight = false;
				talentListValue.UpdateItem(talentListValue[i]);
			}
			mBtnReLock.isEnabled = false;
			mBtnLook.isEnabled = false;
			for (int j = 0; j < mHeadSkills.Length; j++)
			{
				mHeadSkills[j].GetComponent<BoxCollider>().enabled = false;
				mBtnLocks[j].isEnabled = false;
			}
			int step = 0;
			// Steps per quality_id, matching the grid sizes setTalentList keeps: 10 talents at
			// quality 2, 20 at 3, 40 from 4 up; qualities 0 and 1 animate nothing.
			int[] stepCounts = new int[7]
			{
				0,
				0,
				10,
				20,
				40,
				40,
				40
			};
			for (int k = 0; k < stepCounts[((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id]; k++)
			{
				// Ten columns 80 apart and rows 85 apart; step 13 lands in column 3, row 1, at x =
				// -355 + 240 = -115, y = 129 - 85 = 44.
				Vector3 position = new Vector3(-355f + (float)(80 * (step % 10)), 129f - (float)(85 * (step / 10)), 0f);
				EventHandler moveHandler = delegate(object data)
				{
					if (!isReturn)
					{
						mSpAnim.transform.localPosition = (Vector3)data;
					}
				};
				// Each move is delayed 0.015 s per step, so 40 steps finish near 0.585 s, before
				// the 0.7 s refresh in OnUpdateTalentBack.
				UpdateManager.GetInstance().DelayCall(moveHandler, 0.015f * (float)step, position);
				step++;
			}
		}

		/// <summary>
		/// Shows the first slot's talent in the detail area and makes it mCurData; when that slot
		/// is empty, a placeholder with id 18010001 is shown instead.
		/// </summary>
		private void SetFirstTalentData()
		{
			GeneralsTalentHeadData generalsTalentHeadData = new GeneralsTalentHeadData();
			generalsTalentHeadData.isLight = false;
			generalsTalentHeadData.isSelect = false;
			// The first slot is used when it holds a talent, or when the detail view shows some
			// other object than that slot's data.
			if (!(mHeadSkills[0].Data as GeneralsTalentHeadData).isNull || (mTalentHead.Data != null && mTalentHead.Data != mHeadSkills[0].Data))
			{
				generalsTalentHeadData = (mHeadSkills[0].Data as GeneralsTalentHeadData);
				mCurData = (mHeadSkills[0].Data as GeneralsTalentHeadData);
			}
			else
			{
				generalsTalentHeadData.spriteName = "18010001";
			}
			mTalentHead.Data = generalsTalentHeadData;
			mCurData = generalsTalentHeadData;
			if (generalsTalentHeadData.spriteName != null)
			{
				// Talent ids are XmlTalent keys, so the id string must parse as an int.
				XmlTalent xmlTalent = (XmlTalent)XmlModel.Get("XmlTalent", int.Parse(generalsTalentHeadData.spriteName));
				mTalentName.text = xmlTalent.name;
				mTalentDesc.text = xmlTalent.details;
			}
		}

		/// <summary>
		/// Handler for slot clicks: a filled slot shows its talent and goes through OnClickHead,
		/// which also selects it in the grid and opens the description popup.
		/// </summary>
		private void ShowSkillDetail(string type, object data)
		{
			GeneralsTalentHeadData generalsTalentHeadData = data as GeneralsTalentHeadData;
			if (!generalsTalentHeadData.isNull)
			{
				mTalentHead.Data = generalsTalentHeadData;
				XmlTalent xmlTalent = (XmlTalent)XmlModel.Get("XmlTalent", int.Parse(generalsTalentHeadData.spriteName));
				mTalentName.text = xmlTalent.name;
				mTalentDesc.text = xmlTalent.details;
				OnClickHead("ClickHead", generalsTalentHeadData);
			}
			else
			{
				// An empty slot carries a num that selects which rank message to show.
				SetShowLabel(generalsTalentHeadData.num);
			}
		}

		/// <summary>
		/// Maps 1 to 4 onto ranks C, B, A and S for the empty-slot message; any other value shows
		/// nothing.
		/// </summary>
		private void SetShowLabel(int name)
		{
			switch (name)
			{
			case 1:
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "C"));
				break;
			case 2:
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "B"));
				break;
			case 3:
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "A"));
				break;
			case 4:
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_nullTalent"), "S"));
				break;
			}
		}

		private void OnClickLock(GameObject go)
		{
			AudioManager.PlayButtonSound();
			// No more than two talents may be locked at once.
			if (mLockArr.Count >= 2)
			{
				LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_suo"));
				return;
			}
			// Locking needs the first slot to hold a talent.
			if (skillDate[0].spriteName == null)
			{
				LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_suoNull"));
				return;
			}
			if (!(go != null))
			{
				return;
			}
			// Lock buttons are named by their 1-based slot number, so a button named "2" controls
			// slot index 1.
			GeneralsTalentHeadData generalsTalentHeadData = (mHeadSkills[int.Parse(go.name) - 1].Data as GeneralsTalentHeadData);
			generalsTalentHeadData.isLock = true;
			mHeadSkills[int.Parse(go.name) - 1].Data = generalsTalentHeadData;
			// The slot was just flagged locked, so the check below disables its lock button.
			int lockId = int.Parse(generalsTalentHeadData.spriteName);
			if ((mHeadSkills[int.Parse(go.name) - 1].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills[int.Parse(go.name) - 1].Data as GeneralsTalentHeadData).isLock)
			{
				mBtnLocks[int.Parse(go.name) - 1].isEnabled = false;
			}
			else
			{
				mBtnLocks[int.Parse(go.name) - 1].isEnabled = true;
			}
			// Adds the slot's id to mLockArr once; if one id is already there, the same id is not
			// added twice.
			for (int i = 0; i < skillDate.Count; i++)
			{
				if (skillDate[i].spriteName == null || (lockId != int.Parse(skillDate[i].spriteName) && !mCurData.isLight))
				{
					continue;
				}
				if (mLockArr.Count == 1)
				{
					if (lockId != mLockArr[0])
					{
						mLockArr.Add(lockId);
					}
				}
				else
				{
					mLockArr.Add(lockId);
				}
				break;
			}
			// Price with locks: 20 for one and 100 for two while free rerolls remain, otherwise 30
			// and 110.
			if (mModel.chongXiuTalentTimes > 0)
			{
				mLblCost.text = ((mLockArr.Count == 1) ? "20" : "100");
			}
			else
			{
				mLblCost.text = ((mLockArr.Count == 1) ? "30" : "110");
			}
			// Flags the matching grid entry as locked and redraws it.
			for (int j = 0; j < talentListValue.Count; j++)
			{
				if ((talentListValue[j] as GeneralsTalentHeadData).spriteName == (mHeadSkills[int.Parse(go.name) - 1].Data as GeneralsTalentHeadData).spriteName)
				{
					(talentListValue[j] as GeneralsTalentHeadData).isLock = true;
					talentListValue.UpdateItem(talentListValue[j]);
					break;
				}
			}
		}

		/// <summary>
		/// Receives the reroll result as an int[]: entries from index 2 onward are the new talent
		/// ids, and missing ones leave null slots.
		/// </summary>
		private void OnUpdateTalentBack(object talentData)
		{
			PlayAnim();
			// Wait per quality_id before rebuilding, chosen to outlast the sweep animation for
			// that quality.
			float[] delays = new float[7]
			{
				0f,
				0f,
				0.25f,
				0.4f,
				0.7f,
				0.7f,
				0.7f
			};
			UpdateManager.GetInstance().DelayCall(delegate
			{
				if (!isReturn)
				{
					mSpAnim.gameObject.SetActive(false);
					mLblJuan.text = mGlobalModel.GetItemCount(12030201).ToString();
					int[] result = talentData as int[];
					string[] talentIds = new string[4];
					// A result of length 4 yields two talent ids; slots 2 and 3 stay null and
					// become empty slots below.
					int talentCount = result.Length - 2;
					for (int i = 0; i < talentCount; i++)
					{
						talentIds[i] = result[i + 2].ToString();
					}
					// Rebuilds the grid with the new ids lit, then re-applies lock flags for the
					// ids still in mLockArr.
					talentListValue = setTalentList(talentIds);
					for (int j = 0; j < talentListValue.Count; j++)
					{
						for (int k = 0; k < mLockArr.Count; k++)
						{
							if (int.Parse((talentListValue[j] as GeneralsTalentHeadData).spriteName) == mLockArr[k])
							{
								(talentListValue[j] as GeneralsTalentHeadData).isLock = true;
								talentListValue.UpdateItem(talentListValue[j] as GeneralsTalentHeadData);
							}
						}
					}
					// Ids in the special list get isZuHe when placed in a slot; the list stays
					// empty when the hero has no special talents.
					int specialNum = mGlobalModel.SpecailTalentNum(((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero));
					List<int> list = new List<int>();
					if (specialNum > 0)
					{
						for (int m = 0; m < mModel.SpecailTalentIds(talentIds).Count; m++)
						{
							list.Add(mModel.SpecailTalentIds(talentIds)[m]);
						}
					}
					for (int n = 0; n < talentIds.Length; n++)
					{
						GeneralsTalentHeadData headData = new GeneralsTalentHeadData();
						// An empty slot is flagged isNull; a filled one reuses the grid object
						// with the same id.
						if (talentIds[n] == null)
						{
							headData.isNull = true;
						}
						else
						{
							for (int p = 0; p < talentListValue.Count; p++)
							{
								if ((talentListValue[p] as GeneralsTalentHeadData).spriteName == talentIds[n])
								{
									headData = (talentListValue[p] as GeneralsTalentHeadData);
									if (list.Count > 0)
									{
										for (int q = 0; q < list.Count; q++)
										{
											if (headData.spriteName == list[q].ToString())
											{
												headData.isZuHe = true;
												break;
											}
										}
									}
								}
							}
							headData.isNull = false;
						}
						mHeadSkills[n].Data = headData;
						// Writes by index, so skillDate must already hold four entries from
						// setSkillData in CommitData.
						skillDate[n] = headData;
						// Lock buttons are enabled only for slots holding an unlocked talent.
						if ((mHeadSkills[n].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills[n].Data as GeneralsTalentHeadData).isLock)
						{
							mBtnLocks[n].isEnabled = false;
						}
						else
						{
							mBtnLocks[n].isEnabled = true;
						}
					}
					mItemList.DataProvider = talentListValue;
					mLblGoldNum.text = mGlobalModel.User.gold.ToString();
					mLblLeave.text = mModel.chongXiuTalentTimes.ToString();
					// Price table: free rerolls left give 0, 20 or 100 for 0, 1 or 2 locks; none
					// left gives 10, 30 or 110.
					if (mModel.chongXiuTalentTimes > 0)
					{
						if (mLockArr.Count == 1)
						{
							mLblCost.text = "20";
						}
						else if (mLockArr.Count == 2)
						{
							mLblCost.text = "100";
						}
						else
						{
							mLblCost.text = "0";
						}
					}
					else if (mLockArr.Count == 1)
					{
						mLblCost.text = "30";
					}
					else if (mLockArr.Count == 2)
					{
						mLblCost.text = "110";
					}
					else
					{
						mLblCost.text = "10";
					}
					// Resets the detail view to the first slot, then re-enables the controls
					// PlayAnim disabled; the lock buttons were already set per slot above.
					SetFirstTalentData();
					mBtnReLock.isEnabled = true;
					mBtnLook.isEnabled = true;
					for (int r = 0; r < mHeadSkills.Length; r++)
					{
						mHeadSkills[r].GetComponent<BoxCollider>().enabled = true;
					}
				}
			}, delays[((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id]);
		}

		/// <summary>
		/// Unlocks everything: clears lock flags in grid and slots, empties mLockArr and restores
		/// the unlocked price; with no locks it only shows a message.
		/// </summary>
		private void OnClickReLock()
		{
			AudioManager.PlayButtonSound();
			if (mLockArr.Count > 0)
			{
				mCurData.isLock = false;
				for (int i = 0; i < talentListValue.Count; i++)
				{
					for (int j = 0; j < mLockArr.Count; j++)
					{
						if (int.Parse((talentListValue[i] as GeneralsTalentHeadData).spriteName) == mLockArr[j])
						{
							(talentListValue[i] as GeneralsTalentHeadData).isLock = false;
							talentListValue.UpdateItem(talentListValue[i]);
						}
					}
				}
				mLockArr.Clear();
				for (int k = 0; k < mHeadSkills.Length; k++)
				{
					GeneralsTalentHeadData generalsTalentHeadData = mHeadSkills[k].Data as GeneralsTalentHeadData;
					generalsTalentHeadData.isLock = false;
					mHeadSkills[k].Data = generalsTalentHeadData;
					if ((mHeadSkills[k].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills[k].Data as GeneralsTalentHeadData).isLock)
					{
						mBtnLocks[k].isEnabled = false;
					}
					else
					{
						mBtnLocks[k].isEnabled = true;
					}
				}
				// mLockArr was just cleared, so this sets 0 or 10 depending on free rerolls.
				if (mModel.chongXiuTalentTimes > 0)
				{
					mLblCost.text = ((mLockArr.Count == 0) ? "0" : "20");
				}
				else
				{
					mLblCost.text = ((mLockArr.Count == 0) ? "10" : "30");
				}
			}
			else
			{
				LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_relocked"));
			}
		}

		/// <summary>
		/// Sends the locked ids (0 for unused places) with the cost parsed from mLblCost; when
		/// SettingConfig.isGoldReTalent is set, a GoldAlert confirmation runs first and the request
		/// goes only if it closes with 1.
		/// </summary>
		private void OnClickReTalent()
		{
			AudioManager.PlayButtonSound();
			switch (mLockArr.Count)
			{
			case 0:
			{
				if (SettingConfig.isGoldReTalent)
				{
					bool isGoldReTalent = SettingConfig.isGoldReTalent;
					// The no-lock prompt uses a different language key from the locked cases,
					// which also pass the lock count.
					string arg = string.Format(XmlModel.GetLanguage("generalsHeroPopu_rexiu_talent"), mLblCost.text);
					int spentId = 15;
					CloseEventHandler closeHandle = delegate(int detail)
					{
						if (detail == 1)
						{
							CheckGold(int.Parse(mLblCost.text), heroData.hero.hero_id, 0, 0);
						}
					};
					GoldAlert.Show(isGoldReTalent, arg, null, spentId, null, closeHandle);
					break;
				}
				CheckGold(int.Parse(mLblCost.text), heroData.hero.hero_id, 0, 0);
				break;
			}
			case 1:
			{
				if (SettingConfig.isGoldReTalent)
				{
					bool isGoldReTalent2 = SettingConfig.isGoldReTalent;
					string arg2 = string.Format(XmlModel.GetLanguage("generalsHeroPopu_rexiuTalent"), mLblCost.text, 1);
					int spentId2 = 15;
					CloseEventHandler closeHandle2 = delegate(int detail)
					{
						if (detail == 1)
						{
							CheckGold(int.Parse(mLblCost.text), heroData.hero.hero_id, mLockArr[0], 0);
						}
					};
					GoldAlert.Show(isGoldReTalent2, arg2, null, spentId2, null, closeHandle2);
					break;
				}
				CheckGold(int.Parse(mLblCost.text), heroData.hero.hero_id, mLockArr[0], 0);
				break;
			}
			case 2:
			{
				if (SettingConfig.isGoldReTalent)
				{
					bool isGoldReTalent3 = SettingConfig.isGoldReTalent;
					string arg3 = string.Format(XmlModel.GetLanguage("generalsHeroPopu_rexiuTalent"), mLblCost.text, 2);
					int spentId3 = 15;
					CloseEventHandler closeHandle3 = delegate(int detail)
					{
						if (detail == 1)
						{
							CheckGold(int.Parse(mLblCost.text), heroData.hero.hero_id, mLockArr[0], mLockArr[1]);
						}
					};
					GoldAlert.Show(isGoldReTalent3, arg3, null, spentId3, null, closeHandle3);
					break;
				}
				CheckGold(int.Parse(mLblCost.text), heroData.hero.hero_id, mLockArr[0], mLockArr[1]);
				break;
			}
			}
		}

		/// <summary>
		/// Proceeds when gold covers the cost or the player holds at least one item 12030201;
		/// otherwise an alert whose confirm (detail 1) opens the Pay module.
		/// </summary>
		private void CheckGold(int cost, int heroId, int num1, int num2)
		{
			if (mGlobalModel.User.gold >= cost || mGlobalModel.GetItemCount(12030201) > 0)
			{
				mModel.ReHeroUp(heroId, num1, num2);
				return;
			}
			Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail)
			{
				if (detail == 1)
				{
					ModuleManager.Show("Pay", false);
				}
			}, "com_confirm", "com_cancel");
			alert.LabelYes = XmlModel.GetLanguage("under_pay");
		}

		/// <summary>
		/// Fills the popup for heroData, which must be set first because mHead displays it. Slot
		/// data is built from the grid, so setTalentList runs before setSkillData.
		/// </summary>
		public void CommitData()
		{
			XmlModel.Get("XmlHero", heroData.hero.hero_id);
			// talent_id_arr is an underscore-separated list of talent ids, such as
			// "18010003_18010017".
			string[] mValue = ((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.talent_id_arr.Split('_');
			talentListValue = setTalentList(mValue);
			for (int i = 0; i < setSkillData(mValue).Count; i++)
			{
				mHeadSkills[i].Data = setSkillData(mValue)[i];
				if ((mHeadSkills[i].Data as GeneralsTalentHeadData).spriteName == null || (mHeadSkills[i].Data as GeneralsTalentHeadData).isLock)
				{
					mBtnLocks[i].isEnabled = false;
				}
				else
				{
					mBtnLocks[i].isEnabled = true;
				}
			}
			mItemList.DataProvider = talentListValue;
			mHead.Data = heroData;
			SetFirstTalentData();
		}

		/// <summary>
		/// Builds the grid for the selected hero: talent ids 18010001 to 18010040, lit when in
		/// mValue, ordered by XmlTalent view_no. Quality below 2 gives an empty collection.
		/// </summary>
		private ListCollection setTalentList(string[] mValue)
		{
			ListCollection listCollection = new ListCollection();
			if (((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id >= 2)
			{
				List<GeneralsTalentHeadData> list = new List<GeneralsTalentHeadData>();
				for (int i = 0; i < 40; i++)
				{
					GeneralsTalentHeadData generalsTalentHeadData = new GeneralsTalentHeadData();
					string talentId = (18010001 + i).ToString();
					for (int j = 0; j < mValue.Length; j++)
					{
						if (talentId == mValue[j])
						{
							generalsTalentHeadData.isLight = true;
						}
					}
					generalsTalentHeadData.spriteName = talentId;
					list.Add(generalsTalentHeadData);
				}
				list.Sort(delegate(GeneralsTalentHeadData left, GeneralsTalentHeadData right)
				{
					XmlTalent xmlTalent = (XmlTalent)XmlModel.Get("XmlTalent", int.Parse(left.spriteName));
					XmlTalent xmlTalent2 = (XmlTalent)XmlModel.Get("XmlTalent", int.Parse(right.spriteName));
					return xmlTalent.view_no.CompareTo(xmlTalent2.view_no);
				});
				if (((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id < 4)
				{
					// For quality 2, 30 entries are removed from index 10, leaving the first 10;
					// for quality 3, 20 from index 20, leaving 20. Qualities 4 and up keep all 40.
					int[] removeCounts = new int[7]
					{
						0,
						0,
						30,
						20,
						0,
						0,
						0
					};
					int[] removeStarts = new int[7]
					{
						0,
						0,
						10,
						20,
						0,
						0,
						0
					};
					list.RemoveRange(removeStarts[((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id], removeCounts[((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero).hero.quality_id]);
				}
				for (int k = 0; k < list.Count; k++)
				{
					listCollection.Add(list[k]);
				}
			}
			return listCollection;
		}

		/// <summary>
		/// Clears and refills skillDate with four slot entries and returns that same list. Slot j
		/// reuses the grid object whose id equals mValue[j]; blank or missing ids give isNull
		/// entries.
		/// </summary>
		private List<GeneralsTalentHeadData> setSkillData(string[] mValue)
		{
			skillDate.Clear();
			List<int> list = new List<int>();
			int specialNum = mGlobalModel.SpecailTalentNum(((mGlobalModel.selectHero == null) ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue) : mGlobalModel.selectHero));
			if (specialNum > 0)
			{
				for (int i = 0; i < mModel.SpecailTalentIds(mValue).Count; i++)
				{
					list.Add(mModel.SpecailTalentIds(mValue)[i]);
				}
			}
			for (int j = 0; j < 4; j++)
			{
				GeneralsTalentHeadData generalsTalentHeadData = new GeneralsTalentHeadData();
				if (j < mValue.Length && mValue[j] != "" && mValue[j] != null)
				{
					// An id absent from the grid leaves a fresh entry with no spriteName that is
					// not flagged isNull.
					for (int k = 0; k < talentListValue.Count; k++)
					{
						if ((talentListValue[k] as GeneralsTalentHeadData).spriteName == mValue[j])
						{
							generalsTalentHeadData = (talentListValue[k] as GeneralsTalentHeadData);
							if (list.Count > 0)
							{
								for (int l = 0; l < list.Count; l++)
								{
									if (generalsTalentHeadData.spriteName == list[l].ToString())
									{
										generalsTalentHeadData.isZuHe = true;
										break;
									}
								}
							}
						}
					}
				}
				else
				{
					generalsTalentHeadData.isNull = true;
				}
				skillDate.Add(generalsTalentHeadData);
			}
			return skillDate;
		}

		/// <summary>
		/// Handler for grid clicks, also called from slot clicks: shows the talent's name and
		/// details, then moves the selection to it.
		/// </summary>
		private void OnClickHead(string type, object data)
		{
			mData = (data as GeneralsTalentHeadData);
			GeneralsTalentHeadData generalsTalentHeadData = mData;
			generalsTalentHeadData.isSelect = false;
			mTalentHead.Data = generalsTalentHeadData;
			XmlTalent xmlTalent = (XmlTalent)XmlModel.Get("XmlTalent", int.Parse(mData.spriteName));
			mTalentName.text = xmlTalent.name;
			mTalentDesc.text = xmlTalent.details;
			UpdateSelected(mData);
		}

		/// <summary>
		/// Clears isSelect on the old selection, sets it on the new one, redraws both in the grid,
		/// and always opens the description popup.
		/// </summary>
		private void UpdateSelected(GeneralsTalentHeadData value)
		{
			if (!mCurData.Equals(value))
			{
				if (mCurData != null)
				{
					mCurData.isSelect = false;
					talentListValue.UpdateItem(mCurData);
				}
				mCurData = value;
				mCurData.isSelect = true;
				talentListValue.UpdateItem(mCurData);
			}
			GeneralsTalentDescPopup.Show(value);
		}

		/// <summary>
		/// Setting the hero also clears its isSelected flag.
		/// </summary>
		public GeneralsItemValue heroData
		{
			get
			{
				return mHeroData;
			}
			set
			{
				mHeroData = value;
				mHeroData.isSelected = false;
			}
		}

		/// <summary>
		/// Same as the heroData setter, but takes an object; a value that is not a
		/// GeneralsItemValue leaves mHeroData null.
		/// </summary>
		public void HeroData(object data)
		{
			mHeroData = (data as GeneralsItemValue);
			mHeroData.isSelected = false;
		}

		private void Close()
		{
			AudioManager.PlayCloseSound();
			PopupManager.RemovePopup(base.gameObject, true);
		}

		/// <summary>
		/// Stops model notifications and marks the popup gone so pending delayed calls do nothing.
		/// </summary>
		protected override void OnDestroy()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver("updatetalent", OnUpdateTalentBack);
			}
			isReturn = true;
		}
	}
}
