/*
 * Runs the family task popup with two tabs. Now shows the active task, its progress, rewards and
 * rank list, and List shows the family's task choices with a refresh button. Start subscribes to
 * the model's refreshTaskList and getTaskSucceed notifications and builds both tabs. CommitData
 * fills the rank list and then calls CreateWithoutRank, which redraws the task list and left panel
 * from mMain.mData.Info. Finishing a task and refreshing the list both check the user's gold,
 * optionally after a GoldAlert confirmation, and offer the Pay module when gold is short.
 */
using System;
using UnityEngine;
namespace SLGLibrary
{
	internal class LFamilyTaskPopup : LSharpBehaviour
	{
		/// <summary>
		/// Main popup script taken from mScript. Its mData holds the Info and RankInfo this class
		/// draws.
		/// </summary>
		private FamilyTaskPopup mMain;
		private FamilyModel mModel;
		
		private UILabel mLblTitle;
		private UIButton mBtnClose;
		private GameObject goNow;
		private GameObject goList;
		private UISprite mSprNow;
		private UISprite mSprList;
		private UILabel mLblNow;
		private UILabel mLblList;
		
		private UILabel mLblLeftNameTitle;
		private UILabel mLblName;
		private UILabel mLblTaskDescTitle;
		private UILabel mLblTaskDesc;
		private UILabel mLblTaskProgressTitle;
		private UILabel mLblTaskAwardTitle;
		private UILabel mLblTaskAward1;
		private UILabel mLblTaskAward2;
		private UILabel mLblTaskAward3;
		private UILabel mLblFinish;
		private UIButton mBtnFinish;
		private UIListContent mListRank;
		private UIProgressBar mPro;
		private UILabel mLblProNum;
		private UILabel mLblRefresh;
		private UILabel mLblRefreshCost;
		private UIButton mBtnRefresh;
		private UIListContent mListTask;
		private UILabel mLblPos;
		private UISprite mSprHead;
		
		/// <summary>
		/// Fourth reward row, shown only under the conditions at the end of CreateWithoutRank.
		/// </summary>
		private GameObject mGoTaskAward4;
		private UILabel mLblTaskAward4;
		
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			mMain = mScript as FamilyTaskPopup;
		}
		
		protected override void Start ()
		{
			mModel = ModelManager.GetModel<FamilyModel>();
			// Both observers are removed in OnDestroy.
			mModel.AddObserver("refreshTaskList",RefreshTaskList);
			mModel.AddObserver("getTaskSucceed",GetTaskSucceed);

			CreateNormal();
			CreateNow();
			CreateList();
			
			
			base.Start ();
		}
		
		private void CreateNormal()
		{
			mLblTitle = UnityHelper.GetLabel(transform,"Title");
			mLblTitle.text = XmlModel.GetLanguage("family_taskTitle");
			mBtnClose = UnityHelper.GetButton(transform,"Btn_close");
			EventDelegate.Add(mBtnClose.onClick,Close);
			goNow = UnityHelper.GetObject(transform,"Now");
			goList = UnityHelper.GetObject(transform,"List");
			mSprNow = UnityHelper.GetSprite(transform,"Toggle/Now");
			mSprList = UnityHelper.GetSprite(transform,"Toggle/List");
			mLblNow = UnityHelper.GetLabel(transform,"Toggle/Now/Label");
			mLblList = UnityHelper.GetLabel(transform,"Toggle/List/Label");
			mLblNow.text = "[df7513]"+ XmlModel.GetLanguage("family_taskNow")+"[-]";
			mLblList.text = "[fcecb6]" + XmlModel.GetLanguage("family_taskListTask")+"[-]";
			UIEventListener.Get(mSprNow.gameObject).onClick = OnClickNow;
			UIEventListener.Get(mSprList.gameObject).onClick = OnClickList;
			// Now is the initial tab, and these four lines match what OnClickNow sets.
			goNow.SetActive(true);
			goList.SetActive(false);
			mSprNow.spriteName = "tab4";
			mSprList.spriteName = "tab3";
		}
		
