/*
 * Lets the player share a battle report, together with a short message, to one or both of two
 * channels. Show keeps one instance and replaces its mail and handler on each call. CommitData
 * writes the "attacker vs defender" title, which is later appended to the message. On confirm, the
 * input and channel choice are validated, then the handler receives one "ShareBigMapBattle"
 * request per selected channel.
 */
using UnityEngine;

public class MailShareBattlePopup : Popup
{
    static MailShareBattlePopup mInstance;

    private UILabel mLblVSTitle;
    private UIInput mInput;
    private UIToggle mToggle1;
    private UIToggle mToggle2;

    private EmailValue mData;
    private TypeEventHandler mHandler;

    protected override void Start()
    {
        mLblVSTitle = UnityHelper.GetLabel(transform, "VSTitle");
        mInput = UnityHelper.Get<UIInput>(transform, "Input");
        mToggle1 = UnityHelper.Get<UIToggle>(transform, "Toggle1");
        mToggle2 = UnityHelper.Get<UIToggle>(transform, "Toggle2");

        UnityHelper.GetLabel(mInput, "Label").text = XmlModel.GetLanguage("mail_shuodianshenme");
        UnityHelper.GetLabel(mToggle1, "Label").text = XmlModel.GetLanguage("mail_lianmengpindao");
        UnityHelper.GetLabel(mToggle2, "Label").text = XmlModel.GetLanguage("mail_shijiepindao");

        UnityHelper.GetLabel(transform, "Background/Title/Label").text = XmlModel.GetLanguage("mail_sharezhanbao");
        UnityHelper.GetLabel(transform, "Confirm/Label").text = XmlModel.GetLanguage("com_confirm");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Confirm").onClick, OnClickConfirm);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);
        base.Start();
    }

    void OnClickConfirm()
    {
        // An empty message, or no channel selected, shows a 1.5 second label alert and leaves the
        // popup open.
        if(mInput.value == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_shuodianshenme"), null, 1.5f, 888);
            return;
        }
        if(!mToggle1.value && !mToggle2.value)
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_xuanzepindao"), null, 1.5f, 888);
            return;
        }
        if(mHandler != null)
        {
            // The request carries the mail id as tid, the message followed by a newline and the VS
            // title as key_str, and item_type 9.
            ASObject obj = new ASObject();
            obj["tid"] = mData.id;
            obj["key_str"] = mInput.value + "\n" + mLblVSTitle.text;
            obj["item_type"] = 9;
            // With both toggles on, the same ASObject goes out twice: first with channel_id 2,
            // then overwritten to 1. A handler that keeps the reference therefore sees the later
            // value.
            if(mToggle1.value)
            {
                obj["channel_id"] = 2;
                mHandler("ShareBigMapBattle", obj);
            }
            if(mToggle2.value)
            {
                obj["channel_id"] = 1;
                mHandler("ShareBigMapBattle", obj);
            }
            // The popup closes only when a handler is set; without one it stays open.
            OnClickClose();
        }
    }

    void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject);
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            // The two format arguments are the nicknames of the first attacker entry (akinfo[0])
            // and the first defender entry (dkinfo[0]).
            mLblVSTitle.text = string.Format(XmlModel.GetLanguage("mail_vs"), mData.battle_content.akinfo[0].userinfo.nickname, mData.battle_content.dkinfo[0].userinfo.nickname);
        }
    }

    static public void Show(EmailValue data = null, TypeEventHandler handler = null, Transform parent = null)
    {
        if(mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("MailShareBattlePopup", "Mail");
            GameObject obj = GameObject.Instantiate(asset) as GameObject;
            PopupManager.AddPopup(obj, true, true, parent);
            mInstance = obj.GetComponent<MailShareBattlePopup>();
        }
        mInstance.mData = data;
        mInstance.mHandler = handler;
        mInstance.InvalidNow();
    }
}
