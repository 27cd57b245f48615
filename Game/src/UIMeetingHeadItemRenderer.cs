/*
 * Renders one head icon in a meeting list. CommitData branches on the runtime type of mData
 * (business, military tech, formation or world soldier), sets the icon and flag, reads a max level
 * from a language entry and calls the matching update method. Each update method looks up config
 * by an "id_level" key, fills the name, description and level, and builds three "next" lines:
 * green when the open building's clv meets the required level, red otherwise, and "-" at max
 * level. A click forwards mData to eventHandler as "ClickMettingHead".
 */
using UnityEngine;

public class UIMeetingHeadItemRenderer : UIItemRenderer {
	private CityModel mCityModel;

	private UISprite mSpIcon;
	private UISprite mSpFlag;
	private UILabel mLblName;
	private UILabel mLblLevel;
	private UILabel mLblShow;

	private UILabel mLblNext1;
	private UILabel mLblNext2;
	private UILabel mLblNext3;
	/// <summary>
	/// Set once in Start; the world-soldier branch may clear or reset it.
	/// </summary>
	private UILabel mLblLv;
	/// <summary>
	/// Optional; CommitData shows it again every time, since a world-soldier item may have hidden
	/// it.
	/// </summary>
	private UISprite mSprLevelBg;

	/// <summary>
	/// Parent of the three next lines, hidden at max level or when the config is missing.
	/// </summary>
	private GameObject mObNext;

	protected override void Start ()
	{
		mCityModel = ModelManager.GetModel<CityModel>();

		mSpIcon = UnityHelper.GetSprite(transform, "icon");
		mSpFlag = UnityHelper.GetSprite(transform, "flag");
		mLblName = UnityHelper.GetLabel(transform, "name");
		mLblLevel = UnityHelper.GetLabel(transform, "level");
		mLblShow = UnityHelper.GetLabel(transform, "desc");

		mLblNext1 = UnityHelper.GetLabel(transform, "next/next1");
		mLblNext2 = UnityHelper.GetLabel(transform, "next/next2");
		mLblNext3 = UnityHelper.GetLabel(transform, "next/next3");
		mLblLv = UnityHelper.GetLabel(transform, "lv");
		mLblLv.text = XmlModel.GetLanguage("generals_lv");
		mSprLevelBg = UnityHelper.GetSprite(transform, "levelBg");

		mObNext = UnityHelper.GetObject (transform,"next");

		UIEventListener.Get(gameObject).onClick = OnClickHead;

		base.Start();
	}

	private void OnClickHead(GameObject go)
	{
		// With no handler set the click does nothing.
		if(eventHandler!=null)
		{
			eventHandler("ClickMettingHead",mData);
		}
	}

	protected override void CommitData()
	{
		// A null mData, or a type outside the four branches, leaves the previous contents in
		// place.
		if (mData != null) {
			if(mSprLevelBg!=null)
			{
				mSprLevelBg.gameObject.SetActive(true);
			}
			if (mData is BusinessViewData) {
				BusinessViewData d = mData as BusinessViewData;
				mSpIcon.spriteName = d.busValue.business_id.ToString();
				mSpFlag.gameObject.SetActive (d.isFlag);
				// The max level is a language-table value run through int.Parse, which throws if
				// it is not an integer.
				updateBusinessData (d, int.Parse (XmlModel.GetLanguage ("meeting_business_maxlevel")));
			}
			else if (mData is MilitaryViewData) {
				MilitaryViewData m=mData as MilitaryViewData;
				mSpIcon.spriteName=m.militaryValue.tech_id.ToString();
				mSpFlag.gameObject.SetActive (m.isFlag);
				updateTecData (m, int.Parse (XmlModel.GetLanguage ("meeting_teconology_maxlevel")));
			}
			else if (mData is FormData) {
				FormData f=mData as FormData;
				mSpIcon.spriteName=f.formValue.form_id.ToString();
				mSpFlag.gameObject.SetActive (f.isFlag);
				updateFormData (f, int.Parse (XmlModel.GetLanguage ("meeting_formation_maxlevel")));
			}else if(mData is PworldSoldierViewValue){
				PworldSoldierViewValue p=mData as PworldSoldierViewValue;
				mSpIcon.spriteName=p.pWorldSoldierValue.tech_id.ToString();
				mSpFlag.gameObject.SetActive (p.isFlag);
				// Tech 19000035 reads its max level from a different language key.
				if(p.pWorldSoldierValue.tech_id==19000035){
					updateWorldSoldierData (p, int.Parse (XmlModel.GetLanguage ("meeting_worldSoldlier_all_maxlevel")));
				}else{
					updateWorldSoldierData (p, int.Parse (XmlModel.GetLanguage ("meeting_worldSoldlier_maxlevel")));
				}

			}
		}
	}

