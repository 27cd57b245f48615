/*
 * Runs the smithy enchant panel: it lists the equipment that can be enchanted, shows the selected
 * item's four attribute slots, lets the player lock at most two of them, and sends the enchant
 * request. Start builds the list from the global item collection, finds the enchant stone along
 * the way, then selects the first entry. Selection, lock toggles and enchant results each end in
 * UpdataEnchatCost, which prices the next enchant from the lock count and whether a stone is held.
 * mLockData and mLockCount change only inside OnBtnEnchantLock, so other methods clear a lock by
 * calling it. Results arrive through an observer that OnDestroy removes.
 */
using System;
using System.Collections.Generic;

namespace SLGLibrary
{
	using UnityEngine;
	using SLGLibrary;

	//附魔部分
	internal class LSmithyEnchantController : LSharpBehaviour
	{
		// models
		private GlobalModel mGlobalModel;//用于获的装备的对象以及更新银灵币
		private SmithyModel mSmithyModel;//铁匠铺的相关协议和数据

		// components
		private UIListLayoutTiled mUIListLayoutTiled;//装备的List
		private ListCollection mListCollection;//用于记录可以附魔的装备
		private UIItemItemRenderer mEquipIcom;//当前选中的装备
		private ItemDescView mEquipInfo;//当前选中的装备信息详情
		private UILabel mLblGold;//银灵币数量
		private UILabel mLblGem;//钻石数量
		private UILabel mLblTitleInfo;//装备附加信息标题
		private UILabel mLabelNoEnchantInfo;//装备没有附魔信息时候的界面
		private UILabel mLblViewInfo;//自动购买附属物品的提示
		private UILabel mLblEnchantRock;//附魔原石
		private UILabel mLblEnchantRockNum;//持有附魔原石的数量
		private UIButton mBtnEnchant;//附魔按钮
		private UILabel mLblBtnEnchant;//附魔按钮的标题Label
		private UILabel mLblEnchantCost;//每次附魔2个属性的花费
		private UIButton[] mBtnLockEnchant;//锁定4个不同附魔属性的按钮
		private UILabel[] mEnchantInfo;//4个不同的属性信息
		private UISprite[] mSprLock;//4个不同属性按钮的锁
		/// <summary>
		/// Index n matches the digit at the end of the lock button name, so slot "Buttom2" is entry
		/// 2.
		/// </summary>
		private int[] mLockData = new int[4];//4个属性是否被锁定 1为锁定 默认为0未锁定

		private ItemValue mEnchantRock;//附魔原石
		private ItemValue mSelectItemValue;//当前选中的在界面上显示的装备
		/// <summary>
		/// Always equals the number of 1s in mLockData, because both change together in
		/// OnBtnEnchantLock.
		/// </summary>
		private int mLockCount = 0;//记录已经锁定的属性数量 用于控制最多2个属性被锁定

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
			this.mSmithyModel = ModelManager.GetModel<SmithyModel>();
			// EnchantSuccess runs whenever the model raises this key, until OnDestroy removes it.
			mSmithyModel.AddObserver("show_enchantreplacesuccess", EnchantSuccess);

			mUIListLayoutTiled = UnityHelper.GetObject(transform, "ScrollView/ListCount").GetComponent<UIListLayoutTiled>();
			mUIListLayoutTiled.ItemRenderer = AssetManager.LoadAtModule("SmithyEquipItemRender", "Smithy");
			mUIListLayoutTiled.DataProvider = null;
			mUIListLayoutTiled.EventHandler = OnClickItem;
			mLblGold = UnityHelper.GetLabel(transform, "Bottom/LabelGold");
			mLblGold.text = mGlobalModel.User.silver.ToString();
			mLblGem = UnityHelper.GetLabel(transform, "Bottom/LabelGem");
			mLblGem.text = mGlobalModel.User.gold.ToString();
			mBtnEnchant = UnityHelper.GetButton(transform, "Button");
			EventDelegate.Add(mBtnEnchant.onClick, OnBtnEnchant);
			mLblBtnEnchant = UnityHelper.GetLabel(mBtnEnchant, "Label");
			mLblEnchantCost = UnityHelper.GetLabel(mBtnEnchant, "LabelNum");
			mLblTitleInfo = UnityHelper.GetLabel(transform, "EquipEnchantInfo/Label");
			mLblTitleInfo.text = XmlModel.GetLanguage("smithy_Equipattribute");
			mLabelNoEnchantInfo = UnityHelper.GetLabel(transform, "EquipEnchantInfo/LabelNoEnchantInfo");
			mLabelNoEnchantInfo.text = XmlModel.GetLanguage("smithy_enchant_equip_info_one_line_is_no_info");
			mLabelNoEnchantInfo.gameObject.SetActive(false);
			mLblViewInfo = UnityHelper.GetLabel(transform, "Bottom/LabelViewInfo");
			mLblEnchantRock = UnityHelper.GetLabel(transform, "Bottom/LabelEnchantRock");
			mLblEnchantRockNum = UnityHelper.GetLabel(transform, "Bottom/LabelEnchantRockNum");

