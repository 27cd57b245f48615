/*
 * Renders one row of a friend-name list for mail. A row with a name shows that name, and a row
 * with an empty name shows a "more" entry instead. Initialize binds the labels, objects and click
 * handlers once, guarded by mIsInitialize. CommitData also calls it in case data arrives before
 * Start. Clicks are reported through eventHandler as ChooseFriendName with the name, or as
 * Get_more_mail.
 */
using UnityEngine;

/// <summary>
/// 邮件Item RenderClass
/// </summary>
public class UIMailLabelItemRenderer : UIActualSizeItemRenderer
{
    /// <summary>
    /// 邮件名
    /// </summary>
    private UILabel mLblShow;
    /// <summary>
    /// 背景
    /// </summary>
    private UISprite mSpBg;
    private bool mIsInitialize = false;
    private GameObject mObNormal;
    private GameObject mObMore;

    protected override void Start ()
    {
        // The flag prevents a second binding when CommitData has already run Initialize.
        if( !mIsInitialize )
        {
            Initialize();
        }
    }
   
    protected virtual void Initialize ()
    {
        mLblShow = UnityHelper.GetLabel( transform, "noraml/Label" );
        mSpBg = UnityHelper.GetSprite( transform, "borderBg1" );
        mIsInitialize = true;
        mObNormal = UnityHelper.GetObject(transform, "noraml");
        mObMore = UnityHelper.GetObject(transform, "more");
        UnityHelper.GetLabel(mObMore.gameObject, "Label").text = XmlModel.GetLanguage("family_more");
        UIEventListener.Get(mLblShow.gameObject).onClick = ClickChooseFriend;
        UIEventListener.Get(mObMore.gameObject).onClick = ClickMore;
        base.Start();
    }
    protected override void CommitData ()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
        if (mData != null && mData is EmailFriendData )
        {
            string name = (mData as EmailFriendData).friendName;
            // An empty name switches the row to the "more" entry. Both objects are toggled, so
            // only one of them is visible.
            mObNormal.gameObject.SetActive(name != string.Empty);
            mObMore.gameObject.SetActive(name == string.Empty);
            mLblShow.text = name;
            // The background shows on even indexes, which gives alternating rows: indexes 0 and 2
            // are shaded, while 1 and 3 are not.
            mSpBg.gameObject.SetActive((mData as EmailFriendData).index % 2 ==0);
        }
    }
    private void ClickChooseFriend(GameObject go)
    {
        if ((eventHandler != null) && (mData as string != string.Empty))
        {
            eventHandler("ChooseFriendName", (mData as EmailFriendData).friendName);
        }
    }
    private void ClickMore(GameObject go)
    {
        if (eventHandler != null)
        {
            // This event carries null as its data.
            eventHandler("Get_more_mail", null);
        }
    }
}
