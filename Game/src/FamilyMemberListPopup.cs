/*
 * Shows a family's member list in reusable list renderers. Clicking a row opens a profile, starts
 * a map transport or support flow, or opens an in-place action panel whose buttons are chosen per
 * member. Show creates or reuses one static instance, stores the data and open type, and refreshes
 * it. Start wires every control and subscribes to family and mail model events, and OnClickClose
 * removes those subscriptions. Row clicks reach Handler through each renderer's eventHandler;
 * Handler fills mSelectedMember and renames the grid buttons, and OnClickMemberSet dispatches on
 * those names.
 */
using UnityEngine;

public class FamilyMemberListPopup : Popup
{
    static FamilyMemberListPopup mInstance = null;

    UILabel mLblTitle;
    GameObject mGoMemberSetView;
    GameObject mGoUpAndDown;
    GameObject mGoMemberSetNormal;
    GameObject mGoKickLeader;
    UIGrid mGridButtons;
    UIButton[] mBtnsMemberSet;
    UILabel[] mLblsMemberSet;
    UIButton mBtnUp;
    UIButton mBtnDown;
    UILabel mLblUp;
    UILabel mLblDown;
    UILabel mLblKickLeaderDesc;
    UILabel mLblKickLeaderConfirm;
    /// <summary>
    /// Each table lists the action numbers placed in the action grid. Handler names button i
    /// "Button_" + table[i], and OnClickMemberSet dispatches on that name. mType1 is used for rows
    /// whose Family_place is not 1, mType2 for Family_place 1, and mType3 when the row is the
    /// current user.
    /// </summary>
    int[] mType1 = new int[]{ 2, 3, 4, 5 }; //成员table
    int[] mType2 = new int[]{ 1, 2, 3, 4, 5 }; //长老table
    int[] mType3 = new int[] { 2, 6 };   //自己table，没有备注
    UIFamilyMemberListQuestItemRenderer[] mQuestItems;
    /// <summary>
    /// Holds either a FamilyListValue or a PresultFamilyPowerListValue; for open types 2 and 3,
    /// CommitData replaces it with the model's own family value.
    /// </summary>
    object mData;
    FamilyModel mFamilyModel;
    /// <summary>
    /// Holds the row last clicked. Start seeds it with an empty value, and Handler replaces it on
    /// each row click.
    /// </summary>
    FamilyMemberInfoValue mSelectedMember;
    GlobalModel mGlobalModel;
    MailModel mMailModel;
    /// <summary>
    /// Reused payload for the transport and expedition windows. Handler fills it from the row, and
    /// OnGetMainCityInfoSucceed completes it with coordinates.
    /// </summary>
    BigMapInfoListValue mBigMapInfoListValue;

    /// <summary>
    /// Selects the list mode. It is stamped onto each FamilyMemberInfoValue as OpenType, and
    /// Handler branches on that per-row value: 4 opens a profile, 2 and 3 start the map flow, and
    /// any other value opens the action grid.
    /// </summary>
    int mOpenType = 1;
    private UIButton mBtnQuestion;

