/*
 * Runs the dialog where a player enters a family name and short name, picks a three-part icon, a
 * main language, a minimum join level and a join rule, then passes them to a handler supplied by
 * the caller. The static Show loads one instance from the Family module and stores the caller's
 * data and handler on it. Start binds the widgets, seeds the defaults and copies the level and
 * rule out of that data through CommitData. Arrow buttons and the icon and language sub-popups
 * change fields on the instance, and OnClickConfirm validates the inputs and sends them as an
 * ASObject under the event name "CreateFamily". A "createFamilySucceed" notice from FamilyModel
 * closes the window.
 */
using UnityEngine;
using System;

public class FamilyCreateSetPopup : Popup
{
    /// <summary>
    /// Single live window shared by the static Show and Hide; Close sets it back to null, so the
    /// next Show builds a fresh one.
    /// </summary>
    private static FamilyCreateSetPopup mInstance;

    private FamilyModel mFamilyModel;

    private UIInput mInputFamilyName;
    private UIInput mInputFamilyShortName;
    private UILabel mInputFamilyNameDefault;
    private UILabel mInputFamilyShortNameDefault;

    private UIButton mBtnClose; // 关闭按钮
    private UIButton mBtnConfirm; // 确定按钮
    private UILabel mLblPrice;

    // 选择图标
    private GameObject mGoIcon;
    private UISprite mIcon1;
    private UISprite mIcon2;
    private UISprite mIcon3;
    /// <summary>
    /// Three comma-separated icon part numbers, one per sprite layer; OnHandler replaces it, and
    /// OnClickConfirm parses each part into pos1 to pos3.
    /// </summary>
    private string mStrIcon = "1,1,1";

    // 选择语言
    private UILabel mLblLanguage;
    private UILabel mLblJoinLevel;
    private UILabel mLblJoinWay;

    private UIButton mBtnChangeLan;
    private UILabel mLblLan;

    // 选择加入条件
    private UIButton mBtnLevelLeft;
    private UIButton mBtnLevelRight;
    private UIButton mBtnSetLeft;
    private UIButton mBtnSetRight;
    private UILabel mLblLevel;
    private UILabel mLblWay;

    /// <summary>
    /// Minimum join level sent as setlv; the arrow handlers keep it between the open_point of build
    /// record 23000002 and Config.MaxLevel.
    /// </summary>
    private int level;
    /// <summary>
    /// Join rule sent as setid; the arrow buttons cycle it through 1 to 3, and its number is
    /// appended to the language key "family_set" to pick the label text.
    /// </summary>
    private int type;

    private TypeEventHandler mHandler;
    private bool mIsCreateFamily; // 是否是创建家族的时候打开此窗口
    private FamilySetWinData mData;

    /// <summary>
    /// Chosen language record; Start seeds it with record 1, and its seq_num is sent as lang_type.
    /// </summary>
    private XmlGuildSetLan mSelectedLan;

