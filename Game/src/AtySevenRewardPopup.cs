/*
 * Shows a list of reward items once per run, using the static isFirstDisplay flag. Show passes the
 * data to the instantiated popup through SetData. Start then fills the list from it, with one slot
 * per reward, and tapping a reward opens its description.
 */
using UnityEngine;

public class AtySevenRewardPopup : Popup
{
    private CommonRewardValue[] mData;

    // 该活动进入后登陆首次展开
    private static bool isFirstDisplay = true;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "lbTitle").text = XmlModel.GetLanguage("activity_tomorrow_tip");

        UIButton btnClose = UnityHelper.GetButton(transform, "btnCloce");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go) { OnClose(); };
        UIListContent list = UnityHelper.Get<UIListContent>(transform, "RewardView/ListContent");
        list.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        // Start assumes SetData has already supplied a non-null array; Show rejects null before
        // creating the popup.
        list.childrenCount = mData.Length;

        ListCollection data = new ListCollection();
        foreach (var item in mData)
        {
            data.Add(item);
        }
        list.DataProvider = data;
        list.eventHandler = ShowItemDesc;

        list.InvalidAnimateNow((int)IAWItemIndex.Order);

    }

    public void SetData(CommonRewardValue[] data)
    {
        mData = data;
    }

    private void ShowItemDesc(string type, object data)
    {
        if (data is CommonRewardValue)
        {
            AudioManager.PlayButtonSound();

            CommonRewardValue rewardValue = data as CommonRewardValue;
            ItemDescPopup.Show(rewardValue);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
    }

    public static void Show(CommonRewardValue[] data)
    {
        if (isFirstDisplay == false)
        {
            return;
        }
        // A null array returns before the flag is cleared, so a later call with data can still
        // show the popup.
        if (null == data)
        {
            return;
        }
        // The flag is cleared before loading the prefab, so a missing prefab also uses up the one
        // showing.
        isFirstDisplay = false;

        GameObject prefab = AssetManager.LoadAtModule("AtySevenRewardPopup", "Activity");
        if (null == prefab)
        {
            return;
        }
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go);
        AtySevenRewardPopup script = go.GetComponent<AtySevenRewardPopup>();
        script.SetData(data);
    }
}