			mEnchantInfo = new UILabel[4];
			mBtnLockEnchant = new UIButton[4];
			mSprLock = new UISprite[4];
			for (int i = 0; i < 4; i++)
			{
				mBtnLockEnchant[i] = UnityHelper.GetButton(transform, "EquipEnchantInfo/Buttom" + i);
				UIEventListener.Get(mBtnLockEnchant[i].gameObject).onClick = OnBtnEnchantLock;
				mEnchantInfo[i] = UnityHelper.GetLabel(mBtnLockEnchant[i], "Label");
				mSprLock[i] = UnityHelper.GetSprite(mBtnLockEnchant[i], "Sprite");
				mLockData[i] = 0;
			}

			mEquipInfo = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
			mEquipInfo.gameObject.SetActive(false);
			mEquipIcom = UnityHelper.GetObject(mEquipInfo, "ItemItemRender").GetComponent<UIItemItemRenderer>();
			mEquipIcom.gameObject.SetActive(false);

			// Must run before the Count check below, and before the stone label, because it builds
			// mListCollection and sets mEnchantRock.
			ShowListEquip();

			mLblBtnEnchant.text = XmlModel.GetLanguage("smithy_enchant");
			if (mListCollection.Count > 0)
			{
				mEquipInfo.gameObject.SetActive(true);
				mEquipIcom.gameObject.SetActive(true);
				mSelectItemValue = mListCollection[0] as ItemValue;
				// Same icon string format that OnClickItem builds on every selection.
				mEquipIcom.Data = "7," + mSelectItemValue.item_id + ",1";
				mEquipInfo.SetData(mSelectItemValue.item_id, 0);
				// Passing the item already stored in mSelectItemValue makes OnClickItem clear and
				// then set its isSelect flag again, leaving it selected.
				OnClickItem("", mSelectItemValue);
			}

			mLblViewInfo.text = XmlModel.GetLanguage("smithy_enchantautobuy");
			mLblEnchantRock.text = XmlModel.GetLanguage("smithy_enchantrock");
			mLblEnchantRockNum.text = (mEnchantRock == null || mEnchantRock.num < 1) ? "0" : mEnchantRock.num.ToString();
			// Places the count label right after the stone label's right edge, so it follows the
			// text width.
			mLblEnchantRockNum.transform.localPosition = new Vector3(mLblEnchantRock.transform.localPosition.x + mLblEnchantRock.localSize.x, mLblEnchantRockNum.transform.localPosition.y);
			UpdataEnchatCost();
			
		}

		protected override void OnDestroy()
		{
			if (mSmithyModel != null)
			{
				mSmithyModel.RemoveObserver("show_enchantreplacesuccess", EnchantSuccess);
			}

			// The selected item is a shared entry of mGlobalModel.Items, so its selection flag is
			// cleared rather than left for the next view.
			if(mSelectItemValue != null)
			{
				mSelectItemValue.isSelect = false;
			}
		}

		/// <summary>
		/// 玩家点击附魔按钮触发
		/// 1. 首先需要检测玩家的是否有足够的钻石
		/// 2. 其次需要确认玩家是否持有附魔原石 如果有附魔原石则拿去附魔
		/// </summary>
		private void OnBtnEnchant()
		{
			AudioManager.PlayButtonSound();
			if (mSelectItemValue == null)
			{
				return;
			}
			//1.钻石不足处理
			if (int.Parse(mLblEnchantCost.text) > mGlobalModel.User.gold)
			{
				Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null,
					(detail) =>
					{
						if (detail == 1)
						{
							ModuleManager.Show("Pay");
						}
					}, "com_confirm", "com_cancel");
				return;
			}

			//2.判断是否要附魔原石
			string locks = string.Empty;
			// Builds a colon-separated list of locked slots numbered from 1, for example slots 0
			// and 2 locked give "1:3".
			for (int n = 1; n < 5; n++)
			{
				if (mLockData[n - 1] == 1)
				{
					if (locks.Equals(""))
					{
						locks = n + "";
					}
					else
					{
						locks = locks + ":" + n;
					}
				}
			}
			if (mEnchantRock != null && mEnchantRock.num > 0)
			{
				//附魔请求 使用附魔原石
				mSmithyModel.RequestWashItem(new ASObject { { "tid", mSelectItemValue.tid }, { "type", 0 }, { "active", 1 }, { "num", 0 } });
				return;
			}