    protected override void Start()
    {
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        // Subscribed here and removed in Close, so the window closes itself once the model reports
        // a created family.
        mFamilyModel.AddObserver("createFamilySucceed", OnOpenChangeIconWin);

        #region 绑定UI组件
        UnityHelper.GetLabel(transform, "Title/Label").text = XmlModel.GetLanguage("family_set");

        mBtnClose = UnityHelper.GetButton(transform, "Title/Close");
        mBtnConfirm = UnityHelper.GetButton(transform, "Create"); // 建立按钮
        mLblPrice = UnityHelper.GetLabel(mBtnConfirm, "Label");
        // OnClickConfirm splits this same text on '#' to choose ctype.
        mLblPrice.text = XmlModel.GetLanguage("family_create_price");

        UnityHelper.GetLabel(transform, "FamilyName/LongName/Title").text = XmlModel.GetLanguage("family_mingcheng");
        UnityHelper.GetLabel(transform, "FamilyName/ShortName/Title").text = XmlModel.GetLanguage("family_jiancheng");
        mInputFamilyName = UnityHelper.Get<UIInput>(transform, "FamilyName/LongName/Input");
        mInputFamilyShortName = UnityHelper.Get<UIInput>(transform, "FamilyName/ShortName/Input");
        mInputFamilyNameDefault = UnityHelper.GetLabel(mInputFamilyName, "Label");
        mInputFamilyShortNameDefault = UnityHelper.GetLabel(mInputFamilyShortName, "Label");
        mInputFamilyNameDefault.text = XmlModel.GetLanguage("family_name_default");
        mInputFamilyShortNameDefault.text = XmlModel.GetLanguage("family_short_name_default");

        UnityHelper.GetLabel(transform, "FamilyIcon/Title/Label").text = XmlModel.GetLanguage("family_tubiao");
        UnityHelper.GetLabel(transform, "FamilyIcon/Tips").text = XmlModel.GetLanguage("family_tubiaoTips");
        mGoIcon = UnityHelper.GetObject(transform, "FamilyIcon/Icon");
        // The whole icon area is clickable and opens the icon chooser.
        UIEventListener.Get(mGoIcon).onClick = OnClickChangeIcon;
        mIcon1 = UnityHelper.GetSprite(transform, "FamilyIcon/Icon/icon1");
        mIcon2 = UnityHelper.GetSprite(transform, "FamilyIcon/Icon/icon2");
        mIcon3 = UnityHelper.GetSprite(transform, "FamilyIcon/Icon/icon3");

        UnityHelper.GetLabel(transform, "FamilyLanguage/Title/Label").text = XmlModel.GetLanguage("family_zhuyaoyuyan");
        UnityHelper.GetLabel(transform, "FamilyLanguage/Tips").text = XmlModel.GetLanguage("family_yuyanTips");
        mBtnChangeLan = UnityHelper.GetButton(transform, "FamilyLanguage/Change");
        UnityHelper.GetLabel(mBtnChangeLan, "Label").text = XmlModel.GetLanguage("family_change");
        mLblLan = UnityHelper.GetLabel(transform, "FamilyLanguage/Language/Label");
        mSelectedLan = XmlModel.Get<XmlGuildSetLan>(1);
        mLblLan.text = mSelectedLan.lan;
        EventDelegate.Add(mBtnChangeLan.onClick, OnClickChangeLan);

        UnityHelper.GetLabel(transform, "FamilySet/Title/Label").text = XmlModel.GetLanguage("family_join_tiaojian");
        UnityHelper.GetLabel(transform, "FamilySet/Level/SetLevel").text = XmlModel.GetLanguage("family_join_leve");
        UnityHelper.GetLabel(transform, "FamilySet/Set/SetType").text = XmlModel.GetLanguage("family_join_way");
        mLblLevel = UnityHelper.GetLabel(transform, "FamilySet/Level/Level");
        mLblWay = UnityHelper.GetLabel(transform, "FamilySet/Set/Type");
        mBtnLevelLeft = UnityHelper.GetButton(transform, "FamilySet/Level/BtnLeft");
        mBtnLevelRight = UnityHelper.GetButton(transform, "FamilySet/Level/BtnRight");
        mBtnSetLeft = UnityHelper.GetButton(transform, "FamilySet/Set/BtnLeft");
        mBtnSetRight = UnityHelper.GetButton(transform, "FamilySet/Set/BtnRight");
        EventDelegate.Add(mBtnLevelLeft.onClick, OnClickLevelLeft);
        EventDelegate.Add(mBtnLevelRight.onClick, OnClickLevelRight);
        EventDelegate.Add(mBtnSetLeft.onClick, OnClickSetLeft);
        EventDelegate.Add(mBtnSetRight.onClick, OnClickSetRight);
        #endregion

        #region 注册按钮事件

        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnConfirm.onClick, OnClickConfirm);

        #endregion

