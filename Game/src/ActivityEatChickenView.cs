/*
 * Drives a claim-once activity. Start fetches the labels, wires the button, loads a floating-label
 * prefab, subscribes to the state and success notifications and requests the current state.
 * UpdateData fills the time labels and sets the button from the server's get value. A click asks
 * the model to claim unless the user's orders are already at the maximum. Success shows floating
 * green text with the amount and locks the button.
 */
using UnityEngine;
using System;

public class ActivityEatChickenView : ActivityCommonView
{
    private UIButton mBtn;
    private UILabel mLbl;

    private GameObject mPanel;
    /// <summary>
    /// Prefab loaded once in Start and instantiated by ShowLabel each time text is shown.
    /// </summary>
    private GameObject mLabelPrefab;

    private UILabel mLbSTime;
    private UILabel mLbETime;
    private UILabel mLbTip3;
        
    protected override void Start()
    {
        base.Start();

        UILabel LblTip1 = UnityHelper.GetLabel(transform, "textView/lbTip1");
        LblTip1.text = XmlModel.GetLanguage("activity_eat_chicken_info1");
        mLbSTime = UnityHelper.GetLabel(transform, "textView/lbSTime");

        UILabel LblTip2 = UnityHelper.GetLabel(transform, "textView/lbTip2");
        LblTip2.text = XmlModel.GetLanguage("activity_eat_chicken_info2");
        mLbETime = UnityHelper.GetLabel(transform, "textView/lbETime");

        mLbTip3 = UnityHelper.GetLabel(transform, "textView/lbTip3");
        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnBtn);
        mLbl = UnityHelper.GetLabel(mBtn, "Lbl");
        mPanel = UnityHelper.GetObject(transform, "Panel");
        mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
        mModel.AddObserver("GetEatChicken", UpdateData);     
        mModel.AddObserver("GetEatChickenSuccess", EatSuccess);        
        mModel.RequestGetEatChicken();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetEatChicken", UpdateData);
            mModel.RemoveObserver("GetEatChickenSuccess", EatSuccess);
        }
    }

    private void UpdateData(object data)
    {
        PresultGetOrderValue value = data as PresultGetOrderValue;
        // time_str must hold at least two '|'-separated parts: start time first, then end time.
        // For example, "s|e" gives lbSTime "s" and lbETime "e".
        string[] str = value.time_str.Split('|');
        mLbSTime.text = str[0];
        mLbETime.text = str[1];
        mLbTip3.text = XmlModel.GetLanguage("activity_eat_chicken_info3") + value.active_desc;        
        // get 0 means not claimable yet (disabled), 1 means claimable (enabled), and 2 means
        // already claimed (disabled). Any other value leaves the button as it was.
        if (value.get == 0)
        {
            mBtn.isEnabled = false;
            mLbl.text = XmlModel.GetLanguage("activity_no_eat");      
        }
        else if (value.get == 1)
        {
            mBtn.isEnabled = true;
            mLbl.text = XmlModel.GetLanguage("activity_eat_chicken");      
        }
        else if (value.get == 2)
        {
            mBtn.isEnabled = false;
            mLbl.text = XmlModel.GetLanguage("activity_eat");
        } 
    }

    private void EatSuccess(object data = null)
    {
        // The success payload must be a boxed int; that number is appended to the localized text.
        string text = XmlModel.GetLanguage("activity_eat_chicken_orders") + (int)data;      
        ShowLabel(text,ColorConfig.Green);
        mBtn.isEnabled = false;
        mLbl.text = XmlModel.GetLanguage("activity_eat");      
    }

    private void OnBtn()
    {
        AudioManager.PlayButtonSound();
        // At or above orders_max, only an alert is shown and no request is sent.
        if (GlobalModel.GetUser().orders >= GlobalModel.GetUser().orders_max)
        {
            LabelAlert.Show(XmlModel.GetLanguage("activity_eat_chicken_orders_max"));
        }
        else
        {
            mModel.EatChicken();
        }
    }

    //显示文本
    protected void ShowLabel(string text, Color color)
    {
        // Each call creates a new label under mPanel at a fixed local position and starts its
        // tween with argument 1.
        GameObject obj = GameObject.Instantiate(mLabelPrefab) as GameObject;
        obj.transform.parent = mPanel.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(-30, -50, 1);
        UIBattleLabel script = obj.GetComponent<UIBattleLabel>();
        script.label.color = color;
        script.label.text = text;
        script.StartTween(1);
    }

}
