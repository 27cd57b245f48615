/*
 * Shows a city-war tip with localized texts on set weekdays and lets the player silence it for the
 * rest of the day. The static Show builds it from the City module prefab only when CheckIsOpen
 * returns false, and GodHeroCityPopup reads the same PlayerPrefs day number.
 */
using UnityEngine;
using System;

public class CityWarTipPopup : Popup {
    private UIButton mBtnClose;
    private UILabel mLblToday;
    private UILabel mLblTitle;
    private UILabel mLblInfo1;
    private UILabel mLblTime;
    private UILabel mLblInfo2;
    private UIToggle mToggle;
    private UILabel mLblToggle;
    protected override void Start() {
        mBtnClose = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClose);

        mLblToday = UnityHelper.GetLabel(transform, "Info/Label1");
        mLblToday.text= XmlModel.GetLanguage("tavern_city_war_mLblToday");

        mLblTitle = UnityHelper.GetLabel(transform, "Info/Label2");
        mLblTitle.text = XmlModel.GetLanguage("tavern_city_war_mLblTitle");

        mLblInfo1 = UnityHelper.GetLabel(transform, "Info/Label3");
        mLblInfo1.text = XmlModel.GetLanguage("tavern_city_war_mLblInfo1");

        mLblTime = UnityHelper.GetLabel(transform, "Info/Label4");
        mLblTime.text = XmlModel.GetLanguage("tavern_city_war_mLblTime");

        mLblInfo2 = UnityHelper.GetLabel(transform, "Info/Label5");
        mLblInfo2.text = XmlModel.GetLanguage("tavern_city_war_mLblInfo2");

        mToggle = UnityHelper.GetObject(transform, "Button").GetComponent<UIToggle>();

        mLblToggle = UnityHelper.GetLabel(mToggle, "Label");
        mLblToggle.text = XmlModel.GetLanguage("tavern_city_war_mLblToggle");

        base.Start();
    }
    protected void OnClick() {
        OnClose();
    }
    /// <summary>
    /// Ticking the toggle stores today's server date as a day number, which turns off both this tip
    /// and the hero popup for the rest of that day.
    /// </summary>
    protected override void OnClose() {
        if (mToggle.value)
        {
            // DateTime ticks divided by TicksPerDay count whole days since 1 January of year 1, so
            // any two server times on the same date give the same value.
            PlayerPrefs.SetInt("todayIsShowGodHeroAndCityWarTip", (int)(TimeHelper.GetServerTime().Ticks / TimeSpan.TicksPerDay));
        }
        base.OnClose();
    }
    public static void Show()
    {
        if (CheckIsOpen()) return;

        GameObject prefab = AssetManager.LoadAtModule("CityWarTipPopup", "City");
        if (null == prefab) return;

        GameObject inst = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(inst, true);
    }
    /// <summary>
    /// Returns true when the tip must not show: reg_day below 7, a server day other than Tuesday,
    /// Thursday or Sunday, or a stored day number equal to today's. The -1 default marks a key
    /// never written.
    /// </summary>
    static bool CheckIsOpen()
    {
        if (GlobalModel.GetUser().reg_day<7 ) {
            return true;
        }
        DateTime time = TimeHelper.GetServerTime();
        if (time.DayOfWeek != DayOfWeek.Tuesday && time.DayOfWeek != DayOfWeek.Thursday && time.DayOfWeek != DayOfWeek.Sunday)
            return true;

        if (PlayerPrefs.GetInt("todayIsShowGodHeroAndCityWarTip", -1) != -1 && 
            PlayerPrefs.GetInt("todayIsShowGodHeroAndCityWarTip") == (int)(time.Ticks / TimeSpan.TicksPerDay))
            return true;

        return false;
    }
}
