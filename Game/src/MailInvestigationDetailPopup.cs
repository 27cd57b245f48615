/*
 * Shows one scouting report. Start looks up the prefab's labels, buttons and defence renderer,
 * then SetData fills the description, title, resource labels and defence entry from mData. Show
 * creates the single instance on its first call and afterwards only swaps data and handler,
 * running SetData itself once Start has set mDefenseItem. Delete asks for confirmation, passes
 * "DeleteMail" and the mail to the handler, then closes. A click on the popup's root object closes
 * it directly.
 */
using System;
using UnityEngine;

/// <summary>
/// Report popup for a scouting mail: target name and position, the resources found, and the defence
/// side.
/// </summary>
public class MailInvestigationDetailPopup : Popup {
    private static MailInvestigationDetailPopup mInstance;

    private UISprite mSprCenterBg;
	private UISprite mSprDefense;

	private UILabel mLblTime;
    private UILabel mLblTitle;
	private GameObject mGoTitle;

	private GameObject mGoResourceMail;
	private GameObject mGoBattleBrief;

	private UIButton mBtnDelete;

	private UILabel mLblDesc;
    private UIGrid mGridResource;

    private UILabel[] mLblResources;

    private UILabel mLblDesc2;

	private EmailData mData;

    private UIMailInvestigationDetailItemRenderer mDefenseItem;

    public TypeEventHandler eventHandler;

    protected override void Start() {
        mSprCenterBg = UnityHelper.GetSprite(transform, "CenterBg");
        mGoTitle = UnityHelper.GetObject(transform, "Title");
        mLblTitle = UnityHelper.GetLabel(mGoTitle, "Label");

        mLblTime = UnityHelper.GetLabel(transform, "Time");

        mGoResourceMail = UnityHelper.GetObject(transform, "ResourceMail");
        // The label order comes from GetComponentsInChildren, so SetData's index mapping depends
        // on the order of the grid's children.
        mLblResources = UnityHelper.GetObject(mGoResourceMail, "Grid").GetComponentsInChildren<UILabel>();
        mGoBattleBrief = UnityHelper.GetObject(transform, "BattleBrief");

        mLblDesc = UnityHelper.GetLabel(mGoResourceMail, "Label");
        mLblDesc2 = UnityHelper.GetLabel(mGoResourceMail, "Label2");
        mBtnDelete = UnityHelper.GetButton(transform, "Delete");
        UnityHelper.GetLabel(mBtnDelete,"Label").text = XmlModel.GetLanguage("mail_deleteButton");
        mLblDesc2.text = XmlModel.GetLanguage("mail_yongyouziyuan");
		mSprDefense = UnityHelper.GetSprite(mGoBattleBrief, "Defense");
        mGridResource = UnityHelper.Get<UIGrid>(mGoResourceMail, "Grid");

        EventDelegate.Add(mBtnDelete.onClick, OnClickDelete);

        EventDelegate.Add(UnityHelper.GetButton(mGoTitle, "Close").onClick, OnClose);

        // This root click closes the popup at once and skips the delete confirmation.
        UIEventListener.Get(gameObject).onClick = (go) => {
            Close();
        };

        // 防守战报
        mDefenseItem = UnityHelper.Get<UIMailInvestigationDetailItemRenderer>(mGoBattleBrief, "Defense");
        // SetData runs in Start, so data given before Start is shown there; later Show calls run
        // it directly.
        SetData();

        mDefenseItem.InvalidNow();
        base.Start();
    }

    private void OnEventHandler(string type, object data) {

    }

