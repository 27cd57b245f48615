/*
 * Renders one temple opponent from a TempleCanFightPersonValue: avatar, name, level, and three
 * title/value pairs for family, box count and state. The button is enabled only when Canf is 0. A
 * click on it raises "ClickBtn" with the row's data.
 */
using UnityEngine;

public class UIFamilyTempleCityItemRenderer : UIItemRenderer
{
	UISprite mSprHead;
	UILabel mLblName,mLblFamily,mLblFamilyName,mLblBox,mLblBoxValue,mLblState,mLblStateValue,mLblRob,mLblLevel;
	UIButton mBtn;
	protected override void Start ()
	{
		mSprHead=UnityHelper.GetSprite(transform,"Head");
		mLblName=UnityHelper.GetLabel(transform,"Name");
		mLblFamily=UnityHelper.GetLabel(transform,"Family");
		mLblFamilyName=UnityHelper.GetLabel(transform,"Family/FamilyName");
		mLblBox=UnityHelper.GetLabel(transform,"Box");
		mLblBoxValue=UnityHelper.GetLabel(transform,"Box/BoxValue");
		mLblState=UnityHelper.GetLabel(transform,"State");
		mLblStateValue=UnityHelper.GetLabel(transform,"State/StateValue");
		mLblRob=UnityHelper.GetLabel(transform,"Btn/Label");
		mLblRob.text=XmlModel.GetLanguage("family_templePage2Go");

		mLblLevel=UnityHelper.GetLabel(transform,"Level");
		mBtn=UnityHelper.GetButton(transform,"Btn");
		
		EventDelegate.Add(mBtn.onClick,OnClickBtn);
		base.Start ();
	}
	void OnClickBtn()
	{
		this.eventHandler("ClickBtn",mData);
	}
	protected override void CommitData ()
	{
		if(mData!=null)
		{
			var data=mData as TempleCanFightPersonValue;
			mSprHead.spriteName="h"+data.AvatarID.ToString();
			mLblName.text=data.Nickname;
			mLblFamily.text=GetTitle(XmlModel.GetLanguage("family_templePage2PersonTitle1"));
			mLblFamilyName.text=GetContent(data.Family_name);
			mLblBox.text=GetTitle(XmlModel.GetLanguage("family_templePage2PersonTitle2"));
			mLblBoxValue.text=GetContent(data.Num.ToString());
			mLblState.text=GetTitle(XmlModel.GetLanguage("family_templePage2PersonTitle3"));
			// The state text key is the prefix plus Canf, so Canf 0 looks up
			// family_templePage2PersonState0.
			mLblStateValue.text=GetContent(XmlModel.GetLanguage("family_templePage2PersonState"+data.Canf));
			if(data.Canf==0)
			{
				mBtn.isEnabled=true;
			}
			else
			{
				mBtn.isEnabled=false;

			}
			// Level is concatenated straight after "Lv.", e.g. level 12 reads Lv.12.
			mLblLevel.text="Lv."+data.Level;
		}
	}

	/// <summary>
	/// Titles and values are wrapped in NGUI color tags, each closed by "[-]" so the color does not
	/// leak into later text.
	/// </summary>
	string GetTitle(string str)
	{
		return "[450000]"+str+"[-]";
	}
	/// <summary>
	/// Values use a second color so they stand apart from their titles.
	/// </summary>
	string GetContent(string str)
	{
		return "[FFFF00]"+str+"[-]";
	}
}