		private void CreateNow()
		{
			mLblLeftNameTitle = UnityHelper.GetLabel(transform,"Now/Left/NameTitle");
			mLblName = UnityHelper.GetLabel(transform,"Now/Left/Name");
			mLblTaskDescTitle = UnityHelper.GetLabel(transform,"Now/Left/TaskDescTitle");
			mLblTaskDesc = UnityHelper.GetLabel(transform,"Now/Left/TaskDesc");
			mLblTaskProgressTitle = UnityHelper.GetLabel(transform,"Now/Left/TaskProgressTitle");
			mLblTaskAwardTitle = UnityHelper.GetLabel(transform,"Now/Left/TaskAwardTitle");
			mLblTaskAward1 = UnityHelper.GetLabel(transform,"Now/Left/TaskAward1");
			mLblTaskAward2 = UnityHelper.GetLabel(transform,"Now/Left/TaskAward2");
			mLblTaskAward3 = UnityHelper.GetLabel(transform,"Now/Left/TaskAward3");
			mLblFinish = UnityHelper.GetLabel(transform,"Now/Btn_finish/Label");
			
			mLblLeftNameTitle.text = XmlModel.GetLanguage("family_taskNameTitle");
			mLblTaskDescTitle.text = XmlModel.GetLanguage("family_taskDescTitle");
			mLblTaskProgressTitle.text = XmlModel.GetLanguage("family_taskProgressTitle");
			mLblTaskAwardTitle.text = XmlModel.GetLanguage("family_taskAwardTitle");
			mLblFinish.text = XmlModel.GetLanguage("family_taskFinish");
			
			mBtnFinish = UnityHelper.GetButton(transform,"Now/Btn_finish");
			EventDelegate.Add(mBtnFinish.onClick,OnClickFinish);
			mListRank = UnityHelper.GetObject(transform,"Now/Right/ListRank/List").GetComponent<UIListContent>();
			mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTaskRankItemRenderer","Family");
			mListRank.DataProvider = new ListCollection();
			
			
			mPro = UnityHelper.GetObject(transform,"Now/Left/Progress Bar").GetComponent<UIProgressBar>();
			mLblProNum = UnityHelper.GetLabel(transform,"Now/Left/ProgressNum");
			mGoTaskAward4 = UnityHelper.GetObject(transform,"Now/Left/TaskAward4");
			mLblTaskAward4 = UnityHelper.GetLabel(transform,"Now/Left/TaskAward4/Label");
			
			
		}
		
		private void CreateList()
		{
			mLblRefresh = UnityHelper.GetLabel(transform,"List/Btn_refresh/Label");
			mLblRefresh.text = XmlModel.GetLanguage("family_taskRefresh");
			mLblRefreshCost = UnityHelper.GetLabel(transform,"List/Btn_refresh/Cost");
			// Fixed cost text. OnClickRefresh checks gold against the same 100.
			mLblRefreshCost.text = "#D# 100";
			mBtnRefresh = UnityHelper.GetButton(transform,"List/Btn_refresh");
			EventDelegate.Add(mBtnRefresh.onClick,OnClickRefresh);
			mListTask = UnityHelper.GetObject(transform,"List/ListTask/List").GetComponent<UIListContent>();
			mListTask.ItemRenderer = AssetManager.LoadAtModule("FamilyTaskItemRenderer","Family");
			mListTask.DataProvider = new ListCollection();
			// Each task renderer reports its XmlFamilyTask through OnReleaseTask.
			mListTask.eventHandler = OnReleaseTask;
			
			// These two Now-tab widgets are looked up here beside the list widgets, and
			// CreateWithoutRank fills them.
			mLblPos = UnityHelper.GetLabel(transform,"Now/Left/Pos");
			mSprHead = UnityHelper.GetSprite(transform,"Now/Left/Head/Sprite");
		}
		
		
		//事件处理函数
		private void OnClickNow(GameObject go)
		{
			// The selected tab gets the tab4 sprite and the [df7513] colour tag, and the other tab
			// gets tab3 and [fcecb6]. OnClickList mirrors this.
			goNow.SetActive(true);
			goList.SetActive(false);
			mLblNow.text = "[df7513]"+XmlModel.GetLanguage("family_taskNow") +"[-]";
			mLblList.text = "[fcecb6]" + XmlModel.GetLanguage("family_taskListTask")+"[-]";
			mSprNow.spriteName = "tab4";
			mSprList.spriteName = "tab3";
		}
		
