/*
 * Renders one treasure map entry in a list. Start caches the child widgets and hooks the click.
 * CommitData draws the selection, icon and level lock from an XmlTreasury, and a click forwards
 * "Click" with the data to eventHandler.
 */
using UnityEngine;

public class UITreasuryItemRender : UIItemRenderer
{
    private UILabel mLbLevel;
    private GameObject mSelect;
    private UISprite mIcon;
    private GameObject mLock;
    private UILabel mLbUnlockLv;

    protected override void Start()
    {
        mLbLevel = UnityHelper.GetLabel(transform, "lbLevel");
        mSelect = UnityHelper.GetObject(transform, "Select");
        mIcon = UnityHelper.GetSprite(transform, "Icon");

        mLock = UnityHelper.GetObject(transform, "Lock");
        UILabel lbUnlockTip = UnityHelper.GetLabel(mLock, "lbUnlockTip");
        lbUnlockTip.text = XmlModel.GetLanguage("trea_map_lock");
        mLbUnlockLv = UnityHelper.GetLabel(mLock, "lbUnlockLv");

        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected override void CommitData()
    {
        XmlTreasury data = mData as XmlTreasury;

        mSelect.SetActive(data.isSelect);
        mIcon.spriteName = data.icon;
        
        // This is true when the user is below the required level, and the lock panel is shown. For
        // example, a level-20 user on an lv 30 entry gets the lock panel with "Lv.30" in the
        // unlock label and an empty level label.
        bool isUnlock = GlobalModel.GetUser().level < data.lv;
        mLock.SetActive(isUnlock);

        string lv_str = "Lv." + data.lv;
        mLbLevel.text = isUnlock ? string.Empty : lv_str;
        mLbUnlockLv.text = isUnlock ? lv_str : string.Empty;
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("Click", mData);
        }
    }
}
