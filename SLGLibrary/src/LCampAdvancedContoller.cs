/*
 * Drives the camp advancement screen: it lists heroes that can still be advanced, shows the
 * selected hero's stat gains, level and medal needs, and sends an advance request. Start wires the
 * widgets, then either requests medal data or passes cached data to GetMedalCallBack, which
 * rebuilds the list through UpdateData and draws the first hero with heroShow. Clicking a head
 * goes through OnClickHead to UpdateSelected and heroShow. When the camp model posts CampUpLevel,
 * UpdateViewInfo raises the hero's quality in the global hero list, re-checks its readiness and
 * plays the quality effect. mValue, mListData and mCurHeroData are shared by all of these and must
 * be set before heroShow reads them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
	class LCampAdvancedContoller:LSharpBehaviour
	{
		/// <summary>
		/// Sprite prefixes for the advancement effect, indexed by quality_id - 1 after an advance:
		/// quality 1 maps to "d_" and quality 5 to "s_".
		/// </summary>
		public static string[] QulityStr = new string[]{"d_", "c_", "b_", "a_", "s_", "ss_"};
		private GlobalModel mGlobalModel;
		private CampModel mModel;
		private GeneralsModel mGeneralsModel;
		private UIListScrollView mScrollView;
		private UIButton mBtnAdvanced;
		private UILabel mLblAdvanced;

		private UIListContent mListContent;
		private GeneralsItemValue mCurHeroData;
		private ListCollection mListData;

		private UILabel mLblHeroLevel;
		private UILabel mLblMat1;
		private UILabel mLblMat2;
		private UILabel mLblMat3;
		private UILabel mLblCommand;
		private UILabel mLblForce;
		private UILabel mLblIntelligence;
		private CampProgressBarComponent mComponent1;
		private CampProgressBarComponent mComponent2;
		private CampProgressBarComponent mComponent3;
		private CampProgressBarComponent mComponent4;
		private CampProgressBarComponent mComponent5;
		private CampProgressBarComponent mComponent6;
		private CampProgressBarComponent mComponent7;
		private CampProgressBarComponent mComponent8;
		private CampProgressBarComponent mComponent9;
		private MedalValue mValue;

		private UILabel mLblUpLimit;
		private UILabel mLblNull;
		private UIAnimation mSprEffect;
		/// <summary>
		/// Set by UpdateViewInfo just before heroShow so the three attribute labels play
		/// NumAnimation once; heroShow clears it again.
		/// </summary>
		private bool isTranningSuc=false;
		private UISprite mSpLeft;
		private UISprite mSpRight;

		/// <summary>
		/// X threshold for the scroll view, set to -365 in Start; DragScrollView derives rightNum
		/// from it and the list bounds to decide which arrow sprites show.
		/// </summary>
		private float leftNum;
		private float rightNum;
		private UILabel mLblQualityNow;
		private UILabel mLblQualityNext;
		private UIHeroBodyItemRenderer mBody;
		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
		}

		/// <summary>
		/// Widgets and observers are set up before any data arrives, and mValue and mListData are
		/// created before the medal branch because GetMedalCallBack may run from here at once when
		/// the camp model already holds medal data.
		/// </summary>
		protected override void Start()
		{
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.isInCamp = true;
			mModel = ModelManager.GetModel<CampModel>();
			mModel.AddObserver("CampUpLevel",UpdateViewInfo);
			mModel.AddObserver("GetMedals", GetMedalCallBack);
			mGeneralsModel= ModelManager.GetModel<GeneralsModel>();
			mBtnAdvanced = UnityHelper.GetButton(transform,"Up");
			EventDelegate.Add(mBtnAdvanced.onClick, ClickAdanced);
			mLblAdvanced = UnityHelper.GetLabel(mBtnAdvanced.transform,"Label");
			mLblAdvanced.text = XmlModel.GetLanguage("city_jin");
			mBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform,"heroDesc/left/Body");
			mLblQualityNow =UnityHelper.GetLabel(transform, "heroDesc/left/NowQuality");
			mLblQualityNext =UnityHelper.GetLabel(transform, "heroDesc/left/NextQuality");
			mLblHeroLevel =UnityHelper.GetLabel(transform,"heroDesc/left/heroLevel");
			mLblMat1 = UnityHelper.GetLabel(transform,"heroDesc/left/cailiao1");
			UIEventListener.Get(mLblMat1.gameObject).onClick = ClickShowMat1;
			mLblMat2 =UnityHelper.GetLabel(transform,"heroDesc/left/cailiao2");
			UIEventListener.Get(mLblMat2.gameObject).onClick = ClickShowMat2;
			mLblMat3 = UnityHelper.GetLabel(transform,"heroDesc/left/cailiao3");
			UIEventListener.Get(mLblMat3.gameObject).onClick = ClickShowMat3;
			mLblCommand = UnityHelper.GetLabel(transform,"heroDesc/right/command");
			mLblForce = UnityHelper.GetLabel(transform,"heroDesc/right/strence");
			mLblIntelligence = UnityHelper.GetLabel(transform,"heroDesc/right/intellect");
			mLblUpLimit = UnityHelper.GetLabel(transform,"heroDesc/left/title");
			mLblUpLimit.text = XmlModel.GetLanguage("camp_upLimit");

			mLblNull = UnityHelper.GetLabel(transform,"null");
			mLblNull.text = XmlModel.GetLanguage("camp_null");
			mComponent1 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/1");
			mComponent2 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/2");
			mComponent3 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/3");
			mComponent4 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/4");
			mComponent5 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/5");
			mComponent6 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/6");
			mComponent7 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/7");
			mComponent8 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/8");
			mComponent9 =UnityHelper.Get<CampProgressBarComponent>(transform,"heroDesc/right/9");
			mSpLeft = UnityHelper.GetSprite(transform,"HeadPanel/left");
			mSpRight = UnityHelper.GetSprite(transform,"HeadPanel/right");
			// Only the left arrow is hidden here; UpdateData sets the right arrow once the list is
			// filled, and DragScrollView sets both after scrolling.
			mSpLeft.gameObject.SetActive(false);
			mScrollView = UnityHelper.Get<UIListScrollView>(transform,"HeadPanel/ScrollView");
			mScrollView.onStoppedMoving=DragScrollView;
			mListContent = UnityHelper.Get<UIListContent>(transform,"HeadPanel/ScrollView/ListContent");
			mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer","Generals");
			mListContent.eventHandler = OnClickHead;
			leftNum = -365;
			mSprEffect = UnityHelper.GetObject(transform,"HeadPanel/ScrollView/Effect").GetComponent<UIAnimation>();
			mSprEffect.gameObject.SetActive(false);
			// The (27,37) offset is the same one OnClickHead adds to a clicked head's position, so
			// the effect lands in the same spot relative to a head either way.
			mSprEffect.transform.localPosition = new Vector3(27,37,0);
			mValue = new MedalValue();
			mListData = new ListCollection();

			// With no cached data the model is asked for it and the GetMedals observer later calls
			// GetMedalCallBack; otherwise the cached value is used right away.
			if(mModel.MedalData==null){
				mModel.GetMedal();
			}else{
				GetMedalCallBack(mModel.MedalData);
			}
			RemoveFlag();
		}
		
		/// <summary>
		/// Unregisters both observers so the model no longer calls into this view, and clears the
		/// isInCamp flag set in Start; the null checks cover a destroy before Start has run.
		/// </summary>
		protected override void OnDestroy()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver("CampUpLevel",UpdateViewInfo);
				mModel.RemoveObserver("GetMedals", GetMedalCallBack);
			}
			if (mGlobalModel != null)
			{
                mGlobalModel.isInCamp = false;
			}
		}

		/// <summary>
		/// Clears the marker on the camp building in the city and resets isHeroUp; if no building
		/// named Camp is found, nothing changes.
		/// </summary>
		private void RemoveFlag(){
			UIHomeBuild build = HomeController.GetBuildByName("Camp");
			if(null!=build){
				CityController.RemoveFlag(build.transform);
				mGlobalModel.isHeroUp=false;
			}
		}

		/// <summary>
		/// Shows the arrows by scroll position. Example: with leftNum -365 and a bounds width of
		/// 1000, rightNum is -635; an x between -635 and -365 shows both arrows, x at or below -635
		/// only the left one, and x at or above -365 only the right one.
		/// </summary>
		private void DragScrollView(){
			rightNum = -(mScrollView.bounds.size.x + leftNum);
			if(mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum){
				mSpLeft.gameObject.SetActive(true);
				mSpRight.gameObject.SetActive(true);
			}else{
				if(mScrollView.transform.localPosition.x <= rightNum){
					mSpLeft.gameObject.SetActive(true);
					mSpRight.gameObject.SetActive(false);
				}else if(mScrollView.transform.localPosition.x >= leftNum){
					mSpLeft.gameObject.SetActive(false);
					mSpRight.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Handles CampUpLevel with a MedalValue as data; both the model's cache and mValue take
		/// it, so later readiness checks use the counts delivered with the event.
		/// </summary>
		private void UpdateViewInfo(object data)
		{
			isTranningSuc=true;
			mModel.MedalData = data as MedalValue;
			mValue = data as MedalValue;
			for (int i = 0; i < mGlobalModel.Heros.Count; i++)
			{
				if (mGlobalModel.Heros[i].hero_id == mModel.mHeroId)
				{
					GeneralsItemValue tmp = new GeneralsItemValue();
					// Quality is raised in place on the hero in the global list, and any new
					// talent ids from the model are then appended to it.
					mGlobalModel.Heros[i].quality_id += 1;
					// New talent ids are joined with '_': an empty talent_id_arr with new talents
					// 7 and 9 becomes "7_9", while "3" with new talent 7 becomes "3_7".
					if(null!=mModel.newTalent&&mModel.newTalent.Count>0){
						if(mGlobalModel.Heros[i].talent_id_arr==""){
							mGlobalModel.Heros[i].talent_id_arr+=mModel.newTalent[0];
						}else{
							mGlobalModel.Heros[i].talent_id_arr+="_"+mModel.newTalent[0];
						}
						if(mModel.newTalent.Count>1){
							for(int b=1;b<mModel.newTalent.Count;b++){
								mGlobalModel.Heros[i].talent_id_arr+="_"+mModel.newTalent[b];
							}
						}
					}
					tmp.hero = mGlobalModel.Heros [i];
					// heroShow runs while isTranningSuc is true, so the attribute labels animate
					// for this refresh only.
					heroShow(tmp);
					mCurHeroData = tmp;
		
					mListData.UpdateItem(mCurHeroData);
				}
			}

			// Readiness (isHong) is recomputed for the advanced hero against the XmlProgressive
			// row of its new quality and the new medal counts, so its head shows whether the next
			// step is possible.
			for (int i = 0; i < mListData.Count; i++) {
				if((mListData[i] as GeneralsItemValue).hero.hero_id==mModel.mHeroId)
				{
					XmlHero xml =XmlModel.Get("XmlHero", (mListData[i] as GeneralsItemValue).hero.hero_id) as XmlHero;
					XmlProgressive xmlPro = XmlModel.Get("XmlProgressive", (mListData[i] as GeneralsItemValue).hero.quality_id) as XmlProgressive;
					string[] mat = GetNeedLimitData(xml,xmlPro);
					GeneralsItemValue value  = mListData[i] as GeneralsItemValue;
					value.isHong = ((mCurHeroData.hero.level >= xmlPro.need_lv)
						&&(mValue.copper_medal>=int.Parse(mat[0].Split('_')[1]))
						&&(mValue.sliver_medal>=int.Parse(mat[1].Split('_')[1]))
						&&(mValue.gold_medal>=int.Parse(mat[2].Split('_')[1]))) 
							? true : false;
					mListData.UpdateItem(mListData[i] as GeneralsItemValue);
					break;
				}
			}

			// Keeps the generals model's selection on the hero that was just advanced.
			for(int a=0;a<mGlobalModel.mHeroCollection.Count;a++){
				if((mGlobalModel.mHeroCollection[a] as GeneralsItemValue).hero.hero_id==mCurHeroData.hero.hero_id){
					mGeneralsModel.UpdateSelected(mGlobalModel.mHeroCollection[a] as GeneralsItemValue);
					break;
				}
			}

			mSprEffect.gameObject.SetActive(true);
			// Picks effect frames for the new quality: after advancing to quality 3 the index is
			// 2, giving "b_".
			mSprEffect.prefix = QulityStr[mCurHeroData.hero.quality_id - 1];
			mSprEffect.RebuildSpriteList();
			mSprEffect.Play();
			// The timer handler hides the effect again through UpdateEffect.
			UpdateManager.GetInstance().AddTimerHandler(UpdateEffect, 1, 1);
			TalentShowPopup.Show();
			AudioManager.PlaySound("hero_up");
		}

		/// <summary>
		/// Hides the effect sprite; if the effect object is already gone, it unregisters itself
		/// instead.
		/// </summary>
		private void UpdateEffect ()
		{
			if (mSprEffect == null || mSprEffect.gameObject == null)
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEffect);
				return;
			}
			mSprEffect.gameObject.SetActive(false);
		}

		/// <summary>
		/// Serves both the GetMedals event and the cached path from Start: the list is rebuilt
		/// first because UpdateData picks mCurHeroData, which heroShow then draws.
		/// </summary>
		private void GetMedalCallBack(object data){
			mValue = data as MedalValue;
			UpdateData(mGlobalModel.Heros);
			heroShow(mCurHeroData);
		}

		/// <summary>
		/// Only heroes with status above 0 and quality_id below 5 are listed, sorted by level from
		/// high to low. Heroes meeting the level need and all three medal needs come first with
		/// isHong set, and the rest follow; each group keeps the level order. The first entry
		/// becomes selected and current, and with no entries mCurHeroData keeps its previous value.
		/// </summary>
		private void UpdateData(List<HeroValue> heros){
			List<GeneralsItemValue> heroList = new List<GeneralsItemValue>();
			List<GeneralsItemValue> notReadyList = new List<GeneralsItemValue>();
			mListData.Clear();
			for (int i=0;i<heros.Count;i++){
				if(heros[i].status>0 && heros[i].quality_id<5){
					GeneralsItemValue value = new GeneralsItemValue ();
					value.hero = heros[i];
					value.isSelected = false;
					value.isDrag= false;
					heroList.Add(value);
				}
			}
			
			heroList.Sort(delegate(GeneralsItemValue left, GeneralsItemValue right) { return right.hero.level.CompareTo(left.hero.level); });
			for (int i = 0; i < heroList.Count; i++) {
				XmlHero xml = XmlModel.Get("XmlHero", heroList [i].hero.hero_id) as XmlHero;
				XmlProgressive xmlPro = XmlModel.Get("XmlProgressive", heroList[i].hero.quality_id) as XmlProgressive;
				
				// Each needs entry is parsed by its second '_'-separated field, so an entry whose
				// second field is 30 requires 30 medals; index 0 is checked against copper, 1
				// against silver and 2 against gold.
				string[] mat = GetNeedLimitData(xml,xmlPro);
				if (heroList[i].hero.level >= xmlPro.need_lv){
					if(mValue.copper_medal>= int.Parse(mat[0].Split('_')[1])){
						if(mValue.sliver_medal>=int.Parse(mat[1].Split('_')[1])){
							if(mValue.gold_medal>=int.Parse(mat[2].Split('_')[1])){
								heroList[i].isHong = true;
								mListData.Add(heroList[i]);
								continue;
							}
						}
					}
				}
				heroList[i].isHong = false;
				notReadyList.Add(heroList[i]);
			}
			for(int i=0;i<notReadyList.Count;i++){
				mListData.Add(notReadyList[i]);
			}
			
			if (mListData != null && mListData.Count > 0){
				(mListData[0] as GeneralsItemValue).isSelected=true;
				mCurHeroData = mListData[0] as GeneralsItemValue;
			}
			mListContent.DataProvider = mListData;
			mSpRight.gameObject.SetActive((mListContent.DataProvider.Count>=mListContent.childrenCount));
		}

		//展示材料
		private void ClickShowMat1(GameObject go){
			ItemDescPopup.Show(13,null,1);
		}
		private void ClickShowMat2(GameObject go){
			ItemDescPopup.Show(14,null,1);
		}
		private void ClickShowMat3(GameObject go){
			ItemDescPopup.Show(15,null,1);
		}

		/// <summary>
		/// Stat gains come from comparing GetAllDataTypeNum for the hero and for a clone with
		/// quality_id one higher, so the shown hero is not changed. A null value or a hero_id of 0
		/// or below skips the drawing, removes the button flag and shows the empty label instead of
		/// the body.
		/// </summary>
		private void heroShow(GeneralsItemValue value)
		{
			if (value != null&&value.hero.hero_id>0) {
				XmlHero xml = XmlModel.Get("XmlHero", value.hero.hero_id) as XmlHero;
				XmlProgressive xmlPro = XmlModel.Get("XmlProgressive", value.hero.quality_id) as XmlProgressive;
				HeroValue tmpNext = value.hero.Clone ();
				tmpNext.quality_id += 1;
				List<float> lstAllnumOld = mGlobalModel.GetAllDataTypeNum(value.hero);
				List<float> lstAllnumAfter = mGlobalModel.GetAllDataTypeNum(tmpNext);

				// Each line reads old plus gain, both floored, with the gain in green: old 1234.7
				// and new 1300.2 give "1234[00ff55]+65[-]".
				float numTotaladdjin = lstAllnumAfter[0] - lstAllnumOld[0];
				string totalStrjin = Mathf.FloorToInt(lstAllnumOld[0]).ToString()+"[00ff55]+";
				totalStrjin +=Mathf.FloorToInt(numTotaladdjin).ToString()+"[-]";
				
				float numTotaladdAttjin = lstAllnumAfter[1] - lstAllnumOld[1];
				string totalStrAttjin =Mathf.FloorToInt(lstAllnumOld[1]).ToString()+"[00ff55]+";
				totalStrAttjin +=Mathf.FloorToInt(numTotaladdAttjin).ToString()+"[-]";
				
				float numTotaladdCatjin = lstAllnumAfter[2] - lstAllnumOld[2];
				string totalStrCatjin =Mathf.FloorToInt(lstAllnumOld[2]).ToString()+"[00ff55]+";
				totalStrCatjin +=Mathf.FloorToInt(numTotaladdCatjin).ToString()+"[-]";
				
				float numTotaladdFangjin = lstAllnumAfter[3] - lstAllnumOld[3];
				string totalStrFangjin =Mathf.FloorToInt(lstAllnumOld[3]).ToString()+"[00ff55]+";
				totalStrFangjin +=Mathf.FloorToInt(numTotaladdFangjin).ToString()+"[-]";
				
				float numTotaladdBingJin = lstAllnumAfter[4] - lstAllnumOld[4];
				string totalStrBingjin =Mathf.FloorToInt(lstAllnumOld[4]).ToString()+"[00ff55]+";
				totalStrBingjin +=Mathf.FloorToInt(numTotaladdBingJin).ToString()+"[-]";
				
				float numTotaladdZhongJin = lstAllnumAfter[5] - lstAllnumOld[5];
				string totalStrZhongjin =Mathf.FloorToInt(lstAllnumOld[5]).ToString()+"[00ff55]+";
				totalStrZhongjin +=Mathf.FloorToInt(numTotaladdZhongJin).ToString()+"[-]";
				
				float numTotaladdMingZhongJin = lstAllnumAfter[6] - lstAllnumOld[6];
				string totalStrMingzhongjin =Mathf.FloorToInt(lstAllnumOld[6]).ToString()+"[00ff55]+";
				totalStrMingzhongjin +=Mathf.FloorToInt(numTotaladdMingZhongJin).ToString()+"[-]";
				
				float numTotaladdShanjin = lstAllnumAfter[7] - lstAllnumOld[7];
				string totalStrShanjin =Mathf.FloorToInt(lstAllnumOld[7]).ToString()+"[00ff55]+";
				totalStrShanjin +=Mathf.FloorToInt(numTotaladdShanjin).ToString()+"[-]";
				
				float numTotaladdBaojin = lstAllnumAfter[8] - lstAllnumOld[8];
				string totalStrBaojin =Mathf.FloorToInt(lstAllnumOld[8]).ToString()+"[00ff55]+";
				totalStrBaojin +=Mathf.FloorToInt(numTotaladdBaojin).ToString()+"[-]";
				//统帅
				mLblCommand.text = SLGMath.Total(xml.commander, value.hero.quality_id, 0, value.hero.star).ToString();
				mLblCommand.text += "[00ff00]+" + SLGMath.SubTotal(xml.commander, value.hero.quality_id, 0, value.hero.star);
				mLblCommand.text += "[-]";
				//武力
				mLblForce.text = SLGMath.Total(xml.strength, value.hero.quality_id, 0, value.hero.star).ToString();
				mLblForce.text += "[00ff00]+" + SLGMath.SubTotal(xml.strength, value.hero.quality_id, 0, value.hero.star);
				mLblForce.text += "[-]";
				//智力
				mLblIntelligence.text = SLGMath.Total(xml.intelligence, value.hero.quality_id, 0, value.hero.star).ToString();
				mLblIntelligence.text += "[00ff00]+" + SLGMath.SubTotal(xml.intelligence, value.hero.quality_id, 0, value.hero.star);
				mLblIntelligence.text += "[-]";

				if(isTranningSuc){
					NumAnimation(mLblCommand);
					NumAnimation(mLblForce);
					NumAnimation(mLblIntelligence);
					isTranningSuc=false;
				}
				// The current level is red when below need_lv and white otherwise, followed by the
				// required level.
				mLblHeroLevel.text = "LV "+(value.hero.level < xmlPro.need_lv ? "[ff0000]" : "[ffffff]")+value.hero.level;
				mLblHeroLevel.text+="[-]/";
				mLblHeroLevel.text += "[fef76f]" + xmlPro.need_lv + "[-]";
				string[] mat = GetNeedLimitData(xml,xmlPro);
				mLblMat1.text = mValue.copper_medal.ToString();
				mLblMat1.text += " /[fef76f]"+ mat[0].Split('_')[1] +"[-]";
				mLblMat2.text = mValue.sliver_medal.ToString();
				mLblMat2.text += " /[fef76f]"+ mat[1].Split('_')[1] +"[-]";
				mLblMat3.text = mValue.gold_medal.ToString();
				mLblMat3.text += " /[fef76f]"+ mat[2].Split('_')[1] +"[-]";
				// At quality 5 the level line is replaced by the camp_high text; the medal lines
				// above keep what was already written.
				if (value.hero.quality_id == 5) {
					mLblHeroLevel.text = "[ff0000]" + XmlModel.GetLanguage("camp_high") ;
					mLblHeroLevel.text +="[-]";
				}
				mBody.Data = value;
				// QUALITY is read at quality_id and quality_id + 1, so the table needs an entry
				// one past the highest quality shown.
				mLblQualityNow.text = XmlHero.QUALITY[value.hero.quality_id];
				mLblQualityNext.text =XmlHero.QUALITY[value.hero.quality_id+1];
				// The button flag follows the same level and medal test used in UpdateData, but
				// reads the level from mCurHeroData rather than value; OnClickHead calls
				// UpdateSelected first, so both are the same hero on that path.
				if(mCurHeroData.hero.level >= xmlPro.need_lv
					&&mValue.copper_medal>= int.Parse(mat[0].Split('_')[1])
					&&mValue.sliver_medal>=int.Parse(mat[1].Split('_')[1])
					&&mValue.gold_medal>=int.Parse(mat[2].Split('_')[1])){

					CheckAddFlag();
				}else{
					RemoveCurFlag();
				}
				// Bars take the old and new values against fixed maxima: 180000 for the first four
				// stats, 600000 for the fifth and 5000 for the last four.
				mComponent1.SetData (lstAllnumOld [0], 180000, lstAllnumAfter [0], 180000, XmlModel.GetLanguage("camp_att"),totalStrjin, mBtnAdvanced.isEnabled);
				mComponent2.SetData (lstAllnumOld [1], 180000, lstAllnumAfter [1], 180000, XmlModel.GetLanguage("camp_cat"), totalStrAttjin, mBtnAdvanced.isEnabled);
				mComponent3.SetData (lstAllnumOld [2], 180000, lstAllnumAfter [2], 180000, XmlModel.GetLanguage("camp_hit"), totalStrCatjin, mBtnAdvanced.isEnabled);
				mComponent4.SetData (lstAllnumOld [3], 180000, lstAllnumAfter [3], 180000, XmlModel.GetLanguage("camp_yu"), totalStrFangjin, mBtnAdvanced.isEnabled);

				mComponent5.SetData (lstAllnumOld [4], 600000, lstAllnumAfter [4], 600000, XmlModel.GetLanguage("camp_bing"), totalStrBingjin, mBtnAdvanced.isEnabled);
				mComponent6.SetData (lstAllnumOld [5], 5000, lstAllnumAfter [5], 5000, XmlModel.GetLanguage("camp_mingzhong"), totalStrZhongjin, mBtnAdvanced.isEnabled);
				mComponent7.SetData (lstAllnumOld [6], 5000, lstAllnumAfter [6], 5000, XmlModel.GetLanguage("camp_shan"), totalStrMingzhongjin, mBtnAdvanced.isEnabled);
				mComponent8.SetData (lstAllnumOld [7], 5000, lstAllnumAfter [7], 5000, XmlModel.GetLanguage("camp_bao"), totalStrShanjin, mBtnAdvanced.isEnabled);
				mComponent9.SetData (lstAllnumOld [8], 5000, lstAllnumAfter [8], 5000, XmlModel.GetLanguage("camp_fang"), totalStrBaojin, mBtnAdvanced.isEnabled);

			}else{
				RemoveCurFlag();
			}
			mBody.gameObject.SetActive (value != null);
			mLblUpLimit.gameObject.SetActive(value!=null);
			mLblNull.gameObject.SetActive(value==null);
		}

		/// <summary>
		/// Chooses the needs string by the hero's star: stars 1 to 3 share need_resource_s3, while
		/// stars 4 to 7 each have their own column, and the string is split on '|'. For any other
		/// star the result is three null entries.
		/// </summary>
		private  string[] GetNeedLimitData(XmlHero xml , XmlProgressive xmlPro){
			string[] mat = new string[3];
			switch (xml.star) {
			case 1:
			case 2:
			case 3:
				mat = xmlPro.need_resource_s3.Split('|');
				break;
			case 4:
				mat = xmlPro.need_resource_s4.Split('|');
				break;
			case 5:
				mat = xmlPro.need_resource_s5.Split('|');
				break;
			case 6:
				mat = xmlPro.need_resource_s6.Split('|');
				break;
			case 7:
				mat = xmlPro.need_resource_s7.Split('|');
				break;
			};
			return mat;
		}

		/// <summary>
		/// Pops a label from scale 2 down to 0.8 over 0.3 s, then a one-shot onFinished handler
		/// settles it back to 1 over 0.1 s.
		/// </summary>
		private void NumAnimation(UILabel label){
			label.transform.localScale = new Vector3(2f,2f,0.8f);
			TweenScale tween = TweenScale.Begin(label.gameObject, 0.3f,new Vector3(0.8f,0.8f,1f));
			tween.method = UITweener.Method.EaseIn;
			EventDelegate.Add (tween.onFinished, delegate() {
				tween = TweenScale.Begin(label.gameObject, 0.1f, Vector3.one);
				tween.method = UITweener.Method.EaseOut;
			}, true);
		}

		/// <summary>
		/// Checks run in order: no current hero, quality already at 5 or more, level below need_lv,
		/// then any medal short. A shortage opens a confirm dialog whose detail 1 opens the Shop
		/// window. Only when all checks pass is requestAdvaceHero called; the view itself changes
		/// when CampUpLevel reaches UpdateViewInfo.
		/// </summary>
		private void ClickAdanced(){
			if (mCurHeroData == null){
				LabelAlert.Show(XmlModel.GetLanguage("camp_null"));
				return;
			}
			if (mCurHeroData.hero.quality_id < 5){
				XmlHero xml = XmlModel.Get("XmlHero", mCurHeroData.hero.hero_id) as XmlHero;
				XmlProgressive xmlPro = XmlModel.Get("XmlProgressive", mCurHeroData.hero.quality_id) as XmlProgressive;
				
				string[] mat = GetNeedLimitData(xml,xmlPro);
			
				if (mCurHeroData.hero.level < xmlPro.need_lv){
					LabelAlert.Show(XmlModel.GetLanguage("2_23"));
					return;
				}
				if(mValue.copper_medal<int.Parse(mat[0].Split('_')[1])
					||mValue.sliver_medal<int.Parse(mat[1].Split('_')[1])
					||mValue.gold_medal<int.Parse(mat[2].Split('_')[1])){
                    Alert.Show(XmlModel.GetLanguage("camp_nullCaiLiao"), "", 2, null, delegate(int detail)
					{
						if (1 == detail)
						{
							Window.Show("Shop", 1);
						}
					}, "com_confirm", "com_cancel");
					return;
				}
				mModel.requestAdvaceHero(mCurHeroData.hero.hero_id);
			}else{
				LabelAlert.Show(XmlModel.GetLanguage("2_9"));
			}
		}
		
		/// <summary>
		/// For "clickHead" the data is the head's GeneralsItemValue; for "clickHeadPos" it is a
		/// Vector3 that places the effect with the same (27,37) offset used in Start.
		/// </summary>
		private void OnClickHead(string type, object data){
			if(type == "clickHead"){
				UpdateSelected((GeneralsItemValue)data);
				heroShow((GeneralsItemValue)data);
			}
			if(type=="clickHeadPos"){
				Vector3 pos= (Vector3)data;
				mSprEffect.transform.localPosition=new Vector3(pos.x+27,pos.y+37,0);
			}
		}
		
		/// <summary>
		/// The old current item and any list entry with the same hero_id are deselected and
		/// refreshed, then value becomes current and selected. Passing the current item changes
		/// nothing.
		/// </summary>
		public void UpdateSelected(GeneralsItemValue value)
		{
			if(!mCurHeroData.Equals(value))
			{
				if(!mCurHeroData.Equals(null))
				{
					mCurHeroData.isSelected = false;
					mListData.UpdateItem(mCurHeroData);
				}
				for (int i = 0; i < mListData.Count; i++) {
					if((mListData[i] as GeneralsItemValue).hero.hero_id==mCurHeroData.hero.hero_id)
					{
						(mListData[i] as GeneralsItemValue).isSelected = false;
						mListData.UpdateItem(mListData[i]);
						break;
					}
				}
				mCurHeroData = value;
				mCurHeroData.isSelected = true;
				mListData.UpdateItem(mCurHeroData);
			}
		}

		/// <summary>
		/// Removing first keeps a single flag on the button when heroShow runs repeatedly.
		/// </summary>
		private void CheckAddFlag(){
			RemoveCurFlag();
			CityController.AddFlag(mBtnAdvanced.transform, 63.0f, 30.0f, "flag");
		}
		
		private void RemoveCurFlag(){
			CityController.RemoveFlag(mBtnAdvanced.transform);
		}
		
	}
}
