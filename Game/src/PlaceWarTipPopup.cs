/*
 * Builds a daily battle report from the place model's offline log and shows it in a popup at most
 * once per server day. Show turns the log into text, and stops if the text is empty or if the
 * stored day equals today's server day. Otherwise it creates the popup, gives it the text and
 * calls InvalidNow, so that CommitData puts the text into the label. Closing with the toggle
 * checked saves today's day number, which makes Show stay silent for the rest of that day.
 */
using UnityEngine;

/**
 * 场内每日战报提示
 * */
public class PlaceWarTipPopup : Popup
{
    /// <summary>
    /// 键值
    /// </summary>
    const string KEY = "todayIsShowPlaceWarTip";

    /// <summary>
    /// 战报
    /// </summary>
    private string mDesc;

    /// <summary>
    /// 战报描述
    /// </summary>
    private UILabel mLbDesc;

    /// <summary>
    /// 是否提示
    /// </summary>
    private UIToggle mToggle;

    /// <summary>
    /// 提示label
    /// </summary>
    private UILabel mLblToggle;

    /// <summary>
    /// 开始
    /// </summary>
    protected override void Start()
    {
        mLbDesc = UnityHelper.GetLabel(transform, "Desc/Label");
        mToggle = UnityHelper.Get<UIToggle>(transform, "Button");
        UnityHelper.GetLabel(mToggle, "Label").text = XmlModel.GetLanguage("tavern_city_war_mLblToggle");
        UnityHelper.GetLabel(transform, "background/Label").text = XmlModel.GetLanguage("place_battlelog");
        // The close button goes through the OnClose override, so the toggle state is saved before
        // the popup closes.
        EventDelegate.Add(UnityHelper.GetButton(transform, "background/btnClose").onClick, OnClose);
        base.Start();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    protected override void OnClose()
    {
        if (mToggle.value)
        {
            // Day is the day of the month from server time, for example 14. Show compares this
            // same number.
            PlayerPrefs.SetInt(KEY, TimeHelper.GetServerTime().Day);
            PlayerPrefs.Save();
        }
        base.OnClose();
    }

    /// <summary>
    /// 提交战报
    /// </summary>
    protected override void CommitData()
    {
        mLbDesc.text = mDesc;
    }

    /// <summary>
    /// 刷新历史
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private static string RefreshHistory(PersonHistory[] list)
    {
        string desc = string.Empty;
        if (list != null)
        {
            foreach (PersonHistory data in list)
            {
                // Only entries with tid 2 are used: win 0 formats the name alone, win 1 formats
                // the name and silver, and any other win value is skipped. Each kept entry ends
                // with a blank line.
                if (data.tid == 2)
                {
                    if (data.win == 0)
                    {
                        desc = desc + string.Format(XmlModel.GetLanguage("place_tid2win0"), data.name) + "\n\n";
                    }
                    else
                        if (data.win == 1)
                        {
                            desc = desc + string.Format(XmlModel.GetLanguage("place_tid2win1"), data.name, data.silver) + "\n\n";
                        }
                }
            }
        }

        // This is empty when the list is null or has no matching entry, and Show then opens
        // nothing.
        return desc;
    }

    /// <summary>
    /// 显示
    /// </summary>
    public static void Show()
    {
        int date = TimeHelper.GetServerTime().Day;
        string desc = RefreshHistory(ModelManager.GetModel<PlaceModel>().offlineLog);
        // The default of -1 never equals a day of the month, so the first check on a device always
        // passes.
        if (string.IsNullOrEmpty(desc) || PlayerPrefs.GetInt(KEY, -1) == date)
            return;

        GameObject go = AssetManager.LoadAtModule("PlaceWarTipPopup", "City");
        if (null == go)
            return;

        go = GameObject.Instantiate(go) as GameObject;
        PopupManager.AddPopup(go, true, true, null);

        PlaceWarTipPopup placeWarTipPopup = go.GetComponent<PlaceWarTipPopup>();
        // The text is set before InvalidNow, so CommitData has text to write into the label.
        placeWarTipPopup.mDesc = desc;
        placeWarTipPopup.InvalidNow();
    }
}
