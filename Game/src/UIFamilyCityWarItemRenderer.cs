/*
 * Shows a family's name and token count in the city war list; the title label is set once in
 * Start.
 */
using System;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyCityWarItemRenderer : UIItemRenderer
{
	private UILabel mLblName;
	private UILabel mLblNum;
	private UILabel mLblNumTitle;
	private UISprite mSprIcon1;
	private UISprite mSprIcon2;
	private UISprite mSprIcon3;
	
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform,"Name");
		mLblNum = UnityHelper.GetLabel(transform,"Num");
		mLblNumTitle = UnityHelper.GetLabel(transform,"NumTitle");
		mLblNumTitle.text = XmlModel.GetLanguage("family_cityWarTokenNumTitle");
		mSprIcon1 = UnityHelper.GetSprite(transform,"Icon/icon1");
		mSprIcon2 = UnityHelper.GetSprite(transform,"Icon/icon2");
		mSprIcon3 = UnityHelper.GetSprite(transform,"Icon/icon3");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			BattleCityFamilyInfoData value = mData as BattleCityFamilyInfoData;
			mLblName.text = value.value.Family_name;
			mLblNum.text = value.value.Num.ToString();
			// Family_huId holds three comma-separated parts, one per emblem layer, e.g. "4,2,7"
			// gives sprites 1_4, 2_2 and 3_7; fewer than three parts throws on indexing.
			string[] array = value.value.Family_huId.Split(',');
			mSprIcon1.spriteName = "1_"+array[0];
			mSprIcon2.spriteName = "2_"+array[1];
			mSprIcon3.spriteName = "3_"+array[2];
		}
	}
}
