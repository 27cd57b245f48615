/*
 * Shows one formation level entry and sends ClickChoose with its data when clicked.
 */
using UnityEngine;

public class UIGeneralsFormItemRenderer : UIItemRenderer
{
    UILabel mLblLevel;//Level
    UILabel mLblAdd;//add
    UISprite mSpInco;//zhenfa
    UISprite mSpSelect;//select
    UISprite mSpOn;
    protected override void Start()
    {
        mLblLevel = UnityHelper.GetLabel (transform, "Level");
        mLblAdd = UnityHelper.GetLabel (transform, "add");
        mSpInco = UnityHelper.GetSprite (transform, "zhenfa");
        mSpSelect = UnityHelper.GetSprite (transform, "select");
        mSpOn = UnityHelper.GetSprite (transform,"SpOn");
        UIEventListener.Get(gameObject).onClick = OnChooseFormation;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null) {
            var data = mData as FormationData;
            // Upgrade rows are keyed by id and level joined with an underscore: formation 3 at
            // level 2 reads row 3_2.
            string ch = data.formation.id +"_"+ data.level;
            XmlFormation xml= XmlModel.Get<XmlFormation>(data.formation.id);
            XmlUpdateFormation up = XmlModel.Get<XmlUpdateFormation> (ch);
            mLblLevel.text = data.level.ToString();
            // The upgrade value is divided by 10 before filling desc_3, so 125 prints as 12.5.
            mLblAdd.text = string.Format (xml.desc_3, up.value / 10f);
            // The icon sprite is named by the formation id.
            mSpInco.spriteName = data.formation.id.ToString();
          
            // The select and SpOn markers follow isSelecte and is0n on the data.
            mSpSelect.gameObject.SetActive (data.isSelecte);
            mSpOn.gameObject.SetActive (data.is0n);
        }
    }
    void OnChooseFormation(GameObject go)
    {
        if (eventHandler != null) {
            eventHandler ("ClickChoose", mData);
        }
    }
}
