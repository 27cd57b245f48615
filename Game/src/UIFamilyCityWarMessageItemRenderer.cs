/*
 * Shows one city war order message, with the nickname in a gold colour tag and the count filling
 * the localized format.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;
using LitJson;

public class UIFamilyCityWarMessageItemRenderer : UIItemRenderer
{
	private UILabel mLblDesc;
	private UISprite mSprBack;
	
	protected override void Start()
	{
		mLblDesc = UnityHelper.GetLabel(transform,"Label");
		mSprBack = UnityHelper.GetSprite(transform,"BackGround");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			BattleCityWarOrderInfoData value = mData as BattleCityWarOrderInfoData;
			mLblDesc.text = string.Format(XmlModel.GetLanguage("family_cityWarMessageDesc"), "[fed46e]"+value.value.Nickname+"[-]", value.value.Num.ToString());
			
			// Even indexes show the background and odd ones hide it, so rows alternate.
			if(value.index % 2 == 0)
			{
				mSprBack.gameObject.SetActive(true);
			}
			else
			{
				mSprBack.gameObject.SetActive(false);
			}
		}
	}
}
