/*
 * Draws one talent combination row: mData holds an XmlTalentCombination id, whose name and details
 * fill the labels and whose underscore-separated talentId fills a list of unlit talent heads.
 * Clicking a head opens its description popup.
 */
using System;

public class UIGeneralsZuHeItemRenderer : UIItemRenderer
{
	//名称
	private UILabel mLblName;
	//描述
	private UILabel mLblDesc;
	private UIListContent mListContent;

	private ListCollection mTalents;

	protected override void Start ()
	{
		mLblName = UnityHelper.GetLabel(transform, "name");
		mLblDesc = UnityHelper.GetLabel(transform, "desc");
		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");

		mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsTelentHeadItemRenderer", "Generals");
		mListContent.eventHandler = ClickShowIetm;
		
		mTalents = new ListCollection();
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		// A null mData leaves the previous content in place.
		if(mData != null)
		{
			int id = (int)mData;
			
			XmlTalentCombination data = XmlModel.Get<XmlTalentCombination>(id);
			
			// The first two fields are always read, and the third and fourth only when present; a
			// field of "0" adds nothing. E.g. "12_0_7" yields the heads "12" and "7".
			string[] TalentsList = data.talentId.Split('_');
			mLblName.text = data.name;
			mLblDesc.text = data.details;
			mTalents.Clear();
			GeneralsTalentHeadData item = new GeneralsTalentHeadData();
			item.spriteName = TalentsList[0];
			item.isLight = false;
			if(item.spriteName != "0")
			{
				mTalents.Add(item);
			}
			item = new GeneralsTalentHeadData();
			item.spriteName = TalentsList[1];
			item.isLight = false;
			if(item.spriteName != "0")
			{
				mTalents.Add(item);
			}
			if(TalentsList.Length >= 3)
			{
				item = new GeneralsTalentHeadData();
				item.spriteName = TalentsList[2];
				item.isLight = false;
				if(item.spriteName != "0")
				{
					mTalents.Add(item);
				}
				if(TalentsList.Length == 4)
				{
					item = new GeneralsTalentHeadData();
					item.spriteName = TalentsList[3];
					item.isLight = false;
					if(item.spriteName != "0")
					{
						mTalents.Add(item);
					}
				}
			}
			
			mListContent.DataProvider = mTalents;
		}
	}
	
	private void ClickShowIetm(string type, object data)
	{
		GeneralsTalentDescPopup.Show(data as GeneralsTalentHeadData);
	}
}
