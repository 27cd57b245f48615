/*
 * Lists the army of a big-map cell. CommitData takes the army string from the army record linked
 * to the resource when belong_type is 4, and from the monster record otherwise. It shows one row
 * for each '|'-separated entry. Rows are pooled: new ones are created only when the pool is
 * shorter than the list, and surplus rows are hidden, so repeated commits reuse objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigMapNPCDetailPopup : UIScriptBehaviour
{
	private UIGrid mSoldierGrid;
	private GameObject mSoldierPrefab;
	private List<UIBigMapDetailSoldierRender> mSoldiers;
	private GameObject mArrow;
	private GlobalModel mGlobalModel;
	
	protected override void Start()
	{	
		mSoldierGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Soldiers/ScrollView/Grid");
		mSoldierPrefab = AssetManager.LoadAtModule("BigMapDetaiSoldierlRender", "BigMap");
		mArrow = UnityHelper.GetObject(transform, "Canvas/Soldiers/Arrow");
		mSoldiers = new List<UIBigMapDetailSoldierRender>();
		mGlobalModel = GlobalModel.GetInstance();
		
		UIScrollView scroll = UnityHelper.Get<UIScrollView>(transform, "Canvas/Soldiers/ScrollView");
		scroll.onStoppedMoving = OnStopScroll;
		
		UIButton button = UnityHelper.GetButton(transform, "Canvas/btnClose");
		EventDelegate.Add(button.onClick, new EventDelegate.Callback(OnClickClose));
		
		UnityHelper.SetLabelText(transform, "Canvas/Title/Label", "bigmap_title5");
		UnityHelper.SetLabelText(transform, "Canvas/Soldiers/Sprite/Label", "bigmap_juntuanziliao");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
		string[] soldiers = new string[0];
		
		if (infoValue.belong_type == 4)
		{
			XmlResources resxml = XmlModel.Get<XmlResources>(infoValue.resourcesInfo.res_id);
			XmlBigMapArmy army = XmlModel.Get<XmlBigMapArmy>(resxml.soldier_id);
			soldiers = army.army.Split('|');
		}
		else
		{
			XmlResourcesMonster resxml = XmlModel.Get<XmlResourcesMonster>(infoValue.monsterInfo.monsterId);
			soldiers = resxml.army.Split('|');
		}
		
		// The pool grows from its current size. For example, 3 existing rows and 5 entries add
		// rows with index 3 and 4.
		for (int i = mSoldiers.Count; i < soldiers.Length; i++)
		{
			GameObject obj = NGUITools.AddChild(mSoldierGrid.gameObject, mSoldierPrefab);
			UIBigMapDetailSoldierRender render = obj.GetComponent<UIBigMapDetailSoldierRender>();
			render.index = i;
			mSoldiers.Add(render);
		}
		
		for (int i = 0; i < mSoldiers.Count; i++)
		{
			mSoldiers[i].gameObject.SetActive(i < soldiers.Length);
			if (i < soldiers.Length)
			{
				// The first '_' field keys the XmlSTrain record and the second is parsed as the
				// soldier count.
				string[] items = soldiers[i].Split('_');
				
				XmlSTrain xml = XmlModel.Get<XmlSTrain>(items[0]);
				BigMapSoldierInfoValue v = new BigMapSoldierInfoValue();
				v.xml = xml;
				v.num = int.Parse(items[1]);
				
				mSoldiers[i].Data = v;
			}
		}
		
		// Reposition after toggling rows, so hidden rows leave no gaps.
		mSoldierGrid.repositionNow = true;
		// The arrow appears only when there are more than four entries, and OnStopScroll hides it
		// after the first scroll.
		mArrow.SetActive(soldiers.Length > 4);
	}
	
	private void OnStopScroll()
	{
		if (mArrow.activeSelf)
		{
			mArrow.SetActive(false);
		}
	}
	
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
}
