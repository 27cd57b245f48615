/*
 * Shows the player's own clan: the header, badge, description and member list, plus a slide-in
 * group of management buttons. Start registers observers on FamilyModel and GlobalModel and
 * requests the member list. "getSelfFamily" fills the screen through OnSetData, "getAllApply" and
 * "getAllHistory" open the application and history popups, and "changeRed" lights the notice dots.
 * Button and popup callbacks turn user choices into FamilyModel requests and read the current clan
 * from mModel.selfFamilyValue. The user's family_place decides which management buttons show or
 * respond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace SLGLibrary
{
    class LFamilySelfController : LSharpBehaviour
    {
        private FamilyModel mModel;
        private GlobalModel mGlobalModel;
        private UIListContent mListMember;
        private UILabel mLblFamilyName;
        private UILabel mLblFamilyMemberNum;
        private UILabel mLblFamilyLeader;
        private UILabel mLblName;
        private UILabel mLblMemberNum;
        private UILabel mLblLeader;
        private UILabel mLblLevel;
        private UILabel mLblManage;//管理
        private UILabel mLblChangeIcon;
        private UILabel mLblAdd;//添加成员
        private UISprite mSpricon1;
        private UISprite mSpricon2;
        private UISprite mSpricon3;
        /// <summary>
        /// Notice dots on the manage button and on the application-list button inside the group;
        /// every shown code path turns both on or off together.
        /// </summary>
        private UISprite mSprRed1;
        private UISprite mSprRed2;
        private UIButton mBtnManage;
        private UIButton mBtnChangeIcon;
        private UIButton mBtnHistory;
        private UIButton mBtnAdd;
        private UILabel mLblDesc;
        /// <summary>
        /// Layer that holds the management buttons; clicking it closes the group.
        /// </summary>
        private GameObject mGoButtonGroup;
        /// <summary>
        /// Panel inside the group that slides from y 330 down to y 23 when the group opens.
        /// </summary>
        private GameObject mGoButtonAnimate;
        private UIButton mBtnApplyList;
        private UIButton mBtnChangeDesc;
        private UIButton mBtnSet;
        private UIButton mBtnMail;
        private UIButton mBtnDissolve;
        private UILabel mLblApplyList;
        private UILabel mLblChangeDesc;
        private UILabel mLblSet;
        private UILabel mLblMail;
        private UILabel mLblDissolve;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            base.Start();
            mModel = ModelManager.GetModel<FamilyModel>();
            mModel.AddObserver("getSelfFamily", OnSetData);
            mModel.AddObserver("getAllApply", OnOpenApplyWin);
            mModel.AddObserver("getAllHistory", OnOpenHistory);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.AddObserver("changeRed", OnChangeRed);

            mGoButtonGroup = UnityHelper.GetObject(transform, "BtnGroup");
            // The group starts closed, with its panel parked at y 330, the start point of the
            // opening tween.
            mGoButtonGroup.SetActive(false);
            UIEventListener.Get(mGoButtonGroup).onClick = OnCloseBtnGroup;
            mGoButtonAnimate = UnityHelper.GetObject(transform, "BtnGroup/ScrollView/Btn");
            mGoButtonAnimate.transform.localPosition = new Vector3(0, 330f);


            mListMember = UnityHelper.GetObject(transform, "ListMember/List").GetComponent<UIListContent>();
            mListMember.DataProvider = new ListCollection();
            mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyMemberItemRenderer", "Family");
            mListMember.eventHandler = OnClickMember;
            mLblFamilyName = UnityHelper.GetLabel(transform, "Top/Left/FamilyName");
            mLblFamilyMemberNum = UnityHelper.GetLabel(transform, "Top/Left/FamilyMemberNum");
            mLblFamilyLeader = UnityHelper.GetLabel(transform, "Top/Left/FamilyLeader");
            mLblName = UnityHelper.GetLabel(transform, "Top/Left/Name");
            mLblMemberNum = UnityHelper.GetLabel(transform, "Top/Left/MemberNum");
            mLblLeader = UnityHelper.GetLabel(transform, "Top/Left/Leader");
            mLblLevel = UnityHelper.GetLabel(transform, "Top/Left/Level");
            mLblDesc = UnityHelper.GetLabel(transform, "Top/Desc/Label");
            mLblManage = UnityHelper.GetLabel(transform, "Btn_manage/Label");
            mLblChangeIcon = UnityHelper.GetLabel(transform, "Btn_changeIcon/Label");
            mLblAdd = UnityHelper.GetLabel(transform, "Btn_add/Label");
            mLblApplyList = UnityHelper.GetLabel(transform, "BtnGroup/ScrollView/Btn/Btn_applyList/Label");
            mLblChangeDesc = UnityHelper.GetLabel(transform, "BtnGroup/ScrollView/Btn/Btn_changeDesc/Label");
            mLblSet = UnityHelper.GetLabel(transform, "BtnGroup/ScrollView/Btn/Btn_set/Label");
            mLblMail = UnityHelper.GetLabel(transform, "BtnGroup/ScrollView/Btn/Btn_mail/Label");
            mLblDissolve = UnityHelper.GetLabel(transform, "BtnGroup/ScrollView/Btn/Btn_dissolve/Label");


            mLblFamilyName.text = XmlModel.GetLanguage("family_familyName");
            mLblFamilyMemberNum.text = XmlModel.GetLanguage("family_familyMemberNum");
            mLblFamilyLeader.text = XmlModel.GetLanguage("family_familyLeader");
            mLblManage.text = XmlModel.GetLanguage("family_manage");
            mLblChangeIcon.text = XmlModel.GetLanguage("family_change_icon");
            mLblAdd.text = XmlModel.GetLanguage("family_add_member");

            mLblApplyList.text = XmlModel.GetLanguage("family_applyList");
            mLblChangeDesc.text = XmlModel.GetLanguage("family_changeDesc");
            mLblSet.text = XmlModel.GetLanguage("family_setion");
            mLblMail.text = XmlModel.GetLanguage("family_mail");
            mLblDissolve.text = XmlModel.GetLanguage("family_dissolve");


            mSpricon1 = UnityHelper.GetSprite(transform, "Top/Icon/icon1");
            mSpricon2 = UnityHelper.GetSprite(transform, "Top/Icon/icon2");
            mSpricon3 = UnityHelper.GetSprite(transform, "Top/Icon/icon3");
            mSprRed1 = UnityHelper.GetSprite(transform, "Btn_manage/Red");
            mSprRed2 = UnityHelper.GetSprite(transform, "BtnGroup/ScrollView/Btn/Btn_applyList/Red");
            mBtnManage = UnityHelper.GetButton(transform, "Btn_manage");
            mBtnChangeIcon = UnityHelper.GetButton(transform, "Btn_changeIcon");
            mBtnHistory = UnityHelper.GetButton(transform, "Btn_history");
            mBtnAdd = UnityHelper.GetButton(transform, "Btn_add");


            mBtnApplyList = UnityHelper.GetButton(transform, "BtnGroup/ScrollView/Btn/Btn_applyList");
            mBtnChangeDesc = UnityHelper.GetButton(transform, "BtnGroup/ScrollView/Btn/Btn_changeDesc");
            mBtnSet = UnityHelper.GetButton(transform, "BtnGroup/ScrollView/Btn/Btn_set");
            mBtnMail = UnityHelper.GetButton(transform, "BtnGroup/ScrollView/Btn/Btn_mail");
            mBtnDissolve = UnityHelper.GetButton(transform, "BtnGroup/ScrollView/Btn/Btn_dissolve");




            EventDelegate.Add(mBtnManage.onClick, OnClickManage);
            EventDelegate.Add(mBtnChangeIcon.onClick, OnClickChangeIcon);
            EventDelegate.Add(mBtnHistory.onClick, OnClickHistory);
            EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);

            EventDelegate.Add(mBtnApplyList.onClick, OnClickApplyList);
            EventDelegate.Add(mBtnChangeDesc.onClick, OnClickChangeDesc);
            EventDelegate.Add(mBtnSet.onClick, OnClickSet);
            EventDelegate.Add(mBtnMail.onClick, OnClickMail);
            EventDelegate.Add(mBtnDissolve.onClick, OnClickDissolve);
            
            // The screen is filled only when the member reply reaches OnSetData.
            mModel.RequestGetAllMember();
            ConnectAlert.Show(false, 1f);
            // The dots start from the global flag, which OnOpenApplyWin clears.
            if (mGlobalModel.isShowRed)
            {
                mSprRed1.gameObject.SetActive(true);
                mSprRed2.gameObject.SetActive(true);
            }
            else
            {
                mSprRed1.gameObject.SetActive(false);
                mSprRed2.gameObject.SetActive(false);
            }
        }


        protected override void OnDestroy()
        {
            // Each model's observers are removed only if Start assigned that model.
            if (mModel != null)
            {
                mModel.RemoveObserver("getSelfFamily", OnSetData);
                mModel.RemoveObserver("getAllApply", OnOpenApplyWin);
                mModel.RemoveObserver("getAllHistory", OnOpenHistory);

            }
            if (mGlobalModel != null)
            {
                mGlobalModel.RemoveObserver("changeRed", OnChangeRed);
            }
        }


        private void OnSetData(object data)
        {
            // Expects a FamilyListValue with familyVO and listMember set.
            FamilyListValue value = data as FamilyListValue;

            mLblName.text = value.familyVO.Name;
            // The member count shows as current/max, for example "18/20".
            mLblMemberNum.text = value.familyVO.Cur_player.ToString() + "/" + value.familyVO.Max_player.ToString();
            mLblLeader.text = value.familyVO.Owner_name;
            mLblLevel.text = "Lv."+ value.familyVO.Level.ToString();
            CreateIcon(value.familyVO.Huid);

            mLblDesc.text = value.familyVO.Inner_desc;
            // The list is rebuilt on each reply, so repeated replies do not duplicate rows.
            mListMember.DataProvider.Clear();
            List<FamilyMemberInfoData> list = new List<FamilyMemberInfoData>();
            for (int i = 0; i < value.listMember.Length; i++)
            {
                FamilyMemberInfoData data1 = new FamilyMemberInfoData();
                data1.value = value.listMember[i];
                list.Add(data1);
            }
            // Members are numbered after sorting, so index 1 is whoever the comparer puts first,
            // not the first entry in the server's order.
            list.Sort(FamilySelfController.FamilyMemberInfoDataComparer.Instance);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].index = i + 1;
                mListMember.DataProvider.Add(list[i]);
            }
            // The list animation plays once; clearing the model flag stops it on later refreshes.
            if (mModel.isAnimate2)
            {
                mListMember.InvalidAnimateNow(2);
                mModel.isAnimate2 = false;
            }
            // A family_place of 3 hides manage and change-icon. A value of 2 keeps manage but
            // hides change-icon and greys the set and dissolve buttons, whose handlers also return
            // early for 2. Any other value shows both buttons with the normal sprite.
            if (GlobalModel.GetUser().family_place == 3)
            {
                mBtnManage.gameObject.SetActive(false);
                mBtnChangeIcon.gameObject.SetActive(false);
            }
            else if (GlobalModel.GetUser().family_place == 2)
            {
                mBtnManage.gameObject.SetActive(true);
                mBtnChangeIcon.gameObject.SetActive(false);
                mBtnSet.normalSprite = "btn_disable"; mBtnSet.hoverSprite = "btn_disable"; mBtnSet.pressedSprite = "btn_disable";
                mBtnDissolve.normalSprite = "btn_disable"; mBtnDissolve.hoverSprite = "btn_disable"; mBtnDissolve.pressedSprite = "btn_disable";
            }
            else
            {
                mBtnManage.gameObject.SetActive(true);
                mBtnChangeIcon.gameObject.SetActive(true);
                mBtnSet.normalSprite = "btn_orange_45"; mBtnSet.hoverSprite = "btn_orange_45"; mBtnSet.pressedSprite = "btn_orange_45";
                mBtnDissolve.normalSprite = "btn_orange_45"; mBtnDissolve.hoverSprite = "btn_orange_45"; mBtnDissolve.pressedSprite = "btn_orange_45";
            }
            // Add shows only when family_place is below 3 and the clan is not full: 18/20 shows
            // it, and 20/20 hides it.
            if (mGlobalModel.User.family_place < 3&& value.familyVO.Max_player>value.familyVO.Cur_player)
            {
                mBtnAdd.gameObject.SetActive(true);
            }
            else
            {
                mBtnAdd.gameObject.SetActive(false);
            }




           


        }
        
    private void CreateIcon(string str)
        {
            // Huid must hold at least three comma-separated parts, one per badge layer: "a,b,c"
            // gives the sprites "1_a", "2_b" and "3_c". Fewer parts make the indexing throw.
            string[] strIcon = str.Split(new char[] { ',' });
            mSpricon1.spriteName = "1_" + strIcon[0];
            mSpricon2.spriteName = "2_" + strIcon[1];
            mSpricon3.spriteName = "3_" + strIcon[2];
        }

        private void OnOpenApplyWin(object data)
        {
            // Opening the list counts as seeing the new applications, so the global flag and both
            // dots are cleared.
            mGlobalModel.isShowRed = false;
            mSprRed1.gameObject.SetActive(false);
            mSprRed2.gameObject.SetActive(false);
            FamilyApplyListPopup.Show(data as FamilyApplyListValue, ApplyHandler);
        }


        private void ApplyHandler(string type, object data)
        {
            // A null payload keeps an empty ApplyListValue. The "all" actions ignore it and send
            // user ID 0 with the bulk flag set.
            ApplyListValue value = new ApplyListValue();
            if (data != null)
            {
                value = data as ApplyListValue;
            }
            switch (type)
            {
                case "oneAgree":
                    mModel.RequestApply(value.user_id, false);
                    break;
                case "allAgree":
                    mModel.RequestApply(0, true);
                    break;
                case "oneRefuse":
                    mModel.RequestRefuse(value.user_id, false);
                    break;
                case "allRefuse":
                    mModel.RequestRefuse(0, true);
                    break;
                default:
                    break;
            }
        }

        private void OnCloseBtnGroup(GameObject go)
        {
            mGoButtonGroup.SetActive(false);
            // Parking the panel back at y 330 makes the next opening tween start from the same
            // place.
            mGoButtonAnimate.transform.localPosition = new Vector3(0,330f);
            
        }
        private void OnClickManage()
        {
            AudioManager.PlayButtonSound();
            mGoButtonGroup.SetActive(true);
            // Begin would start from wherever the panel is now. Fixing from at y 330 makes every
            // opening slide the same 307 units down to y 23 over 0.2 seconds.
            TweenPosition tPos =  TweenPosition.Begin(mGoButtonAnimate, 0.2f, new Vector3(0f,23f));
            tPos.from = new Vector3(0f,330f);
        }

        private void OnClickChangeIcon()
        {
            AudioManager.PlayButtonSound();
            // The popup gets the current badge and clan level; its result string is sent unchanged
            // as the new badge.
            FamilyChangeIconPopup.Show(mModel.selfFamilyValue.familyVO.Huid, mModel.selfFamilyValue.familyVO.Level, OnChangeIcon);
        }
        private void OnChangeIcon(object data)
        {
            string strs = data.ToString();
            mModel.RequestFamilyBadge(strs);
        }

        private void OnClickHistory()
        {
            AudioManager.PlayButtonSound();
            // The history arrives through "getAllHistory" and opens in OnOpenHistory.
            mModel.RequestGetFamilyHistory();
        }
        /// <summary>
        /// 点击添加成员
        /// </summary>
        private void OnClickAdd()
        {
            AudioManager.PlayButtonSound();
            // Adding members goes through the chat model's RequestShow rather than FamilyModel.
            ChatModel chatModel = ModelManager.GetModel<ChatModel>();
            chatModel.RequestShow(4, 0, 1);
          
        }
        private void OnOpenHistory(object data)
        {
            FamilyHistoryPopup.Show(data as FamilyHistoryValue);
        }

        private void OnChangeRed(object data)
        {
            // Any "changeRed" notice turns both dots on, whatever its payload; only opening the
            // application list turns them off.
            mSprRed1.gameObject.SetActive(true);
            mSprRed2.gameObject.SetActive(true);
        }
        private void OnClickApplyList()
        {
            AudioManager.PlayButtonSound();
            // The group closes at once; the list popup opens when "getAllApply" reaches
            // OnOpenApplyWin.
            mGoButtonGroup.SetActive(false);
            mModel.RequestGetAllApply();
        }
        private void OnClickChangeDesc()
        {
            AudioManager.PlayButtonSound();
            mGoButtonGroup.SetActive(false);
            // The create popup is reused as a text prompt, and its string result goes to
            // RequestUpdateInnerDesc.
            FamilyCreatePopup.Show(XmlModel.GetLanguage("family_changeDescTips"), changeInnerDesc, null, false);
        }
        private void changeInnerDesc(object data)
        {
            string name = data.ToString();
            mModel.RequestUpdateInnerDesc(name);
        }

        private void OnClickSet()
        {
            // For family_place 2 the click is ignored with no sound and the group stays open,
            // which matches the greyed sprite set in OnSetData.
            if (GlobalModel.GetUser().family_place==2)
            {

                return;
            }
            AudioManager.PlayButtonSound();
            mGoButtonGroup.SetActive(false);
            FamilySetWinData data = new FamilySetWinData();
            // The form starts from the clan's current check flag, required level and public
            // description.
            data.is_check = mModel.selfFamilyValue.familyVO.Is_check;
            data.level = mModel.selfFamilyValue.familyVO.Check_lv;
            data.desc = mModel.selfFamilyValue.familyVO.Desc;
            FamilySetPopup.Show(data, OnChangeSet);
        }
        private void OnChangeSet(string type,object data)
        {
            FamilySetWinData winData = data as FamilySetWinData;
            // One form submit sends two requests: the check flag and level first, then the
            // description.
            mModel.RequestFamilySet(winData.is_check, winData.level);
            mModel.RequestUpdateDesc(winData.desc);
        }






        private void OnClickMember(string type, object data)
        {
            // "clickMember" opens the member popup for that row; "clickOut" asks the user to
            // confirm leaving.
            if (type == "clickMember")
            {
                FamilyMemberPopup.Show(data as FamilyMemberInfoValue, OnOperationMember);
            }
            else if (type == "clickOut")
            {
                Alert.Show(XmlModel.GetLanguage("family_sureQuit"), XmlModel.GetLanguage("family_hint"), 3, null, OnOutFamily);
            }
        }
        private void OnOperationMember(string type, object data)
        {
            // Post 0 is sent for "downMember" and post 1 for "upElder"; kicking waits until the
            // alert returns 1.
            FamilyMemberInfoValue value = data as FamilyMemberInfoValue;
            switch (type)
            {
                case "changeLeader":
                    mModel.RequestChangeLeader(value.User_id);
                    break;
                case "downMember":
                    mModel.RequestChangePost(0, value.User_id);
                    break;
                case "upElder":
                    mModel.RequestChangePost(1, value.User_id);
                    break;
                case "kickMember":
                    Alert.Show(XmlModel.GetLanguage("family_sureKickMember"), XmlModel.GetLanguage("family_hint"), 3, null, delegate (int args)
                    {
                        if (args == 1)
                        {
                            mModel.RequestKickMember(value.User_id);
                        }
                    });
                    break;
                case "outFamily":
                    Alert.Show(XmlModel.GetLanguage("family_sureQuit"),XmlModel.GetLanguage("family_hint"), 3, null, OnOutFamily);
                    break;
                case "tanHe":
                    mModel.RequestTanLeader();
                    break;
                default:
                    break;
            }
            // The member popup closes after every action type, including unknown ones and those
            // still waiting on a confirm alert.
            FamilyMemberPopup.Hide();
        }
        private void OnOutFamily(int args)
        {
            // Only a result of 1 from the confirm alert sends the leave request; any other result
            // does nothing.
            if (args == 1)
            {
                mModel.RequestGetOutFamily();
            }
        }

        /// <summary>
        /// 点击邮件
        /// </summary>
        private void OnClickMail()
        {
            AudioManager.PlayButtonSound();
            mGoButtonGroup.SetActive(false);
            // The group closes before the mail popup opens.
            FamilyMailPopup.Show();
        }
        /// <summary>
        /// 点击解散族长后消息要求与家族退出消息相同
        /// </summary>
        private void OnClickDissolve()
        {
            // As in OnClickSet, a click from family_place 2 is ignored. The confirm result goes
            // through OnOutFamily, so dissolving sends the same leave request.
            if (GlobalModel.GetUser().family_place == 2)
            {
                return;
            }
            AudioManager.PlayButtonSound();
            mGoButtonGroup.SetActive(false);
            Alert.Show(XmlModel.GetLanguage("family_sureDisove"), XmlModel.GetLanguage("family_hint"), 3, null, OnOutFamily);
        }



        
    }
}
