/*
 * Renders one family task from an XmlFamilyTask: description, head icon, cost icon and amount, and
 * an award line built from inline tokens for UIAddSpriteAtLabel. The release button is disabled
 * while the task is the current one. A click on it raises "OnClickRelease" with the task.
 */
using UnityEngine;

public class UIFamilyTaskItemRenderer : UIItemRenderer
{
	UILabel mLblDesc,mLblAward,mLblRelease,mLblCost,mLblAwardTitle;
	UIButton mBtnRelease;
	UISprite mSprHead,mSprIcon;
	protected override void Start ()
	{
		mLblDesc=UnityHelper.GetLabel(transform,"Desc");
		mLblAward=UnityHelper.GetLabel(transform,"Award");
		mLblRelease=UnityHelper.GetLabel(transform,"Btn_release/Label");
		mLblCost = UnityHelper.GetLabel(transform, "cost");
		mLblAwardTitle=UnityHelper.GetLabel(transform,"AwardTitle");
		mLblRelease.text=XmlModel.GetLanguage("family_taskReleaseTask");
		mLblAwardTitle.text=XmlModel.GetLanguage("family_taskAward");
		mBtnRelease=UnityHelper.GetButton(transform,"Btn_release");
		EventDelegate.Add(mBtnRelease.onClick,OnClickRelease);
		mSprHead=UnityHelper.GetSprite(transform,"Head");
		mSprIcon=UnityHelper.GetSprite(transform,"costIcon");
		base.Start ();
	}
	void OnClickRelease()
	{
		AudioManager.PlayButtonSound();
		var d=mData as XmlFamilyTask;
        eventHandler("OnClickRelease", mData);
	}

	private void ActivateTask(int args)
	{
		if(args == 1)
		{
			eventHandler("OnClickRelease", mData);
		}
	}
	protected override void CommitData ()
	{
		if(mData!=null)
		{
			XmlFamilyTask data=mData as XmlFamilyTask;
			mLblDesc.text=data.task_content;
			// cost_silver is split on '_'. Field 0 picks the icon: 1 and 2 map to fixed sprites,
			// and anything else is used as the sprite name. Field 2 is the amount shown, so
			// "1_0_500" shows sprite D and 500.
			string[] costData=data.cost_silver.Split('_');
			if(costData[0]=="1")
			{
				mSprIcon.spriteName="D";
			}
			else if(costData[0] == "2")
			{
				mSprIcon.spriteName="G";
			}
			else
			{
				mSprIcon.spriteName=costData[0];
			}
			mLblCost.text=costData[2];
			if(data.isNowTask)
			{
				mBtnRelease.isEnabled=false;
			}
			else
			{
				mBtnRelease.isEnabled=true;
			}
			// award_content is a comma-separated list of "name|amount" pairs, so "A|1000,B|5"
			// becomes "#A# 1,000  #B# 5  ".
			var award=data.award_content.Split(',');
			var content=string.Empty;
			for(var i=0;i<award.Length;i++)
			{
				var parts=award[i].Split('|');
				content=content+"#"+parts[0]+"# "+int.Parse(parts[1]).ToString("N0")+"  ";
			}
			var fm=ModelManager.GetModel<FamilyModel>();
			if(fm.mTempleValue!=null)
			{
				// Before 12:00 or from 16:00 server time, the box range for the temple's level is
				// appended as one more token.
				System.DateTime time=TimeHelper.GetServerTime();
				if(time.Hour<12||time.Hour>=16)
				{
					var xmlt=XmlModel.Get<XmlTemple>(fm.mTempleValue.Temple.Info.Lv);
					content=content+"#SE#  "+xmlt.divine_box_less+"-"+xmlt.divine_box_max;
				}
			}
            mLblAward.text = content;
            // Refresh follows the text change so the component works on the newly built award
            // content.
            mLblAward.GetComponent<UIAddSpriteAtLabel>().Refresh();
			mSprHead.spriteName=data.head_icon;
		}
	}
}
