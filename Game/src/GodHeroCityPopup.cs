/*
 * Offers the next god hero the player has not yet reached by recharge, showing how much is still
 * needed, then chains to CityWarTipPopup. Show picks the hero with CheckShowGodHeroId and passes
 * mHeroId and mIsLand to the new instance, and CommitData fills the labels and body texture from
 * that hero's XmlHero record. When isLand is true the city-war tip follows on every path: at once
 * if the popup is suppressed, has no hero or has no prefab, or on close if it did appear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GodHeroCityPopup : Popup {

    private UIButton mBtnClose;
    private UILabel mLblGoldNum;
    private UILabel mLblGoldNum2;
    private UILabel mLblHeroStar;
    private UILabel mLblHeroName;
    private UILabel mLblInfo1;
    private UILabel mLblInfo2;
    private UITexture mBody;
    private UIButton mBtn;
    public int mHeroId;
    public bool mIsLand = false;

    protected override void Start() {
        mBtnClose = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClose);

        mLblGoldNum = UnityHelper.GetLabel(transform, "Info/Label0");
        mLblGoldNum2 = UnityHelper.GetLabel(transform, "Info/Label1");
        mLblHeroStar = UnityHelper.GetLabel(transform, "Info/Label2");
        mLblHeroName = UnityHelper.GetLabel(transform, "Info/Label3");
        mLblInfo1 = UnityHelper.GetLabel(transform, "Info/Label4");
        mLblInfo2 = UnityHelper.GetLabel(transform, "Info/Label5");

        mBody = UnityHelper.Get<UITexture>(transform, "Body/Body");
        mBtn = UnityHelper.GetButton(transform, "Body/background");

        // Clicking the hero body opens the Tavern window with argument 1 and closes this popup.
        EventDelegate.Add(mBtn.onClick, delegate ()
        {
            Window.Show("Tavern", 1, null);
            OnClose();
        });

        base.Start();
    }
    protected void OnClick() {
        OnClose();
    }
    protected override void OnClose() {
        if (mIsLand)
        {
            CityWarTipPopup.Show();
        }
        base.OnClose();
    }
    public static void Show(bool isLand) {

        if (CheckIsOpen())
        {
            if (isLand)
            {
                CityWarTipPopup.Show();
            }
            return;
        }

        int heroId = CheckShowGodHeroId();
        if (heroId == -1) {
            if (isLand)
            {
                CityWarTipPopup.Show();
            }
            return;
        }

        GameObject prefab = AssetManager.LoadAtModule("GodHeroCityPopup", "City");
        if (null == prefab)
        {
            if (isLand)
            {
                CityWarTipPopup.Show();
            }
            return;
        }

        GameObject inst = Instantiate(prefab) as GameObject;
        GodHeroCityPopup popup = inst.GetComponent<GodHeroCityPopup>();
        // Set before the popup is added, since CommitData and OnClose read them.
        popup.mHeroId = heroId;
        popup.mIsLand = isLand;
        PopupManager.AddPopup(inst, true);
        popup.InvalidNow();
    }

    /// <summary>
    /// Returns true to suppress the popup: during the guide, for reg_day below 7, or when the day
    /// number written by CityWarTipPopup matches today.
    /// </summary>
    static bool CheckIsOpen()
    {
        if (GlobalModel.GetInstance().isInGuide) {
            return true;
        }

        if ( GlobalModel.GetUser().reg_day < 7) {
            return true;
        }

        // Without the -1 default, a key that was never set reads as 0; no server day number is 0,
        // so this does not match.
        if (PlayerPrefs.GetInt("todayIsShowGodHeroAndCityWarTip") == (int)(TimeHelper.GetServerTime().Ticks / System.TimeSpan.TicksPerDay))
            return true;

        return false;
    }

    /// <summary>
    /// Keeps heroes with if_godhero 1, sorts them by recharge_num ascending and returns the first
    /// whose threshold exceeds mChargeNumber. Example: thresholds 100, 500 and 1000 with a charge
    /// count of 300 return the 500 hero; a count of 1000 or more returns -1.
    /// </summary>
    static int CheckShowGodHeroId()
    {
        ArrayList xmlHeroList = XmlModel.GetAll("XmlHero");
        List<XmlHero> xmlHeroes = new List<XmlHero>();
        foreach (XmlHero hero in xmlHeroList)
        {
            if (hero.if_godhero == 1)
                xmlHeroes.Add(hero);
        }

        xmlHeroes.Sort((x, y) => x.recharge_num.CompareTo(y.recharge_num));
        int num = ModelManager.GetModel<TavernModel>().mChargeNumber;
        foreach (XmlHero xmlHero in xmlHeroes)
        {
            if (num < xmlHero.recharge_num)
            {
                return xmlHero.id;
            }
        }
        return -1;
    }

    protected override void CommitData() {
        XmlHero hdao = XmlModel.Get("XmlHero", mHeroId) as XmlHero;
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(hdao.body_photo_id));
        mBody.height = mBody.width = 340;
        mBody.MakePixelPerfect();

        mLblGoldNum.text = XmlModel.GetLanguage("tavern_god_popup_mLblGoldNum");
        // Remaining amount is threshold minus current count, 500 - 300 = 200 in the example above;
        // it is positive at selection time.
        mLblGoldNum2.text = string.Format(XmlModel.GetLanguage("tavern_god_popup_mLblGoldNum2"), hdao.recharge_num - ModelManager.GetModel<TavernModel>().mChargeNumber);
        mLblHeroStar.text = string.Format(XmlModel.GetLanguage("tavern_god_popup_mLblHeroStar"), hdao.star);
        // The name is wrapped in an NGUI colour tag pair.
        mLblHeroName.text = "[ffbe07]" + hdao.name + "[-]";
        mLblInfo1.text = XmlModel.GetLanguage("tavern_god_popup_mLblInfo1");
        mLblInfo2.text = XmlModel.GetLanguage("tavern_god_popup_mLblInfo2");

        base.CommitData();
    }
}
