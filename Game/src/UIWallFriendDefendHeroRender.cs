/*
 * Renders one friend's support team in the wall's friend-defend list: the avatar, the nickname and
 * the soldier count, with a Defend or Cancel button chosen by the team's used flag. The buttons do
 * not act on their own; they send events to the list's eventHandler, and the defend requests carry
 * an ASObject with the fields arrid and used.
 */
using UnityEngine;

public class UIWallFriendDefendHeroRender : UIItemRenderer
{
    private UISprite mHeadBG;
    private UISprite mHeadIcon;
    private UILabel mName;
    private UILabel mSoilderNum;
    private UIButton mFriendDesc;
    private UIButton mFriendDefend;
    private UILabel mFriendDefendLabel;
    private UIButton mFriendCancelDefend;
    private UILabel mFriendCancelDefendLabel;
    private GameObject mSelected;
    private GameObject mGoOut;

    protected override void Start()
    {
        mHeadBG = UnityHelper.GetSprite(transform, "Head");
        mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mSoilderNum = UnityHelper.GetLabel(transform, "SoilderNum");
        mFriendDesc = UnityHelper.GetButton(transform, "FriendDesc");
        mFriendDefend = UnityHelper.GetButton(transform, "FriendDefend");
        mFriendDefendLabel = UnityHelper.GetLabel(transform, "FriendDefend/Label");
        mFriendCancelDefend = UnityHelper.GetButton(transform, "FriendCancelDefend");
        mFriendCancelDefendLabel = UnityHelper.GetLabel(transform, "FriendCancelDefend/Label");

        mFriendDefendLabel.text = XmlModel.GetLanguage("wall_defend");
        mFriendCancelDefendLabel.text = XmlModel.GetLanguage("com_cancel");
        EventDelegate.Add(mFriendDesc.onClick, OnCheckFriendDesc);
        EventDelegate.Add(mFriendDefend.onClick, OnSetFriendDefend);
        EventDelegate.Add(mFriendCancelDefend.onClick, OnSetFriendCancelDefend);
        base.Start();
    }

    private void OnCheckFriendDesc()
    {
        AudioManager.PlayButtonSound();
        if (mData != null)
        {
            // Without data, a tip is shown in place of the detail request.
            eventHandler("Check_Wall_Friend_Desc", mData);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("wall_frienddescerror"), null, 1.5f, 888);
        }
    }

    private void OnSetFriendDefend()
    {
        AudioManager.PlayButtonSound();
        if (mData != null)
        {
            WallFriendSupTeamVO bigMapFriendHeroValue = mData as WallFriendSupTeamVO;
            // A userid of 1 stops the request and shows the already-defending tip.
            if (bigMapFriendHeroValue.userid == 1)
            {
                LabelAlert.Show(XmlModel.GetLanguage("wall_friendwasdefenderror"), null, 1.5f, 888);
                return;
            }
            ASObject obj = new ASObject();
            // arrid is filled from userid as a string; used "1" asks to defend and "0" (further
            // down) asks to cancel, and both go through the same event name.
            obj["arrid"] = bigMapFriendHeroValue.userid.ToString();
            obj["used"] = "1";
            eventHandler("Set_Wall_Friend_Defend", obj);
        }
    }

    private void OnSetFriendCancelDefend()
    {
        AudioManager.PlayCloseSound();
        if (mData != null)
        {
            WallFriendSupTeamVO bigMapFriendHeroValue = mData as WallFriendSupTeamVO;
            // A userid of 0 stops the cancel request and shows the not-defending tip.
            if (bigMapFriendHeroValue.userid == 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("wall_friendnodefenderror"), null, 1.5f, 888);
                return;
            }
            ASObject obj = new ASObject();
            obj["arrid"] = bigMapFriendHeroValue.userid.ToString();
            obj["used"] = "0";
            eventHandler("Set_Wall_Friend_Defend", obj);
        }
    }

    protected override void CommitData()
    {
        WallFriendSupTeamVO teamVo = mData as WallFriendSupTeamVO;
        if (teamVo != null)
        {
            // Both sprites come from avatarID; for example, avatarID 5 gives "headIcon5" and "h5".
            mHeadBG.spriteName = "headIcon" + teamVo.avatarID;
            mHeadIcon.spriteName = "h" + teamVo.avatarID;
            mName.text = teamVo.nickname;
            mSoilderNum.text = XmlModel.GetLanguage("wall_solidernum") + teamVo.snum;
            // used 0 shows only Defend and 1 shows only Cancel; any other value hides both
            // buttons.
            mFriendDefend.gameObject.SetActive(teamVo.used == 0);
            mFriendCancelDefend.gameObject.SetActive(teamVo.used == 1);
        }
    }
}
