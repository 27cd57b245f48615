using UnityEngine;

/// <summary>
/// A tab or page button: a UIToggle with a name label. Its data is a TogglePageValue (name,
/// isSelect) or a window's TabData (title, isSelect); the toggle turning on raises
/// eventHandler("Select", data), also when CommitData turns on the selected one.
/// </summary>
public class UITogglePageRenderer : UIItemRenderer
{
    [SerializeField]
    protected UIToggle mToggle;

    [SerializeField]
    protected UILabel mName;

    protected override void Start()
    {
        if (mToggle == null)
        {
            mToggle = GetComponent<UIToggle>();
        }
        if (mName == null)
        {
            mName = UnityHelper.GetLabel(transform, "Label");
        }
        EventDelegate.Add(mToggle.onChange, onChangeValue);
        base.Start();
    }

    protected virtual void onChangeValue()
    {
        TogglePageValue page = mData as TogglePageValue;
        if (page != null)
        {
            page.isSelect = mToggle.value;
        }
        TabData tab = mData as TabData;
        if (tab != null)
        {
            tab.isSelect = mToggle.value;
        }
        if (eventHandler != null && mToggle.value)
        {
            eventHandler("Select", mData);
        }
    }

    protected override void CommitData()
    {
        TogglePageValue page = mData as TogglePageValue;
        if (page != null)
        {
            mToggle.value = page.isSelect;
            mName.text = page.name;
        }
        TabData tab = mData as TabData;
        if (tab != null)
        {
            mToggle.value = tab.isSelect;
            mName.text = tab.title;
        }
    }
}
