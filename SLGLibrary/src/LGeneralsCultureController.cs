/*
 * Drives a hero medicament screen: a scrolling strip of hero heads, a 20-slot medicament grid for
 * the current hero, four tier reset buttons and three stat labels with bonus figures. The current
 * hero is selectHero, or the first collection entry when selectHero is null. Start binds the UI
 * and model observers, then feeds the stored medicament array through OpenViewCallBack. That
 * callback, head clicks and the hero popup's callback all run SetItemData and then SetLabelData.
 * SetLabelData reads the slot list that SetItemData has just built, so that order matters. Reset
 * buttons send a tier reset to the model after a gold check, and the model's observers bring new
 * data back through OpenViewCallBack.
 */
using System;
using System.Collections.Generic;
namespace SLGLibrary
{
	using UnityEngine;
	
	class LGeneralsCultureController :  LSharpBehaviour
	{
		
		private GeneralsModel mModel;

		private GlobalModel mGlobalModel;

		private UIListContent mListContent;
		private UIListLayout mItemListContent;

		private UIButton mBtnShow;

		private UIButton mBtnAlchemy;

		private UIButton mBtnShop;

		private UILabel mLblCommander;
		private UILabel mLblStrength;
		private UILabel mLblIntelligence;
		private UILabel mLblCommanderNum;
		private UILabel mLblStrengthNum;
		private UILabel mLblIntelligenceNum;
		private UILabel mLblCommanderUp;
		private UILabel mLblStrengthUp;
		private UILabel mLblIntelligenceUp;

		protected UIGrid mGrid;

		private UIButton[] mButtons;

		/// <summary>
		/// Holds every medicament record from the last update, not only the current hero's;
		/// SetItemData filters it by hero id.
		/// </summary>
		private List<HeroMedicamentValue> heroMedicamentValue;  //玩家每个英雄装备药剂的集合

		UISprite mSpLeft; //左右两侧滑动标识
		UISprite mSpRight;

		/// <summary>
		/// Fixed at -365 in Start; DragScrollView works out rightNum from it each time the list
		/// stops moving.
		/// </summary>
		private float leftNum; //初始位置
		private float rightNum; //最右侧位置

		UIListScrollView mScrollView;


		//是否第一次点开界面
		private bool isFirst = true;
		
		
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		protected override void Start()
		{
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			mModel = ModelManager.GetModel<GeneralsModel>(); 

			// Each observer added here is removed in OnDestroy with the same delegate.
			mModel.AddObserver("TurnOnMedicamentCallBack",this.UseItemCallBack);   //给药剂传递数据
			mModel.AddObserver("ResetMedicamentCallBack",this.OpenViewCallBack);    //更新表格数据
			mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);

			mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
			mScrollView.onStoppedMoving = DragScrollView;

			mListContent = UnityHelper.Get<UIListContent>(transform, "HeadPanel/ScrollView/ListContent");

			mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
			mListContent.eventHandler = OnClickHead;

