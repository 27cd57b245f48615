/*
 * Shows one selectable icon choice from a FamilyIconData: a sprite named from pos and index, the
 * index number, and a selection marker. When isAccord is set, it also shows a label with lvOpen
 * formatted into family_iconLevel. A click anywhere on the item raises changeIcon with its data.
 */
using UnityEngine;

public class UIFamilyIconPartItemRenderer : UIItemRenderer
{
    
    private UISprite SprIcon;
    private UISprite SprSelected;
    private UILabel mLblAccord;
    private UILabel mLblIndex;

    protected override void Start()
    {
        SprIcon = UnityHelper.GetSprite(transform, "icon");
        SprSelected = UnityHelper.GetSprite(transform, "selected");
        mLblAccord = UnityHelper.GetLabel(transform, "accord");
        mLblIndex = UnityHelper.GetLabel(transform, "Index");
        UIEventListener.Get(gameObject).onClick = OnClickIcon;
        base.Start();
    }

    void OnClickIcon(GameObject go)
    {
        eventHandler("changeIcon", mData);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyIconData data = mData as FamilyIconData;
            if (data.isSelected)
            {
                SprSelected.gameObject.SetActive(true);
            }
            else
            {
                SprSelected.gameObject.SetActive(false);
            }

            // The sprite name joins pos and index with '_'; for example, pos 2 and index 5 give
            // "2_5".
            SprIcon.spriteName = data.pos.ToString() + "_" + data.index.ToString();
            mLblIndex.text = data.index.ToString();
            if (data.isAccord)
            {
                mLblAccord.gameObject.SetActive(true);
                mLblAccord.text = string.Format(XmlModel.GetLanguage("family_iconLevel"), data.lvOpen);
            }
            else
            {
                mLblAccord.gameObject.SetActive(false);
            }
        }
    }
}
