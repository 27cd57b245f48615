/*
 * Shows the details of one city: its leader, day count, defence, army strength and status, plus
 * defender and attacker family badges. It has no static instance. Callers push data in through
 * SetData and SetFamilyMsg, and each of these runs Start first if the component has not started
 * yet, so the labels are bound before they are written. The label captions are filled once, from
 * language keys, in CreateDetails.
 */
using UnityEngine;

public class FamilyCityMessagePopup : UIAutoCommitBehaviour
{

    /// <summary>
    /// The last city record passed to SetData; SetFamilyMsg uses a local of the same name and
    /// leaves this field unchanged.
    /// </summary>
    private BattleCityInfoBaseListValue mData;

    private UILabel mLblCityLeader;
    private UILabel mLblCityDay;
    private UILabel mLblCityDf;
    private UILabel mLblCityForce;
    private UILabel mLblCityStatus;

    private UILabel mLblCityLeaderTitle;
    private UILabel mLblCityDayTitle;
    private UILabel mLblCityDfTitle;
    private UILabel mLblCityForceTitle;
    private UILabel mLblCityStatusTitle;

    private UILabel mLblBottomTitle;

    /// <summary>
    /// Badge widgets for the attacking (AK) and defending (DF) family, filled by SetFamilyMsg.
    /// </summary>
    private UIFamilyEM mAK;
    private UIFamilyEM mDF;

    public FamilyCityMessagePopup() { }

    protected override void Start()
    {
        CreateDetails();

        base.Start();
    }

    private void CreateDetails()
    {
        mLblCityLeader = UnityHelper.GetLabel(transform, "Message/CityLeader");
        mLblCityDay = UnityHelper.GetLabel(transform, "Message/CityDay");
        mLblCityDf = UnityHelper.GetLabel(transform, "Message/CityDf");
        mLblCityForce = UnityHelper.GetLabel(transform, "Message/CityForce");
        mLblCityStatus = UnityHelper.GetLabel(transform, "Message/CityStatus");

        mLblCityLeaderTitle = UnityHelper.GetLabel(transform, "Message/CityLeaderTitle");
        mLblCityDayTitle = UnityHelper.GetLabel(transform, "Message/CityDayTitle");
        mLblCityDfTitle = UnityHelper.GetLabel(transform, "Message/CityDfTitle");
        mLblCityForceTitle = UnityHelper.GetLabel(transform, "Message/CityForceTitle");
        mLblCityStatusTitle = UnityHelper.GetLabel(transform, "Message/CityStatusTitle");
        mLblBottomTitle = UnityHelper.GetLabel(transform, "Message/BottomTitle");

        mLblCityLeaderTitle.text = XmlModel.GetLanguage("family_cityDetailsLeader");
        mLblCityDayTitle.text = XmlModel.GetLanguage("family_cityDetailsDay");
        mLblCityDfTitle.text = XmlModel.GetLanguage("family_cityDetailsDf");
        mLblCityForceTitle.text = XmlModel.GetLanguage("family_cityDetailsForce");
        mLblCityStatusTitle.text = XmlModel.GetLanguage("family_cityDetailsStatus");
        mLblBottomTitle.text = XmlModel.GetLanguage("family_cityDetailsBottomTitle");

        mAK = UnityHelper.Get<UIFamilyEM>(transform, "AK");
        mDF = UnityHelper.Get<UIFamilyEM>(transform, "DF");


    }

    public void SetData(object data)
    {
        if (data != null)
        {
            // Binds the labels first when SetData arrives before Unity has called Start.
            if (!mIsStart)
                Start();
            // The occupation fields are read straight from the cast result, so the data is
            // expected to be a BattleCityInfoBaseListValue with OccupationInfo set.
            mData = data as BattleCityInfoBaseListValue;
            mLblCityLeader.text = mData.OccupationInfo.Nickname;
            mLblCityDay.text = mData.OccupationInfo.Day.ToString();
            mLblCityDf.text = mData.OccupationInfo.Citydf.ToString();
            mLblCityForce.text = mData.OccupationInfo.Armyforces.ToString();
            // An empty attacking-family name selects status text 0; any other name selects status
            // text 1.
            if (mData.FamilyNameAtt == string.Empty)
                mLblCityStatus.text = XmlModel.GetLanguage("family_cityDetailsStatus0");
            else
                mLblCityStatus.text = XmlModel.GetLanguage("family_cityDetailsStatus1");

        }
    }

    public void SetFamilyMsg(object data)
    {
        if (data != null)
        {
            if (!mIsStart)
                Start();
            BattleCityWarInfoListValue mData = data as BattleCityWarInfoListValue;
            // A defender with a name but an empty huId gets a fixed id string instead; every other
            // case passes the defender's own huId and name.
            if (mData.DfList.Family_name != string.Empty && mData.DfList.Family_huId == string.Empty)
                mDF.SetData("13,11,20", mData.DfList.Family_name);
            else
                mDF.SetData(mData.DfList.Family_huId, mData.DfList.Family_name);

            // With no attacker name the badge gets an empty id; otherwise it gets the attacker's
            // own huId.
            if (mData.AkList.Family_name == string.Empty)
                mAK.SetData(string.Empty, mData.AkList.Family_name);
            else
                mAK.SetData(mData.AkList.Family_huId, mData.AkList.Family_name);

        }
    }

    private void UpdateTimer()
    {

    }


    protected void OnDestroy()
    {

    }
}