			for(int i = 0;i < mGlobalModel.mHeroCollection.Count;i++)
			{
				// Index 0 is flagged selected only when no hero is selected yet; the light and
				// training flags are cleared on every entry each time the view starts.
				if(mGlobalModel.selectHero == null && i == 0)
				{
					(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = true;
				}
				(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isLight = false;
				(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
			}
			mListContent.DataProvider = mGlobalModel.mHeroCollection;
			mListContent.InvalidAnimateNow(1);

			leftNum = -365;

			mItemListContent  = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");

			mItemListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsCultureItemItemRenderer", "Generals");
			mItemListContent.EventHandler = OnClickItemHead;
			// Stays null until OpenViewCallBack, called at the end of Start, assigns the 20-slot
			// collection.
			mItemListContent.DataProvider = null;
			
			mBtnShow = UnityHelper.GetButton(transform, "Show");
			EventDelegate.Add(mBtnShow.onClick, OnClickShow);
			
			mBtnAlchemy = UnityHelper.GetButton(transform, "Alchemy");
			EventDelegate.Add(mBtnAlchemy.onClick, OnClickAlchemy);

            UnityHelper.GetLabel(mBtnAlchemy, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_lianjin");

			mBtnShop = UnityHelper.GetButton(transform, "Shop");
			EventDelegate.Add(mBtnShop.onClick, OnClickGoShop);

			UnityHelper.GetLabel(mBtnShop, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_shop");

			mLblCommander = UnityHelper.GetLabel(transform, "heroInfo/CommanderLblName");
			mLblCommander.text = XmlModel.GetLanguage("generalsHeroPopu_commander");
			mLblStrength = UnityHelper.GetLabel(transform, "heroInfo/StrengthLblName");
			mLblStrength.text = XmlModel.GetLanguage("generalsHeroPopu_intelligence");
			mLblIntelligence = UnityHelper.GetLabel(transform, "heroInfo/IntelligenceLblName");
			mLblIntelligence.text = XmlModel.GetLanguage("generalsHeroPopu_strength");

			mLblCommanderNum = UnityHelper.GetLabel(transform, "heroInfo/CommanderLbl");
			mLblStrengthNum = UnityHelper.GetLabel(transform, "heroInfo/StrengthLbl");
			mLblIntelligenceNum = UnityHelper.GetLabel(transform, "heroInfo/IntelligenceLbl");

			mLblCommanderUp = UnityHelper.GetLabel(transform , "heroInfo/num1");
			mLblStrengthUp = UnityHelper.GetLabel(transform , "heroInfo/num2");
			mLblIntelligenceUp = UnityHelper.GetLabel(transform , "heroInfo/num3");

			mGrid = UnityHelper.Get<UIGrid>(transform, "buttons");

			// The code treats indices 0 to 3 of this array as tiers C, B, A and S, in child order.
			mButtons = mGrid.gameObject.GetComponentsInChildren<UIButton>();

			for(int i =0; i<mButtons.Length;i++)
			{
				UIEventListener.Get(mButtons[i].gameObject).onClick=OnClickButton; 
			}

			heroMedicamentValue = new List<HeroMedicamentValue>();

			mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
			mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");

			mSpLeft.gameObject.SetActive(false);
			// The right arrow shows only when there are at least as many heroes as head renderers.
			mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);

			// Must come last, because it uses mButtons, the labels and mItemListContent, which are
			// all bound above.
			OpenViewCallBack(mGlobalModel.MedicamentValue);
		}
		
		protected override void OnDestroy()
		{
			if(mModel != null)
			{
				mModel.RemoveObserver("TurnOnMedicamentCallBack", this.UseItemCallBack);
				mModel.RemoveObserver("ResetMedicamentCallBack", this.OpenViewCallBack);
				mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
			}
		}

		private void DragScrollView()
		{
			// Example: bounds width 1000 gives rightNum = -(1000 - 365) = -635. A position between
			// -635 and -365 shows both arrows, one at or below -635 shows only the left arrow, and
			// one at or above -365 shows only the right arrow.
			rightNum = -(mScrollView.bounds.size.x + leftNum);
			if(mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
			{
				mSpLeft.gameObject.SetActive(true);
				mSpRight.gameObject.SetActive(true);
			}
			else if(mScrollView.transform.localPosition.x <= rightNum)
			{
				mSpLeft.gameObject.SetActive(true);
				mSpRight.gameObject.SetActive(false);
			}
			else if(mScrollView.transform.localPosition.x >= leftNum)
			{
				mSpLeft.gameObject.SetActive(false);
				mSpRight.gameObject.SetActive(true);
			} 
		}

		//更新武将装备药剂的数据  (首次打开界面 或 药剂发生变化  或 回生其他英雄)
		private void OpenViewCallBack(object data)
		{
			// When data is null, the stored records are kept and the screen is only redrawn for
			// the current hero.
			HeroMedicamentValue [] mData = data as HeroMedicamentValue [];

			if(data != null)
			{
				heroMedicamentValue = changeData(mData);   //更新各个英雄装备药剂的数据
				// Saved in the global model so that Start can replay it the next time the screen
				// opens.
				mGlobalModel.MedicamentValue = mData;   //为重进保存数据
			
				mGlobalModel.GetMedicamentInHero(mGlobalModel.MedicamentValue);
			}

			SetItemData(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero : mGlobalModel.selectHero.hero);
			SetLabelData((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.hero_id);
		}

		//使用药剂的回调
		private void UseItemCallBack (object data)
		{
			OpenViewCallBack(data);
		}

		private List<HeroMedicamentValue> changeData(HeroMedicamentValue[] mData)
		{
			// Copies the array's element references into a new list, so later changes to the list
			// do not touch the array.
			List<HeroMedicamentValue> list = new List<HeroMedicamentValue>();

			for(int i = 0;i < mData.Length;i++)   
			{
				list.Add(mData[i]);
			}

			return list;
		}

		//更新 装备药剂列表
		private void SetItemData(HeroValue value)
		{
			ListCollection mListCollection = new ListCollection();

			List<GeneralsCultureData> pos = new List<GeneralsCultureData>();

			// Slots take pos 0 to 19 in tiers of five: 0–4 C, 5–9 B, 10–14 A, 15–19 S, matching
			// the four checks below.
			for(int i=0;i<20;i++)   //设置(装不装 都是)20格药剂列表
			{
				GeneralsCultureData p = new GeneralsCultureData();
				p.pos = i;
				pos.Add(p);

				mListCollection.Add(p);
			}

			List<GeneralsCultureData> nowData = new List<GeneralsCultureData>();

			if(!heroMedicamentValue.Equals(null))
			{
				for(int i = 0;i < heroMedicamentValue.Count;i++)  //展开各个英雄的装备数据  返回被筛选出来的英雄的数据
				{
					// Every record with the current hero's id is merged, so that hero's slots can
					// come from more than one record.
					if(heroMedicamentValue[i].hero_id == ((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.hero_id))
					{
						for(int k = 0;k < heroMedicamentValue[i].array.Length;k++)
						{
							nowData.Add(heroMedicamentValue[i].array[k]);
						}
					}
				}
			}


			if(nowData.Count != 0)
			{
				for(int x = 0;x < pos.Count;x++)   //进行更新 对应位置已经装备了某种药剂的 药剂列表
				{
					for(int y = 0;y < nowData.Count;y++)
					{
						// When two entries share a pos, the later one's itemId wins.
						if(pos[x].pos == nowData[y].pos)
						{
							pos[x].itemId = nowData[y].itemId;
							mListCollection.UpdateItem(pos[x]);
						}
					}
				}
			}

			// Gives the highest slot index the hero may fill. For example, quality 3 gives
			// (3-1)*5-1 = 9, which opens slots 0 to 9. Quality 6 gives 4*5-1 = 19, quality 5 also
			// gives 19, and quality 1 gives -1.
			mModel.maxNum = (value.quality_id ==6?4: value.quality_id - 1) * 5 - 1;

			mItemListContent.DataProvider = mListCollection;
			// Passes the number of unlocked tiers, from 0 to 4.
			RefreshButtons((value.quality_id ==6?4:value.quality_id - 1));

			bool showC = false;
			bool showB = false;
			bool showA = false;
			bool showS = false;

			// Runs after RefreshButtons and overrides its isEnabled. A tier button stays enabled
			// only if one of its five slots holds an item, with the condition reading the show
			// label of mButtons[0] for every tier.
			for(int count = 0;count <= 4;count++)
			{
				var mC = (mListCollection[count]) as GeneralsCultureData;
				if(mC.itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == "")
				{
					showC = true;
					break;
				}
			}

			for(int count = 5;count <= 9;count++)
			{
				var mC = (mListCollection[count]) as GeneralsCultureData;
				if(mC.itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == "")
				{
					showB = true;
					break;
				}
			}

			for(int count = 10;count <= 14;count++)
			{
				var mC = (mListCollection[count]) as GeneralsCultureData;
				if(mC.itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == "")
				{
					showA = true;
					break;
				}
			}

			for(int count = 15;count <= 19;count++)
			{
				var mC = (mListCollection[count]) as GeneralsCultureData;
				if(mC.itemId != 0 && UnityHelper.GetLabel(mButtons[0].gameObject, "show").text == "")
				{
					showS = true;
					break;
				}
			}

			mButtons[0].isEnabled = showC;
			mButtons[1].isEnabled = showB;
			mButtons[2].isEnabled = showA;
			mButtons[3].isEnabled = showS;
		}

		//根据武将突破的情况 更新底部按钮
		protected void RefreshButtons (int num)
		{
			for(int i = 0; i < mButtons.Length; i++)
			{
				// Example: num 2 enables buttons 0 and 1, clears their show text and shows their
				// sprite. Buttons 2 and 3 are disabled, their sprite is hidden, and they show the
				// open text formatted with A and S.
				UnityHelper.GetLabel(mButtons[i].gameObject, "Sprite/Label").text = XmlModel.GetLanguage("generalsHeroPopu_clear");

				if(i < num)   //i是0.1.2.3   num是1.2.3.4
				{
					mButtons[i].isEnabled = true;
					UnityHelper.GetLabel(mButtons[i].gameObject, "show").text = "";
					UnityHelper.GetSprite(mButtons[i].gameObject, "Sprite").gameObject.SetActive(true);
				}
				else
				{
					mButtons[i].isEnabled = false;
					string tierName = "";
					switch( i )   //i是0.1.2.3   num是1.2.3.4
					{
					case 0:
						tierName = "C";
						break;
					case 1:
						tierName = "B";
						break;
					case 2:
						tierName = "A";
						break;
					case 3:
						tierName = "S";
						break;
					}
					UnityHelper.GetLabel(mButtons[i].gameObject, "show").text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_open"), tierName);
					UnityHelper.GetSprite(mButtons[i].gameObject, "Sprite").gameObject.SetActive(false);
				}
			}
		}

		//清空点击的按钮对应的药剂格中的数据  以达到重设（清除）该药剂格的效果
		private void OnClickButton(GameObject go)
		{
			if(!go.Equals(null))
			{
				AudioManager.PlayButtonSound();
				// pos becomes the tier's last slot index; a button name not listed here leaves it
				// at 0.
				int pos = 0;
				switch( go.name ){
				case "Btn_C":
					pos = 4;
					break;
				case "Btn_B":
					pos = 9;
					break;
				case "Btn_A":
					pos = 14;
					break;
				case "Btn_S":
					pos = 19;
					break;
				}
	
				// The confirmation appears only while this setting is on; only answer 1 goes on to
				// the reset.
				if(SettingConfig.isGoldReProduce)  //是否弹出提示框
				{
					bool isSelect = SettingConfig.isGoldReProduce;
					// Turns pos into a tier number: 4 gives 1, and integer division gives 9/4 = 2,
					// 14/4 = 3 and 19/4 = 4.
					string opDesc = string.Format(XmlModel.GetLanguage("generalsHeroPopu_medicainReset") , pos == 4 ? 1 : pos / 4);
					string contentLable = "";
					int btnDesc = 3;

					GoldAlert.Show(isSelect, opDesc, contentLable, btnDesc, null, new CloseEventHandler(
						delegate(int detail) {
							if (detail == 1)
							{
								CheckReSet(pos);
							}
						}
					));	
				}
				else
				{
					CheckReSet(pos);
				}
			}
		}

		private void CheckReSet(int pos){
			// The 50-gold check is made here before the request is sent. The result comes back
			// through the ResetMedicamentCallBack observer, not as a return value.
			if(mGlobalModel.User.gold >= 50)
			{				
				mModel.ResetMedicament((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue :mGlobalModel.selectHero).hero.hero_id, pos);  //进行号码的发送
			}
			else     //not 50 gold
			{
				// Answer 1 opens the Pay module; any other answer just closes the alert.
				var mAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, 
					delegate(int detail) {
						if (detail == 1)
						{
							ModuleManager.Show("Pay", false);
						}
					}
					, "com_confirm", "com_cancel");
				
				mAlert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}

		//选择英雄头
		private void OnClickHead(string type, object data)
		{
			if(type == "clickHead")
			{
				// Set so that SetLabelData shows the new hero's bonuses without the change
				// animation.
				isFirst = true;

				AudioManager.PlaySound("switch_interface");
				GeneralsItemValue value = (GeneralsItemValue)data;
				mModel.UpdateSelected(value);  //更新选择（动作）的英雄
				// SetItemData takes quality from value.hero but picks slot records by
				// mGlobalModel.selectHero, so the global selection must already point at this
				// hero.
				SetItemData(value.hero);
				SetLabelData(value.hero.hero_id);
			}
		}
		

		
		//打开头像点击界面   
		private void OnClickItemHead(string type, object data)
		{
			GeneralsCultureData cuture = data as GeneralsCultureData;
			
			// Only slots up to maxNum open the popup. A maxNum of 0 blocks every slot, and a
			// negative maxNum also blocks every slot.
			if(mModel.maxNum != 0 && mModel.maxNum >= cuture.pos )
				GeneralsCulturePopup.Show(cuture, transform );
		}

		//突破加成展示
		private void OnClickShow()
		{
			AudioManager.PlayButtonSound();
			LabelScrollPopup.Show( XmlModel.GetLanguage("generalsHeroPopu_cultureDecs"), XmlModel.GetLanguage( "generalsHeroPopu_cultureTitle"),null ,true);
		}
		
		//打开热血炼金
		private void OnClickAlchemy()
		{
			AudioManager.PlayButtonSound();

			XmlBuild build = XmlModel.Get("XmlBuild",23000004) as XmlBuild;
			// The level needed comes from the open_point field of this XmlBuild record; below it,
			// the screen shows a notice and does not open.
			if (mGlobalModel.User.level < build.open_point )
			{
				LabelAlert.Show( build.name + string.Format(XmlModel.GetLanguage("19_1"), build.open_point) , null );
				return;
			}


			ModuleManager.Show("Alchemy",false);
		}
		
		//打开商店
		private void OnClickGoShop()
		{
			AudioManager.PlayButtonSound();
			ModuleManager.Show("Shop", false);
		}
		
		private void SetLabelData(int id)
		{
			// Fetches the hero's base stats from the XmlHero record for this id.
			XmlHero mData = XmlModel.Get("XmlHero",id) as XmlHero;

			int[] bonuses = new int[]{0, 0, 0};

			if(!mItemListContent.DataProvider.Equals(null))
			{
				for(int i = 0; i < mItemListContent.DataProvider.Count; i++)
				{
					if(((mItemListContent.DataProvider[i]) as GeneralsCultureData).itemId != 0)
					{
						XmlEquip add = XmlModel.Get("XmlEquip",(((mItemListContent.DataProvider[i]) as GeneralsCultureData)).itemId) as XmlEquip;
						// contains_content is split on '_'. Field 1 picks the bonus type and field
						// 2 is the amount, so "x_2_15" adds 15 to bonuses[1]. Types other than 1,
						// 2 and 3 are ignored.
						string[] addData = add.contains_content.Split('_');
						switch( addData[1] )
						{
						case "1":
							bonuses[0] += int.Parse(addData[2]);
							break;
						case "2":
							bonuses[1] += int.Parse(addData[2]);
							break;
						case "3":
							bonuses[2] += int.Parse(addData[2]);
							break;
						}
					}
				}
			}



			// Each base value goes through SLGMath.Total with the current hero's quality and star.
			// The commander's plus shows bonuses[1] (type 2), strength shows bonuses[2] (type 3),
			// and intelligence shows bonuses[0] (type 1).
			mLblCommanderNum.text = SLGMath.Total(mData.commander, (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.quality_id,0,(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.star).ToString();
			mLblCommanderUp.text = "+" + bonuses[1].ToString();
			
			mLblStrengthNum.text = SLGMath.Total(mData.strength, (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.quality_id,0,(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.star).ToString();
			mLblStrengthUp.text = "+" + bonuses[2].ToString();
			
			mLblIntelligenceNum.text = SLGMath.Total(mData.intelligence, (mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.quality_id,0,(mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.star).ToString();
			mLblIntelligenceUp.text = "+" + bonuses[0].ToString();

			// Animates only after a medicament change, not on first open or after a head click.
			// The label chosen follows the type of mModel.mCurUseCulture, with the same mapping as
			// above.
			if(!isFirst)
			{
				if(mModel.mCurUseCulture.itemId != 0)   //一开始 每个格子是否装饰药剂
				{
					XmlEquip cultureC = XmlModel.Get("XmlEquip", mModel.mCurUseCulture.itemId) as XmlEquip;  //本来是装饰了药剂的
					string[] arrayC = cultureC.contains_content.Split('_');

					switch(arrayC[1])
					{
					case "2":
						LabelAnimation(mLblCommanderUp, bonuses[1], "+");
						break;
					case "3":
						LabelAnimation(mLblStrengthUp, bonuses[2], "+");
						break;
					case "1":
						LabelAnimation(mLblIntelligenceUp, bonuses[0], "+");
						break;
					}
				}
			}
			// Cleared here, so the next call, normally from a medicament update, may animate.
			isFirst = false;
		}

		private void LabelAnimation(UILabel label, int num, string str)
		{
			// Counts the label up to num over 0.8 seconds. The label then jumps to scale 2,
			// shrinks to 0.8 over 0.3 seconds and settles at 1 over 0.1 seconds, and the
			// onFinished handler is added as one-shot.
			UITweenNumber.Begin(label, num, 0.8f, str, true);
			label.transform.localScale = new Vector3(2f, 2f, 0.8f);
			var tween = TweenScale.Begin(label.gameObject, 0.3f, new Vector3(0.8f,0.8f,1));
			tween.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tween.onFinished, ()=>{
				tween = TweenScale.Begin(label.gameObject, 0.1f, Vector3.one);
				tween.method = UITweener.Method.EaseOut;
			}, true);
		}

		private void OpenHeroDetail(object data){
			// Opens the hero popup for the current hero; FireHeroBack redraws the slots and labels
			// when it reports back.
			GeneralsHeroPopup.Show(mModel.mCurHeroItem,
				mGlobalModel.selectHero == null ? 
				mGlobalModel.mHeroCollection[0] as GeneralsItemValue : 
				mGlobalModel.selectHero, null, true, FireHeroBack);
		}
		private void FireHeroBack(object data){
			SetItemData((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero);
			SetLabelData((mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero).hero.hero_id);
		}

	}
	
}
