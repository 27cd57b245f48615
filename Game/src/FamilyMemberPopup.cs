/*
 * Shows one family member's card (avatar, level, post and family emblem) with action buttons
 * chosen from the viewer's own family_place and the member's. Show creates one static instance on
 * first use, and later calls only swap the member and the callback before refreshing. Promote,
 * demote, kick, leave and impeach clicks are not carried out here. They are passed to the caller's
 * TypeEventHandler as an event name plus the member, while friend requests and mail are handled
 * directly before the card closes.
 */
using UnityEngine;

// 家族成员管理界面
public class FamilyMemberPopup : UIAutoCommitBehaviour
{
    private static FamilyMemberPopup mInstance = null;
    /// <summary>
    /// Holds the callback passed to Show. The event-forwarding buttons invoke it directly, so those
    /// buttons need a handler to have been supplied.
    /// </summary>
    TypeEventHandler eventHandler = null;
    FamilyMemberInfoValue mData;

    FamilyModel mModel;
    FriendModel mFriendModel;
    MailModel mMailModel;

    #region Unity Inspector Variable

    UISprite mSprHead;
    UISprite mSprPost;

    UILabel mLblName;
    UILabel mLblLevel;
    UILabel mLblPost;
    
    UILabel mLblLeader;
    UILabel mLblMember;
    UILabel mLblElder;
    UILabel mLblKick;
    UILabel mLblFriend;
    UILabel mLblMail;
    UILabel mLblOut;
    UILabel mLblTan;

    UIButton mBtnLeader;
    UIButton mBtnMember;
    UIButton mBtnElder;
    UIButton mBtnKick;
    UIButton mBtnFriend;
    UIButton mBtnMail;
    UIButton mBtnOut;
    UIButton mBtnTan;
    UIButton mBtnClose;

    UIFamilyEM mFamilyEM;

    #endregion

    #region Mono

    protected override void Start()
    {        
        mModel = ModelManager.GetModel<FamilyModel>();
        mFriendModel = ModelManager.GetModel<FriendModel>();
        mMailModel = ModelManager.GetModel<MailModel>();

        mSprHead = UnityHelper.GetSprite(transform, "Top/Head");
        mSprPost = UnityHelper.GetSprite(transform, "Top/PostSpr");

        mLblName = UnityHelper.GetLabel(transform, "Top/Name");
        mLblLevel = UnityHelper.GetLabel(transform, "Top/Level");
        mLblPost = UnityHelper.GetLabel(transform, "Top/Post");
        
        mLblLeader = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Leader/Label");
        mLblMember = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Member/Label");
        mLblElder = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Elder/Label");
        mLblKick = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Kick/Label");
        mLblFriend = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Friend/Label");
        mLblMail = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Mail/Label");
        mLblOut = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Out/Label");
        mLblTan = UnityHelper.GetLabel(transform, "BtnGroup/Btn_Tan/Label");
        
        mLblLeader.text = XmlModel.GetLanguage("family_upLeader");
        mLblMember.text = XmlModel.GetLanguage("family_downMember");
        mLblElder.text = XmlModel.GetLanguage("family_upElder");
        mLblKick.text = XmlModel.GetLanguage("family_kick");
        mLblFriend.text = XmlModel.GetLanguage("family_beFriend");
        mLblMail.text = XmlModel.GetLanguage("family_sendMail");
        mLblOut.text = XmlModel.GetLanguage("family_getOut");
        mLblTan.text = XmlModel.GetLanguage("family_tanHe");
        
        mBtnLeader = UnityHelper.GetButton(transform, "BtnGroup/Btn_Leader");
        mBtnMember = UnityHelper.GetButton(transform, "BtnGroup/Btn_Member");
        mBtnElder = UnityHelper.GetButton(transform, "BtnGroup/Btn_Elder");
        mBtnKick = UnityHelper.GetButton(transform, "BtnGroup/Btn_Kick");
        mBtnFriend = UnityHelper.GetButton(transform, "BtnGroup/Btn_Friend");
        mBtnMail = UnityHelper.GetButton(transform, "BtnGroup/Btn_Mail");
        mBtnOut = UnityHelper.GetButton(transform, "BtnGroup/Btn_Out");
        mBtnTan = UnityHelper.GetButton(transform, "BtnGroup/Btn_Tan");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");

        mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "Top/FamilyEM");
        

