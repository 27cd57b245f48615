/*
 * Shows the town's bonus breakdown as rows stacked vertically in a grid. Start builds a fixed
 * three-entry army-size row from BigMapHelper values, registers for the strength reply, then
 * requests it from the city model. The reply handler assembles all rows in a fixed order, creates
 * renderers as needed and lays them out by height.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownAdditionController : Script {

	private GameObject mGrid;
	private GameObject mPrefab;
	private List<UITownAdditionRender> mRenders;
	private CityModel mModel;
	private TownAllTechSpeedValue[] mListArmySize;
	
	protected override void Start () {
		mGrid = UnityHelper.GetObject(transform, "ScrollView/Grid");
		mPrefab = AssetManager.LoadAtModule("TownAdditionRender", "Town");
		mRenders = new List<UITownAdditionRender>();

		mModel = ModelManager.GetModel<CityModel>();
		mModel.AddObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", OnGetStengthtSucceed);
		
		// Entries with tids 1, 2 and 3 each carry one army-size buff and share type 7.
		mListArmySize = new TownAllTechSpeedValue[] {
			new TownAllTechSpeedValue(),
			new TownAllTechSpeedValue(),
			new TownAllTechSpeedValue()
		};
		mListArmySize[0].tid = 1;
		mListArmySize[0].num = BigMapHelper.ArmySizeUserLevelBuff;
		mListArmySize[1].tid = 2;
		mListArmySize[1].num = BigMapHelper.ArmySizeOfficeBuff;
		mListArmySize[2].tid = 3;
		mListArmySize[2].num = BigMapHelper.ArmySizeTechBuff;
		foreach (TownAllTechSpeedValue value in mListArmySize) {
			value.type = 7;
		}
		
		mModel.DoGetTownMapStengtht();
	}

	private void OnDestroy() {
		
		if (mModel != null) {
			mModel.RemoveObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", OnGetStengthtSucceed);
		}
	}

	private void OnGetStengthtSucceed(object data) {
             TownPresultMapStengthtValue value = data as TownPresultMapStengthtValue;
             // Only the first entry of listvo is used.
             TownMapStengthtValue vo = value.listvo[0];
             List<TownAllTechSpeedValue[]> dataList = new List<TownAllTechSpeedValue[]>();
             if (mListArmySize != null) {
             	dataList.Add(mListArmySize);
             }
             // Row order is army size, then bt, kt, st and pc, then one row per pt element, then
             // one row per user entry.
             dataList.Add(vo.bt);
             dataList.Add(vo.kt);
             dataList.Add(vo.st);
             dataList.Add(vo.pc);
             for (int i = 0; i < vo.pt.Length; i++) {
             	TownAllTechSpeedValue[] tempt = new TownAllTechSpeedValue[] { vo.pt[i] };
             	dataList.Add(tempt);
             }
             int idx;
             for (idx = 0; idx < value.uservo.Length; idx++) {
             	TownAllTechSpeedValue[] temp = new TownAllTechSpeedValue[1];
             	temp[0] = new TownAllTechSpeedValue();
             	temp[0].tid = value.uservo[idx].id;
             	temp[0].num = value.uservo[idx].num;
             	// User entries are tagged type 100 to tell them apart from the other rows.
             	temp[0].type = 100;
             	dataList.Add(temp);
             }

             // Renderers are only ever added, never destroyed; rows left over from a longer
             // earlier reply are hidden below.
             for (idx = mRenders.Count; idx < dataList.Count; idx++) {
                 GameObject go = NGUITools.AddChild(mGrid.gameObject, mPrefab);
                 mRenders.Add(go.GetComponent<UITownAdditionRender>());
             }

             float totalY = 0;
             for (int i = 0; i < mRenders.Count; i++) {
                 mRenders[i].gameObject.SetActive(i < dataList.Count);
                 if (i < dataList.Count) {
                 	mRenders[i].Data = dataList[i];
                    // Each visible row sits below the previous one: heights 40 and 60 put rows at
                    // y 0, -40 and -100.
                    mRenders[i].transform.localPosition = new Vector3(0, -totalY);
                    totalY += mRenders[i].height;
                 }
             }	
	}
}
