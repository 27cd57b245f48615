/*
 * Renders one settings switch row. Start labels the row, shows one of four backgrounds and hooks
 * the toggle. CommitData loads the toggle's state from SettingConfig.
 */
using UnityEngine;

/// <summary>
/// 设置条目
/// </summary>
public class UISetToggleItemRender : UIItemRenderer
{
    /// 已经使用的格子个数
    private const int index = 4;
    /// <summary>
    /// 开关按钮
    /// </summary>
    private UIToggle mToggle;
    private bool mIsFirst = true;

    protected override void Start()
    {
        mToggle = UnityHelper.Get<UIToggle>(transform, "Toggle");
        base.Start();

        SetToggleValue sv = mData as SetToggleValue;
        UILabel label = base.gameObject.GetComponent<UILabel>();
        label.text = sv.xml.name;
        // With index 4 the background cycles: row index 5 shows background1, and row 8 shows
        // background0.
        UnityHelper.GetObject(transform, "background"+(sv.index%index)).SetActive(true);

        EventDelegate.Add(mToggle.onChange, () =>
        {
            // The setting is written on every change, including the first. Only the sound and the
            // push request skip that first call. The request is sent only for type 1 entries and
            // uses the entry's id.
            SettingConfig.changeSet(sv.xml.key, mToggle.value);
            if (!mIsFirst)
            {
                AudioManager.PlaySound("other");
                if (sv.xml.type == 1)
                {
                    ModelManager.GetModel<CityModel>().RequestSetPush(sv.xml.id, mToggle.value ? 1 : 0);
                }
            }
            else
            {
                mIsFirst = false;
            }
        });
    }

    protected override void CommitData()
    {
        SetToggleValue sv = mData as SetToggleValue;
        mToggle.value = SettingConfig.GetSetting(sv.xml.key);
    }
}
