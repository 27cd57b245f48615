/*
 * Item renderer for one rune attribute row. It looks up the attribute's name in the rune attribute
 * table and shows the name and the value, each prefixed with an NGUI color tag that differs when
 * isChange is set. When isChange is set it also plays a short scale-up tween that scales back to
 * normal when it finishes.
 */
using UnityEngine;

public class GeneralsRunesAttributeStringthenItemRenderer : UIItemRenderer
{
    private UILabel mLblName;
    private UILabel mLblNum;

    protected override void Start()
    {
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblNum = UnityHelper.GetLabel(transform, "Num");
        
        base.Start();
    }

    protected override void CommitData()
    {
        GeneralsRunesAttributeStringthenItemValue mValue = mData as GeneralsRunesAttributeStringthenItemValue;
        string color = "[ffffff]";

        if(mValue.isChange)
            color = "[00ff00]";
        else
            color = "[ffffff]";

        XmlRunesAttribute xmlAttribute = XmlModel.Get<XmlRunesAttribute>(mValue.attribute.attribute_type);

        mLblName.text = color + XmlModel.GetLanguage(xmlAttribute.name);
        // The raw value is divided by 10 for display, so an attribute_val of 150 shows as "+ 15%".
        mLblNum.text = color + "+ " + mValue.attribute.attribute_val / 10 + "%";

        if (mValue.isChange) //符文升级了，播放一下缩放效果
        {
            TweenScale ts = TweenScale.Begin(gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
            // The second tween is chained on the first one's finish, so the row grows to 1.2 in
            // 0.1s and then returns to normal size over another 0.1s.
            EventDelegate.Add(ts.onFinished, ()=>{ TweenScale.Begin(gameObject, 0.1f, Vector3.one); });
        }


    }

}