    private void SetData() {
		if(mData != null) {
			// If no template matches tid, the description and title are not assigned and keep
			// whatever text they had before.
			var xmlmail = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
			MapEmailValue value = new MapEmailValue();
			// Without battle_content an empty MapEmailValue is used, and dkinfo[0] is not read
			// from it.
			if(mData.emailValue.battle_content != null) {
				value = mData.emailValue.battle_content;
			}
            if(xmlmail != null && mData.emailValue.battle_content != null)
            {
                // This needs both the template and battle_content. The first defender's nickname
                // is wrapped in brackets and put into the template, then the success text and the
                // GetPosition suffix are added.
                mLblDesc.text = string.Format(xmlmail.content, "[" + value.dkinfo[0].userinfo.nickname + "]")+ XmlModel.GetLanguage("mail_chegngong")+GetPosition( value.dkinfo[0].userinfo.x , value.dkinfo[0].userinfo.y);
            }
            // resinfo holds "bid:id:num" entries joined by '|'. bid 2 fills label 0 and bids 27 to
            // 30 fill labels 1 to 4, e.g. "28:0:500" sets label 2 to green 500.
            if (!string.IsNullOrEmpty(value.resinfo)){
                string[] values = value.resinfo.Split('|');
                foreach (var s in values){
                    // Each entry needs three colon-separated integers, or int.Parse throws and the
                    // remaining entries are not shown.
                    string[] reward = s.Split(':');

                    CommonRewardValue rewardValue = new CommonRewardValue();
                    rewardValue.bid = int.Parse(reward[0]);
                    rewardValue.id = int.Parse(reward[1]);
                    rewardValue.num = int.Parse(reward[2]);
                    if(rewardValue.bid == 2){
                        // A count of zero or less shows a white 0, and any larger count shows in
                        // green, formatted.
                        mLblResources[0].text = rewardValue.num <= 0 ? "[ffffff]0" : "[00ff00]" + StringHelper.FormatNumber(rewardValue.num);
                    }
                    else if(rewardValue.bid>=27 && rewardValue.bid<=30){
                        // bid minus 26 maps 27→1, 28→2, 29→3 and 30→4.
                        mLblResources[int.Parse(reward[0])-26].text = rewardValue.num <= 0 ? "[ffffff]0" : "[00ff00]" + StringHelper.FormatNumber(rewardValue.num);
                    }
                }
            }
            if(xmlmail != null) mLblTitle.text = xmlmail.title;
			// When there is no battle_content, the defence renderer gets the empty value.
			mDefenseItem.Data = value;
		}
	}
	private void OnClickDelete(){
		AudioManager.PlayButtonSound();
		Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"), XmlModel.GetLanguage("com_tips"), 2, null, (select) => {
			// Only option 1 deletes, and any other choice leaves the popup open.
			if(select == 1) {
			    if(eventHandler != null) {
                    eventHandler("DeleteMail",mData);
			    }
				Close();
			}
		});
	}
    private void Close(){
        AudioManager.PlayCloseSound();

        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Only one instance is kept; a later Show reuses it and only swaps data and handler.
    /// </summary>
    public static void Show(EmailData data,TypeEventHandler handler, Transform parent){
		if(mInstance == null){
	    // The first call loads the prefab, instantiates it and registers it with PopupManager
	    // before taking its component.
	    GameObject prefab = AssetManager.LoadAtModule("MailInvestigationDetailPopup","Mail");
	    GameObject mPanel = GameObject.Instantiate(prefab) as GameObject;
		PopupManager.AddPopup(mPanel, true, false, parent);
			mInstance = mPanel.GetComponent<MailInvestigationDetailPopup>();
		}
		mInstance.mData = data;
        mInstance.InvalidNow();
        // mDefenseItem stays null until Start runs. On the first Show, Start's own SetData reads
        // the mData set above.
        if(mInstance.mDefenseItem != null) {
            mInstance.SetData();
            mInstance.mDefenseItem.InvalidNow();
        }
        // The handler is set after SetData, which is fine because only the delete callback reads
        // it.
        mInstance.eventHandler = handler;
	}

	private string GetPosition(int x,int y){
		// For example, x=12 and y=34 give " (X:12 Y:34)".
		return " (X:"+x+" Y:"+y+")";
	}
}
