/*
 * Shows a formation's icon, name, level and desc_2 text, with the outline marking selection, and
 * sends ClickChoose with its data on click.
 */
using UnityEngine;

public class UIGeneralsFormationItemRenderer : UIItemRenderer
{
    UILabel mName;//Name
    UILabel mLevel;//Level
    UILabel mIsOn;//IsOn
    UISprite mOutLight;//OutLight
    UISprite mSpZhenfa;
    protected override void Start()
    {
        mName = UnityHelper.GetLabel (transform, "Name");
        mLevel = UnityHelper.GetLabel (transform, "Level");
        mIsOn = UnityHelper.GetLabel (transform, "IsOn");
        mOutLight = UnityHelper.GetSprite (transform, "OutLight");
        mSpZhenfa = UnityHelper.GetSprite (transform, "zhenfa");
        UIEventListener.Get(gameObject).onClick = OnChooseFormation;
        base.Start();
    }

    protected override void CommitData()
    {
        var data = mData as FormationData;
        // Data without a formation leaves every field as it was; the click still forwards the
        // data.
        if (data.formation != null) {
            XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(data.formation.id);
            mSpZhenfa.spriteName = data.formation.id.ToString();
            mName.text = data.formation.name;
            mLevel.text = "Lv." + data.level;
            mIsOn.text = xmlFormation.desc_2;
            mOutLight.gameObject.SetActive (data.isSelecte);
        }
    }
    void OnChooseFormation(GameObject go)
    {
        if (eventHandler != null) {
            eventHandler ("ClickChoose", mData);
        }
    }
}
