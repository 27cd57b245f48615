/*
 * View of one ranked player entry. Start finds the labels, sprites and view button, and CommitData
 * fills them from a DefianterValue held in Data. The family value label is placed to the right of
 * the family label, farther out when the three emblem sprites are shown. The button opens the
 * player info popup for that entry's user id.
 */
using System;
using UnityEngine;

public class GloryArenaFirstView : UIAutoCommitBehaviour
{
    private object mData;

    public UISprite mPlayerIcon;
    private UILabel mLblTitle;
    private UILabel mLblLv;
    private UILabel mLblName;
    private UIButton mBtn;
    private UILabel mLblBtn;
    
    
    private UILabel mLblFamily;
    private UILabel mLblFamilyName;
    private GameObject mIcon;
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;
    

   

    public object Data
    {
        get { return mData; }
        set { mData = value; }
    }
    protected override void Start()
    {
        mPlayerIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
		mLblTitle.text = XmlModel.GetLanguage("glory_top1");
        UnityHelper.GetLabel(transform, "Level").text = XmlModel.GetLanguage("glory_lv");

        mLblFamily = UnityHelper.GetLabel(transform, "Family");
        mLblFamily.text = XmlModel.GetLanguage("glory_lianmeng");
        mLblLv = UnityHelper.GetLabel(transform, "Level/Value");       
        mLblFamilyName = UnityHelper.GetLabel(transform, "Family/Value");
        mIcon = UnityHelper.GetObject(transform, "Family/Icon");
        mSprIcon1 = UnityHelper.GetSprite(mIcon,"Icon1");
        mSprIcon2 = UnityHelper.GetSprite(mIcon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(mIcon, "Icon3");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickBtn);
		UnityHelper.GetLabel(mBtn, "Lbl").text = XmlModel.GetLanguage("glory_chakan");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
			// Data must be a DefianterValue; any other non-null object makes the cast return null
			// and the reads below throw.
			DefianterValue data = mData as DefianterValue;
			mPlayerIcon.spriteName = "h" + data.pic;
			mLblLv.text = string.Empty+data.level;
			mLblName.text = data.nickname;
			// Brackets are added only to a non-empty name, e.g. abc becomes [abc].
			mLblFamilyName.text = data.pname != null && !data.pname.Equals(string.Empty)? "["+data.pname+"]" : string.Empty;
			// This label switches on familyname, while the value label above is built from pname.
			mLblFamily.text = !(data.familyname == string.Empty) ? XmlModel.GetLanguage("glory_lianmeng") : XmlModel.GetLanguage("glory_weijiarulianmeng");
			if (data.huid != null && !data.huid.Equals(string.Empty))
			{
				CreateIcon(data.huid);
			}
			else
				{ mIcon.gameObject.SetActive(false); }
            // X offset is the family label width plus 16 without the emblem or plus 82 with it; a
            // width of 100 gives 116 or 182.
            if (!mIcon.gameObject.activeSelf)
            {
                mLblFamilyName.transform.localPosition = new Vector3((mLblFamily.width + 16), 0, 0);
                
            }
            else
            {
                mLblFamilyName.transform.localPosition = new Vector3((mLblFamily.width + 82), 0, 0);
            }
            
        }
    }

    private void OnClickBtn()
    {
        AudioManager.PlayButtonSound();
        PlayerInfoPopup.Show((mData as DefianterValue).user_id, false);
    }

    /// <summary>
    /// Expects at least three comma-separated parts, each turned into a sprite name with the prefix
    /// 1_, 2_ or 3_: "5,7,9" gives 1_5, 2_7 and 3_9. Fewer parts throw IndexOutOfRangeException.
    /// </summary>
    private void CreateIcon(string str)
    {
        mIcon.gameObject.SetActive(true);
        string[] strID = str.Split(',');
        mSprIcon1.spriteName = "1_" + strID[0];
        mSprIcon2.spriteName = "2_" + strID[1];
        mSprIcon3.spriteName = "3_" + strID[2];
    }
    
   
    
}
