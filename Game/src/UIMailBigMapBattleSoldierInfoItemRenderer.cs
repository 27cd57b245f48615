/*
 * Fills one row of the big-map battle soldier list: level with unit type, then alive, hurt and
 * dead counts in green, yellow and red NGUI colour codes. The divider line is hidden on the last
 * row.
 */
using UnityEngine;

public class UIMailBigMapBattleSoldierInfoItemRenderer : UIItemRenderer
{
	private UILabel[] mLblSoldierDetail;
	private UISprite mSprLine;
	protected override void Start()
	{
		// Labels are taken in child order, so the prefab must hold at least four UILabels ordered
		// as level/type, alive, hurt, dead.
		mLblSoldierDetail = gameObject.GetComponentsInChildren<UILabel>();
		mSprLine = UnityHelper.GetSprite(transform,"Line");
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData!=null)
		{
			MailBigMapBattleSoldierInfoItemValue value = mData as MailBigMapBattleSoldierInfoItemValue;
			mLblSoldierDetail[0].text = string.Format(XmlModel.GetLanguage("com_lv"),value.soldierValue.level)+XmlModel.GetLanguage("city_queue_soldier_type_"+value.soldierValue.armytype.ToString());
			mLblSoldierDetail[1].text = "[00ff00]"+value.soldierValue.alive.ToString();
			mLblSoldierDetail[2].text = "[ffff00]"+value.soldierValue.hurt.ToString();
			mLblSoldierDetail[3].text = "[ff0000]"+value.soldierValue.dead.ToString();
			mSprLine.gameObject.SetActive(!value.isLast);
		}
	}
}
