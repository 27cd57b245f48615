/*
 * Renders one palace title row: the title icon, name and effect text from its config, plus the
 * holder's avatar and name when someone holds the title. Clicking the avatar, or the settings
 * button that only the king sees, reports the row's data to eventHandler as "ClickHead" or
 * "ClickItem".
 */
using UnityEngine;

public class UIBigMapPalaceTitleRender : UIItemRenderer
{
    private UISprite mIcon;     // 头像
    private UISprite mTitle;    // 头衔
    private UILabel mTitleName; // 头衔名
    private UILabel mName;      // 名字
    private UILabel mEffect;    // 城主效果
    private UIButton mSetting;  // 配置

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mTitle = UnityHelper.GetSprite(transform, "Title");
        mTitleName = UnityHelper.GetLabel(mTitle, "Label");
        mName = UnityHelper.GetLabel(transform, "Name");
        mEffect = UnityHelper.GetLabel(transform, "Effect");
        mSetting = UnityHelper.GetButton(transform, "Setting");

        EventDelegate.Add(mSetting.onClick, OnClickSetting);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickHead;
        UnityHelper.SetLabelText(mSetting.transform, "Label", "bigmap_peizhi");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapWangChengTitleValue value = mData as BigMapWangChengTitleValue;
        // With no holder, the avatar is hidden and a not-configured text replaces the name.
        if (value.value != null)
        {
            mIcon.gameObject.SetActive(true);
            mIcon.spriteName = "h" + value.value.avatarID;
            // A family name, when present, prefixes the nickname in brackets: "[pname]nickname".
            string familyName = !string.IsNullOrEmpty(value.value.pname)
                ? "[" + value.value.pname + "]" + value.value.nickname
                : value.value.nickname;
            mName.text = familyName;
        }
        else
        {
            mIcon.gameObject.SetActive(false);
            mName.text = XmlModel.GetLanguage("bigmap_weipeizhi");
        }

        mTitle.spriteName = value.xml.title_icon;
        mTitleName.text = value.xml.name;
        // '|' in the effect config marks line breaks.
        mEffect.text = value.xml.effect_detail.Replace("|", "\n");
        mSetting.gameObject.SetActive(value.isKing);
    }

    private void OnClickHead(GameObject go)
    {
        eventHandler.Invoke("ClickHead", mData);
    }

    private void OnClickSetting()
    {
        eventHandler.Invoke("ClickItem", mData);
    }
}
