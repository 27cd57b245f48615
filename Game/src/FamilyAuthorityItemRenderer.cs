/*
 * Renders one XmlPowerShow row as a list item: three face sprites are toggled by its leader, elder
 * and member flags, and its function text fills the name label.
 */
using UnityEngine;

public class FamilyAuthorityItemRenderer : UIItemRenderer
{

    GameObject mGoFace;
    UISprite[] mSprFaces;
    UISprite mLine;
    UILabel mLblName;

    protected override void Start()
    {
        mGoFace = UnityHelper.GetObject(transform, "Face");
        // CommitData uses sprite order directly: indexes 0, 1 and 2 map to leader, elder and
        // member, and each shows only when its flag equals 1.
        mSprFaces = mGoFace.GetComponentsInChildren<UISprite>();
        mLblName = UnityHelper.GetLabel(transform, "Name");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlPowerShow pd = mData as XmlPowerShow;
            mSprFaces[0].gameObject.SetActive( pd.leader == 1);
            mSprFaces[1].gameObject.SetActive( pd.elder == 1);
            mSprFaces[2].gameObject.SetActive( pd.member == 1);

            mLblName.text = pd.function;
        }
    }
}
