/*
 * Shows a detail card for one family taken from a TempleCanWarFamilyValue, with a button to
 * declare war on that family. Show reuses the static mInstance or builds it from the Family module
 * asset, then stores the data and calls InvalidNow. CommitData writes the level, emblem, member
 * count and box count, and hides the button while FamilyModel reports a war in progress.
 * OnClickWar either sends the request through FamilyModel or shows an alert, and then closes the
 * popup.
 */
using UnityEngine;

public class FamilyTempleWarMessagePopup : Popup
{
	protected static FamilyTempleWarMessagePopup mInstance;

    protected TempleCanWarFamilyValue mData;
    protected FamilyModel mModel;

    #region Children

    protected UISprite mSprBack;
    protected UILabel mLblLevel;
    protected UILabel mLblMember;
    protected UILabel mLblBox;
    protected UILabel mLblBtnLabel;
    protected UIFamilyEM mFamilyEM;
    protected UIButton mBtn;
    #endregion


    #region Functions

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        mSprBack = UnityHelper.GetSprite(transform, "Back");
        mLblLevel = UnityHelper.GetLabel(transform, "Top/Level");
        mLblMember = UnityHelper.GetLabel(transform, "Top/Member");
        mLblBox = UnityHelper.GetLabel(transform, "Top/Box");
        mLblBtnLabel = UnityHelper.GetLabel(transform, "Btn/Label");
        mLblBtnLabel.text = XmlModel.GetLanguage("family_templeWarDeclareWar");

        mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "Top/FamilyEM");
        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickWar);

        // Clicking the popup's own root object closes it through OnClose.
        UIEventListener.Get(gameObject).onClick = (GameObject go) =>
        {
            OnClose();
        };

        base.Start();
    }

    protected void OnClickWar()
    {
        AudioManager.PlayButtonSound();
        // Only users whose family_place is 1 or 2 may send the request. Any other value shows an
        // alert instead, and the popup closes in both cases.
        if (GlobalModel.GetUser().family_place == 1 || GlobalModel.GetUser().family_place == 2)
        {
            mModel.RequestMakeWarToFamily(mData.Id);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_templeWarCanNotSayWar"), null, 1.5f, 888);
        }        
        Close();
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            // While isWaring is set, this hides the button, shrinks the background to 300 by 360
            // and moves Top to y -25. Nothing in this class restores that layout, so it stays for
            // the life of this instance.
            if(mModel.isWaring)
            {
                mBtn.gameObject.SetActive(false);
                mSprBack.SetDimensions(300, 360);
                UnityHelper.GetObject(transform, "Top").transform.localPosition = new Vector3(0, -25);
            }
            // Each label is built by concatenation: "Lv." plus the level, and a localized title
            // followed directly by the number, with no separator added.
            mLblLevel.text = "Lv." + mData.Level;
            mFamilyEM.SetData(mData.huid, mData.Name);
            mLblMember.text = XmlModel.GetLanguage("family_templeWarMemberTitle") + mData.Cur_player;
            mLblBox.text = XmlModel.GetLanguage("family_templeWarBoxTitle") + mData.BoxNum;
        }
    }

    protected virtual void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    protected virtual void Close()
    {
        // Clearing mInstance before removal lets the next Show create a new popup instead of
        // reusing this one.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(TempleCanWarFamilyValue data, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var go = AssetManager.LoadAtModule("FamilyTempleWarMessagePopup", "Family");
            var clone = GameObject.Instantiate(go) as GameObject;
            mInstance = clone.GetComponent<FamilyTempleWarMessagePopup>();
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

    }
    #endregion
}
