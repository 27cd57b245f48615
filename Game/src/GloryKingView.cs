/*
 * Shows the holder of title 1: name, three-part emblem, body image and family, or an empty-state
 * tip when no holder is set. It also shows the buff text of title entry 1. Start looks up the
 * widgets, writes the fixed captions and draws once through CommitData. GloryController later sets
 * Data and calls InvalidNow.
 */
using UnityEngine;

public class GloryKingView :UIAutoCommitBehaviour
{
    private UILabel mLblTips;
    private UILabel mLblName;
    private GameObject mGoIcon;
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;
    private UILabel mLblFamilyName;
    private UILabel mLblDetailValue1;
    private UILabel mLblDetailValue2;
    private UILabel mLblDetailValue3;
    private UILabel mLblDetailValue4;
    private UILabel mLblDetailValue5;
    private UILabel mLblDetailValue6;
    private UILabel mLblDetailValue7;
    private UILabel mLblBuff;
    private UITexture mBody;

    /// <summary>
    /// CommitData is called here so the view is drawn from whatever Data holds at this point,
    /// including null, before base.Start runs.
    /// </summary>
    protected override void Start()
    {
        mGoIcon = UnityHelper.GetObject(transform, "KingDetail/Family/Icon");
        mSprIcon1 = UnityHelper.GetSprite(mGoIcon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(mGoIcon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(mGoIcon, "Icon3");
        mLblTips = UnityHelper.GetLabel(transform, "Tips");
        mLblTips.text = XmlModel.GetLanguage("glory_zanweichanshengguowang");
        mLblFamilyName = UnityHelper.GetLabel(transform, "KingDetail/Family/Name");
        mBody = UnityHelper.Get<UITexture>(transform, "KingDetail/Body");
        mLblName = UnityHelper.GetLabel(transform, "KingDetail/King/Label");
        UnityHelper.GetLabel(transform, "KingDetail/King/Title").text = XmlModel.GetLanguage("glory_king");
        UnityHelper.GetLabel(transform, "KingDetail/Family/Title").text = XmlModel.GetLanguage("glory_zhanlinglianmeng");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle1").text = XmlModel.GetLanguage("glory_jishashu");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle2").text = XmlModel.GetLanguage("glory_zhanlipaiming");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle3").text = XmlModel.GetLanguage("glory_jingjichangpaiming");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle4").text = XmlModel.GetLanguage("glory_jingjichangpaiming");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle5").text = XmlModel.GetLanguage("glory_fanrongshibinggongji");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle6").text = XmlModel.GetLanguage("glory_fanrongshibingshengming");
        UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailTitle7").text = XmlModel.GetLanguage("glory_fanrongfuzhong");
        mLblDetailValue1 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue1");
        mLblDetailValue2 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue2");
        mLblDetailValue3 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue3");
        mLblDetailValue4 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue4");
        mLblDetailValue5 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue5");
        mLblDetailValue6 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue6");
        mLblDetailValue7 = UnityHelper.GetLabel(transform, "KingDetail/Detail/DetailValue7");
        mLblBuff = UnityHelper.GetLabel(transform, "KingDetail/Buff/Label");

        CommitData();
        
        base.Start();
    }

    protected override void CommitData()
    {
        // A null mData means there is no king yet. The tip is shown, the emblem and body are
        // hidden, the name is blanked and the family name gets a fixed caption.
        if (mData == null)
        {
            mLblTips.gameObject.SetActive(true);
            mGoIcon.SetActive(false);
            mBody.gameObject.SetActive(false);
            mLblName.text = string.Empty;
            mLblFamilyName.text = XmlModel.GetLanguage("glory_zhanlinglianmengweichansheng");
        }
        else
        {
            mLblTips.gameObject.SetActive(false);
            mLblName.text = mData.nickname;

            // huid must have at least three comma-separated parts: "a,b,c" gives the sprites
            // "1_a", "2_b" and "3_c". A null or empty huid hides the emblem.
            if (mData.huid != null && mData.huid != string.Empty)
            {
                mGoIcon.SetActive(true);
                string[] s = mData.huid.Split(new char[] { ',' });
                mSprIcon1.spriteName = "1_" + s[0];
                mSprIcon2.spriteName = "2_" + s[1];
                mSprIcon3.spriteName = "3_" + s[2];
            }
            else
            {
                mGoIcon.SetActive(false);
            }


            // The texture path is built from "b" plus avatarID. MakePixelPerfect then sizes the
            // widget to the loaded texture.
            mBody.mainTexture= AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath("b" + mData.avatarID));
		    mBody.MakePixelPerfect();

            // Example: pname "A" and familyName "B" show as "[A]B".
            mLblFamilyName.text = "["+mData.pname+"]"+mData.familyName;
        }


        // The buff text comes from title entry 1 whatever mData holds, the same id GloryController
        // filters titles by. Each '|' in effect_detail becomes a line break.
        XmlTitle title = XmlModel.Get<XmlTitle>(1);

        mLblBuff.text = title.effect_detail.Replace('|', '\n');
    }
            
    /// <summary>
    /// Set-only. GloryController assigns it and then calls InvalidNow.
    /// </summary>
    private BigMapWangChengTitleListValue mData;
    public BigMapWangChengTitleListValue Data
    {
        set
        {
            mData = value;
        }
    }
}