        // Runs only after mLblLevel and mLblWay are bound above, because CommitData writes to
        // them.
        CommitData();
        base.Start();
    }

    protected override void CommitData()
    {
        // Reads the data held on the shared instance. With no data, level and type keep their
        // current values (0 on a new window) and both labels stay unchanged. For example, is_check
        // 2 gives the label key "family_set2".
        if (mInstance.mData != null)
        {
            level = mInstance.mData.level;
            type = mInstance.mData.is_check;
            mLblLevel.text = mInstance.mData.level.ToString();
            mLblWay.text = XmlModel.GetLanguage("family_set" + mInstance.mData.is_check.ToString());
        }
    }

    // 点击修改语言按钮
    private void OnClickChangeLan()
    {
        // Passes the current record's seq_num; the player's choice comes back through
        // ChangeLanHandler.
        FamilyChangeLanPopup.Show(mSelectedLan.seq_num, ChangeLanHandler);
    }

    private void ChangeLanHandler(string name, object data)
    {
        // Only the "ChangeLan" event updates the choice; any other event name is ignored.
        if (name == "ChangeLan")
        {
            mSelectedLan = data as XmlGuildSetLan;
            mLblLan.text = mSelectedLan.lan;
        }
    }

    // 点击修改图标
    private void OnClickChangeIcon(GameObject go)
    {
        AudioManager.PlayButtonSound();
        FamilyChangeIconPopup.Show(mStrIcon, 1, OnHandler);
    }

    private void OnHandler(object data)
    {
        // Expects at least three comma-separated parts: "2,5,3" gives the sprites "1_2", "2_5" and
        // "3_3". The chooser is hidden once the choice is applied.
        mStrIcon = (string)data;
        string[] strTemp = mStrIcon.Split(',');
        mIcon1.spriteName = "1_" + strTemp[0];
        mIcon2.spriteName = "2_" + strTemp[1];
        mIcon3.spriteName = "3_" + strTemp[2];
        FamilyChangeIconPopup.Hide();
    }

    // 点击加入等级减
    private void OnClickLevelLeft()
    {
        AudioManager.PlayButtonSound();
        // The lower bound comes from build record 23000002; if that record is missing, the click
        // does nothing.
        XmlBuild xmlBuild = XmlModel.Get<XmlBuild>(23000002);
        if (xmlBuild != null)
        {
            // Stops at open_point: with open_point 5, a level of 6 drops to 5, and the next click
            // only shows the minimum-level alert.
            if (level <= xmlBuild.open_point)
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("family_setMinLevelTips"), xmlBuild.open_point), string.Empty, AlertType.ONEBUTTON, null);
                return;
            }
            level--;
            mLblLevel.text = level.ToString();
        }
    }

    // 点击加入等级加
    private void OnClickLevelRight()
    {
        AudioManager.PlayButtonSound();
        // At Config.MaxLevel the click shows an alert and leaves level unchanged.
        if (level >= Config.MaxLevel)
        {
            Alert.Show(string.Format(XmlModel.GetLanguage("family_setMaxLevelTips"), Config.MaxLevel), string.Empty, AlertType.ONEBUTTON, null);
            return;
        }
        level++;
        mLblLevel.text = level.ToString();
    }

    // 点击加入条件减
    private void OnClickSetLeft()
    {
        AudioManager.PlayButtonSound();
        // Wraps from 1 (or the unset 0) back to 3, so the rule stays in 1..3.
        if (type <= 1)
        {
            type = 3;
            mLblWay.text = XmlModel.GetLanguage("family_set" + type);
        }
        else
        {
            type--;
            mLblWay.text = XmlModel.GetLanguage("family_set" + type);
        }
    }

    // 点击加入条件加
    private void OnClickSetRight()
    {
        AudioManager.PlayButtonSound();
        // Wraps 3 back to 1; from the unset 0 it steps to 1, so the rule stays in 1..3.
        if (type == 3)
        {
            type = 1;
            mLblWay.text = XmlModel.GetLanguage("family_set" + type);
        }
        else
        {
            type++;
            mLblWay.text = XmlModel.GetLanguage("family_set" + type);
        }
    }

    // 点击创建
    private void OnClickConfirm()
    {
        // Checks run in this order: name present, short name present, name longer than two
        // characters, short name free of forbidden characters. The first failure shows its message
        // and stops the method.
        if (mInputFamilyName.value == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_no_mingcheng"));
            return;
        }

        if (mInputFamilyShortName.value == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_no_jiancheng"));
            return;
        }

        #region 家族名字判断
        // A name of two characters or fewer, such as "AB", is rejected; three characters is the
        // minimum.
        if (mInputFamilyName.value.Length <= 2)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_dayuliangge"));
            return;
        }
        #endregion

        #region 家族简称判断
        // Rejects square brackets, full-width brackets, spaces and '$' anywhere in the short name.
        if (mInputFamilyShortName.value.IndexOfAny(new char[] { '[', ']', '【', '】', ' ', '$' }) != -1)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_jianchengfeifa"));
            return;
        }
        #endregion

        // With no handler registered, the validated input is dropped and nothing is sent.
        if (mInstance.mHandler != null)
        {
            string[] strTemp = mStrIcon.Split(',');

            ASObject param = new ASObject();
            // The second '#'-separated field of the family_create_price text picks ctype: "G"
            // gives 2, "D" gives 1, and anything else leaves 0.
            string[] strCost = XmlModel.GetLanguage("family_create_price").Split('#');
            int ctype = 0;
            if (strCost[1] == "G")
            {
                ctype = 2;
            }
            else if (strCost[1] == "D")
            {
                ctype = 1;
            }

            param["ctype"] = ctype;
            param["desc"] = string.Empty;
            param["family_name"] = mInputFamilyName.value;
            param["pname"] = mInputFamilyShortName.value;
            // Each icon part goes through int.Parse, so mStrIcon must hold three numbers.
            param["pos1"] = int.Parse(strTemp[0]);
            param["pos2"] = int.Parse(strTemp[1]);
            param["pos3"] = int.Parse(strTemp[2]);
            param["setid"] = type;
            param["setlv"] = level;
            param["lang_type"] = mSelectedLan.seq_num;
            // The window stays open after sending; it closes on the model's success notice or
            // through Close or Hide.
            mInstance.mHandler("CreateFamily", param);
        }
    }

    // 创建家族成功后关闭窗口
    private void OnOpenChangeIconWin(object data)
    {
        Close();
    }

    // 显示窗体
    public static void Show(string label, FamilySetWinData data, TypeEventHandler handler = null, Transform parent = null, bool isCreateFamily = false)
    {
        // Loads and registers the prefab only when no window exists; otherwise the open window is
        // reused and just receives the new data, handler and flag.
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyCreateSetPopup", "Family");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            PopupManager.AddPopup(obj, true, true, parent);
            mInstance = obj.GetComponent<FamilyCreateSetPopup>();
        }

        mInstance.mData = data;
        mInstance.mHandler = handler;
        mInstance.mIsCreateFamily = isCreateFamily;
        mInstance.InvalidNow();
    }

    // 隐藏窗体
    public static void Hide()
    {
        // Does nothing when no window is open.
        if (mInstance != null)
        {
            mInstance.Close();
            mInstance = null;
        }
    }

    // 关闭窗口
    private void Close()
    {
        AudioManager.PlayCloseSound();
        // mFamilyModel is set only in Start, so it can still be null here.
        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("createFamilySucceed", OnOpenChangeIconWin);
        }

        // Clearing the static reference lets the next Show build a new window.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, false);
    }
}
