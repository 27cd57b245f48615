/*
 * Renders one language entry: its name, plus a selection marker that Start hides and CommitData
 * shows for the current language.
 */
using UnityEngine;

public class UILanguageItemRender : UIItemRenderer
{
    private UILabel mLbLanguage;
    private UISprite mSelect;

    protected override void Start()
    {
        mLbLanguage = UnityHelper.GetLabel(transform, "lbLanguage");
        mSelect = UnityHelper.GetSprite(transform, "Select");
        mSelect.gameObject.SetActive(false);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            LanguageValue value = mData as LanguageValue;
            mLbLanguage.text = value.xml.name;
            mSelect.gameObject.SetActive(value.isSelect);
        }
    }

    /// <summary>
    /// Sends the entry's XmlLangue, not the LanguageValue, with a Select event. LanguagePopup casts
    /// the payload to that type.
    /// </summary>
    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("Select", (mData as LanguageValue).xml);
        }
    }
}
