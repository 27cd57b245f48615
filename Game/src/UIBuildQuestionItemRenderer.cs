/*
 * Shows one resource row on the right side of a building dialog from a string made of
 * underscore-separated fields. The first field is a resource id looked up in XmlResourcesId for
 * the name and icon. The third field is always shown as a value. The second field is shown only
 * when it is greater than zero.
 */
using UnityEngine;

/// <summary>
/// 建筑方策框右侧战略物品列表
/// </summary>
public class UIBuildQuestionItemRenderer : UIItemRenderer
{
    private UILabel mLblName;       //标题
    private UILabel mLblDescTitle;  //描述列表
    private UILabel mLblDescValue;  //值列表
    private UISprite mSprIcon;      //图标

    protected override void Start()
    {
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblDescTitle = UnityHelper.GetLabel(transform, "DescTitle");
        mLblDescValue = UnityHelper.GetLabel(transform, "DescValue");
        mSprIcon = UnityHelper.GetSprite(transform, "Name/Icon");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData == null)
            return;
        // The string needs at least three fields, each after the first parsing as an integer;
        // otherwise the indexing or int.Parse throws.
        string info = mData as string;
        string[] arr = info.Split('_');
        if (arr.Length > 0)
        {
            XmlResourcesId resource = XmlModel.Get<XmlResourcesId>(arr[0]);
            mLblName.text = resource.item_name;
            // For example, "5_100_2500" gives two title lines and values "2,500" then "100",
            // grouped by the current culture.
            if (int.Parse(arr[1]) > 0)
            {
                mLblDescTitle.text = XmlModel.GetLanguage("city_cunliang") + "\n" + XmlModel.GetLanguage("city_baohu");
                mLblDescValue.text = int.Parse(arr[2]).ToString("N0") + "\n" + int.Parse(arr[1]).ToString("N0");
            }
            else
            {
                mLblDescTitle.text = XmlModel.GetLanguage("city_cunliang");
                mLblDescValue.text = int.Parse(arr[2]).ToString("N0");
            }
            mSprIcon.spriteName = resource.item_icon.ToString();
        }
    }
}
