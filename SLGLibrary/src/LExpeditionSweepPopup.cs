/*
 * Runs a sweep popup for one expedition map NPC. The player can sweep once or up to ten times, buy
 * more attempts when none remain, or buy orders when they hold fewer than the cost. CommitData
 * loads the XmlExpeditionMapPos row for mMain.mData.npc_id into xml, and the click and result
 * handlers then read it. A successful sweep arrives through the model's "sweepMap" observer.
 * OnSweepMapSuccess replaces the old rows and starts a half-second timer, and UpdatePlayTimer adds
 * one row per tick through OnRecvSucceed, then a summary row. The fight counter lives in
 * mMain.mData and is handed back to the owner through mMain.eventHandler.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
    class LExpeditionSweepPopup : LSharpBehaviour 
    {
        /// <summary>
        /// Owner component whose mData carries npc_id and the fight count compared against
        /// xml.fight_times.
        /// </summary>
        private ExpeditionSweepPopup mMain;
        private ExpeditionModel mModel;
        /// <summary>
        /// Result of the latest sweep; UpdatePlayTimer reads one resultVO entry from it per tick.
        /// </summary>
        private SweepFightMapValue value;
		/// <summary>
		/// Timer steps for one playback: one per result plus one summary row, so three results give
		/// 4.
		/// </summary>
		private int playTimes;
		/// <summary>
		/// Playback step counter; it is reset to 0 on each sweep result and incremented before use,
		/// so rows are numbered from 1.
		/// </summary>
		private int index;
        
		private UILabel mLblTitle;
        private UILabel mLblOne;
		private UILabel mLblTen;

        private UIButton mBtnClose;
        private UIButton mBtnOne;
		private UIButton mBtnTen;


		private UIScrollView mScrollView;
		private UIRenderLayoutBox mLayOut;

        /// <summary>
        /// Rows created for the current playback; they are destroyed and the list cleared when the
        /// next sweep result arrives.
        /// </summary>
        private List<UIExpeditionSweepItemRenderer> mRenders;
        private GameObject mRenderPrefab;

		/// <summary>
		/// Map config row assigned in CommitData; it must be set before any click or result handler
		/// runs, since they read fight_times or cost_energy from it.
		/// </summary>
		XmlExpeditionMapPos xml;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = mScript as ExpeditionSweepPopup;
        }

        protected override void Start()
        {
            
			mModel = ModelManager.GetModel<ExpeditionModel>();
			// Both observers are removed in OnDestroy; mModel is only assigned here, which is why
			// OnDestroy checks it for null.
			mModel.AddObserver("sweepMap", OnSweepMapSuccess);
			mModel.AddObserver("buyTimesSuccess", OnBuyTimesSuccess);

            mLblTitle = UnityHelper.GetLabel(transform, "Title");
            mLblOne = UnityHelper.GetLabel(transform, "Btn_one/Label");
			mLblTen = UnityHelper.GetLabel(transform, "Btn_ten/Label");

            mLblTitle.text = XmlModel.GetLanguage("expedition_sweep");
            mLblOne.text = XmlModel.GetLanguage("expedition_sweepOne");
            
            mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
            mBtnOne = UnityHelper.GetButton(transform, "Btn_one");
			mBtnTen = UnityHelper.GetButton(transform, "Btn_ten");

			EventDelegate.Add(mBtnClose.onClick, Close);
            EventDelegate.Add(mBtnOne.onClick, OnClickOne);
			EventDelegate.Add(mBtnTen.onClick, OnClickTen);

			mScrollView = UnityHelper.GetObject(transform, "ListSweep").GetComponent<UIScrollView>();
			mLayOut = UnityHelper.GetObject(transform, "ListSweep/List").GetComponent<UIRenderLayoutBox>();

			// Loaded once here and instantiated for every result row in OnRecvSucceed.
			mRenderPrefab = AssetManager.LoadAtModule("ExpeditionSweepItemRenderer", "Expedition");
			mRenders = new List<UIExpeditionSweepItemRenderer>();

            base.Start();
        }

        private void OnClickOne()
        {
			AudioManager.PlayButtonSound();

			// Remaining attempts are xml.fight_times minus mMain.mData.fight; at zero or below the
			// player is offered more attempts instead of a sweep. The quoted price is
			// strPrice[buyTimes] for the first nine purchases and a flat 100 once buyTimes reaches
			// 9, matching the gold check in sendToBuyTimes.
			if (xml.fight_times - mMain.mData.fight <= 0)
			{
				if (mModel.buyTimes >= 9)
				{
					Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), 100),
					           XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(sendToBuyTimes), "com_confirm", "com_cancel");
				}
				else
				{
					Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), mModel.strPrice[mModel.buyTimes]),
					           XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(sendToBuyTimes), "com_confirm", "com_cancel");
				}
			}
			else
			{
				// Attempts remain but the user holds fewer orders than one sweep's cost_energy, so
				// a purchase of orders is offered instead of sending the sweep.
				if (GlobalModel.GetUser().orders < xml.cost_energy)
				{
					CloseEventHandler handler = null;
					// The next purchase is priced by the XmlOrder row one past the count already
					// bought; if that row is missing, nothing is shown.
					int order_id = ModelManager.GetModel<GlobalModel>().orderCount + 1;
					XmlOrder order = XmlModel.Get("XmlOrder", order_id) as XmlOrder;
					if (order != null)
					{
						// With isGoldOrder on, a GoldAlert asks for confirmation before gold is
						// checked; with it off, the gold check and purchase run directly.
						if(SettingConfig.isGoldOrder){
							bool isOpen = SettingConfig.isGoldOrder;
							string content  = string.Format(XmlModel.GetLanguage("city_buyorder"),order.cost,10);
							string title = XmlModel.GetLanguage("com_tips");
							int showType = 3;
							if (handler == null)
							{
								handler = delegate(int detail)
								{
									// Only detail 1, the confirm choice, continues; other values
									// do nothing.
									if (detail == 1)
									{
										// If gold covers order.Gold, the purchase is requested;
										// otherwise a pay prompt appears whose confirm hides open
										// modules, opens the Pay module and closes this popup.
										if (GlobalModel.GetUser().gold >= order.Gold)
										{
											ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
										}
										else
										{
											Alert payalert;
											string content1 = XmlModel.GetLanguage("under_payTip");
											int showType1 = 2;
											CloseEventHandler handler1 = null;
											if (handler1 == null)
											{
												handler1 = delegate(int Detail)
												{
													if (Detail == 1)
													{
														ModuleManager.Hide();
														ModuleManager.Show("Pay", false);
														OnClickClose();
													}
												};
											}
											payalert = Alert.Show(content1, null, showType1, null, handler1, "com_confirm", "com_cancel");
											payalert.LabelYes = XmlModel.GetLanguage("under_pay");
										}
									}
								};
							}
							GoldAlert.Show(isOpen, content, title, showType, null, handler);
						}else{
							if(GlobalModel.GetUser().gold >= order.Gold)
							{
								ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
							}
							else
							{
								Alert payalert;
								string content1 = XmlModel.GetLanguage("under_payTip");
								int showType1 = 2;
								CloseEventHandler handler1 = null;
								if (handler1 == null)
								{
									handler1 = delegate(int Detail)
									{
										if (Detail == 1)
										{
											ModuleManager.Hide();
											ModuleManager.Show("Pay", false);
											OnClickClose();
										}
									};
								}
								payalert = Alert.Show(content1, null, showType1, null, handler1, "com_confirm", "com_cancel");
								payalert.LabelYes = XmlModel.GetLanguage("under_pay");
							}
						}
					}
				}
				else
				{
					// Close stays disabled while the sweep request is outstanding and is
					// re-enabled at the end of OnSweepMapSuccess.
					mBtnClose.isEnabled = false;
					mModel.RequestSweep(mModel.nowMapID, mMain.mData.npc_id, mModel.Difficulty, 1);
				}
			}
        }

		private void OnClickTen()
		{
			AudioManager.PlayButtonSound();

			// Same out-of-attempts branch and price rule as OnClickOne.
			if (xml.fight_times - mMain.mData.fight <= 0)
			{
				if (mModel.buyTimes >= 9)
				{
					Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), 100),
					           XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(sendToBuyTimes), "com_confirm", "com_cancel");
				}
				else
				{
					Alert.Show(string.Format(XmlModel.GetLanguage("expedition_costToReset"), mModel.strPrice[mModel.buyTimes]),
					           XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(sendToBuyTimes), "com_confirm", "com_cancel");
				}
			}
			else
			{
				int sweepCount;
				
				// Energy is checked for the smaller of the remaining attempts and 10: with
				// fight_times 20 and fight 14, sweepCount is 6 and the check needs 6 × cost_energy
				// orders.
				if (xml.fight_times - mMain.mData.fight <= 10)
				{
					sweepCount = xml.fight_times - mMain.mData.fight;
				}
				else
				{
					sweepCount = 10;
				}

				if (GlobalModel.GetUser().orders < xml.cost_energy * sweepCount)
				{
					CloseEventHandler handler = null;
					// Order purchase flow identical to OnClickOne's.
					int order_id = ModelManager.GetModel<GlobalModel>().orderCount + 1;
					XmlOrder order = XmlModel.Get("XmlOrder", order_id) as XmlOrder;
					if (order != null)
					{
						if(SettingConfig.isGoldOrder){
							bool isOpen = SettingConfig.isGoldOrder;
							string content  = string.Format(XmlModel.GetLanguage("city_buyorder"),order.cost,10);
							string title = XmlModel.GetLanguage("com_tips");
							int showType = 3;
							if (handler == null)
							{
								handler = delegate(int detail)
								{
									if (detail == 1)
									{
										if (GlobalModel.GetUser().gold >= order.Gold)
										{
											ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
										}
										else
										{
											Alert payalert;
											string content1 = XmlModel.GetLanguage("under_payTip");
											int showType1 = 2;
											CloseEventHandler handler1 = null;
											if (handler1 == null)
											{
												handler1 = delegate(int Detail)
												{
													if (Detail == 1)
													{
														ModuleManager.Hide();
														ModuleManager.Show("Pay", false);
														OnClickClose();
													}
												};
											}
											payalert = Alert.Show(content1, null, showType1, null, handler1, "com_confirm", "com_cancel");
											payalert.LabelYes = XmlModel.GetLanguage("under_pay");
										}
									}
								};
							}
							GoldAlert.Show(isOpen, content, title, showType, null, handler);
						}else{
							if(GlobalModel.GetUser().gold >= order.Gold)
							{
								ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
							}
							else
							{
								Alert payalert;
								string content1 = XmlModel.GetLanguage("under_payTip");
								int showType1 = 2;
								CloseEventHandler handler1 = null;
								if (handler1 == null)
								{
									handler1 = delegate(int Detail)
									{
										if (Detail == 1)
										{
											ModuleManager.Hide();
											ModuleManager.Show("Pay", false);
											OnClickClose();
										}
									};
								}
								payalert = Alert.Show(content1, null, showType1, null, handler1, "com_confirm", "com_cancel");
								payalert.LabelYes = XmlModel.GetLanguage("under_pay");
							}
						}
					}
				}
				else
				{
					mBtnClose.isEnabled = false;
					mModel.RequestSweep(mModel.nowMapID, mMain.mData.npc_id, mModel.Difficulty, 10);
				}
			}
		}

		/// <summary>
		/// Callback for the buy-attempts alert; args 1 is confirm. The gold check mirrors the
		/// quoted price: int.Parse(strPrice[buyTimes]) below 9 purchases and 100 from then on, so
		/// strPrice entries must be numeric strings. If gold is short, the same pay prompt as the
		/// order flow appears.
		/// </summary>
		private void sendToBuyTimes (int args)
		{
			if (args == 1) {
				if ((mModel.buyTimes < 9 && GlobalModel.GetUser ().gold >= int.Parse (mModel.strPrice [mModel.buyTimes])) ||
					(mModel.buyTimes >= 9 && GlobalModel.GetUser ().gold >= 100)) {
					mModel.RequestBuyTimes ();
				} else {
					CloseEventHandler handler = null;
					Alert payalert;
					string content1 = XmlModel.GetLanguage ("under_payTip");
					int showType1 = 2;
					if (handler == null)
					{
						handler = delegate(int Detail)
						{
							if (Detail == 1)
							{
								ModuleManager.Hide();
								ModuleManager.Show("Pay", false);
								OnClickClose();
							}
						};
					}
					payalert = Alert.Show(content1, null, showType1, null, handler, "com_confirm", "com_cancel");
					payalert.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}

        private void OnSweepMapSuccess(object data)
        {
			// Stops any playback still running from an earlier sweep so its ticks do not add rows
			// to the new list.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);

			value = data as SweepFightMapValue;
			// One extra step is added for the summary row: a resultVO of length 3 gives playTimes
			// 4.
			playTimes = value.resultVO.Length + 1;
			index = 0;

			if (mRenders != null && mRenders.Count > 0)
			{
				for(int i = 0; i < mRenders.Count; i ++)
				{
					GameObject.Destroy(mRenders[i].gameObject);
				}
				mRenders.Clear();
			}

			// Moves the emptied list back to its starting offset before new rows are added.
			mLayOut.transform.localPosition = new Vector3(0, 142f);
			mLayOut.Layout();

			// The first row is shown at once; the timer registered with a 0.5 interval then keeps
			// calling until UpdatePlayTimer or Close removes it.
			UpdatePlayTimer();
			UpdateManager.GetInstance().AddTimerHandler(UpdatePlayTimer, 0.5f, -1);

			// Both sweep buttons are disabled for the playback; UpdatePlayTimer re-enables the
			// single-sweep button at the summary step.
			mBtnOne.isEnabled = false;
			mBtnTen.isEnabled = false;

			// The fight count advances by the number of results returned, and the owner is
			// notified with the updated data.
			mMain.mData.fight += value.resultVO.Length;
			mMain.eventHandler(mMain.mData);

			// The ten button label shows the smaller of the remaining attempts and 10: with
			// fight_times 20 and fight 14 it shows 6.
			if (xml.fight_times - mMain.mData.fight > 10)
			{
				mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), "10");
			}
			else
			{
				mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), (xml.fight_times - mMain.mData.fight).ToString());
			}
			
			if (mMain.mData.fight >= xml.fight_times)
			{
				mBtnTen.isEnabled = false;
			}
			else
			{
				mBtnTen.isEnabled = true;
			}

			mBtnClose.isEnabled = true;
		}

		private void OnBuyTimesSuccess(object data)
		{
			// Buying attempts resets the used count to zero, so the full fight_times is available
			// again and the ten button is re-enabled.
			mMain.mData.fight = 0;

			if (xml.fight_times - mMain.mData.fight > 10)
			{
				mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), "10");
			}
			else
			{
				mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), (xml.fight_times - mMain.mData.fight).ToString());
			}

			mBtnTen.isEnabled = true;
		}

		/// <summary>
		/// Timer callback. Trace for playTimes 4: index 1 to 3 add rows for resultVO[0] to [2], and
		/// index 4 adds the summary row and removes the timer. The index &gt; playTimes guard
		/// covers any tick arriving after that.
		/// </summary>
		private void UpdatePlayTimer()
		{
			index ++;

			if (index > playTimes)
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);

				return;
			}
			
			if (index == playTimes)
			{
				FightMapResultData data = new FightMapResultData();
				// The summary row has no value, and its index is offset by 10000, keeping it
				// outside the 1..n range used by result rows.
				data.index = index + 10000;
				
				OnRecvSucceed(data);
				
				mBtnOne.isEnabled = true;
				
				// The ten button ends enabled only if attempts remain.
				if (mMain.mData.fight >= xml.fight_times)
				{
					mBtnTen.isEnabled = false;
				}
				else
				{
					mBtnTen.isEnabled = true;
				}
				
				UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);
				
				return;
			}

			FightMapResultData d = new FightMapResultData();
			d.index = index;
			d.value = value.resultVO[index-1];
			
			OnRecvSucceed(d);
		}
		
		private void OnRecvSucceed(FightMapResultData data)
		{
			// Unity keeps world transforms when reparenting, so local position and scale are reset
			// after the parent is assigned.
			GameObject go = GameObject.Instantiate(mRenderPrefab) as GameObject;
			go.transform.parent = mLayOut.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			UIExpeditionSweepItemRenderer render = go.GetComponent<UIExpeditionSweepItemRenderer>();
			
			mRenders.Add(render);
			
			// Data is assigned before Validate, and Layout runs after the row is added so
			// UpdateScroll sees bounds that include it.
			render.Data = data;
			render.Validate();

			mLayOut.Layout();
			
			UpdateScroll();
		}
		
		private void UpdateScroll()
		{
			// Content taller than 450 units is scrolled using the bottom-left pivot, with 1 - y
			// turning the pivot into a drag amount; shorter content uses the top-left pivot.
			// InvalidateBounds runs first so the drag uses the current bounds.
			if (mLayOut.bounds.size.y > 450)
			{
				Vector2 offset = NGUIMath.GetPivotOffset(UIWidget.Pivot.BottomLeft);
				mScrollView.InvalidateBounds();
				mScrollView.SetDragAmount(offset.x, 1 - offset.y, false);
			}
			else
			{
				Vector2 offset = NGUIMath.GetPivotOffset(UIWidget.Pivot.TopLeft);
				mScrollView.InvalidateBounds();
				mScrollView.SetDragAmount(offset.x, offset.y, false);
			}
		}


        /// <summary>
        /// Sets xml from npc_id and refreshes the ten label and button; while mMain.mData is null
        /// it does nothing and xml stays unset.
        /// </summary>
        protected void CommitData()
        {
            if (mMain.mData != null)
            {
				xml = XmlModel.Get("XmlExpeditionMapPos", mMain.mData.npc_id) as XmlExpeditionMapPos;

				if (xml.fight_times - mMain.mData.fight > 10)
				{
					mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), "10");
				}
				else
				{
					mLblTen.text = string.Format(XmlModel.GetLanguage("expedition_sweepTen"), (xml.fight_times - mMain.mData.fight).ToString());
				}
				
				if (mMain.mData.fight >= xml.fight_times)
				{
					mBtnTen.isEnabled = false;
				}
				else
				{
					mBtnTen.isEnabled = true;
				}
            }
        }
        
        private void Open(Transform parent = null)
        {
            PopupManager.AddPopup(this.gameObject, true, true, parent);
        }

        /// <summary>
        /// Clears the static instance and removes the playback timer before removing the popup, so
        /// UpdatePlayTimer is no longer called afterwards.
        /// </summary>
        private void Close()
        {
            AudioManager.PlayCloseSound();

            ExpeditionSweepPopup.mInstance = null;
			UpdateManager.GetInstance().RemoveTimerHandler(UpdatePlayTimer);
            PopupManager.RemovePopup(this.gameObject, true);
        }

		/// <summary>
		/// Used by the pay prompts to close this popup through the owner's static Hide.
		/// </summary>
		private void OnClickClose()
		{
			ExpeditionSweepPopup.Hide();
		}
        
        /// <summary>
        /// Unregisters the observers; mModel is null if Start never ran.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mModel != null)
            {
				mModel.RemoveObserver("sweepMap", OnSweepMapSuccess);
                mModel.RemoveObserver("buyTimesSuccess", OnBuyTimesSuccess);
            }
        }

    }
}