		private void OnClickList(GameObject go)
		{
			goNow.SetActive(false);
			goList.SetActive(true);
			mLblNow.text = "[fcecb6]" +XmlModel.GetLanguage("family_taskNow")+"[-]";
			mLblList.text =  "[df7513]"+ XmlModel.GetLanguage("family_taskListTask")+"[-]";
			mSprNow.spriteName = "tab3";
			mSprList.spriteName = "tab4";
		}
		
		private void OnClickFinish()
		{
			AudioManager.PlayButtonSound();
			// With the gold-confirm setting on, the cost is shown in a GoldAlert and only a reply
			// of 1 goes on to the gold check. With it off, the check runs at once.
			if(SettingConfig.isGoldFamilyPassMission)
			{
				bool mBool = SettingConfig.isGoldFamilyPassMission;
				// The cost shown and checked is GetPriceOnFinish() plus 1000, e.g. 800 + 1000 =
				// 1800 gold.
				string mStr = String.Format(XmlModel.GetLanguage("family_taskOneCost"),GetPriceOnFinish()+1000);
				string mTitle = XmlModel.GetLanguage("family_hint");
				int mType = (int)GoldAlert.Type.hasCancel;
				
				GoldAlert.Show(mBool,mStr,mTitle,mType,null,delegate (int args)
				               {
				         			if(args == 1)
				         			{
				         				if(GlobalModel.GetUser().gold>=GetPriceOnFinish()+1000)
				         				{
				             			   	mModel.RequestFinishTask();
				         				}
				         				else
				         				{
				         					string title = XmlModel.GetLanguage("under_payTip");
				         					int type = 2;
											Alert mAt  = Alert.Show(title,null,type,null,delegate(int Detail)
											                        {
																		if(Detail == 1)
																		{
																			// Choosing to pay hides the current module, opens
																			// Pay and closes this popup.
																			ModuleManager.Hide();
																			ModuleManager.Show("Pay",false);
																			Close();
																		}
											});
											mAt.LabelYes = XmlModel.GetLanguage("under_pay");
				         				}
				         			}
				});
				
			}
			else
			{
				// Same gold check and top-up prompt as the confirmed path above.
				if(GlobalModel.GetUser().gold>=GetPriceOnFinish()+1000)
				{
    			   	mModel.RequestFinishTask();
				}
				else
				{
					string title = XmlModel.GetLanguage("under_payTip");
					int type = 2;
					Alert mAt  = Alert.Show(title,null,type,null,delegate(int Detail)
					                        {
												if(Detail == 1)
												{
													ModuleManager.Hide();
													ModuleManager.Show("Pay",false);
													Close();
												}
					});
					mAt.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}
		
		
		/// <summary>
		/// Requests completion only for reply 1, the same code the alert callbacks test.
		/// </summary>
		private void Finish(int args)
		{
			if(args == 1)
				mModel.RequestFinishTask();
		
		
		}
		private int GetPriceOnFinish()
		{
			// The price falls by 100 for each tenth of the task's ratio already reached.
			XmlFamilyTask xml = XmlModel.Get("XmlFamilyTask",mMain.mData.Info.Task_id) as XmlFamilyTask;
			// Integer division counts whole tenths done. With ratio 200 and Progress 50,
			// 50/(200/10) = 2, so miss is 8 and the price is 800.
			int miss = (10 - mMain.mData.Info.Progress/(xml.ratio/10))  ;
			int pricePerTime = 100;
			return pricePerTime * miss;
		}
		
		private void OnClickRefresh()
		{
			AudioManager.PlayButtonSound();
			// Refresh is allowed only while no task is active (Task_id 0); otherwise a message is
			// shown.
			if(mMain.mData.Info.Task_id == 0)
			{
				if(SettingConfig.isGoldFamilyReMission)
				{
					bool mBool = SettingConfig.isGoldFamilyReMission;
					string mStr = XmlModel.GetLanguage("family_taskRefreshCost");
					string mTitle = XmlModel.GetLanguage("family_hint");
					int mType = (int)GoldAlert.Type.hasCancel;
					
					GoldAlert.Show(mBool,mStr,mTitle,mType,null,delegate (int args)
				               {
				         			if(args == 1)
				         			{
				         				// Refresh costs a flat 100 gold, matching the cost label
				         				// set in CreateList.
				         				if(GlobalModel.GetUser().gold>=100)
				         				{
                    			   			mModel.RequestRefreshTask();
				         				}
				         				else
				         				{
				         					string title = XmlModel.GetLanguage("under_payTip");
				         					int type = 2;
											Alert mAt  = Alert.Show(title,null,type,null,delegate(int Detail)
											        {
														if(Detail == 1)
														{
															ModuleManager.Hide();
															ModuleManager.Show("Pay",false);
															Close();
														}
											});
											mAt.LabelYes = XmlModel.GetLanguage("under_pay");
				         				}
				         			}
					});
					
				}
				else
				{
					
					// Path without confirmation: the same 100 gold check, else the Pay prompt.
					if(GlobalModel.GetUser().gold>=100)
				    {
	      			   	mModel.RequestRefreshTask();
					}
					else
					{
						string title = XmlModel.GetLanguage("under_payTip");
						int type = 2;
						Alert mAt  = Alert.Show(title,null,type,null,delegate(int Detail)
						                        {
													if(Detail == 1)
													{
														ModuleManager.Hide();
														ModuleManager.Show("Pay",false);
														Close();
													}
						});
						mAt.LabelYes = XmlModel.GetLanguage("under_pay");
					}
				}
			}
			else
			{
				Alert.Show(XmlModel.GetLanguage("family_taskCanNotRefresh"),"");
			}
		}
		
		/// <summary>
		/// Requests a refresh only for reply 1.
		/// </summary>
		private void Refresh(int args)
		{
			if(args == 1)
				mModel.RequestRefreshTask();
		}
		private void RefreshTaskList(System.Object data)
		{
			FamilyTaskValue mData = data as FamilyTaskValue;
			//刷新任务列表
			mMain.mData.Info = mData.Info;
			CreateWithoutRank();
		}
		
		private void GetTaskSucceed(System.Object data)
		{
			//领取任务成功
			RefreshTaskList(data);
			// RefreshTaskList has already redrawn from the incoming Info. The whole value then
			// replaces mMain.mData, and the view returns to the Now tab with finishing allowed.
			// The rank list is filled only in CommitData.
			mMain.mData = data as FamilyTaskValue;
			OnClickNow(null);
			mBtnFinish.isEnabled = true;
		}
		
		private void OnReleaseTask(string type,object data)
		{
			// The list item's data is the XmlFamilyTask record added in CreateWithoutRank.
			XmlFamilyTask mData = data as XmlFamilyTask;
			mModel.RequestActivateTask(mData.task_id);
		}

		protected void CommitData()
		{
			if(mMain.mData != null)
			{
				mListRank.DataProvider.Clear();
				// Rank entries are added only when RankInfo is present and non-empty; otherwise
				// the list stays cleared.
				if(mMain.mData.RankInfo != null && mMain.mData.RankInfo.Length > 0)
				{
					for(int i = 0;i<mMain.mData.RankInfo.Length;i++)
					{
						mListRank.DataProvider.Add(mMain.mData.RankInfo[i]);
					}
				}
				// Finishing is possible only while a task is active.
				mBtnFinish.isEnabled = mMain.mData.Info.Task_id > 0;
				mListRank.InvalidAnimateNow();
				CreateWithoutRank();
			}
		}
		
		private void CreateWithoutRank()
		{
			mListTask.DataProvider.Clear();
			if(mMain.mData.Info.Task_array != null && mMain.mData.Info.Task_array.Length > 0)
			{
				
				for(int i = 0;i<mMain.mData.Info.Task_array.Length;i++)
				{
					XmlFamilyTask mXml = XmlModel.Get("XmlFamilyTask",mMain.mData.Info.Task_array[i]) as XmlFamilyTask;
					// Flags the active task's record so its list item can show it. Every other
					// record is set false, which clears any flag from an earlier redraw.
					if(mMain.mData.Info.Task_id == mMain.mData.Info.Task_array[i])
					{
						mXml.isNowTask = true;
					}
					else
					{
						mXml.isNowTask = false;
					}
					mListTask.DataProvider.Add(mXml);
				}
				mListTask.InvalidAnimateNow();
			}
			//左侧信息：
			if(mMain.mData.Info.Task_id == 0)
			{
				mPro.gameObject.SetActive(false);
				mLblProNum.gameObject.SetActive(false);
				mLblTaskAward1.text = "";
				//由于唉这里是label在下面仍是错位因为那边延迟两帧。就直接在这里刷新让他与label对齐#icons/zijinsinishu.unity3d/zijinshu##icons/zijinshu.unity3d/zijinshu##icons/God1.unity3d/God1#
				mLblTaskAward1.GetComponent<UIAddSpriteAtLabel>().Refresh();
				mLblTaskAward2.text = "";
				mLblTaskAward2.GetComponent<UIAddSpriteAtLabel>().Refresh();
				mLblTaskAward3.text = "";
				mLblTaskAward3.GetComponent<UIAddSpriteAtLabel>().Refresh();
				
				
				mLblName.text = "";
				mLblTaskDesc.text = "";
				mSprHead.spriteName = "";
				mLblPos.text = "";
			}
			else
			{
				
				XmlFamilyTask mt = XmlModel.Get("XmlFamilyTask",mMain.mData.Info.Task_id) as XmlFamilyTask;
				mLblName.text = mMain.mData.Info.Activate_nickname;
				mLblTaskDesc.text = mt.task_content;
				mPro.gameObject.SetActive(true);
				mLblProNum.gameObject.SetActive(true);
				// Fraction of ratio reached: Progress 50 of ratio 200 gives 0.25 and the text
				// 50/200.
				mPro.value = (float)mMain.mData.Info.Progress/mt.ratio;
				mLblProNum.text = mMain.mData.Info.Progress.ToString() + "/" + mt.ratio.ToString();
				mSprHead.spriteName = "h"+ mMain.mData.Info.AvatarID.ToString();
				// Position text comes from the language key family_post followed by Family_place.
				mLblPos.text = XmlModel.GetLanguage("family_post"+ mMain.mData.Info.Family_place);
				//显示描述
				string[] ints = mt.award_content.Split(',');
				mLblTaskAward1.text = "#"+ints[0].Split('|')[0]+"# ";
				mLblTaskAward1.text += ints[0].Split('|')[1];
				mLblTaskAward1.GetComponent<UIAddSpriteAtLabel>().Refresh();
				mLblTaskAward2.text = "#"+ints[1].Split('|')[0]+"# ";
				mLblTaskAward2.text += ints[1].Split('|')[1];
				mLblTaskAward2.GetComponent<UIAddSpriteAtLabel>().Refresh();
				mLblTaskAward3.text = "#"+ints[2].Split('|')[0]+"# ";
				mLblTaskAward3.text += ints[2].Split('|')[1];
				mLblTaskAward3.GetComponent<UIAddSpriteAtLabel>().Refresh();
				
			}
			//第四项
			if(mModel.mTempleValue != null)
			{
				DateTime time = TimeHelper.GetServerTime();
				// Hours 12 through 15 hide it: 15:59 hides it and 16:00 shows it.
				if(time.Hour >= 12 && time.Hour < 16)
				{
					mGoTaskAward4.SetActive(false);
				}
				else if(mMain.mData.Info.Task_id != 0)
				{
					mGoTaskAward4.SetActive(true);
					XmlTemple xml = XmlModel.Get("XmlTemple",mModel.mTempleValue.Temple.Info.Lv) as XmlTemple;
					// Shows the divine box range for the temple's current level as min-max.
					mLblTaskAward4.text = xml.divine_box_less.ToString() + "-" + xml.divine_box_max.ToString();
				}
				else
				{
					mGoTaskAward4.SetActive(false);
				}
			}
			else
			{
				mGoTaskAward4.SetActive(false);
			}
		}
		
		private void Close()
		{
			// Clears the static instance and removes the popup; the Pay prompts call this too.
			FamilyTaskPopup.mInstance = null;
			PopupManager.RemovePopup(gameObject);	
		}
		
		protected override void OnDestroy ()
		{
			// mModel is set in Start, so nothing is removed if Start never ran.
			if(mModel != null)
			{
				mModel.RemoveObserver("refreshTaskList",RefreshTaskList);
				mModel.RemoveObserver("getTaskSucceed",GetTaskSucceed);
			}
		}
	}
}
