/*
 * Progress display for a seed being made: SetData takes the remaining time and the seed id, shows
 * the remaining time and fills the bar by the fraction already elapsed.
 */
using UnityEngine;

public class UIAlchemyProgressRender : MonoBehaviour
{
    private UILabel mLbTime;
    private UIProgressBar mTimeBar;
    private UISprite mIcon;

    private XmlAlchemySeed xml;
    private bool mIsInitialize = false;

    protected virtual void Start()
    {
        if (!mIsInitialize)
            Initialize();
    }
    protected virtual void Initialize()
    {
        mTimeBar = UnityHelper.Get<UIProgressBar>(transform, "Bar");
        mLbTime = UnityHelper.GetLabel(mTimeBar.transform, "Label");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mIsInitialize = true;
    }
    /// <summary>
    /// May run before Start, so it initializes on first use; the seed row is looked up and the icon
    /// set only when the id changes.
    /// </summary>
    public void SetData(int value,int id)
    {
        if (!mIsInitialize)
            Initialize();

        if (xml == null || xml.id != id)
        {
            xml = XmlModel.Get<XmlAlchemySeed>(id);
            mIcon.spriteName = xml.icon.ToString();
        }

        mLbTime.text = TimeHelper.GetStringAllHour(value);
        // Fill = (make_time - remaining) / make_time; for example make_time 600 with 150 remaining
        // gives 0.75.
        mTimeBar.value = (float)(xml.make_time - value) / (float)xml.make_time;
    }
}
