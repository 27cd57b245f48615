/*
 * Draws one day cell in a seven-day activity, with a toggle, a background, a claim animation, a
 * claimed flag and a localized day label. Clicking the background sends "clickItem" with the
 * cell's data to the list handler.
 */
using UnityEngine;

public class UIActivitySevenItemRenderer : UIItemRenderer
{
    private UISprite mSprBack;
    private UISprite mSprFlag;

    private UISprite mSprAnim;

    private UIToggle mToggle;

    private UILabel mLblDay;
    protected override void Start()
    {
        mToggle = GetComponent<UIToggle>();
        mSprBack = GetComponent<UISprite>();
        mSprFlag = UnityHelper.GetSprite(transform, "Flag");
        mSprAnim = UnityHelper.GetSprite(transform, "GetAnimation");
        mLblDay = UnityHelper.GetLabel(transform, "Label");
        UIEventListener.Get(mSprBack.gameObject).onClick = OnClickItem;

        base.Start();
    }

    void OnClickItem(GameObject go)
    {
        
        eventHandler("clickItem", mData);
    }

    protected override void CommitData()
    {
        if( mData != null)
        {
            DaySevenListData kind = mData as DaySevenListData;

            // A flag of 1 shows the animation and a flag of 2 shows the flag sprite. Any other
            // value hides both.
            mSprAnim.gameObject.SetActive(kind.value.flag == 1);
            mSprFlag.gameObject.SetActive(kind.value.flag == 2);

            mToggle.value = kind.isSelected;


            // The day number picks the language key, so day 3 reads "sevenday_day3".
            mLblDay.text = XmlModel.GetLanguage("sevenday_day"+kind.value.day.ToString());
        }
    }
}
