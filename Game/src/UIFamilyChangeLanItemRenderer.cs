/*
 * Shows one language option with its title, a divider hidden on the last entry and a selected
 * marker. Clicking the row sends the row's FamilyLanListData to the handler as "OnSelectLan".
 */
using UnityEngine;

public class UIFamilyChangeLanItemRenderer : UIItemRenderer
{
    private UILabel mLblTitle;

    private UISprite mSprLine;

    private UISprite mSprSelected;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mSprLine = UnityHelper.GetSprite(transform, "Line");
        mSprSelected = UnityHelper.GetSprite(transform, "Selected");
        UIEventListener.Get(gameObject).onClick = OnSelectLan;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        var familyLanListData = mData as FamilyLanListData;
        mLblTitle.text = familyLanListData.xml.lan;
        // The divider is hidden only on the last entry, so no line hangs below the list.
        mSprLine.gameObject.SetActive(!familyLanListData.isLast);
        mSprSelected.gameObject.SetActive(familyLanListData.isSelected);
    }

    private void OnSelectLan(GameObject go)
    {
        // The handler is checked first, so a click does nothing when no handler is assigned.
        if (eventHandler != null)
        {
            eventHandler.Invoke("OnSelectLan", mData);
        }
    }
}