        EventDelegate.Add(mBtnLeader.onClick, OnClickLeader);
        EventDelegate.Add(mBtnMember.onClick, OnClickMember);
        EventDelegate.Add(mBtnElder.onClick, OnClickElder);
        EventDelegate.Add(mBtnKick.onClick, OnClickKick);
        EventDelegate.Add(mBtnFriend.onClick, OnClickFriend);
        EventDelegate.Add(mBtnMail.onClick, OnClickMail);
        EventDelegate.Add(mBtnOut.onClick, OnClickOut);
        EventDelegate.Add(mBtnTan.onClick, OnClickTan);
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        base.Start();    
    }
    #endregion

    #region  private

    /// <summary>
    /// This button and the ones below forward an event name with the shown member, and the caller
    /// decides which request to send.
    /// </summary>
    void OnClickLeader()
    {
        AudioManager.PlayButtonSound();
        eventHandler("changeLeader", mData);
    }

    void OnClickMember()
    {
        AudioManager.PlayButtonSound();
        eventHandler("downMember", mData);
    }

    void OnClickElder()
    {
        AudioManager.PlayButtonSound();
        eventHandler("upElder", mData);
    }

    void OnClickKick()
    {
        AudioManager.PlayButtonSound();
        eventHandler("kickMember", mData);
    }

    void OnClickFriend()
    {
        AudioManager.PlayButtonSound();
        // Sends the friend request by nickname, then closes the card.
        mFriendModel.RequestApplyFriend(mData.Nickname);
        Close();
    }

    void OnClickMail()
    {
        AudioManager.PlayButtonSound();
        // Closes the card first, then opens the mail window addressed to the member's nickname.
        Close();
        mMailModel.OpenView(true,mData.Nickname);
    }

    void OnClickOut()
    {
        AudioManager.PlayButtonSound();
        eventHandler("outFamily", mData);
    }

    void OnClickTan()
    {
        AudioManager.PlayButtonSound();
        eventHandler("tanHe", mData);
    }

    void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        Close();

    }

    /// <summary>
    /// Rebuilds the card from mData; nothing changes when it is null. The post label uses colour
    /// index 6 for place 1, 3 for place 2 and 0 otherwise, closed with NGUI's "[-]" tag. Sprite
    /// names come from the data, so AvatarID 7 gives "h7" and place 2 gives "post2".
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mSprHead.spriteName = "h" + mData.AvatarID.ToString();
            mSprPost.spriteName = "post" + mData.Family_place.ToString();

            mLblName.text = mData.Nickname;
            mLblLevel.text = "Lv." + mData.Level.ToString();

            if (mData.Family_place == 1)
            {
                mLblPost.text = ColorConfig.GetColorStr(6) + XmlModel.GetLanguage("family_post" + mData.Family_place.ToString()) + "[-]";
            }
            else if (mData.Family_place == 2)
            {
                mLblPost.text = ColorConfig.GetColorStr(3) + XmlModel.GetLanguage("family_post" + mData.Family_place.ToString()) + "[-]";
            }
            else
            {
                mLblPost.text = ColorConfig.GetColorStr(0) + XmlModel.GetLanguage("family_post" + mData.Family_place.ToString()) + "[-]";
            }

            // All action buttons start hidden, and only those allowed for this viewer and member
            // are enabled below.
            mBtnLeader.gameObject.SetActive(false);
            mBtnMember.gameObject.SetActive(false);
            mBtnElder.gameObject.SetActive(false);
            mBtnKick.gameObject.SetActive(false);
            mBtnFriend.gameObject.SetActive(false);
            mBtnMail.gameObject.SetActive(false);
            mBtnOut.gameObject.SetActive(false);
            mBtnTan.gameObject.SetActive(false);

            int grid = GlobalModel.GetUser().family_place;
            int userid = GlobalModel.GetUser().id;

            // A viewer with family_place 1 sees Out relabelled as dissolve on their own card. On a
            // place-2 member they get promote-to-leader, demote, kick and mail; on a place-3
            // member, promote-to-leader, promote-to-elder, kick and mail; on other places, no
            // actions.
            if (grid == 1)
            {
                if (userid == mData.User_id)
                {
                    mBtnOut.gameObject.SetActive(true);
                    mLblOut.text = XmlModel.GetLanguage("family_dissolve");
                }
                else if (mData.Family_place == 2)
                {
                    mBtnLeader.gameObject.SetActive(true);
                    mBtnMember.gameObject.SetActive(true);
                    mBtnKick.gameObject.SetActive(true);
                    mBtnMail.gameObject.SetActive(true);
                }
                else if (mData.Family_place == 3)
                {
                    mBtnLeader.gameObject.SetActive(true);
                    mBtnElder.gameObject.SetActive(true);
                    mBtnKick.gameObject.SetActive(true);
                    mBtnMail.gameObject.SetActive(true);
                }
            }
            else
            {
                // Any other viewer gets Out, labelled leave, on their own card and Mail on
                // everyone else's. The label is set here because the same instance may have shown
                // the dissolve text before.
                if (userid == mData.User_id)
                {
                    mBtnOut.gameObject.SetActive(true);
                    mLblOut.text = XmlModel.GetLanguage("family_getOut");
                }
                else
                {
                    mBtnMail.gameObject.SetActive(true);
                }
                
                // Impeach is offered only when a place-2 viewer opens the card of a place-1
                // member.
                if (grid == 2 && mData.Family_place == 1)
                {
                    mBtnTan.gameObject.SetActive(true);
                }
                else
                {
                    mBtnTan.gameObject.SetActive(false);
                }
            }

            // A non-zero Friend value disables the friend button.
            if (mData.Friend == 0)
            {
                
            }
            else 
            {
                mBtnFriend.isEnabled = false;
            }


            // The emblem always shows the viewer's own family from the model, not anything carried
            // in mData.
            mFamilyEM.SetData(mModel.selfFamilyValue.familyVO.Huid, mModel.selfFamilyValue.familyVO.Name);
        }
    }

    /// <summary>
    /// Registers this object with PopupManager under the given parent, which is null when none is
    /// passed.
    /// </summary>
    void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    /// <summary>
    /// Clearing eventHandler and mInstance before removal means the next Show builds a fresh
    /// instance.
    /// </summary>
    void Close()
    {
        eventHandler = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    #endregion

    #region static

    /// <summary>
    /// 设置家族管理界面数据
    /// </summary>
    /// <param name="data">成员数据</param>
    /// <param name="handler">回调</param>
    public static void Show(FamilyMemberInfoValue data, TypeEventHandler handler = null, Transform parent = null)
    {
        // The first call instantiates the prefab and opens it under parent. Later calls reuse the
        // existing card, ignore parent, and only replace data and handler before InvalidNow.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyMemberPopup", "Family");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<FamilyMemberPopup>();
            mInstance.Open(parent);
        }
        mInstance.mData = data;
        mInstance.eventHandler = handler;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Closes through Close, so the handler and static instance are cleared the same way as with
    /// the close button.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    #endregion

    protected void OnDestroy()
    {
    }
}