			//消耗钻石
			mSmithyModel.RequestWashItem(new ASObject { { "tid", mSelectItemValue.tid }, { "type", 0 }, { "active", 1 }, { "num", 0 } });

		}

		/// <summary>
		/// 附魔成功
		/// 1.修改获得记录的物品的附属物品
		/// 2.更新钻石的显示
		/// 3.4.显示当前附魔成功的装备的附属信息
		/// 5.修改价格
		/// </summary>
		/// <param name="data"></param>
		private void EnchantSuccess(object data)
		{
			ItemValue v = data as ItemValue;
			// Only the attribute array is copied from the returned item into the selected one;
			// every other field of the selected item keeps its value.
			mSelectItemValue.wash_finall = v.wash_finall;
			mEquipInfo.SetData(mSelectItemValue, 0);
			ShowEnchantInfo();
			UITweenNumber.Begin(mLblGem, GlobalModel.GetUser().gold, 0.5f);
			// The no-enchant label is visible only when the item had no attributes before, so this
			// switches the lock buttons on once the first enchant has given it some.
			if (mLabelNoEnchantInfo.gameObject.activeInHierarchy)
			{
				for (int n = 0; n < 4; n++)
				{
					mBtnLockEnchant[n].gameObject.SetActive(mSelectItemValue.wash_finall != null);
				}
				mLabelNoEnchantInfo.gameObject.SetActive(mSelectItemValue.wash_finall == null);
			}
			UpdataEnchatCost();
			mLblEnchantRockNum.text = (mEnchantRock == null || mEnchantRock.num < 1) ? "0" : mEnchantRock.num.ToString();
		}

		/// <summary>
		/// 显示列表
		/// 1.将英雄存入字典
		/// 2.遍历物品列表找出玩家装上的装备 如果装备有英雄信息且这个英雄不是替补等情况则显示这个装备 否则将附魔原石存起来
		/// </summary>
		private void ShowListEquip()
		{
			//1
			Dictionary<int, int> _heroDict = new Dictionary<int, int>();
			// Only heroes whose status is 1 go in the set; equipment worn by other heroes is left
			// out of the list.
			for (int i = 0; i < mGlobalModel.Heros.Count; i++)
			{
				if (mGlobalModel.Heros[i].status == 1)
					_heroDict.Add(mGlobalModel.Heros[i].hero_id, 1);
			}

			//2
			mListCollection = new ListCollection();
			for (int i = 0; i < mGlobalModel.Items.Count; i++)
			{
				// Items with a cancel-bind time are skipped entirely, including for the stone
				// search.
				if (mGlobalModel.Items[i].cancel_bind_time > 0)
					continue;

				if (mGlobalModel.Items[i].item_type == 1 && mGlobalModel.Items[i].place == 1)
				{
					// A hero_id of 0 means the item is equipped by no hero and is always listed.
					if (mGlobalModel.Items[i].hero_id == 0 || _heroDict.ContainsKey(mGlobalModel.Items[i].hero_id))
					{
						mListCollection.Add(mGlobalModel.Items[i]);
					}
				}
				else if (mGlobalModel.Items[i].item_id == 12030055)
				{
					// If several items match, the last one in the collection is kept.
					mEnchantRock = mGlobalModel.Items[i];
				}
			}
			
			mUIListLayoutTiled.DataProvider = mListCollection;
			
		}

		/// <summary>
		/// 当玩家选中一个合法的装备 相应的刷新下UI
		/// </summary>
		/// <param name="type"></param>
		/// <param name="data"></param>
		private void OnClickItem(string type, object data)
		{
			if (mSelectItemValue != null)
			{
				mSelectItemValue.isSelect = false;
				// Re-renders the old entry so its highlight disappears before the new one is
				// marked.
				mUIListLayoutTiled.DataProvider.UpdateItem(mSelectItemValue);
			}

			mSelectItemValue = data as ItemValue;
			mSelectItemValue.isSelect = true;
			mUIListLayoutTiled.DataProvider.UpdateItem(mSelectItemValue);
			mEquipIcom.Data = "7," + mSelectItemValue.item_id + ",1";
			mEquipInfo.SetData(mSelectItemValue, 0);
			// With no attributes the old slot texts are left as they are; the lock buttons holding
			// them are hidden just below instead.
			if (mSelectItemValue.wash_finall != null)
			{
				ShowEnchantInfo();
			}
			for (int n = 0; n < 4; n++)
			{
				// OnBtnEnchantLock toggles, so calling it on a locked slot unlocks it; switching
				// items therefore always clears every lock and resets mLockCount to 0.
				if (mLockData[n] == 1)
				{
					OnBtnEnchantLock(mBtnLockEnchant[n].gameObject);
				}
				mBtnLockEnchant[n].gameObject.SetActive(mSelectItemValue.wash_finall != null);
			}
			mLabelNoEnchantInfo.gameObject.SetActive(mSelectItemValue.wash_finall == null);
			UpdataEnchatCost();
		}

		/// <summary>
		/// 点击某个装备显示附魔信息 如果没有附魔将会在客户端自动显示没有附魔的情况
		/// </summary>
		private void ShowEnchantInfo()
		{
			for (int n = 0; n < 4; n++)
			{
				// Slots past the end of the attribute array are shown empty, so an item with two
				// attributes disables buttons 2 and 3.
				if (mSelectItemValue.wash_finall != null && mSelectItemValue.wash_finall.Length > n)
				{
					EnchantInfo(mEnchantInfo[n], mSelectItemValue.wash_finall[n], mBtnLockEnchant[n], mSprLock[n]);
				}
				else
				{
					EnchantInfo(mEnchantInfo[n], null, mBtnLockEnchant[n], mSprLock[n]);
				}
			}
		}

		/// <summary>
		/// 显示一条附魔属性
		/// </summary>
		/// <param name="lbl">每个附属物品的Label</param>
		/// <param name="value">附属物品的结构</param>
		/// <param name="btn">锁定附属物品的按钮</param>
		/// <param name="sprLock">按钮上锁的图标</param>
		private void EnchantInfo(UILabel lbl, WashTempValue value, UIButton btn, UISprite sprLock)
		{
			if (value == null)
			{
				lbl.text = "";
				// A locked slot that turns empty is unlocked first so mLockCount stays in step
				// with mLockData; the isEnabled check skips buttons that are already disabled.
				if (btn.isEnabled && mLockData[int.Parse(btn.name.Substring(6))] == 1)
				{
					OnBtnEnchantLock(btn.gameObject);
				}
				btn.isEnabled = false;
				sprLock.gameObject.SetActive(false);
				return;
			}


			XmlEnchant xmlValue = XmlModel.Get("XmlEnchant", value.type) as XmlEnchant;
			// The stored value is in tenths of a percent, so "125" is shown as the description
			// followed by "12.5%".
			lbl.text = xmlValue.description + (float.Parse(value.value) / 10f) + "%";

			btn.isEnabled = true;
			sprLock.gameObject.SetActive(true);

		}

		/// <summary>
		/// 如果当前属性是锁定状态则取消 如果未锁定 判断当前是否已经超过2个属性被锁定了
		/// </summary>
		/// <param name="obj">这个按钮的名字用于取出是第几个属性</param>
		private void OnBtnEnchantLock(GameObject obj)
		{
			AudioManager.PlayButtonSound();
			// The six-character prefix "Buttom" is cut off, so "Buttom3" yields index 3.
			int num = int.Parse(obj.name.Substring(6));
			if (mLockData[num] == 1)
			{
				mSprLock[num].spriteName = "lock2";
				mSprLock[num].MakePixelPerfect();
				mLockData[num] = 0;
				mBtnLockEnchant[num].normalSprite = "panel10";
				mEnchantInfo[num].color = new Color(139f / 255f, 30f / 255f, 0);
				mLockCount--;

			}
			else
			{
				// mLockCount above 1 means two slots are already locked, so a third lock is
				// refused with a message.
				if (mLockCount > 1)
				{
					LabelAlert.Show(XmlModel.GetLanguage("smithy_enchantlockmaxnum"));
				}
				else
				{
					mSprLock[num].spriteName = "lock1";
					mSprLock[num].MakePixelPerfect();
					mLockData[num] = 1;
					mBtnLockEnchant[num].normalSprite = "panel11";
					mEnchantInfo[num].color = new Color(93f / 255f, 26f / 255f, 26f / 255f);
					mLockCount++;
				}


			}
			// Runs after both the refusal and the toggle, so the price shown always matches the
			// current lock count.
			UpdataEnchatCost();
		}

		/// <summary>
		/// 更新附魔的消耗钻石
		/// </summary>
		private void UpdataEnchatCost()
		{
			int cost = 0;
			if (mSelectItemValue != null && mSelectItemValue.wash_finall != null)
			{
				// Each extra lock costs 50 more than the one before: one lock adds 50 and two
				// locks add 50 + 100 = 150.
				for (int n = 1; n <= mLockCount; n++)
				{
					cost = cost + (n * 50);
				}
			}
			// Holding a stone removes the 50 base charge, so with two locks the price is 150 with
			// a stone and 200 without; an item with no attributes costs 0 or 50.
			if (mEnchantRock != null && mEnchantRock.num > 0)
			{
				mLblEnchantCost.text = cost.ToString();
			}
			else
			{
				mLblEnchantCost.text = (50 + cost).ToString();
			}
		}

	}
}
