/*
 * Popup showing a chat user's avatar, name, level, family and power, with buttons to add them as a
 * friend, write them mail, or close. Show loads and instantiates the prefab, registers it with
 * PopupManager and passes the data through SetData. SetData stores the data and calls InvalidNow,
 * and CommitData copies it into the labels. Each button action ends by destroying the popup's
 * GameObject.
 */
using UnityEngine;

public class ChatUserPopup : UIAutoCommitBehaviour
{
    private UISprite mHead;
    private UILabel mLbName;
    private UILabel mLbLevel;
	private UILabel mLbFamily;
    private UILabel mLbPower;
    private ChatDataValue mData;
	private ChatDataValue mValue;
	private FriendModel mFriendModel;
	private MailModel mMailModel;
    protected override void Start()
    {
		mFriendModel = ModelManager.GetModel<FriendModel>();
		mMailModel=ModelManager.GetModel<MailModel>();

		mHead = UnityHelper.GetSprite(transform, "Head/Icon");
        mLbName = UnityHelper.GetLabel(transform,"Info/lbName");
        mLbLevel = UnityHelper.GetLabel(transform, "Info/lbLevel");
		mLbFamily = UnityHelper.GetLabel(transform, "Info/lbFamily");
        mLbPower = UnityHelper.GetLabel(transform, "Info/lbPower");
		UIButton mBtFriend = UnityHelper.GetButton(transform,"btnFriend");
		EventDelegate.Add(mBtFriend.onClick, OnFriend);
		UnityHelper.GetLabel(mBtFriend.transform,"Label").text=XmlModel.GetLanguage("friend_add");

		UIButton mBtMail = UnityHelper.GetButton(transform,"btnMail");
		EventDelegate.Add(mBtMail.onClick, OnMail);
		UnityHelper.GetLabel(mBtMail.transform,"Label").text=XmlModel.GetLanguage("mail_write");

		UIButton mBtClose = UnityHelper.GetButton(transform,"Background/btnClose");
		EventDelegate.Add(mBtClose.onClick, OnClose);
        base.Start();
    }

    protected override void CommitData()
    {
        // The is check fails on null, so a popup with no data leaves its widgets as they are.
        if (mData is ChatDataValue)
        {
            // The avatar sprite name is "h" plus the id; avatarId 5 uses sprite "h5".
            mHead.spriteName = "h" + mData.avatarId;
            mLbName.text = mData.nickName;
            mLbLevel.text = "Lv. " + mData.level;
			mLbFamily.text =XmlModel.GetLanguage("arena_guild2")+ mData.familyName;
            mLbPower.text = XmlModel.GetLanguage("town_zhan")+mData.power;
        }
    }
	/// <summary>
	/// 加好友
	/// </summary>
	private void OnFriend()
	{
		// Sends a friend request by nickname and then closes the popup.
		mFriendModel.RequestApplyFriend(mData.nickName);
		OnClose();
	}
	/// <summary>
	/// 发邮件
	/// </summary>
	private void OnMail()
	{
		// Opens the mail view addressed to this nickname, then closes the popup.
		mMailModel.OpenView(true,mData.nickName);
		OnClose();
	}
	/// <summary>
	/// 关闭窗口
	/// </summary>
    private void OnClose()
    {
        Destroy(gameObject);
    }

    public void SetData(ChatDataValue data)
    {
        mData = data;
        InvalidNow();
    }

    public static void Show(ChatDataValue data)
    {
        GameObject popObj = AssetManager.LoadAtModule("ChatUserPopup", "Chat");
        GameObject po = GameObject.Instantiate(popObj) as GameObject;
        // The popup is registered first, and its data is assigned afterwards on the created
        // instance's component.
        PopupManager.AddPopup(po, true, false);
        ChatUserPopup cu = po.GetComponent<ChatUserPopup>();
        cu.SetData(data);
    }
}