    /// <summary>
    /// Keeps one popup at a time. The first call instantiates the prefab and registers it with
    /// PopupManager; later calls only swap data and open type. Both fields are set before
    /// InvalidNow so the refresh sees them, and on a fresh instance Unity's Start also runs
    /// CommitData.
    /// </summary>
    public static void Show(int openType, TypeEventHandler handler = null, object data = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyMemberListPopup", "Family");
            GameObject go = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go, true, true, null);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            mInstance = go.GetComponent<FamilyMemberListPopup>();
        }
        mInstance.mData = data;
        mInstance.mOpenType = openType;
        mInstance.InvalidNow();
        mInstance.gameObject.SetActive(true);
    }


    /// <summary>
    /// Goes through OnClickClose, so observers are removed and the static instance is cleared the
    /// same way as with the close button.
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
        }
    }


    protected override void Start()
    {
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("getSelfFamily", OnSetData);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mMailModel = ModelManager.GetModel<MailModel>();
        mMailModel.AddObserver("CLOSE_MAIL_WINDOWS", OnCloseMail);

        mLblTitle = UnityHelper.GetLabel(transform, "Background/Title/Label");
        
        // Every renderer in the hierarchy gets the same Handler, and CommitData and OnSetData give
        // each one the full member list.
        mQuestItems = gameObject.GetComponentsInChildren<UIFamilyMemberListQuestItemRenderer>();
        for (int i = 0; i < mQuestItems.Length; i++)
        {
            mQuestItems[i].eventHandler = Handler;
        }
        mGoMemberSetView = UnityHelper.GetObject(transform, "MemberSetView");
        mGoUpAndDown = UnityHelper.GetObject(mGoMemberSetView, "UpOrDown");
        mGoMemberSetNormal = UnityHelper.GetObject(mGoMemberSetView, "Normal");
        mGoKickLeader = UnityHelper.GetObject(mGoMemberSetView, "KickLeader");
        mGridButtons = UnityHelper.Get<UIGrid>(mGoMemberSetView, "Normal/Background/Grid");
        mBtnsMemberSet = mGridButtons.GetComponentsInChildren<UIButton>();
        mLblsMemberSet = mGridButtons.GetComponentsInChildren<UILabel>();
        mLblKickLeaderDesc = UnityHelper.GetLabel(mGoKickLeader, "Description");
        // Localised texts store line breaks as a literal backslash-n, which is turned into a real
        // newline before display.
        mLblKickLeaderDesc.text = XmlModel.GetLanguage("family_tanhe_desc").Replace("\\n", "\n");
        UnityHelper.GetLabel(mGoKickLeader, "Background/Title/Label").text = XmlModel.GetLanguage("family_tanHe");
        // Cancel puts the impeach panel back to its first state: the overlay is hidden, the button
        // grid is restored, and both texts are reset, so an earlier store-redirect state does not
        // carry over.
        EventDelegate.Add(UnityHelper.GetButton(mGoKickLeader, "Cancel").onClick, delegate ()
        {
            mGoKickLeader.SetActive(false);
            mGoMemberSetView.transform.localScale = Vector3.zero;
            mGoMemberSetNormal.transform.localScale = Vector3.one;
            mLblKickLeaderDesc.text = XmlModel.GetLanguage("family_tanhe_desc").Replace("\\n", "\n");
            mLblKickLeaderConfirm.text = XmlModel.GetLanguage("family_jixutanhe");
        });
        // Confirm works in two stages, and the confirm label text is the state. While it reads the
        // store title, pressing opens the store and closes this popup. Otherwise the request is
        // sent only if the inactivity check passes and the item count for ID 12030016 is above
        // zero. With zero items, for example, the description and label switch to the store texts
        // and the panel stays open, so the next press takes the store branch.
        EventDelegate.Add(UnityHelper.GetButton(mGoKickLeader, "Confirm").onClick, delegate ()
        {
            if (mLblKickLeaderConfirm.text == XmlModel.GetLanguage("family_storeTitle"))
            {
                FamilyStorePopup.Show();
                OnClickClose();
            }
            else {
                // Login_status is text, so int.Parse throws if it is not an integer string. A
                // value below 15 is refused with a toast, and the panel closes.
                if (int.Parse(mSelectedMember.Login_status) < 15)//不活跃天数
                {
                    LabelAlert.Show(XmlModel.GetLanguage("family_buzuliangtian"), null, 1.5f, 888);
                    mGoKickLeader.SetActive(false);
                    mGoMemberSetNormal.transform.localScale = Vector3.one;
                    mGoMemberSetView.transform.localScale = Vector3.zero;
                    return;
                }
                int currCount = mGlobalModel.GetItemsCountByID(12030016);
                if (currCount <= 0)//弹劾令的数量
                {
                    mLblKickLeaderDesc.text = XmlModel.GetLanguage("family_tanhelingbuzu").Replace("\\n", "\n");
                    mLblKickLeaderConfirm.text = XmlModel.GetLanguage("family_storeTitle");
                    return;
                }
                // The impeach request is sent only after both checks pass; the panel then closes
                // and the overlay is hidden.
                mFamilyModel.RequestTanLeader();
                mGoKickLeader.SetActive(false);
                mGoMemberSetNormal.transform.localScale = Vector3.one;
                mGoMemberSetView.transform.localScale = Vector3.zero;
            }
        });
        UnityHelper.GetLabel(mGoKickLeader, "Cancel/Label").text = XmlModel.GetLanguage("com_cancel");
        // This field is assigned after the delegates above are registered. They read it only when
        // clicked, by which time it is set.
        mLblKickLeaderConfirm = UnityHelper.GetLabel(mGoKickLeader, "Confirm/Label");
        mLblKickLeaderConfirm.text = XmlModel.GetLanguage("family_jixutanhe");
        mBtnUp = UnityHelper.GetButton(mGoUpAndDown, "Background/Up");
        mBtnDown = UnityHelper.GetButton(mGoUpAndDown, "Background/Down");
        mLblUp = UnityHelper.GetLabel(mBtnUp, "Label");
        mLblUp.text = XmlModel.GetLanguage("family_upElder");
        mLblDown = UnityHelper.GetLabel(mBtnDown, "Label");
        mLblDown.text = XmlModel.GetLanguage("family_downMember");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);
        EventDelegate.Add(mBtnUp.onClick, OnClickUp);
        EventDelegate.Add(mBtnDown.onClick, OnClickDown);

        // A click on the overlay background itself dismisses it through OnCloseMemberSet.
        UIEventListener.Get(mGoMemberSetView).onClick = OnCloseMemberSet;
        for (int i = 0; i < mBtnsMemberSet.Length; i++)
        {
            UIEventListener.Get(mBtnsMemberSet[i].gameObject).onClick = OnClickMemberSet;
        }

        // Placeholder objects make the fields non-null before the first row click, which Handler's
        // grid path and the button callbacks rely on.
        mSelectedMember = new FamilyMemberInfoValue();
        mBigMapInfoListValue = new BigMapInfoListValue();
        mBigMapInfoListValue.userInfo = new BigMapUserInfoValue();

        // Question
        mBtnQuestion = UnityHelper.GetButton(transform, "Background/Question");

        EventDelegate.Add(mBtnQuestion.onClick, delegate ()
        {
            FamilyAuthorityPopup.Show(null);
        });

        // The initial fill runs here because the labels and renderers it uses are looked up above.
        CommitData();
        base.Start();
    }

    /// <summary>
    /// Observer for the model's "getSelfFamily" event. Each renderer is flagged with isChange
    /// before receiving the new list, and every member is stamped with the current open type. Data
    /// of another type, or a null listMember, is ignored.
    /// </summary>
    void OnSetData(System.Object data)
    {
        FamilyListValue info = data as FamilyListValue;
        if (info != null && info.listMember != null)
        {
            for (int i = 0; i < mQuestItems.Length; i++)
            {
                mQuestItems[i].isChange = true;
                foreach (var item in info.listMember)
                {
                    item.OpenType = mOpenType;
                }
                mQuestItems[i].Data = info.listMember;
            }
        }
    }

    /// <summary>
    /// For open types 2 and 3 the list always comes from the model's own family, whatever was
    /// passed to Show. The title key is built from the type, so open type 3 reads
    /// "family_memberlist_title_3". Only FamilyListValue members get OpenType stamped; power lists
    /// are passed through unchanged.
    /// </summary>
    protected override void CommitData()
    {
        if (mOpenType == 2 || mOpenType == 3)
        {
            mData = mFamilyModel.selfFamilyValue;
        }
        
        if (mData != null)
        {
            mLblTitle.text = XmlModel.GetLanguage("family_memberlist_title_" + mOpenType);
            if (mData is FamilyListValue)
            {
                for (int i = 0; i < mQuestItems.Length; i++)
                {
                    foreach (var item in (mData as FamilyListValue).listMember)
                    {
                        item.OpenType = mOpenType;
                    }
                    mQuestItems[i].Data = (mData as FamilyListValue).listMember;
                }                
            }
            else if (mData is PresultFamilyPowerListValue)
            {
                for (int i = 0; i < mQuestItems.Length; i++)
                {
                    mQuestItems[i].Data = (mData as PresultFamilyPowerListValue).memberinfo;
                }
            }
        }
    }

    /// <summary>
    /// The promote button proposes a member whose Family_place is 2 as leader, and otherwise sends
    /// RequestChangePost with 1. Button_4 sets the label using this same test, so label and action
    /// stay in step.
    /// </summary>
    void OnClickUp()
    {
        if (mSelectedMember.Family_place == 2)
        {
            mFamilyModel.RequestChangeLeader(mSelectedMember.User_id);
        }
        else {
            mFamilyModel.RequestChangePost(1, mSelectedMember.User_id);
        }
        mGoUpAndDown.SetActive(false);
        mGoMemberSetNormal.transform.localScale = Vector3.one;
        mGoMemberSetView.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Demote sends RequestChangePost with 0. Like promote, it closes the panel and restores the
    /// grid's scale for the next selection.
    /// </summary>
    void OnClickDown()
    {
        mFamilyModel.RequestChangePost(0, mSelectedMember.User_id);
        mGoUpAndDown.SetActive(false);
        mGoMemberSetNormal.transform.localScale = Vector3.one;
        mGoMemberSetView.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Dispatches on the name Handler gave the button, so a grid slot's action changes with the
    /// selected row. Button_1 opens the impeach panel, 2 a profile, and 3 hides this popup and
    /// opens mail to the member (OnCloseMail shows it again). Button_4 opens the promote/demote
    /// panel, 5 a kick confirmation, and 6 a quit confirmation. Any other name only plays the
    /// sound.
    /// </summary>
    void OnClickMemberSet(GameObject go)
    {
        AudioManager.PlayButtonSound();
        switch (go.name)
        {
            case "Button_1":
                mGoKickLeader.SetActive(true);
                mGoMemberSetNormal.transform.localScale = Vector3.zero;
                break;
            case "Button_2":
                PlayerInfoPopup.Show(mSelectedMember.User_id);
                mGoMemberSetView.transform.localScale = Vector3.zero;
                break;
            case "Button_3":
                mGoMemberSetView.transform.localScale = Vector3.zero;
                MailModel.isMap = 1;
                MailModel.userID = mSelectedMember.User_id.ToString();
                mMailModel.OpenView(true, mSelectedMember.Nickname);
                base.gameObject.SetActive(false);
                break;
            case "Button_4":
                mLblUp.text = mSelectedMember.Family_place == 2 ? XmlModel.GetLanguage("family_upLeader") : XmlModel.GetLanguage("family_upElder");
                mGoUpAndDown.SetActive(true);
                mGoMemberSetNormal.transform.localScale = Vector3.zero;
                break;
            case "Button_5":
                Alert.Show(XmlModel.GetLanguage("family_sureKickMember"),
                XmlModel.GetLanguage("family_hint"), 3, null, delegate (int args) {
                    // Only a callback value of 1 sends the kick request; any other value does
                    // nothing.
                    if (args == 1)
                    {
                        mFamilyModel.RequestKickMember(mSelectedMember.User_id);
                    }                    
                }, null, null, false);
                
                mGoMemberSetView.transform.localScale = Vector3.zero;
                break;
            case "Button_6":
                Alert.Show(XmlModel.GetLanguage("family_sureQuit"),
                XmlModel.GetLanguage("family_hint"), 3, null, OnOutFamily, null, null, false);
                mGoMemberSetView.transform.localScale = Vector3.zero;
                break;
           
        }
    }


    /// <summary>
    /// Callback of the quit alert: only a value of 1 sends the leave request and closes this popup.
    /// </summary>
    void OnOutFamily(int args)
    {
        if (args == 1)
        {
            mFamilyModel.RequestGetOutFamily();
            OnClickClose();
        }
    }

    /// <summary>
    /// If the promote/demote panel or the impeach panel is open, both are reset so the normal
    /// button grid shows again next time.
    /// </summary>
    void OnCloseMemberSet(GameObject go)
    {
        if (mGoUpAndDown.activeSelf || mGoKickLeader.activeSelf)
        {
            mGoUpAndDown.SetActive(false);
            mGoKickLeader.SetActive(false);
            mGoMemberSetView.transform.localScale = Vector3.zero;
            mGoMemberSetNormal.transform.localScale = Vector3.one;
        }
        else {
            mGoMemberSetView.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Entry point for row clicks from the list renderers; only "CheckMemberDetail" is handled. The
    /// order matters: OpenType 4 opens a profile, and 2 and 3 start the map flow but refuse the
    /// current user's own row. Any other member row rebuilds the action grid.
    /// AllFamilyPowerListValue rows just open the profile.
    /// </summary>
    void Handler(string type, object data)
    {
        if (type == "CheckMemberDetail")
        {
            if (data is FamilyMemberInfoValue)
            {
                mSelectedMember = data as FamilyMemberInfoValue;
                if (mSelectedMember.OpenType == 4)
                {
                    PlayerInfoPopup.Show(mSelectedMember.User_id);
                    return;
                }
                if (mSelectedMember.OpenType == 2 || mSelectedMember.OpenType == 3)
                {
                    if (mSelectedMember.User_id == GlobalModel.GetUser().id)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("family_wufacaozuo_" + mSelectedMember.OpenType), null, 1.5f, 888);
                        return;
                    }
                    // The payload is filled from the row now and completed with coordinates when
                    // the city info arrives.
                    mBigMapInfoListValue.userInfo.avatarID = mSelectedMember.AvatarID;
                    mBigMapInfoListValue.userInfo.userId = mSelectedMember.User_id;
                    mBigMapInfoListValue.userInfo.familyId = GlobalModel.GetUser().family_id;
                    mBigMapInfoListValue.userInfo.nickname = mSelectedMember.Nickname;
                    mBigMapInfoListValue.userInfo.level = mSelectedMember.Level;
                    BigMapModel model = ModelManager.GetModel<BigMapModel>();
                    // The once-observer fires OnGetMainCityInfoSucceed, which also removes itself
                    // explicitly.
                    model.AddOnceObserver("GetOthersCityInfoSucceed", OnGetMainCityInfoSucceed);
                    model.DoGetMainCity(mSelectedMember.User_id);
                    return;
                }
                // Every grid button is hidden first, so slots beyond the chosen table stay off.
                // The loops rely on the grid having at least five buttons, with label i belonging
                // to button i. A row with Family_place 1, for example, uses mType2 and gets
                // Button_1 to Button_5, while the current user's row gets only Button_2 and
                // Button_6.
                for (int i = 0; i < mBtnsMemberSet.Length; i++)
                {
                    mBtnsMemberSet[i].gameObject.SetActive(false);
                }
                FamilyMemberInfoValue vo = data as FamilyMemberInfoValue;
                if (vo.User_id == GlobalModel.GetUser().id)
                {
                    for (int i = 0; i < mType3.Length; i++)
                    {
                        mBtnsMemberSet[i].gameObject.SetActive(true);
                        mBtnsMemberSet[i].name = "Button_" + mType3[i];
                        mLblsMemberSet[i].text = XmlModel.GetLanguage("family_member_set_" + mType3[i]);
                    }
                }
                else if (vo.Family_place == 1)
                {
                    for (int i = 0; i < mType2.Length; i++)
                    {
                        mBtnsMemberSet[i].gameObject.SetActive(true);
                        mBtnsMemberSet[i].name = "Button_" + mType2[i];
                        mLblsMemberSet[i].text = XmlModel.GetLanguage("family_member_set_" + mType2[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < mType1.Length; i++)
                    {
                        mBtnsMemberSet[i].gameObject.SetActive(true);
                        mBtnsMemberSet[i].name = "Button_" + mType1[i];
                        mLblsMemberSet[i].text = XmlModel.GetLanguage("family_member_set_" + mType1[i]);
                    }
                }
                // Scale one shows the overlay, and repositionNow makes the UIGrid lay out only the
                // active slots again.
                mGoMemberSetView.transform.localScale = Vector3.one;
                mGridButtons.repositionNow = true;
            }
            else if (data is AllFamilyPowerListValue)
            {
                PlayerInfoPopup.Show((data as AllFamilyPowerListValue).user_id);
            }
            
        }
    }

    /// <summary>
    /// Receives the result of DoGetMainCity. A null or other-typed payload shows a toast and stops.
    /// Otherwise the coordinates are copied, and by the selected row's OpenType a transport window
    /// (2) or a support-type expedition window (3) is added under this popup's parent.
    /// </summary>
    void OnGetMainCityInfoSucceed(System.Object data)
    {
        BigMapModel model = ModelManager.GetModel<BigMapModel>();
        model.RemoveObserver("GetOthersCityInfoSucceed", OnGetMainCityInfoSucceed);
        BigMapMainCityInfoListValue value = data as BigMapMainCityInfoListValue;
        if (value == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("16_13"), null, 1.5f, 888);
            return;
        }
        mBigMapInfoListValue.x = value.x;
        mBigMapInfoListValue.y = value.y;
        if (mSelectedMember.OpenType == 2)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapTransportation", "BigMap");
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
            UIBigMapTransportation tran = go.GetComponent<UIBigMapTransportation>();
            tran.Data = mBigMapInfoListValue;
        }
        else if (mSelectedMember.OpenType == 3)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapExpedition", "BigMap");
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
            UIBigMapExpedition tran = go.GetComponent<UIBigMapExpedition>();
            tran.type = UIBigMapExpedition.Type.Support;
            tran.Data = mBigMapInfoListValue;
        }
    }

    /// <summary>
    /// Unsubscribes from both models and restores the public information popup if it exists. It
    /// then clears the static instance, so the next Show builds a new one, and removes this object
    /// through PopupManager. mFamilyModel is nulled here, so a second call skips its removal.
    /// </summary>
    void OnClickClose()
    {
        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("getSelfFamily", OnSetData);
            mFamilyModel = null;
        }

        if (mMailModel != null)
        {
            mMailModel.RemoveObserver("CLOSE_MAIL_WINDOWS", OnCloseMail);
        }
        if (FamilyPublicInformationPopup.IsActive)
        {
            FamilyPublicInformationPopup.SetActive(true);
        }
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// Pairs with Button_3: when the mail window closes, this popup is shown again unless the
    /// public information popup is active or this popup has been closed in the meantime.
    /// </summary>
    void OnCloseMail(System.Object data)
    {
        if (!FamilyPublicInformationPopup.IsActive && mInstance!=null)
        {
            gameObject.SetActive(true);
        }
    }

    public static void SetActive(bool active)
    {
        if (mInstance != null)
        {
            mInstance.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Returns true whenever an instance exists, even if its GameObject is currently inactive.
    /// </summary>
    public static bool IsActive
    {
        get
        {
            if (mInstance == null)
            {
                return false;
            }
            return true;
        }
    }
}
