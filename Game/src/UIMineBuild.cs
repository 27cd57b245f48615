/*
 * Shows one mine plot from a FarmlandValue. It highlights plots owned by the current user, shows
 * the owner's name and family emblem, and shows a flag while protect_time is positive. The
 * building sprite comes from the XmlPlaceOutput row for the plot's type. A click from a user below
 * the plot's open_point level shows an alert instead of MineDescPopup.
 */
using UnityEngine;

public class UIMineBuild : UIBuild
{
    private GameObject mFlag;
    private GameObject mSelect;
    private UIFamilyEM mFamilyEM;
    protected override void Start()
    {
        this.mFlag = UnityHelper.GetObject(this.transform, "Flag");
        this.mSelect = UnityHelper.GetObject(this.transform, "Select");
        this.mFamilyEM = UnityHelper.Get<UIFamilyEM>(this.transform, "FamilyEM");
        base.Start();
    }
    protected override void CommitData()
    {
        UserValue uservalue = GlobalModel.GetUser();
        // Hidden first so a plot with no data or no owner never keeps a flag from earlier data.
        this.mFlag.SetActive(false);
        if (this.mData != null)
        {
            FarmlandValue value = this.mData as FarmlandValue;
            bool mine = uservalue.id == value.user_id;
            this.mSelect.SetActive(mine);
            this.mXml.index = mine ? 1 : 0;
            // A user_id of 0 hides the name and emblem, while the select mark and sprite are still
            // set.
            if (value.user_id != 0)
            {
                this.mFlag.SetActive(value.protect_time > 0);
                this.mLbName.transform.parent.gameObject.SetActive(true);
                this.mLbName.text = value.nickname;

                if (value.family_name != string.Empty)
                {
                    this.mFamilyEM.gameObject.SetActive(true);
                    this.mFamilyEM.SetData(value.huid, string.Empty);
                }
                else
                {
                    this.mFamilyEM.gameObject.SetActive(false);
                }
            }
            else
            {
                this.mFamilyEM.gameObject.SetActive(false);
                this.mLbName.transform.parent.gameObject.SetActive(false);
            }

            this.mBuild.spriteName = XmlModel.Get<XmlPlaceOutput>(value.type).resources_model;
            this.mBuild.MakePixelPerfect();
        }
    }

    protected override void OnClickBuild(GameObject go)
    {
        if (GlobalModel.GetUser().level < this.mXml.open_point)
        {
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("com_playeropen"), mXml.open_point), null, 1.5f, 888);
        }
        else
        {
            MineDescPopup.Show(this);
        }
        // The base handler runs whether or not the level check passes.
        base.OnClickBuild(go);
    }
}
