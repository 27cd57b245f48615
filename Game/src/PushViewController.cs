/*
 * Drives the push-notification settings page. It has a master toggle backed by
 * SettingConfig.isOpenPush and a list of per-item toggles built from XmlSetConfig entries of type
 * 1. The master toggle's onChange handler records the switch and rebuilds the list.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 推送控制界面
/// </summary>
public class PushViewController : Controller
{
    private const int PUSH = 1;
    private UIListLayoutTiled mPushList;
    private bool mIsFirst = true;

    protected override void Start()
    {
        mPushList = UnityHelper.Get<UIListLayoutTiled>(transform, "ToggleView/listContent");
        mPushList.ItemRenderer = AssetManager.LoadAtModule("SetToggleItemRender","Setting/Item");
        UILabel lbAllPush = UnityHelper.Get<UILabel>(transform, "lbAllPush");
        lbAllPush.text = XmlModel.GetLanguage("set_pushconfirm");
        UIToggle toggle = UnityHelper.Get<UIToggle>(transform, "lbAllPush/Toggle");
        toggle.value = SettingConfig.isOpenPush;
        EventDelegate.Add(toggle.onChange, () =>
        {
            // The first onChange call is treated as setup. It only clears mIsFirst, with no sound
            // and no server request, but the list is still built below.
            if (!mIsFirst)
            {
                AudioManager.PlaySound("other");
                SettingConfig.isOpenPush = toggle.value;
                ModelManager.GetModel<CityModel>().RequestSetPush(PUSH, toggle.value ? 1 : 0, true);
            }
            else
            {
                mIsFirst = false;
            }
            SetPushView();
        });

        
        base.Start();
    }

    private void SetPushView()
    {
        ListCollection list = new ListCollection();
        //index已占用索引
        ArrayList xmlSets = XmlModel.GetAll("XmlSetConfig");
        int sIndex = 0;
        foreach (XmlSetConfig item in xmlSets)
        {
            if (item.type == PUSH)
            {
                // sIndex counts only matching entries, so item indexes run 0, 1, 2 with no gaps
                // from skipped rows. The item renderer picks its background from this index.
                SetToggleValue sv = new SetToggleValue(item, sIndex++);
                list.Add(sv);            
            }
            mPushList.DataProvider = list;
        }
    }
}
