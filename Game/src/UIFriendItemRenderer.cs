/*
 * Shows one row of a friend or friend-application list from FriendData and forwards clicks to
 * eventHandler under event names. Start looks up child objects by path and wires the clicks, and
 * CommitData fills them. fData.tag picks the layout: 2 shows only the "more" row, 0 labels the two
 * buttons send and delete, and any other value labels them agree and refuse. The two buttons raise
 * the same events whatever their labels say, so the handler must tell friends from applications
 * using the row data.
 */
using UnityEngine;


public class UIFriendItemRenderer : UIItemRenderer
{
    private UIButton mBtnSend;
    private UIButton mBtnDelete;
    private UILabel mLblZhan;
    private UILabel mLblName;
    private UILabel mLblPlace;
    private UILabel mLblSend;
    private UILabel mLblDelete;
    private UILabel mLblLevel;
    private UIFamilyEM mIcon;
    private UISprite mSpIcon;
    private GameObject mObNormal;
    private GameObject mObMore;
    protected override void Start()
    {
        // Children are found by path under this transform, so renaming or moving them in the row's
        // hierarchy breaks these lookups.
        mBtnSend = UnityHelper.GetButton(transform,"normal/send");
        EventDelegate.Add(mBtnSend.onClick,new EventDelegate.Callback(ClickSendEmail));
        mLblSend = UnityHelper.GetLabel(mBtnSend,"Label");
        mBtnDelete = UnityHelper.GetButton(transform,"normal/delete");
        EventDelegate.Add(mBtnDelete.onClick,new EventDelegate.Callback(ClickDeleteEmail));
        mLblDelete = UnityHelper.GetLabel(mBtnDelete,"Label");
        mLblZhan = UnityHelper.GetLabel(transform, "normal/heroShow/zhan");
        mLblName = UnityHelper.GetLabel(transform, "normal/heroShow/Name");
        mLblPlace = UnityHelper.GetLabel(transform, "normal/heroShow/place");
        mLblLevel = UnityHelper.GetLabel(transform, "normal/hero/Level");
        mIcon = UnityHelper.Get<UIFamilyEM>(transform, "normal/hero/Lianmeng");
        mSpIcon = UnityHelper.GetSprite(transform, "normal/hero/Icon");
        mObNormal = UnityHelper.GetObject(transform, "normal");
        mObMore = UnityHelper.GetObject(transform, "more");
        UIEventListener.Get(mObMore.gameObject).onClick = RequestMore;
        // The "more" label text is set once here and not changed by CommitData.
        UnityHelper.GetLabel(mObMore.gameObject, "Label").text = XmlModel.GetLanguage("family_more"); 
        base.Start();
    }
	protected override void CommitData()
	{
		if(mData != null)
        {
            // mData is cast with "as", so a non-FriendData value yields null here.
            FriendData fData = mData as FriendData;
            if (fData.tag == 2)
            {
                // The normal part is hidden for tag 2, so none of its labels are filled in that
                // case.
                mObNormal.gameObject.SetActive(false);
                mObMore.gameObject.SetActive(true);
            }
            else
            {
                mObNormal.gameObject.SetActive(true);
                mObMore.gameObject.SetActive(false);
                if (fData.tag == 0)
                {
                    mLblSend.text = XmlModel.GetLanguage("friend_send");
                    mLblDelete.text = XmlModel.GetLanguage("friend_delete");
                }
                else
                {
                    mLblSend.text = XmlModel.GetLanguage("family_agree");
                    mLblDelete.text = XmlModel.GetLanguage("family_refuse");
                }
                mLblName.text = fData.mValue.nickname;
                mLblZhan.text = fData.mValue.power.ToString();
                XmlBuild xmlb = XmlModel.Get<XmlBuild>(fData.mValue.place_id);
                // A place_id with no matching XmlBuild entry shows an empty place name.
                mLblPlace.text = xmlb != null ? xmlb.name : string.Empty;
                mLblLevel.text = fData.mValue.level.ToString();
                mIcon.SetData(fData.mValue.huid, fData.mValue.family_name);
                // The sprite name is "h" followed by avatarID; for example, avatarID 12 gives
                // "h12".
                mSpIcon.spriteName = "h" + fData.mValue.avatarID;
            }
        }
	}
    private void RequestMore(GameObject go)
    {
        if (eventHandler != null)
        {
            // No row data is passed with this event.
            eventHandler("More_friend", null);
        }
    }
    private void ClickSendEmail()
    {
        // The sound plays even when no handler is attached.
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // The event name is the same whether the button reads send or agree; the handler gets
            // the whole row data to decide.
            eventHandler("Send_email", mData);
        }
    }
    private void ClickDeleteEmail()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler("Delete_te_friends", mData);
        }
    }
}
