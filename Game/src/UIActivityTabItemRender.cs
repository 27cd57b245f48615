/*
 * Draws one activity tab, with selected and normal states, a badge with an optional number, a
 * title and a head icon looked up by activity id. A click sends "Select" with the tab's ActTabData
 * to the list handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActivityTabItemRender : UIItemRenderer 
{
    private GameObject mSelect;
    private GameObject mNormal;
    private GameObject mFlag;
    private UILabel mLbNum;

    private UILabel mLbTitle;

    private TweenPosition mTween;

    public ActTabData data { get { return mData as ActTabData; } }

    /// <summary>
    /// This dictionary is shared by every tab. The first Start to run builds it once from
    /// XmlActiveIcon, and later tabs reuse it.
    /// </summary>
    private static Dictionary<int, string> mIconDict; 

    private UISprite mHead;

    protected override void Start()
    {
        if (mIconDict == null)
        {
            mIconDict = new Dictionary<int, string>();
            List<XmlActiveIcon> list = XmlModel.GetAll<XmlActiveIcon>();

            foreach (XmlActiveIcon xml in list)
            {
                // When activity ids repeat, the first head_icon in the list wins.
                if (!mIconDict.ContainsKey(xml.activity_id))
                    mIconDict.Add(xml.activity_id, xml.head_icon);
            }
        }
         mLbTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mSelect = UnityHelper.GetObject(transform, "Select");
        mNormal = UnityHelper.GetObject(transform, "Icon");
        mFlag = UnityHelper.GetObject(transform, "Flag");
        mLbNum = UnityHelper.GetLabel(mFlag, "Label");
        mHead = UnityHelper.GetSprite(transform, "head");
        UIEventListener.Get(gameObject).onClick = OnSelectIcon;

        base.Start();
    }

    protected override void CommitData()
    {
        mSelect.SetActive(data.isSelect);
        mNormal.SetActive(!data.isSelect);
        mFlag.SetActive(data.isFlag);

        // A zero or negative number clears the badge text, but the badge itself still follows
        // isFlag.
        if(data.num > 0)
        {
            mLbNum.text = data.num.ToString();
        }
        else
        {
            mLbNum.text = string.Empty;
        }
        mLbTitle.text = data.title;

        // An id that has no icon entry keeps the sprite's current name.
        if(mIconDict.ContainsKey(data.id))
        {
            mHead.spriteName = mIconDict[data.id];
        }
        // Resizes the head sprite to its native size, whether or not the name changed.
        mHead.MakePixelPerfect();
    }

    void OnSelectIcon(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke("Select", mData);
        }
    }
}
