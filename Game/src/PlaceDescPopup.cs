/*
 * A popup that shows one defender's PlaceValue: avatar, level, coloured name and title, office by
 * prestige, battle count, message and family. Show builds it and hands over the data through
 * SetData, and CommitData then fills the labels from mData. Clicking anywhere on the popup closes
 * it.
 */
using UnityEngine;

public class PlaceDescPopup : Popup
{
    private UISprite mIcon;
    private UILabel mLbName;
    private UILabel mLbLevel;
    private UILabel mLbState;
    private UILabel mIdlTitle;
    private UILabel mIdlFight;
    private UILabel mIdlOfficial;
    private UIFamilyEM mFamily;

    private PlaceValue mData;

    protected override void Start()
    {
        Transform trans = UnityHelper.GetObject(transform, "View").transform;
        mIcon = UnityHelper.GetSprite(trans, "Icon/Sprite");
        mLbName = UnityHelper.GetLabel(trans, "Icon/lbName");
        mLbLevel = UnityHelper.GetLabel(trans, "Icon/lbLevel");
        mLbState = UnityHelper.GetLabel(trans, "Bottom/Label");
        
        Transform trans2 = UnityHelper.GetObject(trans, "TopPanel").transform;
		UnityHelper.GetLabel(trans2, "lbTitle1").text = XmlModel.GetLanguage("place_chenghao");
        mIdlTitle = UnityHelper.GetLabel(trans2, "lbTitle");

		UnityHelper.GetLabel(trans2, "lbOfficial1").text = XmlModel.GetLanguage("place_guanzhi");
		mIdlOfficial = UnityHelper.GetLabel(trans2, "lbOfficial");
        mIdlFight = UnityHelper.GetLabel(trans2, "Fight/Label");
        mFamily = UnityHelper.Get<UIFamilyEM>(trans2, "Family");

        // The handler sits on the popup's root object, so a click anywhere on it closes the popup.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            OnClose();
        };
        base.Start();
    }

    protected override void CommitData()
    {
        mIcon.spriteName = "h" + mData.avatarID;
        mLbLevel.text = "Lv." + mData.level;

        // The region title record is looked up by mData.hostile. When it is missing, both the name
        // label and the title label keep their previous text.
        XmlRegionTitle rtXml = XmlModel.Get<XmlRegionTitle>(mData.hostile);
        if (rtXml != null)
        {
            // The colour string comes before the text and NGUI's "[-]" ends it, so only this text
            // is tinted.
            mLbName.text = ColorConfig.HexToStr(rtXml.title_color_id) + mData.nickname + "[-]";
            mIdlTitle.text = ColorConfig.HexToStr(rtXml.title_color_id) + rtXml.title + "[-]";
        }
        // Takes the first office GetOfficeByPoint returns for this prestige value.
        XmlOffice officeXml = ModelManager.GetModel<CityModel>().GetOfficeByPoint(mData.prestige)[0];
        if (officeXml != null)
        {
            mIdlOfficial.text = officeXml.name;
        }
        mIdlFight.text = mData.battle_num.ToString();
        mLbState.text = XmlModel.GetLanguage("place_liuyan") + mData.place_words;
        mFamily.SetData(mData.huid, mData.family_name);
    }

    public void SetData(XmlBuild xml,PlaceValue data)
    {
        mData = data;
    }

    public static void Show(XmlBuild xml, PlaceValue data)
    {
        // SetData must run before CommitData, because CommitData reads mData.
        GameObject go = GameObject.Instantiate<GameObject>(AssetManager.LoadAtModule("PlaceDescPopup", "Place")) as GameObject;
        PopupManager.AddPopup(go);
        PlaceDescPopup dlg = go.GetComponent<PlaceDescPopup>();
        dlg.SetData(xml, data);
        dlg.InvalidNow();
    }
}
