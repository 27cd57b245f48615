/*
 * Renders one family that can be declared war on, from a TempleCanWarFamilyData: its name and box
 * count, with the background shown on odd rows only. The war button raises "sayWar" with the
 * wrapped value rather than the wrapper.
 */
using UnityEngine;

public class UIFamilyTempleWarItemRenderer : UIItemRenderer 
{
	UILabel mLblName,num,war;
	UISprite mSprBack;
	UIButton mBtnWar;
	protected override void Start ()
	{
		mLblName = UnityHelper.GetLabel(transform, "Name");
		num=UnityHelper.GetLabel(transform,"Num");
		war=UnityHelper.GetLabel(transform,"Btn_war/Label");
		war.text=XmlModel.GetLanguage("family_cityDeclareWar");

		mSprBack=UnityHelper.GetSprite(transform,"BackGround");
		mBtnWar=UnityHelper.GetButton(transform,"Btn_war");
		EventDelegate.Add(mBtnWar.onClick,OnClickWar);

        base.Start ();
	}

	void OnClickWar()
	{
        AudioManager.PlayButtonSound();
        eventHandler("sayWar", (mData as TempleCanWarFamilyData).value);
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{
			TempleCanWarFamilyData data=mData as TempleCanWarFamilyData;
			mLblName.text=data.value.Name;
			num.text=data.value.BoxNum.ToString();
			// Index parity stripes the list: indexes 0, 2 and 4 hide the background, while 1, 3
			// and 5 show it.
			if(data.index%2==0)
			{
				mSprBack.gameObject.SetActive(false);
			}
			else
			{
				mSprBack.gameObject.SetActive(true);
			}
		}
	}
}
