/*
 * Drives a singleton popup with two tabs for a family city war. The declare-war tab shows the
 * defending and attacking families, a token list and a countdown; the message tab shows a city's
 * order total and its order list. Show stores the payload and calls InvalidNow, and CommitData
 * picks the tab from the payload's runtime type, rebuilds the shared city list and fills that
 * tab's own list. Tab and city clicks only send requests through FamilyModel for its nowCityID,
 * and the field type records which tab those requests are for. A timer handler counts the main
 * tab's TimeDown down and is removed on each commit, on reaching zero and on Close.
 */
using System;
using UnityEngine;

public class FamilyCityWarPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The single live popup. Show reuses it, and Close sets it back to null so the next Show loads
    /// a fresh prefab instance.
    /// </summary>
    private static FamilyCityWarPopup mInstance;

    /// <summary>
    /// Payload set by Show. CommitData acts only on a BattleCityWarInfoListValue or a
    /// BattleCityWarOrderListValue and ignores null or any other type.
    /// </summary>
    private object mData;

    private BattleCityWarInfoListValue mainValue;

    private BattleCityWarOrderListValue messageValue;

    private FamilyModel mModel;

    /// <summary>
    /// Active tab: 0 before any data, 1 for the declare-war view and 2 for the message view.
    /// ChangeToMain, ChangeToMessage and ChangeCity read it to decide which request to send.
    /// </summary>
    private int type;

    /// <summary>
    /// City list item currently flagged as selected; ChangeCity clears its flag when another city
    /// is picked.
    /// </summary>
    private FamilyBattleCityBaseData nowCityData;

    #region CreateNormal

    private GameObject goMain;
    private GameObject goMessage;

    private UILabel mLblTitle;

    private UIButton mBtnClose;

    private UISprite mSprMain;

    private UISprite mSprMessage;

    private UILabel mLblMain;

    private UILabel mLblMessage;

    private UIListContent mListCity;

    #endregion


    #region Main

    private UILabel mLblMainCityName;
    private UILabel mLblMainDfName;
    private UILabel mLblMainAtName;
    private UILabel mLblMainWarTitle;
    private UILabel mLblMainNumTitle;
    private UILabel mLblMainDesc;
    private UILabel mLblMainGiveToken;
    private UILabel mLblMainTimeTitle;
    private UILabel mLblMainTime;
    private UISprite mSprDfIcon1;
    private UISprite mSprDfIcon2;
    private UISprite mSprDfIcon3;
    private UISprite mSprAtIcon1;
    private UISprite mSprAtIcon2;
    private UISprite mSprAtIcon3;
    private UIButton mBtnMainDesc;
    private UIButton mBtnMainGiveToken;

    private UIListContent mListMain;

    #endregion

    #region Message

    private UILabel mLblMessageCityName;
    private UILabel mLblMessageTokenAllTitle;
    private UILabel mLblMessageTokenAll;

    private UIListContent mListMessage;

    #endregion

    /// <summary>
    /// When false, the next CommitData keeps the existing city list items instead of rebuilding
    /// them. CommitData sets it back to true afterwards, so only one rebuild is skipped.
    /// </summary>
    private bool isNeedRefreshList = true;
    
    /// <summary>
    /// Widgets are looked up and handlers bound before base.Start runs, because CommitData
    /// dereferences them.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        CreateNormal();
        CreateMain();
        CreateMessage();
        base.Start();
    }

    private void CreateNormal()
    {
        goMain = UnityHelper.GetObject(transform, "Main");
        goMessage = UnityHelper.GetObject(transform, "Message");
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_cityTitle");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, Close);
        mSprMain = UnityHelper.GetSprite(transform, "Toggle/Main");
        mSprMessage = UnityHelper.GetSprite(transform, "Toggle/Message");
        UIEventListener.Get(mSprMain.gameObject).onClick = ChangeToMain;
        UIEventListener.Get(mSprMessage.gameObject).onClick = ChangeToMessage;
        mLblMain = UnityHelper.GetLabel(transform, "Toggle/Main/Label");
        mLblMessage = UnityHelper.GetLabel(transform, "Toggle/Message/Label");
        // The square-bracket prefix and "[-]" are NGUI color markup. The selected tab's label gets
        // the first color and the other tab the second, and CommitData swaps them when the tab
        // changes.
        mLblMain.text = "[df7513]" + XmlModel.GetLanguage("family_cityDeclareWar") + "[-]";
        mLblMessage.text = "[fcecb6]" + XmlModel.GetLanguage("family_cityWarMessageTitleBtn") + "[-]";
        mListCity = UnityHelper.Get<UIListContent>(transform, "ListCity/List");
        // The city list starts empty. CommitData fills it with FamilyBattleCityBaseData items, and
        // a click on an item calls ChangeCity.
        mListCity.ItemRenderer = AssetManager.LoadAtModule("FamilyCityItemRenderer", "Family");
        mListCity.DataProvider = new ListCollection();
        mListCity.eventHandler = ChangeCity;
    }

    private void CreateMain()
    {
        mLblMainCityName = UnityHelper.GetLabel(transform, "Main/Name");
        mLblMainDfName = UnityHelper.GetLabel(transform, "Main/DfFamily/Name");
        mLblMainAtName = UnityHelper.GetLabel(transform, "Main/AtFamily/Name");
        mLblMainWarTitle = UnityHelper.GetLabel(transform, "Main/WarTitle");
        mLblMainNumTitle = UnityHelper.GetLabel(transform, "Main/NumTitle");
        mLblMainDesc = UnityHelper.GetLabel(transform, "Main/Btn_desc/Label");
        mLblMainGiveToken = UnityHelper.GetLabel(transform, "Main/Btn_giveToken/Label");
        mLblMainTime = UnityHelper.GetLabel(transform, "Main/Time");
        mLblMainTimeTitle = UnityHelper.GetLabel(transform, "Main/TimeTitle");
        mLblMainWarTitle.text = XmlModel.GetLanguage("family_cityWarMainWarTitle");
        mLblMainNumTitle.text = XmlModel.GetLanguage("family_cityWarMainNumTitle");
        mLblMainTimeTitle.text = XmlModel.GetLanguage("family_cityWarMainTime");
        mLblMainDesc.text = XmlModel.GetLanguage("family_cityWarMainBtnDesc");
        mLblMainGiveToken.text = XmlModel.GetLanguage("family_cityWarMainGiveToken");
        mSprDfIcon1 = UnityHelper.GetSprite(transform, "Main/DfFamily/Icon/icon1");
        mSprDfIcon2 = UnityHelper.GetSprite(transform, "Main/DfFamily/Icon/icon2");
        mSprDfIcon3 = UnityHelper.GetSprite(transform, "Main/DfFamily/Icon/icon3");
        mSprAtIcon1 = UnityHelper.GetSprite(transform, "Main/AtFamily/Icon/icon1");
        mSprAtIcon2 = UnityHelper.GetSprite(transform, "Main/AtFamily/Icon/icon2");
        mSprAtIcon3 = UnityHelper.GetSprite(transform, "Main/AtFamily/Icon/icon3");
        mBtnMainDesc= UnityHelper.GetButton(transform, "Main/Btn_desc");
        mBtnMainGiveToken = UnityHelper.GetButton(transform, "Main/Btn_giveToken");
        EventDelegate.Add(mBtnMainDesc.onClick, OnClickDesc);
        EventDelegate.Add(mBtnMainGiveToken.onClick, OnClickGiveToken);
        mListMain = UnityHelper.Get<UIListContent>(transform, "Main/ListToken/List");
        mListMain.ItemRenderer = AssetManager.LoadAtModule("FamilyCityWarItemRenderer", "Family");
        mListMain.DataProvider = new ListCollection();
    }

    private void CreateMessage()
    {
        mLblMessageCityName = UnityHelper.GetLabel(transform, "Message/Name");
        mLblMessageTokenAllTitle = UnityHelper.GetLabel(transform, "Message/TokenAllTitle");
        mLblMessageTokenAll = UnityHelper.GetLabel(transform, "Message/TokenAll");
        mLblMessageTokenAllTitle.text = XmlModel.GetLanguage("family_cityWarMessageAll");
        mListMessage = UnityHelper.Get<UIListContent>(transform, "Message/ListMessage/List");
        mListMessage.ItemRenderer = AssetManager.LoadAtModule("FamilyCityWarMessageItemRenderer", "Family");
        mListMessage.DataProvider = new ListCollection();
    }
    
    private void ChangeToMain(GameObject go)
    {
        // Clicking the tab that is already active sends nothing. Otherwise a request for the
        // current city is sent and type is set at once, so a second click before any reply also
        // sends nothing; the view itself switches only when CommitData gets the matching payload.
        if (type == 1)
        {
            return;
        }
        mModel.RequestOpenCityWarAllFamily(mModel.nowCityID);
        type = 1;
    }

    private void ChangeToMessage(GameObject go)
    {
        if (type == 2)
        {
            return;
        }
        mModel.RequestOpenSelfCityWar(mModel.nowCityID);
        type = 2;

    }

    private void ChangeCity(string str, object data)
    {
        // Picking the city that is already selected returns early, so no duplicate request is
        // sent.
        FamilyBattleCityBaseData cityData = data as FamilyBattleCityBaseData;
        if (cityData.Value.Cityid == mModel.nowCityID)
        {
            return;
        }
        // The reply for the new city carries its own city list. Skipping that rebuild keeps these
        // item objects and the selection set below.
        isNeedRefreshList = false;
        mModel.nowCityID = cityData.Value.Cityid;
        if (type == 1)
        {
            mModel.RequestOpenCityWarAllFamily(mModel.nowCityID);
        }
        else if (type == 2)
        {
            mModel.RequestOpenSelfCityWar(mModel.nowCityID);
        }
        // Selection moves by flagging the new item and unflagging the previous one, with
        // UpdateItem asking the list to redraw each; nowCityData then points to the new item.
        cityData.isSelected = true;
        mListCity.DataProvider.UpdateItem(cityData);
        nowCityData.isSelected = false;
        mListCity.DataProvider.UpdateItem(nowCityData);
        nowCityData = cityData;
    }

    private void OnClickDesc()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("family_cityDescGiveToken").Replace("\\n", "\n"));
    }

    private void OnClickGiveToken()
    {
        AudioManager.PlayButtonSound();
        // Giving tokens needs a positive CurOrder and a Cityflag below 2. For a flag of 2 or more,
        // the alert key is built by appending the flag, so flag 3 reads
        // "family_cityWarCannotGiveToken3".
        if (mainValue.CurOrder > 0)
        {
            if (nowCityData.Value.Cityflag < 2)
            {
                FamilyCityGiveTokenPopup.Show(mainValue.CurOrder);
            }
            else
            {
                Alert.Show(XmlModel.GetLanguage("family_cityWarCannotGiveToken" + nowCityData.Value.Cityflag), XmlModel.GetLanguage("family_hint"));
            }
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("family_cityWarLessToken"), XmlModel.GetLanguage("family_hint"));
        }

    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Removing the handler first stops a repeated commit from leaving an earlier timer
            // registration alongside the one added below, and a switch to the message tab stops
            // the countdown.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateMainTimer);
            if (mData is BattleCityWarInfoListValue)
            {
                type = 1;
                goMain.SetActive(true);
                goMessage.SetActive(false);
                mSprMain.spriteName = "toggle2";
                mSprMessage.spriteName = "toggle1";
                mLblMain.text = "[df7513]" + XmlModel.GetLanguage("family_cityDeclareWar") + "[-]";
                mLblMessage.text = "[fcecb6]" + XmlModel.GetLanguage("family_cityWarMessageTitleBtn") + "[-]";
                mainValue = (BattleCityWarInfoListValue) mData;
                mLblMainCityName.text = XmlModel.Get<XmlCityGain>(mModel.nowCityID).city_name;
                mLblMainDfName.text = mainValue.DfList.Family_name;
                mLblMainAtName.text = mainValue.AkList.Family_name;
                // Family_huId is split on commas, and the first three parts become sprite names
                // prefixed "1_", "2_" and "3_"; fewer than three parts would throw when indexed.
                // An empty value clears all three sprites.
                if (mainValue.DfList.Family_huId != string.Empty)
                {
                    var headIcons1 = mainValue.DfList.Family_huId.Split(',');
                    mSprDfIcon1.spriteName = "1_" + headIcons1[0];
                    mSprDfIcon2.spriteName = "2_" + headIcons1[1];
                    mSprDfIcon3.spriteName = "3_" + headIcons1[2];
                }
                else
                {
                    mSprDfIcon3.spriteName = mSprDfIcon2.spriteName = mSprDfIcon1.spriteName = string.Empty;
                }
                if (mainValue.AkList.Family_huId != string.Empty)
                {
                    var headIcons2 = mainValue.AkList.Family_huId.Split(',');
                    mSprAtIcon1.spriteName = "1_" + headIcons2[0];
                    mSprAtIcon2.spriteName = "2_" + headIcons2[1];
                    mSprAtIcon3.spriteName = "3_" + headIcons2[2];
                }
                else
                {
                    mSprAtIcon3.spriteName = mSprAtIcon2.spriteName = mSprAtIcon1.spriteName = string.Empty;
                    // With no attacker icons, the attacker name label shows a localized text
                    // instead of Family_name.
                    mLblMainAtName.text = XmlModel.GetLanguage("family_cityWarMainNotAtFamily");
                }

                // The city list is rebuilt only when the reply has cities and no ChangeCity is
                // pending. The item whose Cityid matches nowCityID is flagged as selected and kept
                // as nowCityData.
                if (mainValue.CityInfo != null && mainValue.CityInfo.Length > 0 && isNeedRefreshList)
                {
                    mListCity.DataProvider.Clear();
                    for (int i = 0; i < mainValue.CityInfo.Length; i++)
                    {
                        FamilyBattleCityBaseData cityData = new FamilyBattleCityBaseData();
                        cityData.Value = mainValue.CityInfo[i];
                        if (mainValue.CityInfo[i].Cityid == mModel.nowCityID)
                        {
                            cityData.isSelected = true;
                            nowCityData = cityData;
                        }
                        mListCity.DataProvider.Add(cityData);
                    }
                }
                isNeedRefreshList = true;
                mListMain.DataProvider.Clear();
                if (mainValue.Flist != null && mainValue.Flist.Length > 0)
                {
                    for (int i = 0; i < mainValue.Flist.Length; i++)
                    {
                        BattleCityFamilyInfoData infoData = new BattleCityFamilyInfoData();
                        infoData.value = mainValue.Flist[i];
                        // index is the 1-based position of the entry in Flist.
                        infoData.index = i + 1;
                        mListMain.DataProvider.Add(infoData);
                    }

                }

                // Called once now so the time label fills at once, then registered with
                // UpdateManager with arguments 1 and -1.
                UpdateMainTimer();
                UpdateManager.GetInstance().AddTimerHandler(UpdateMainTimer, 1, -1);
            }
            else if (mData is BattleCityWarOrderListValue)
            {
                type = 2;
                goMain.SetActive(false);
                goMessage.SetActive(true);
                mSprMain.spriteName = "toggle1";
                mSprMessage.spriteName = "toggle2";
                mLblMain.text = "[fcecb6]" + XmlModel.GetLanguage("family_cityDeclareWar") + "[-]";
                mLblMessage.text = "[df7513]" + XmlModel.GetLanguage("family_cityWarMessageTitleBtn") + "[-]";
                messageValue = (BattleCityWarOrderListValue) mData;
                mLblMessageCityName.text = XmlModel.Get<XmlCityGain>(mModel.nowCityID).city_name;
                mLblMessageTokenAll.text = messageValue.CurOrder.ToString();
                // Same city list rebuild rule as in the declare-war branch.
                if (messageValue.CityInfo != null && messageValue.CityInfo.Length > 0 && isNeedRefreshList)
                {
                    mListCity.DataProvider.Clear();
                    for (int i = 0; i < messageValue.CityInfo.Length; i++)
                    {
                        FamilyBattleCityBaseData cityData = new FamilyBattleCityBaseData();
                        cityData.Value = messageValue.CityInfo[i];
                        if (messageValue.CityInfo[i].Cityid == mModel.nowCityID)
                        {
                            cityData.isSelected = true;
                            nowCityData = cityData;
                        }
                        mListCity.DataProvider.Add(cityData);
                    }
                }
                isNeedRefreshList = true;
                mListMessage.DataProvider.Clear();
                if (messageValue.Flist != null && messageValue.Flist.Length > 0)
                {
                    for (int i = 0; i < messageValue.Flist.Length; i++)
                    {
                        BattleCityWarOrderInfoData infoData = new BattleCityWarOrderInfoData();
                        infoData.value = messageValue.Flist[i];
                        infoData.index = i + 1;
                        mListMessage.DataProvider.Add(infoData);
                    }

                }
            }
        }
    }

    private void UpdateMainTimer()
    {
        // Each call decrements TimeDown and then shows it. From TimeDown 3, successive calls show
        // 2, 1 and 0, and the next call clears the label and removes the handler. mainValue itself
        // is changed.
        if (mainValue.TimeDown <= 0)
        {
            mLblMainTime.text = string.Empty;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateMainTimer);
        }
        else
        {
            mainValue.TimeDown--;
            mLblMainTime.text = TimeHelper.GetString(mainValue.TimeDown);
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // On close the model is asked for the general city war data of the current city, and the
        // timer is removed before the popup goes.
        mModel.RequestOpenCityWar(mModel.nowCityID);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateMainTimer);
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(object val, TypeEventHandler handler = null, Transform parent = null)
    {
        // Only the first Show loads and opens the prefab. Later calls just replace mData and
        // invalidate the existing instance.
        if (mInstance == null)
        {
            var go = AssetManager.LoadAtModule("FamilyCityWarPopup", "Family");
            var prefab = GameObject.Instantiate(go);
            mInstance = prefab.GetComponent<FamilyCityWarPopup>();
            mInstance.Open(parent);
        }
        mInstance.mData = val;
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
        type = 0;
    }
}
