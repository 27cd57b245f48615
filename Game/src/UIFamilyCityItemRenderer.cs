/*
 * Renders one city in the family battle city list from a FamilyBattleCityBaseData. CommitData
 * takes the name and city sprite from the XmlCityGain row, the status text and flag from Cityflag,
 * a yellow or green back from isSelected, and the red point from FindCityState. Clicking the row
 * sends changeItem with the data through eventHandler.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyCityItemRenderer : UIItemRenderer
{
	private UILabel mLblName;
	private UILabel mLblStatus;
	private UISprite mSprBack;
	private UISprite mSprFlag;
	private UISprite mSprCity;
	private UISprite mSprPoint;
	
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform,"Name");
		mLblStatus = UnityHelper.GetLabel(transform,"Status");
		mSprBack = UnityHelper.GetSprite(transform,"BackGround");
		mSprFlag = UnityHelper.GetSprite(transform,"Flag");
		mSprCity = UnityHelper.GetSprite(transform,"City");
		mSprPoint = UnityHelper.GetSprite(transform,"Point");

		UIEventListener.Get(gameObject).onClick = OnClickItem;
		base.Start();
	}

	private void OnClickItem(GameObject go)
	{
		eventHandler("changeItem",mData);
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			FamilyBattleCityBaseData value = mData as FamilyBattleCityBaseData;
			XmlCityGain xml = XmlModel.Get<XmlCityGain>(value.Value.Cityid);
			mLblName.text = xml.city_name;
			mLblStatus.text = XmlModel.GetLanguage("family_cityCityStatus"+value.Value.Cityflag);
			mSprFlag.spriteName = "cityflag" + value.Value.Cityflag;
			mSprCity.spriteName = xml.city_id.ToString();
			if (value.isSelected)
			{
				mSprBack.spriteName = "status_yellow";
			}
			else
			{
				mSprBack.spriteName = "status_green";
			}
			if(FindCityState())
				mSprPoint.gameObject.SetActive(true);
			else
				mSprPoint.gameObject.SetActive(false);
		}
	}

	bool FindCityState()
	{
		FamilyBattleCityBaseData value = mData as FamilyBattleCityBaseData;
		FamilyModel model = ModelManager.GetModel<FamilyModel>();
		// The city id minus 13000002 indexes FamilyModel's per-city state arrays, e.g. city
		// 13000004 reads index 2, so ids must fall inside those arrays. The point shows when the
		// battle state is 0 and a joinBattle red flag exists, or when the buff state is 0 and an
		// income red flag exists, and it never shows on the selected row.
		if((model.intCityBattleState[value.Value.Cityid-13000002]==0 && FindPointState(model.Red_joinBattle))
		   || (model.intCityBuffState[value.Value.Cityid-13000002]==0 && FindPointState(model.Red_income)))
		{
			if(!value.isSelected)
				return true;
			else
				return false;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Looks for an entry for this row's city whose Red is 1; a null array counts as no point.
	/// </summary>
	bool FindPointState(BattleCityRedPointListValue[] array)
	{
		if(array == null)
		{
			return false;
		}
		FamilyBattleCityBaseData value = mData as FamilyBattleCityBaseData;
		for (int i = 0; i < array.Length; i++) 
		{
			if (array[i].City_id == value.Value.Cityid && array[i].Red == 1)
			{
				return true;
			}
		}
		return false;
	}
}
