/*
 * Shows a rune suit entry as an icon named by its suit id with a selection marker, and reports
 * clicks as "Select" with the bound data.
 */
using UnityEngine;

public class UIShopPackageViewRunesPackageTemplateItemRender : UIItemRenderer
{
    UISprite mRunesIcon;
    UISprite mSprSelect;

    protected override void Start()
    {
        mRunesIcon = UnityHelper.GetSprite(transform, "runes");
        mSprSelect = UnityHelper.GetSprite(transform, "Select");
        UIEventListener.Get(gameObject).onClick = OnChooseItem;
        base.Start();
    }

    protected override void CommitData()
    {
        XmlRunesSuit xml = mData as XmlRunesSuit;
        // The sprite name is the suit id, and the marker follows the row's isSelect flag.
        mRunesIcon.spriteName = xml.suit_id.ToString();
        mRunesIcon.color = GeneralsRunesController.RunesColor(15);
        mSprSelect.gameObject.SetActive(xml.isSelect);
    }

    void OnChooseItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke("Select", mData);
        }
    }
}
