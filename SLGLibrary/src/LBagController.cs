/*
 * Runs the bag (inventory) screen. It builds an ordered list of items whose hero_id is not
 * positive, shows one tab-filtered page of it, and keeps that page in step with model events and
 * button actions. InitView registers the tabs and observers, wires the buttons, then calls
 * SortItems to fill mItems and mTempSort. ChangeSelect calls SelectItemType, which builds
 * mLastCollection, pads it with blank slots, hands it to the list and selects its first entry.
 * Most model events patch mItems, mTempSort and mLastCollection in place, so they need
 * SelectItemType to have run once; only UpdateEquip re-sorts and rebuilds everything. OnDestroy
 * removes the observers that InitView added.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;


namespace SLGLibrary
{
	internal class LBagController : LSharpBehaviour
	{
		/// <summary>
		/// Host script, cast in InitLSharp. It supplies AddView and selectIndex, the index of the
		/// active tab.
		/// </summary>
		private BagController mMain;

		private UIListScrollView mListPanel;
		private UIListLayoutTiled mList;
		private UIButton mBtTidy;
		private UIButton mBtSell;
		private UIButton mBtGet;
		private UIButton mBtBuy;
		private UILabel mLbTips;

		private ItemDescView mItemDesc;
		private TweenRotation mItemDescTween;
		private GameObject mTexture;
		private TweenRotation mTextureTween;

		private UIItemItemRenderer mItem;
		private UILabel mLbTempTips;

		/// <summary>
		/// Scroll offset saved by SetListPosition before actions that make the server reply, then
		/// restored (clamped) by RefreshListPosition.
		/// </summary>
		private float mLastListPosY;
		/// <summary>
		/// The list's current data provider, rebuilt by each SelectItemType call. The event
		/// handlers below add to it, remove from it and update it directly.
		/// </summary>
		private ListCollection mLastCollection;
		/// <summary>
		/// Currently selected entry. UseItem reads it, and it stays selected across tab switches
		/// until another Select replaces it.
		/// </summary>
		private ItemValue mLastItem;

		private BagModel mModel;
		private ChatModel mChatModel;
		private GlobalModel mGlobalModel;

		/// <summary>
		/// Flat display order from SortItems: non-temporary items by type, then quality from high
		/// to low, followed by all temporary items.
		/// </summary>
		private List<ItemValue> mItems;
		/// <summary>
		/// Temporary items, kept apart so they can be appended after the regular slots. Whether it
		/// is empty decides CheckFlag.
		/// </summary>
		private List<ItemValue> mTempSort;
		/// <summary>
		/// Non-temporary items grouped under keys "item_type-quality_id", e.g. "1-5".
		/// </summary>
		private Dictionary<string, List<ItemValue>> mTQSort;
		/// <summary>
		/// Items from keys containing "1-", grouped by item_id, each group ordered by intensifyLv
		/// from high to low.
		/// </summary>
		private Dictionary<int, List<ItemValue>> mLevelSort;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);

			mMain = this.mScript as BagController;
		}

		protected void InitView()
		{
			// The tab index later comes back through ChangeSelect and mMain.selectIndex. Index 0
			// shows everything, and any other index is compared directly with item_type, so the
			// order of these calls decides which type each tab filters.
			mMain.AddView(XmlModel.GetLanguage("bag_all"), "menu_quanbu", null, false, 0, false);
			mMain.AddView(XmlModel.GetLanguage("bag_equip"), "menu_zhuangbei", null, false, 0, false);
			mMain.AddView(XmlModel.GetLanguage("bag_skill"), "menu_jineng", null, false, 0, false);
			mMain.AddView(XmlModel.GetLanguage("bag_item"), "menu_daoju", null, false, 0, false);
			mMain.AddView(XmlModel.GetLanguage("bag_drug"), "menu_yaoji", null, false, 0, false);

			mModel = ModelManager.GetModel<BagModel>();
			// Each observer added here has a matching RemoveObserver in OnDestroy; adding one
			// without the other leaves a handler on a destroyed view.
			mModel.AddObserver("RewardEquip", OnShowReward);
			mModel.AddObserver("SellItemSuccess", OnSellItemSuccess);
			mModel.AddObserver("GetItemSuccess", OnGetItemSuccess);
			mChatModel = ModelManager.GetModel<ChatModel>();
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			mGlobalModel.AddObserver("UpdateResource", OnUpdateBag);
			mGlobalModel.AddObserver("UpdateEquip", OnManageBag);
			mGlobalModel.AddObserver("PushEquip", OnUpdateItem);
			mGlobalModel.AddObserver("PushEquipBuff", OnGetEquipBuff);
			mItems = new List<ItemValue>();
			mTempSort = new List<ItemValue>();
			mTQSort = new Dictionary<string, List<ItemValue>>();
			mLevelSort = new Dictionary<int, List<ItemValue>>();

			mListPanel = UnityHelper.Get<UIListScrollView>(transform, "View/ItemScrollView");
			mList = UnityHelper.GetObject(transform, "View/ItemScrollView/ListContent").GetComponent<UIListLayoutTiled>();
			mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
			// OnSelectItem receives "Select" and "TimeOut" events from the item renderers.
			mList.EventHandler = OnSelectItem;
			GameObject btView = UnityHelper.GetObject(transform, "View/ButtonView");
			mBtTidy = UnityHelper.GetButton(btView, "btnTidy");
			EventDelegate.Add(mBtTidy.onClick, OnTidy);
			UnityHelper.GetLabel(mBtTidy.gameObject, "Label").text = XmlModel.GetLanguage("bag_zhengli");
			mBtSell = UnityHelper.GetButton(btView, "btnSell");
			EventDelegate.Add(mBtSell.onClick, OnSell);
			UnityHelper.GetLabel(mBtSell.gameObject, "Label").text = XmlModel.GetLanguage("bag_maichu");
			mBtGet = UnityHelper.GetButton(btView, "btnGet");
			EventDelegate.Add(mBtGet.onClick, OnGet);
			UnityHelper.GetLabel(mBtGet.gameObject, "Label").text = XmlModel.GetLanguage("bag_lingqu");
			mBtBuy = UnityHelper.GetButton(btView, "btnAdd");
			EventDelegate.Add(mBtBuy.onClick, OnBuy);
			UnityHelper.GetLabel(mBtBuy.gameObject, "Label").text = XmlModel.GetLanguage("bag_kuochong");
			mLbTips = UnityHelper.GetLabel(transform, "View/background/Label");
			mLbTips.text = XmlModel.GetLanguage("bag_wucilei");

			mItemDesc = UnityHelper.GetObject(transform, "View/ItemDescView").GetComponent<ItemDescView>();
			mItemDesc.eventHandler = this.UseItem;
			mItem = UnityHelper.GetObject(mItemDesc.transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
			mTexture = UnityHelper.GetObject(transform, "View/Texture");
			mLbTempTips = UnityHelper.GetLabel(mItemDesc.transform, "lbTempTips");

			// SortItems must run before CheckFlag, because CheckFlag reads mTempSort.
			SortItems();
			CheckFlag();
		}

		protected override void OnDestroy()
		{
			// The null checks cover a destroy that happens before InitView has ever run.
			if (mModel != null)
			{
				mModel.RemoveObserver("RewardEquip", OnShowReward);
				mModel.RemoveObserver("GetItemSuccess", OnGetItemSuccess);
				mModel.RemoveObserver("SellItemSuccess", OnSellItemSuccess);
			}
			if (mGlobalModel != null)
			{
				mGlobalModel.RemoveObserver("UpdateResource", OnUpdateBag);
				mGlobalModel.RemoveObserver("UpdateEquip", OnManageBag);
				mGlobalModel.RemoveObserver("PushEquip", OnUpdateItem);
				mGlobalModel.RemoveObserver("PushEquipBuff", OnGetEquipBuff);
			}
			// The ItemValue objects are shared with mGlobalModel.Items, so a selection flag left
			// set here would still show the next time the bag opens.
			if (mLastItem != null)
			{
				mLastItem.isSelect = false;
			}
		}

		/// <summary>
		/// Example: type-1, quality-5 items with item_id 200 (lv 3), 200 (lv 7) and 150 (lv 2).
		/// "1-5" sorts to 200,200,150, and mLevelSort[200] becomes [lv7, lv3]. The output loop
		/// emits mLevelSort[200] at the first 200, skips the second 200 and then emits 150.
		/// </summary>
		private void SortItems()
		{
			mItems.Clear();
			mTQSort.Clear();
			mLevelSort.Clear();
			mTempSort.Clear();
			foreach (ItemValue value in mGlobalModel.Items)
			{
				// Only items whose hero_id is zero or less are listed; all others are ignored.
				if (value.hero_id <= 0)
				{
					// Clears the selection flags left over from the previous build.
					value.isSelect = false;
					if (value.isTemp)
					{
						mTempSort.Add(value);
					}
					else
					{
						string key = value.item_type + "-" + value.quality_id;
						if (!mTQSort.ContainsKey(key))
						{
							mTQSort.Add(key, new List<ItemValue>());
						}
						mTQSort[key].Add(value);
					}
				}
			}
			foreach (var item in mTQSort)
			{
				item.Value.Sort((a, b) =>
				{
					return b.item_id.CompareTo(a.item_id);
				});

				// This is a substring test on the key. Only type-1 items are looked up in
				// mLevelSort later.
				if (item.Key.IndexOf("1-") > -1)
				{
					foreach (ItemValue value in item.Value)
					{
						if (!mLevelSort.ContainsKey(value.item_id))
						{
							mLevelSort.Add(value.item_id, new List<ItemValue>());
						}
						mLevelSort[value.item_id].Add(value);
					}
				}
			}
			foreach (List<ItemValue> item in mLevelSort.Values)
			{
				item.Sort((a, b) =>
				{
					return b.intensifyLv.CompareTo(a.intensifyLv);
				});
			}
			// Holds the last item_id emitted, so that equal ids sitting next to each other after
			// the descending sort output their level group only once.
			int id = 0;
            // Only types 1 to 4 and qualities 6 down to 1 are walked. Items with other types or
            // qualities stay in mTQSort but never reach mItems.
            for (int type = 1; type <= 4; type++)
            {
                for (int quality = 6; quality > 0; quality--)
                {
                    string key = type + "-" + quality;
                    if (mTQSort.ContainsKey(key))
                    {
                        foreach (ItemValue value in mTQSort[key])
                        {
                            if (type == 1)
                            {
                                if (value.item_id != id)
                                {
                                    id = value.item_id;
									if (mLevelSort.ContainsKey(id))
									{
										foreach (ItemValue item in mLevelSort[id])
										{
											mItems.Add(item);
										}
									}
                                }
                            }
                            else
                            {
                                mItems.Add(value);
                            }
                        }
                    }
                }
            }
            // Temporary items always come last. SelectItemType relies on this when it skips them
            // while counting regular slots.
            foreach (ItemValue value in mTempSort)
            {
                mItems.Add(value);
            }
		}

		/// <summary>
		/// Both branches use mLastCollection, so this handler assumes SelectItemType has already
		/// built it.
		/// </summary>
		private void OnSelectItem(string type, object data)
		{
			if (type == "Select")
			{
				AudioManager.PlaySound("switch_interface");//声音

				if (mLastItem != null)
				{
					mLastItem.isSelect = false;
					mLastCollection.UpdateItem(mLastItem);
				}
				mLastItem = data as ItemValue;
				mLastItem.isSelect = true;
				// Selecting an item also clears its new marker.
				mLastItem.isNew = false;
				mLastCollection.UpdateItem(mLastItem);
				RefreshItemDesc(mLastItem);
			}
			else if (type == "TimeOut")
			{
				// An expired temporary item is dropped from all three lists. CheckFlag may then
				// clear the city flag.
				ItemValue item = data as ItemValue;
				mTempSort.Remove(item);
				mItems.Remove(item);
				mLastCollection.Remove(item);
				CheckFlag();
			}
		}

		protected void ChangeSelect(object data)
		{
			// data is the boxed tab index.
			SelectItemType((int)data);
		}

		private void SelectItemType(int type)
		{
			mLastCollection = new ListCollection();
			// Example: bag_num 40, 35 regular items and 2 temporary ones. length is 42; indexes
			// 0–34 are regular, 35–36 are temporary and skipped, and 37–41 become 5 blanks. That
			// gives 40 grid slots, plus the 2 temporary items appended below, for 42 on the all
			// tab.
			int length = mGlobalModel.User.bag_num + mTempSort.Count;
			for (int i = 0; i < length; i++)
			{
				ItemValue item;
				if (i < mItems.Count)
				{
					if (mItems[i].isTemp)
					{
						continue;
					}
					item = mItems[i];
				}
				else
				{
					// A blank slot has item_id 0. It is added on tab 0, and on other tabs only
					// when its item_type matches.
					item = new ItemValue();
					item.item_id = 0;
				}
				if (type == 0)
				{
					mLastCollection.Add(item);
				} 
				else if (item.item_type == type)
				{
					mLastCollection.Add(item);
				}
			}

			for (int i = 0; i < mTempSort.Count; i++)
			{
				ItemValue item = mTempSort[i];
				if (type == 0)
				{
					mLastCollection.Add(item);
				}
				else if (item.item_type == type)
				{
					mLastCollection.Add(item);
				}
			}

			// Selecting the first entry also drives the description panel. When that entry is a
			// blank, RefreshItemDesc hides the panel because item_id is 0.
			if (mLastCollection.Count > 0)
			{
				this.OnSelectItem("Select", mLastCollection[0]);
			}
			else
			{
				RefreshItemDesc(null);
			}
			mLbTips.gameObject.SetActive(mLastCollection.Count <= 0);
			mList.DataProvider = mLastCollection;
			mList.InvalidAnimateNow(2);
		}

		/// <summary>
		/// Swaps the placeholder mTexture and the mItemDesc panel with a two-stage flip. The
		/// visible one turns to 117.5° over 0.25s, then the other appears at -62.5° and turns back
		/// to roughly 0°. type 3 is passed to SetData for temporary items and 2 for all others.
		/// </summary>
		private void RefreshItemDesc(ItemValue data = null)
		{
			if (data != null && data.item_id > 0)
			{
				mItem.Data = data;
				mLbTempTips.text = data.isTemp ? XmlModel.GetLanguage("bag_temptips") : "";
				int type = 0;
				if (data.isTemp)
				{
					type = 3;
				}
				else
				{
					type = 2;
				}
				// When the panel is already showing, only its data changes. Otherwise the data is
				// applied inside the flip callback, which captures data.
				if (!mItemDesc.gameObject.activeSelf)
				{
					mTexture.transform.localRotation = Quaternion.Euler(0, 0, 0);
					mTextureTween = TweenRotation.Begin(mTexture, 0.25f, Quaternion.Euler(0f, 117.5f, 0f));
					mTextureTween.method = UITweener.Method.EaseIn;
					EventDelegate.Add(mTextureTween.onFinished, () =>
					{
						mTexture.SetActive(false);
						mItemDesc.gameObject.SetActive(true);
						mItemDesc.transform.localRotation = Quaternion.Euler(0, -62.5f, 0);
						this.mItemDescTween = TweenRotation.Begin(mItemDesc.gameObject, 0.25f, Quaternion.Euler(0f, -0.01f, 0f));
						this.mItemDescTween.method = UITweener.Method.EaseOut;
						mItemDesc.SetData(data, type);
					}, true);
					return;
				}
				else
				{
					mItemDesc.SetData(data, type);
				}
			}
			else
			{
				mLbTempTips.text = "";
				// When the placeholder is already showing there is nothing to flip back.
				if (mTexture.activeSelf)
				{
					return;
				}
				mItemDesc.transform.localRotation = Quaternion.Euler(0, 0, 0);
				this.mItemDescTween = TweenRotation.Begin(mItemDesc.gameObject, 0.25f, Quaternion.Euler(0f, 117.5f, 0f));
				this.mItemDescTween.method = UITweener.Method.EaseIn;
				EventDelegate.Add(mItemDescTween.onFinished, () =>
				{
					mItemDesc.gameObject.SetActive(false);
					mTexture.SetActive(true);
					mTexture.transform.localRotation = Quaternion.Euler(0, -62.5f, 0);
					mTextureTween = TweenRotation.Begin(mTexture, 0.25f, Quaternion.Euler(0f, -0.01f, 0f));
					mTextureTween.method = UITweener.Method.EaseOut;
				}, true);
			}
		}

		/// <summary>
		/// Called by ItemDescView. Every branch acts on mLastItem, not on data.
		/// </summary>
		private void UseItem(string type, object data)
		{
			if (type == "UseItem")
			{
				// Type-3 items are routed by specific XmlEquip ids, most of them gated on the
				// user's level against a CityModel open_point. An item that fails its gate falls
				// through to the generic use branches below.
				if (mLastItem.item_type == 3)
				{
					XmlEquip xmlEquip = XmlModel.Get("XmlEquip", mLastItem.item_id) as XmlEquip;
					if (xmlEquip.item_id == 12030003 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Place").open_point)
					{
						Window.Show("Place");
					}
					else if (xmlEquip.item_id == 12030201 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Generals").open_point)
					{
						Window.Show("Generals", 3);
					}
					else if (xmlEquip.item_id == 12030202)
					{
						//扩充礼包
						mModel.RequestBuyBag();
					}
					else if (xmlEquip.item_id == 12030203 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Alchemy").open_point)
					{
						Window.Show("Alchemy", 1);
					}
					else if (xmlEquip.item_id == 12030204 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("UnderPalace").open_point)
					{
						///地宫打开页面
						Window.Show("UnderPalace");
					}
					else if (xmlEquip.item_id == 12030205 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Arena").open_point)
					{
						///竞技场
						Window.Show("Arena");
					}
					else if (xmlEquip.item_id == 12030206 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Treasury").open_point)
					{
						///藏宝图
						Window.Show("Treasury");
					}
					else if (xmlEquip.item_id == 12030207 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Training").open_point)
					{
						///练兵打开页面
						Window.Show("Training", 1);
					}
					else if (xmlEquip.item_id == 12030208 && mGlobalModel.User.level >= ModelManager.GetModel<CityModel>().GetXmlByName("Generals").open_point)
					{
						///打开君主弹出窗
						Window.Show("Generals", 1);
					}
					else if (mLastItem.num > 1 && xmlEquip.stack != 2)  //可使用
					{
						// The quantity prompt is capped at 10; e.g. num 25 offers up to 10, and
						// num 4 offers 4.
						int count = mLastItem.num > 10 ? 10 : mLastItem.num;
						EventHandler request = num =>
						{
							// mLastItem is read when the prompt returns, not when it opens.
							mModel.RequestUseItem(mLastItem.tid, (int)num);
						};
						ValueAlert.Show(count, request);
					}
					else
					{
						mModel.RequestUseItem(mLastItem.tid, 1);
					}
				}
				else if (mLastItem.item_type == 1)
				{
					///战术
					Window.Show("Generals", 0);
				}
				else if (mLastItem.item_type == 2)
				{
					///抽武将
					Window.Show("Generals", 3);
				}
				else if (mLastItem.item_type == 4)
				{
					///君主技能
					Window.Show("Generals", 4);
				}
			}
			else if (type == "SellItem")
			{
				// Stacks ask for a quantity and send "tid:num". Single items show a confirmation
				// that includes the sale price.
				if (mLastItem.num > 1)
				{
					EventHandler request = num =>
					{
						mModel.RequestSellItem(mLastItem.tid + ":" + num);
					};
					ValueAlert.Show(mLastItem.num, request);
				}
				else
				{
					int _silver = 0;
					XmlEquip item = XmlModel.Get("XmlEquip", mLastItem.item_id) as XmlEquip;
					_silver = item.sale_price;
					//装备需要加上强化值
					if (mLastItem.item_type == 1)
					{
						// For type-1 items, a share of the strengthening cost is added to
						// sale_price.
						_silver += GetEquipPrice(mLastItem.item_id, mLastItem.intensifyLv);
					}
					CloseEventHandler request = detail =>
					{
						// detail 1 is treated as confirmation here, as in the other dialogs in
						// this class.
						if (detail == 1)
						{
							mModel.RequestSellItem(mLastItem.tid + ":" + mLastItem.num);
						}
					};
					string message = String.Format(XmlModel.GetLanguage("bag_confirmsell"), _silver);
					Alert.Show(message, XmlModel.GetLanguage("com_tips"), 3, closeHandler: request);
				}
			}
			else if (type == "ShowItem")
			{
				if (mModel.canShow)
				{
					mChatModel.RequestShow(EShowType.ITEM, mLastItem.tid);
				}
				else
				{
					LabelAlert.Show(XmlModel.GetLanguage("bag_showcd"));
				}
			}
			else if (type == "GetItem")
			{
				mModel.RequestGetAward(mLastItem.tid);
			}
			// Saves the scroll offset so that RefreshListPosition can restore it after the server
			// replies.
			SetListPosition();
		}

		/// <summary>
		/// Sums the first lv-1 '_'-separated entries of cost_client and returns 30% of the total.
		/// Example: lv 4 with "100_200_300_400" gives 300+200+100 = 600, and 600*0.3 = 180. Levels
		/// below 2 return 0.
		/// </summary>
		private int GetEquipPrice(int id, int lv)
		{
			if (lv < 2)
			{
				return 0;
			}
			XmlStrengthenGlod strengGlod = XmlModel.Get("XmlStrengthenGlod", id) as XmlStrengthenGlod;
			string[] cosArr = strengGlod.cost_client.Split('_');
			int total = 0;
			for (int i = lv-2; i >= 0; i--)
			{
				// Each of the first lv-1 entries must exist and parse as an int, or this throws.
				total += int.Parse(cosArr[i]);
			}
			//30%
			return (int)(total * 0.3f);
		}

		private void OnTidy()
		{
			mGlobalModel.RequestManageBag();
		}

		private void OnSell()
		{
			// The popup gets the current tab index and calls SellItemHandler with a
			// "types|qualities" string.
			SellItemPopup.Show(mMain.selectIndex, SellItemHandler);
		}

		private void OnGet()
		{
			// Any temporary item triggers a single RequestGetAward with no tid, unlike the
			// per-item call in UseItem.
			foreach (ItemValue item in mItems)
			{
				if (item.isTemp)
				{
					mModel.RequestGetAward();
					return;
				}
			}
			LabelAlert.Show(XmlModel.GetLanguage("bag_wulinshi"));
		}

		private void OnBuy()
		{
			//扩充背包
			int count = mGlobalModel.GetItemCount(12030202);
			if (count > 0)
			{
				CloseEventHandler buyRequest = detail =>
				{
					if (detail == 1)
					{
						mModel.RequestBuyBag();
					}
				};
				string message = String.Format(XmlModel.GetLanguage("bag_beibaoquan"), count);
				Alert.Show(message, "", 3, closeHandler: buyRequest);
				SetListPosition();
				return;
			}
			// Example: bag_num 40 gives usedBag 8, so the price is (8/4+1)*40 = 120. Integer
			// division raises the price every 4 slots, and usedBag of 20 or more is fixed at 200.
			int usedBag = GlobalModel.GetUser().bag_num - 32;
			int gold = 40;
			if (usedBag >= 20)
			{
				gold = 200;
			}
			else
			{
				gold = (usedBag / 4 + 1) * 40;
			}
			CloseEventHandler request = delegate(int detail)
			{
				if (detail == 1)
				{
					CheckHasGold(gold);
				}
			};
			// When SettingConfig.isGoldUpdateBag is set, the price is confirmed in a dialog first;
			// otherwise the gold check runs at once.
			if (SettingConfig.isGoldUpdateBag)
			{
				GoldAlert.Show(SettingConfig.isGoldUpdateBag, String.Format(XmlModel.GetLanguage("bag_quedingkuochong"), gold), "", 3, closeHandler: request);
			}
			else
			{
				CheckHasGold(gold);
			}
			SetListPosition();
		}

		private void CheckHasGold(int cost)
		{
			// Gold is compared with the price before the purchase request is sent. If it is short,
			// a dialog offers the Pay module instead.
			long gold = mGlobalModel.User.gold;
			if (gold >= cost)
			{
				mModel.RequestBuyBag();
			}
			else
			{
				var alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, closeHandler: delegate (int detail)
				{
					if (detail == 1)
					{
						ModuleManager.Show("Pay");
					}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}

		/// <summary>
		/// Example: "1,3|4,5" selects non-temporary items of type 1 or 3, then keeps those of
		/// quality 4 or 5. The result is sent as "tid:num|tid:num", so each whole stack is sold. If
		/// either part is empty, nothing happens.
		/// </summary>
		private void SellItemHandler(System.Object data)
		{
			string[] parameters = data.ToString().Split('|');
			if (parameters.Length == 2 && parameters[0] != "" && parameters[1] != "")
			{
				List<ItemValue> items = new List<ItemValue>();
				string[] splits = parameters[0].Split(',');
				foreach (string s in splits)
				{
					int type = int.Parse(s);
					foreach (ItemValue item in mItems)
					{
						if (!item.isTemp && item.item_type == type)
						{
							items.Add(item);
						}
					}
				}
				List<ItemValue> temp = new List<ItemValue>();
				splits = parameters[1].Split(',');
				foreach (string s in splits)
				{
					int quality = int.Parse(s);
					foreach (ItemValue item in items)
					{
						if (item.quality_id == quality)
						{
							temp.Add(item);
						}
					}
				}
				StringBuilder ids = new StringBuilder();
				foreach (ItemValue item in temp)
				{
					// The first pair has no leading separator; each later one is prefixed with
					// '|'.
					if (ids.Length <= 0)
					{
						ids.Append(item.tid).Append(":").Append(item.num);
					}
					else
					{
						ids.Append("|").Append(item.tid).Append(":").Append(item.num);
					}
				}
				if (ids.Length > 0)
				{
					mModel.RequestSellItem(ids.ToString());
				}
				else
				{
					LabelAlert.Show(XmlModel.GetLanguage("bag_notype"));
				}
			}
		}

		private void OnUpdateBag(object data)
		{
			PushResourceValue[] list = data as PushResourceValue[];
			foreach (PushResourceValue value in list)
			{
				// Four blank slots are appended for every bag_num push, whatever its value, and
				// only while the all tab (index 0) is showing.
				if (value.type == "bag_num")
				{
					for (int i = 0; i < 4; i++)
					{
						ItemValue item = new ItemValue();
						item.item_id = 0;
						item.tid = 0;
						if (mMain.selectIndex == 0)
						{
							mLastCollection.Add(item);
						}
					}
                    RefreshListPosition();
				}
				// A lastSilver value above -1 marks a pending silver gain. Example: lastSilver
				// 1000 and value 1500 show a reward of 500, and the marker is reset to -1.
				if (value.type == "silver" && mModel.lastSilver > -1)
				{
					int count = value.value - mModel.lastSilver;
					mModel.lastSilver = -1;
					if (count > 0)
					{
						RewardPopup.Show("2,0," + count, XmlModel.GetLanguage("bag_getsilver"));
					}
				}
			}
		}

		/// <summary>
		/// Adds the amounts for some bid values to counters cached in other models, then shows the
		/// popup. Case 23 rewrites its entry in place from compensate_num ("bid_num"), so the popup
		/// shows the replacement item.
		/// </summary>
		private void OnShowReward(object data)
		{
			if (data != null)
			{
				CommonRewardValue[] list = data as CommonRewardValue[];
				for (int i = 0; i < list.Length; i++)
				{
					switch (list[i].bid)
					{
						case 10: ///宝石原石
							if (ModelManager.GetModel<TavernModel>().mCrystalValue == null)
								break;
							ModelManager.GetModel<TavernModel>().mCrystalValue.b_num += list[i].num;
							break;
						case 11: ///碎片
							if (ModelManager.GetModel<TavernModel>().mCrystalValue == null)
								break;
							ModelManager.GetModel<TavernModel>().mCrystalValue.p_num += list[i].num;
							break;
							///战勋类型
						case 13:
							if (ModelManager.GetModel<CampModel>().MedalData == null)
								break;
							ModelManager.GetModel<CampModel>().MedalData.copper_medal += list[i].num;
							break;
						case 14:
							if (ModelManager.GetModel<CampModel>().MedalData == null)
								break;
							ModelManager.GetModel<CampModel>().MedalData.sliver_medal += list[i].num;
							break;
						case 15:
							if (ModelManager.GetModel<CampModel>().MedalData == null)
								break;
							ModelManager.GetModel<CampModel>().MedalData.gold_medal += list[i].num;
							break;
						case 23: ///武将碎片,改成对应武将的补偿道具
							HeroValue hero = mGlobalModel.GetHeroByHeroid(list[i].id);
							if (hero != null)
							{
								XmlHero xmlHero = XmlModel.Get("XmlHero", hero.hero_id) as XmlHero;
								if (xmlHero != null)
								{
									string[] parts = xmlHero.compensate_num.Split('_');
									list[i].bid = int.Parse(parts[0]);
									list[i].id = list[i].bid;
									list[i].num = int.Parse(parts[1]);
								}
							}
							break;
					}
				}
				RewardPopup.Show(data);
			}
		}

		private void OnSellItemSuccess(object data)
		{
			// data is "tid:count|tid:count". Each named item's num is reduced by its count.
			string[] contents = data.ToString().Split('|');
			foreach (string var in contents)
			{
				string[] parameters = var.Split(':');
				int var_tid = int.Parse(parameters[0]);
				int var_sell = int.Parse(parameters[1]);
				ItemValue item = mGlobalModel.GetEquipByTID(var_tid);
				item.num -= var_sell;
				// isTemp is read before RefreshEquip runs, and the removal branch below uses that
				// value.
				bool tempItem = item.isTemp;
				mGlobalModel.RefreshEquip(item);
				if (item.num <= 0)
				{
					mItems.Remove(item);
					// On the all tab, an emptied non-temporary item stays as a blank slot (item_id
					// 0), which keeps the grid size. Temporary items, and items on filtered tabs,
					// are removed instead.
					if (tempItem || mMain.selectIndex != 0)
					{
						mLastCollection.Remove(item);
						if (tempItem)
						{
							mTempSort.Remove(item);
							RefreshListPosition();
							CheckFlag();
						}
					}
					else
					{
						item.item_id = 0;
						mLastCollection.UpdateItem(item);
					}
				}
				else
				{
					mLastCollection.UpdateItem(item);
				}
			}
			// With no argument this flips the description panel back to the placeholder.
			RefreshItemDesc();

            if (mGlobalModel.isCompose && !SmithyComposeController.CheckComposeTip())
            {
                mGlobalModel.isCompose = false;
                UIHomeBuild build = HomeController.GetBuildByName("Smithy");
                if (build != null)
                {
                    CityController.RemoveFlag(build.transform);
                }
            }
		}

		private void OnGetItemSuccess(object data)
		{
			// The claimed item now takes a regular slot, so the last blank is removed. The item
			// keeps its position at the end of the collection.
			ItemValue lastNull = GetNullItem();
			if (lastNull != null)
			{
				mLastCollection.Remove(lastNull);
			}
			ItemValue item = mGlobalModel.GetEquipByTID((int)data);
			if (item != null)
			{
				item.cancel_bind_time = 0;
				item.isTemp = false;
				mGlobalModel.RefreshItemCount(item);
				mLastCollection.UpdateItem(item);
				RefreshItemDesc(item);
				mTempSort.Remove(item);
				CheckFlag();
			}
			RefreshListPosition();
		}

		private void OnManageBag(System.Object data)
		{
			// A full rebuild, used for the UpdateEquip event (the reply to tidying).
			this.SortItems();
			this.SelectItemType(mMain.selectIndex);
			RefreshItemDesc();
		}

		private void SetListPosition()
		{
			mLastListPosY = this.mListPanel.transform.localPosition.y;
		}

		/// <summary>
		/// Example: bounds height 800 gives posY 650. A saved 900 springs to 650, and a saved 400
		/// springs to 400. If bounds are 400, posY is 250, which is below 290, so the list stays at
		/// its reset position.
		/// </summary>
		private void RefreshListPosition()
		{
			mListPanel.ResetPosition();
			float posY = mListPanel.bounds.size.y - 150;
			if (posY < 290)
			{
				return;
			}
			SpringPanel.Begin(mListPanel.gameObject, new Vector3(mListPanel.transform.localPosition.x, mLastListPosY > posY ? posY : mLastListPosY), 5f);
		}

		private void OnGetEquipBuff(System.Object data)
		{
			LabelAlert.Show(XmlModel.GetLanguage("bag_usesuccess"));
		}

		private void OnUpdateItem(object data)
		{
			ItemValue item = data as ItemValue;
			// A single pushed item. If it is in the current page, its count is updated or the slot
			// is cleared to a blank. Otherwise a new item is appended.
			ItemValue last = GetLastListItemByTid(item.tid);
			if (last != null)
			{
				if (item.num > 0)
				{
					last.num = item.num;
					mLastCollection.UpdateItem(last);
					if (last == mLastItem)
					{
						RefreshItemDesc(last);
					}
				}
				else
				{
					last.Clear();
					mItems.Remove(last);
					if (last.isTemp)
					{
						mTempSort.Remove(last);
					}
					mLastCollection.UpdateItem(last);
					RefreshItemDesc();
				}
			}
			else if (item.tid > 0 && item.num > 0)
			{
				ItemValue update = mGlobalModel.GetEquipByTID(item.tid);
				if (update != null)
				{
					// New items go to the end of mItems and of the page, not to their sorted
					// position, until the next SortItems.
					mItems.Add(update);
					if (update.isTemp)
					{
						mTempSort.Add(update);
					}
				}
				if (mMain.selectIndex == 0 || mMain.selectIndex == item.item_type)
				{
					ItemValue lastNull = GetNullItem();
					// A new non-temporary item takes the place of the last blank; a temporary one
					// adds an extra entry.
					if (!item.isTemp && lastNull != null)
					{
						mLastCollection.Remove(lastNull);
					}
					if (update != null)
					{
						mLastCollection.Add(update);
					}
				}
			}
		}

		private ItemValue GetLastListItemByTid(int tid)
		{
			ItemValue item;
			// Linear scan that returns the first entry with this tid.
			for (int i = 0; i < mLastCollection.Count; i++)
			{
				item = mLastCollection[i] as ItemValue;
				if (item.tid == tid)
				{
					return item;
				}
			}
			return null;
		}

		private ItemValue GetNullItem()
		{
			ItemValue item;
			// Scans from the end, so the last blank (num or item_id zero or below) is the one
			// returned.
			for (int i = mLastCollection.Count - 1; i >= 0; i--)
			{
				item = mLastCollection[i] as ItemValue;
				if (item.num <= 0 || item.item_id <= 0)
				{
					return item;
				}
			}
			return null;
		}

		private ItemValue GetTempItem()
		{
			ItemValue item;
			for (int i = 0; i < mLastCollection.Count; i++)
			{
				item = mLastCollection[i] as ItemValue;
				if (item.isTemp)
				{
					return item;
				}
			}
			return null;
		}

		private void CheckFlag()
		{
			// Only removes the bag flag when no temporary items remain; this method never adds it.
			if (mTempSort.Count <= 0)
			{
				CityController.RemoveFlag("Bag");
			}
		}
	}
}