	private void updateBusinessData(BusinessViewData value,int max){
		// Config key is id and current level, e.g. business_id 5 at cur_level 3 gives "5_3".
		string key=value.busValue.business_id+"_"+value.busValue.cur_level;
		string[] cost = new string[6];
		XmlConstruction xmlb = XmlModel.Get<XmlConstruction> (key);
		if (xmlb != null) {
			mLblName.text = xmlb.name;
			mLblShow.text = xmlb.description;
			mLblLevel.text = xmlb.level.ToString();

			// upgrade_limit splits on ':'; segment 1 is the required building's XmlBuild id and
			// segment 2 its required level, so "a:b:4" needs clv 4 or more.
			cost = xmlb.upgrade_limit.Split (':');
			XmlBuild xmlcc = XmlModel.Get<XmlBuild> (cost [1]);

			mObNext.gameObject.SetActive (value.busValue.cur_level < max);
			// Compares the city's currently opened building's clv with the required level and
			// chooses green (278527) or red (e80d07) for all three lines.
			if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse (cost [2])) {
				mLblNext1.text = "[278527]"+XmlModel.GetLanguage ("city_meeting_next")+"[-]";
				mLblNext2.text = "[278527]"+(value.busValue.cur_level>=max?"-":(xmlb.name + " " + (value.busValue.cur_level+1)).ToString())+"[-]";
				mLblNext3.text = "[278527]"+(value.busValue.cur_level>=max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv." + cost [2]))+"[-]";
			} else {
				mLblNext1.text = "[e80d07]"+XmlModel.GetLanguage ("city_meeting_next")+"[-]";
				mLblNext2.text = "[e80d07]"+(value.busValue.cur_level>=max?"-":(xmlb.name + " " + (value.busValue.cur_level+1)).ToString())+"[-]";
				mLblNext3.text = "[e80d07]"+(value.busValue.cur_level>=max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv." + cost [2]))+"[-]";
			}
		} else {
			mObNext.gameObject.SetActive (false);
		}
	}


	private void updateTecData(MilitaryViewData value,int max){
		string key=value.militaryValue.tech_id+"_"+value.militaryValue.cur_level;
		string[] cost = new string[6];
		XmlTechnology xmlb =XmlModel.Get<XmlTechnology>(key);
		if (xmlb != null) {
			mLblName.text = xmlb.name;
			mLblShow.text = xmlb.description;
			mLblLevel.text = xmlb.level.ToString ();
			// Same ':' layout as the business config: segment 1 is the building id and segment 2
			// the level.
			cost = xmlb.upgrade_limit.Split (':');
			XmlBuild xmlcc = XmlModel.Get<XmlBuild> (cost [1]);
			mObNext.gameObject.SetActive (value.militaryValue.cur_level < max);
			if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse (cost [2])) {
				mLblNext1.text = "[278527]"+XmlModel.GetLanguage ("city_meeting_next")+"[-]";
				mLblNext2.text = "[278527]"+(value.militaryValue.cur_level >= max?"-":(xmlb.name + " " + (value.militaryValue.cur_level+1)).ToString())+"[-]";
				mLblNext3.text = "[278527]"+(value.militaryValue.cur_level >= max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv" + cost [2]))+"[-]";
			} else {
				mLblNext1.text = "[e80d07]"+XmlModel.GetLanguage ("city_meeting_next")+"[-]";
				mLblNext2.text = "[e80d07]"+(value.militaryValue.cur_level >= max?"-":(xmlb.name + " " + (value.militaryValue.cur_level+1)).ToString())+"[-]";
				mLblNext3.text = "[e80d07]"+(value.militaryValue.cur_level >= max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv" + cost [2]))+"[-]";
			}
		}else {
			mObNext.gameObject.SetActive (false);
		}
	}

	private void updateFormData(FormData value,int max){
		// Formations are keyed by their own level rather than cur_level.
		string key=value.formValue.form_id+"_"+value.formValue.level;
		int cost = 0;
		XmlUpdateFormation xmlb = XmlModel.Get<XmlUpdateFormation>(key);
		if (xmlb != null) {
			mLblName.text = xmlb.name;
			mLblShow.text = xmlb.description;
			mLblLevel.text = xmlb.level.ToString ();
			// Here the requirement is a plain integer level, and the required building is fixed to
			// XmlBuild 22000006.
			cost = xmlb.upgrade_limit;
			XmlBuild xmlcc = XmlModel.Get<XmlBuild> (22000006);
			if (xmlcc == null) {
				// If that building config is missing, only name, description and level are
				// updated; mObNext and the next lines keep their old state.
				return;
			}
			mObNext.gameObject.SetActive (value.formValue.level < max);
			if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= cost) {
				// Level 0 shows the learn text instead of "next".
				mLblNext1.text = "[278527]"+(value.formValue.level != 0 ? XmlModel.GetLanguage ("city_meeting_next") :XmlModel.GetLanguage ("generalsHeroPopu_learn"))+"[-]";
				mLblNext2.text = "[278527]"+(value.formValue.level >= max?"-":(xmlb.name + " " + (value.formValue.level+1)).ToString())+"[-]";
				mLblNext3.text = "[278527]"+(value.formValue.level >= max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv"+cost))+"[-]";
			} else {
				mLblNext1.text = "[e80d07]"+(value.formValue.level != 0 ? XmlModel.GetLanguage("city_meeting_next") :XmlModel.GetLanguage ("generalsHeroPopu_learn"))+"[-]";
				mLblNext2.text = "[e80d07]"+(value.formValue.level >= max?"-":(xmlb.name + " " + (value.formValue.level+1)).ToString())+"[-]";
				mLblNext3.text = "[e80d07]"+(value.formValue.level >= max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv"+cost))+"[-]";
			}
		}else {
			mObNext.gameObject.SetActive (false);
		}
	}

	private void updateWorldSoldierData(PworldSoldierViewValue value,int max){
		string key=value.pWorldSoldierValue.tech_id+"_"+value.pWorldSoldierValue.cur_level;
		string[] cost = new string[6];
	    XmlWorldSoldier xmlb =XmlModel.Get<XmlWorldSoldier>(key);
		XmlWorldSoldier xmln =XmlModel.Get<XmlWorldSoldier>(value.pWorldSoldierValue.tech_id+"_"+(value.pWorldSoldierValue.cur_level+1));
		if (xmlb != null) {
			mLblName.text = xmlb.name;
			mLblShow.text = xmlb.description;
			// For this tech the level label, value and background are hidden; every other tech
			// shows them again.
			if(xmlb.technology_id==19000035){
				mLblLv.text=string.Empty;
				mLblLevel.text=string.Empty;
				mSprLevelBg.gameObject.SetActive(false);
			}else{
				mLblLv.text = XmlModel.GetLanguage("generals_lv");
				mLblLevel.text = xmlb.level.ToString ();
				mSprLevelBg.gameObject.SetActive(true);
			}

			cost = xmlb.upgrade_limit.Split (':');
			XmlBuild xmlcc = XmlModel.Get<XmlBuild> (cost [1]);
			mObNext.gameObject.SetActive (value.pWorldSoldierValue.cur_level < max);
			if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse (cost [2])) {
				mLblNext1.text = "[278527]"+(value.pWorldSoldierValue.cur_level != 0 ? XmlModel.GetLanguage ("city_meeting_next") :XmlModel.GetLanguage ("generalsHeroPopu_learn"))+"[-]";
				if(xmln!=null && xmln.technology_id==19000035){
					mLblNext2.text = "[278527]"+(value.pWorldSoldierValue.cur_level >= max?"-":(xmln.name).ToString())+"[-]";
				}else{
					mLblNext2.text = "[278527]"+(value.pWorldSoldierValue.cur_level >= max?"-":(xmlb.name + " " + (value.pWorldSoldierValue.cur_level+1)).ToString())+"[-]";
				}
				mLblNext3.text = "[278527]"+(value.pWorldSoldierValue.cur_level >= max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv" + cost [2]))+"[-]";
            } else {
				// Level 0 shows the learn text, matching the formation case.
				mLblNext1.text = "[e80d07]"+(value.pWorldSoldierValue.cur_level != 0 ? XmlModel.GetLanguage("city_meeting_next") :XmlModel.GetLanguage ("generalsHeroPopu_learn"))+"[-]";
				if(xmln!=null && xmln.technology_id==19000035){
					mLblNext2.text = "[e80d07]"+(value.pWorldSoldierValue.cur_level >= max?"-":(xmln.name).ToString())+"[-]";
				}else{
					mLblNext2.text = "[e80d07]"+(value.pWorldSoldierValue.cur_level >= max?"-":(xmlb.name + " " + (value.pWorldSoldierValue.cur_level+1)).ToString())+"[-]";
				}
				mLblNext3.text = "[e80d07]"+(value.pWorldSoldierValue.cur_level >= max?"-":(XmlModel.GetLanguage ("city_meeting_command") + " " + xmlcc.name + " Lv" + cost [2]))+"[-]";
			}
		}else {
			mObNext.gameObject.SetActive (false);
		}
	}
}
