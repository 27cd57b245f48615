/*
 * Draws one row of a login activity list. The background sprite switches with the row's selected
 * state, and a click sends "Select" with the row's ActTabData to the list handler.
 */
using UnityEngine;

public class UILoginActivityShowItemRenderer : UIItemRenderer
{
    UISprite mSprBg;

    public ActTabData data { get { return mData as ActTabData; } }

    protected override void Start()
    {
        mSprBg = UnityHelper.GetSprite(transform, "Bg");
        UIEventListener.Get(gameObject).onClick = OnSelectIcon;

        base.Start();
    }

    protected override void CommitData()
    {
        // A selected row uses the "_2" bar sprite and an unselected row uses the "_1" bar sprite.
        mSprBg.spriteName = data.isSelect ? "login_acitvity_bar_2" : "login_acitvity_bar_1";
    }

    void OnSelectIcon(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke("Select", mData);
        }
    }
}
