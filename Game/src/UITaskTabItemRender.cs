/*
 * Task window tab. It mirrors its toggle into TabData, raises "Select" only when switched on, and
 * shows a red count or exclamation mark from isFlag and num.
 */
using UnityEngine;

    /// <summary>
    /// 任务界面标签ItemRenderer
    /// </summary>
public class UITaskTabItemRender :  UITogglePageRenderer
{
    [Tooltip("红点数标签") , SerializeField]
    private UILabel mLbRedNum;

    [SerializeField, Tooltip("感叹号红点")]
    private GameObject mObjFlagTanHao;

    protected override void onChangeValue()
    {
        TabData data = mData as TabData;
        data.isSelect = mToggle.value;
        AudioManager.PlayButtonSound();
        if (eventHandler != null && mToggle.value)
        {
            eventHandler("Select", mData);
        }
    }

    protected override void  CommitData()
    {
        TabData data = mData as TabData;
        mToggle.value = data.isSelect;
        mName.text = data.title;
        mLbRedNum.gameObject.SetActive(data.isFlag);
        // No flag hides both markers. A flag with num above 0 shows the number; a flag with num 0
        // shows the exclamation mark and an empty but active label.
        string str = string.Empty;
        if (data.isFlag && data.num != 0)
            str = data.num.ToString();
        mObjFlagTanHao.SetActive(data.isFlag && 0 == data.num);
        mLbRedNum.text = str;
    }
}
