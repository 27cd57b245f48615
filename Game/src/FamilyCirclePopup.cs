/*
 * Family circle popup, kept to one instance in mInstance. Show creates or reuses it, stores the
 * FamilyCircleValue in mData and refreshes. CommitData fills five member slots from the sign list,
 * marks isCircle when the current user has signed, shows the today label when cold_time falls on
 * today's server date, and sets the circle button text and flag. FamilyModel "circleCall" pushes
 * reach OnCall, which redraws the slots and plays the box animation once five have signed.
 * ResetView then gives feedback and calls RequestOpenCircle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyCirclePopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Holds the single open popup; Show reuses it and Close sets it back to null.
    /// </summary>
    public static FamilyCirclePopup mInstance = null;

    /// <summary>
    /// Must be set before the call or circle buttons are used, because their handlers read
    /// mData.circle without a null check.
    /// </summary>
    public FamilyCircleValue mData = null;

    private FamilyModel mModel = null;
    private ChatModel mChatModel = null;

    private UILabel mLblTitle = null;
    private UILabel mLblDesc = null;
    private UILabel mLblCall = null;
    private UILabel mLblCircle = null;
    private UILabel mLblTodayHave = null;

    private UIButton mBtnCall = null;
    private UIButton mBtnCircle = null;
    private UIButton mBtnHelp = null;
    private UIButton mBtnClose = null;

    private UIAnimation mAnimation = null;

    private UISprite mTexBox = null;

    /// <summary>
    /// True when the current user's id is in the sign list. It switches the circle button between a
    /// plain request and the gold-checked path.
    /// </summary>
    private bool isCircle = false;
    /// <summary>
    /// Five slot renderers, index 0 to 4, matched by position to Sign_array.
    /// </summary>
    private List<UIFamilyCircleItemRenderer> mItems;

    //奖励
    private GameObject mGoAward = null;
    private UILabel mLblAwardTitle = null;
    private UILabel mLblGold = null;
    private UILabel mLblGx = null;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        // Observers added here are removed in OnDestroy, which null-checks the models in case
        // Start never ran.
        mModel.AddObserver("circleCall", OnCall);

        mChatModel = ModelManager.GetModel<ChatModel>();
        mChatModel.AddObserver("RecvSucceed",OnChatSuccess);

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc/ScrollView/Label");
        mLblCall = UnityHelper.GetLabel(transform,"Bottom/Btn_call/Label");
        mLblCircle = UnityHelper.GetLabel(transform,"Bottom/Btn_circle/Label");
        mLblTodayHave = UnityHelper.GetLabel(transform,"Bottom/TodayHaveCircle");

        mLblTitle.text = XmlModel.GetLanguage("family_circleCircle");
        mLblDesc.text = XmlModel.GetLanguage("family_circleDesc").Replace("\\n","\n");
        mLblCall.text = XmlModel.GetLanguage("family_circleCall");
        mLblTodayHave.text = XmlModel.GetLanguage("family_circleTodayHave");

        mBtnCall = UnityHelper.GetButton(transform,"Bottom/Btn_call");
        mBtnCircle = UnityHelper.GetButton(transform, "Bottom/Btn_circle");
        mBtnHelp = UnityHelper.GetButton(transform, "Btn_help");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");

        EventDelegate.Add(mBtnCall.onClick, OnClickCall);
        EventDelegate.Add(mBtnCircle.onClick, OnClickCircle);
        EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);
        EventDelegate.Add(mBtnClose.onClick, Close);

        mAnimation = UnityHelper.Get<UIAnimation>(transform, "Animation");
        mAnimation.gameObject.SetActive(false);
        mTexBox = UnityHelper.GetSprite(transform, "Box");

        UIEventListener.Get(mTexBox.gameObject).onClick = OnClickBox;

        //奖励     
        mGoAward = UnityHelper.GetObject(transform,"AwardPopup");
        UIEventListener.Get(mGoAward).onClick = OnCloseAward;
        mLblAwardTitle = UnityHelper.GetLabel(transform,"AwardPopup/Title");
        mLblGold = UnityHelper.GetLabel(transform,"AwardPopup/GOLD/Num");
        mLblGx = UnityHelper.GetLabel(transform,"AwardPopup/GX/Num");

        mLblAwardTitle.text = XmlModel.GetLanguage("family_circleAwardTitle");
        // The language entry must hold an integer; int.Parse throws otherwise.
        mLblGold.text = "x" + int.Parse(XmlModel.GetLanguage("family_citcleAward")).ToString("N0");


         mItems = new List<UIFamilyCircleItemRenderer>();
        // i runs from 1 to 5 because the child objects are named FamilyCircleItemRenderer1 through
        // FamilyCircleItemRenderer5.
        for (int i = 1; i < 6; i++)
        {
            mItems.Add(UnityHelper.Get<UIFamilyCircleItemRenderer>(transform, "MemberGroup/FamilyCircleItemRenderer" + i));
        }
        base.Start();
    }

    private void OnClickBox(GameObject go)
    {
        DateTime old = TimeHelper.GetServerTime();
        // From 12:00 up to but not including 16:00 server time, the preview shows no chest range.
        // At other hours the range comes from the XmlTemple entry for the temple level, when
        // temple data is loaded.
        if (old.Hour >= 12 && old.Hour < 16)
        {
            mGoAward.SetActive(true);
            mGoAward.GetComponent<FamilyCircleAwardShowController>().SetData(0, 0);
        }
        else
        {
            mGoAward.SetActive(true);
            if (mModel.mTempleValue != null)
            {
                XmlTemple xml = XmlModel.Get<XmlTemple>(mModel.mTempleValue.Temple.Info.Lv);
                mGoAward.GetComponent<FamilyCircleAwardShowController>().SetData(xml.divine_box_less, xml.divine_box_max); 
            }
            else
            {
                mGoAward.GetComponent<FamilyCircleAwardShowController>().SetData(0, 0); 
            }
        }
    }

    private void OnCloseAward(GameObject go)
    {
        mGoAward.SetActive(false);
    }

    private void OnChatSuccess(object data)
    {
        ChatValue returnVal = data as ChatValue;
        // Only messages sent by the current user produce the notice.
        if (returnVal.playerId == GlobalModel.GetUser().id)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_circleCallMemberSuccess"),null,1.5f,888);
        }
    }

    private void OnClickCall()
    {
        AudioManager.PlayButtonSound();
        string str = string.Empty;
        // The last field is the number of open places: with 3 signed it is 5 - 3 = 2, and with no
        // sign list it is 5.
        if (mData.circle.Sign_array != null && mData.circle.Sign_array.Length > 0)
        {
            str = "S*2*" + GlobalModel.GetUser().nickname + "*" + (5 - mData.circle.Sign_array.Length);
        }
        else
        {
            str = "S*2*" + GlobalModel.GetUser().nickname + "*5";
        }
        mChatModel.RequestSend(str,2,string.Empty);
    }

    private void OnClickCircle()
    {
        AudioManager.PlayButtonSound();
        // A user who has already signed takes this path. When isGoldCallNPC is set, a GoldAlert
        // asks first, and the request goes out only if the answer is 1 and gold is at least 25.
        if (isCircle)
        {
            if (SettingConfig.isGoldCallNPC)
            {
                GoldAlert.Show(SettingConfig.isGoldCallNPC, XmlModel.GetLanguage("family_circleCallMemberCost"), XmlModel.GetLanguage("family_hint"), 3, null, delegate(int args)
                 {
                     if(args==1){
                         if (GlobalModel.GetUser().gold >= 25)
                         {
                             mModel.RequestMakeCircle();
                         }
                         else
                         {
                            // When gold is short, answering 1 hides the current modules, opens Pay
                            // and closes this popup.
                            Alert al= Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
                             {
                                 if (Detail == 1)
                                 {
                                     ModuleManager.Hide();
                                     ModuleManager.Show("Pay",false);
                                     Close();
                                 }
                             });
                            al.LabelYes=XmlModel.GetLanguage("under_pay");
                         }
                     }
                 });
            }
            else
            {
                // Same gold check as above, without the confirmation dialog.
                if (GlobalModel.GetUser().gold >= 25)
                {
                    mModel.RequestMakeCircle();
                }
                else
                {
                    Alert al= Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
                    {
                        if (Detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay",false);
                            Close();
                        }
                    });
                    al.LabelYes = XmlModel.GetLanguage("under_pay");
                }
            }
        }
        else
        {
            // A user who has not signed sends the request without any gold check.
            mModel.RequestMakeCircle();
        }
    }

    private void OnClickHelp()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("family_circleDesc"), XmlModel.GetLanguage("family_hint"));
    }

    private void MakeCircleNpc(int args)
    {
        // Requests a circle only for a confirmation value of 1.
        if (args==1)
        {
            mModel.RequestMakeCircle();
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Reset before the scan so that a user missing from the new list is not left marked as
            // signed.
            isCircle = false;
            if (mData.circle.Sign_array != null && mData.circle.Sign_array.Length > 0)
            {
                for (int i = 0; i < mData.circle.Sign_array.Length; i++)
                {
                    if (mData.circle.Sign_array[i].UserId == GlobalModel.GetUser().id)
                    {
                        isCircle = true;
                    }
                    // Negative ids are overwritten in the data itself with id 1 and avatar
                    // 11000035, so later refreshes of the same object see those values.
                    if (mData.circle.Sign_array[i].UserId < 0)
                    {
                        mData.circle.Sign_array[i].UserId = 1;
                        mData.circle.Sign_array[i].AvatarID = 11000035;
                        mItems[i].Data = mData.circle.Sign_array[i];
                    }
                    else
                    {
                        mItems[i].Data = mData.circle.Sign_array[i];
                    }
                }
                // Remaining slots get an empty RankingValue: with 2 signed, slots 2 to 4 are
                // blanked. More than five entries would index past the five renderers.
                for (int i = 0; i < 5 - mData.circle.Sign_array.Length; i++)
                {
                    RankingValue rv = new RankingValue();
                    mItems[mData.circle.Sign_array.Length + i].Data = rv;
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    RankingValue rv = new RankingValue();
                    mItems[i].Data = rv;
                }
            }

            // Compares by calendar day only: a cold_time at 09:00 today shows the label, and one
            // at 23:00 yesterday hides it.
            DateTime old = TimeHelper.GetServerTime(mData.actionResult.cold_time);
            DateTime now = TimeHelper.GetServerTime();
            if (old.Year == now.Year && old.Month == now.Month && old.Day == now.Day)
            {
                mLblTodayHave.gameObject.SetActive(true);
            }
            else
            {
                mLblTodayHave.gameObject.SetActive(false);
            }

            if (isCircle)
            {
                mLblCircle.text = XmlModel.GetLanguage("family_circleCircleNpc");
            }
            else
            {
                mLblCircle.text = XmlModel.GetLanguage("family_circleCircle");
            }

            // The flag shows only for a user who has not signed while the today label is hidden.
            if (!isCircle && !mLblTodayHave.gameObject.activeSelf)
            {
                CityController.AddFlag(mBtnCircle.transform, 65, 20, "flag", 0);
            }
            else
            {
                CityController.RemoveFlag(mBtnCircle.transform);
            }
        }
    }

    /// <summary>
    /// Unlike CommitData, a null or empty sign list leaves the slots as they were, and the today
    /// label keeps its current state.
    /// </summary>
    private void OnCall(object data)
    {
        FamilyCircleValue returnVal = data as FamilyCircleValue;
        
        isCircle = false;
        if (returnVal.circle.Sign_array != null && returnVal.circle.Sign_array.Length > 0)
        {
            for (int i = 0; i < returnVal.circle.Sign_array.Length; i++)
            {
                if (returnVal.circle.Sign_array[i].UserId == GlobalModel.GetUser().id)
                {
                    isCircle = true;
                }
                if (returnVal.circle.Sign_array[i].UserId < 0)
                {
                    returnVal.circle.Sign_array[i].UserId = 1;
                    returnVal.circle.Sign_array[i].AvatarID = 11000035;
                    mItems[i].Data = returnVal.circle.Sign_array[i];
                }
                else
                {
                    mItems[i].Data = returnVal.circle.Sign_array[i];
                }
            }
            for (int i = 0; i < 5 - returnVal.circle.Sign_array.Length; i++)
            {
                RankingValue rv = new RankingValue();
                mItems[returnVal.circle.Sign_array.Length + i].Data = rv;
            }
        }
        // Exactly five signers start the box animation.
        if (returnVal.circle.Sign_array!=null && returnVal.circle.Sign_array.Length == 5)
        {
            PlayTween();
        }
        
        if (isCircle)
        {
            mLblCircle.text = XmlModel.GetLanguage("family_circleCircleNpc");
        }
        else
        {
            mLblCircle.text = XmlModel.GetLanguage("family_circleCircle");
        }

        if (!isCircle && !mLblTodayHave.gameObject.activeSelf)
        {
            CityController.AddFlag(mBtnCircle.transform, 65, 20, "flag", 0);
        }
        else
        {
            CityController.RemoveFlag(mBtnCircle.transform);
        }
    }

    private void PlayTween()
    {
        mAnimation.gameObject.SetActive(true);
        mAnimation.Play();
        // ResetView is attached as the finish callback, so it runs when the animation ends.
        mAnimation.onFinished = ResetView;
        mTexBox.spriteName = "box2";
    }

    private void ResetView()
    {
        // The reward toast shows 80000 gold and 2000 GX when the today label is hidden; otherwise
        // a notice appears instead.
        if (!mLblTodayHave.gameObject.activeSelf)
        {
            FamilyCircleAwardPopup.Show(80000, 2000);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_circleTodayHavePop"),null,1.5f,888);
        }
        // The open request is sent whichever branch ran. The animation is then hidden and the box
        // sprite reset to box1.
        mModel.RequestOpenCircle();
        mAnimation.gameObject.SetActive(false);
        mTexBox.spriteName = "box1";
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // Cleared before removal so the next Show builds a new instance.
        mInstance = null;
        PopupManager.RemovePopup(gameObject,true);
    }

    public static void Show(FamilyCircleValue data, TypeEventHandler handler = null, Transform parent = null)
    {
        // The prefab is loaded and opened only when no instance exists; later calls just replace
        // the data and refresh.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyCirclePopup", "Family");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<FamilyCirclePopup>();
            mInstance.Open(parent);
        }
        mInstance.mData = data;
        mInstance.InvalidNow();
    } 

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("circleCall", OnCall);
        }
        if (mChatModel!=null)
        {
            mChatModel.RemoveObserver("RecvSucceed", OnChatSuccess);
        }
    }
}
