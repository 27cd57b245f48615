/*
 * Renders one seven-day task reward row from a RewardValue: the task text, an optional progress
 * bar, a row of reward items and an action button. Start caches the widgets and hooks both the
 * button and the reward list's click handler, and CommitData fills them in. The button's action
 * follows the row's finish state: it raises Click with the jump target, or stores TASK_ID and
 * raises RewardEquip. Clicking a reward item opens its description popup.
 */
using UnityEngine;
using System;

/// <summary>
/// 七日任务结算面板条目
/// </summary>
public class UISevenDayRewardItemRender : UIItemRenderer
{
    /// <summary>
    /// The values double as the suffix of the button text key, so 0, 1 and 2 read sevenday_getbtn0
    /// to sevenday_getbtn2.
    /// </summary>
    public enum ButtonType
    {
        Jump = 0,
        Get =1,
        Got = 2
    }
   
    private UILabel mLabel;
    private string mRewardProcess;
    private UIListContent mRewardList;
    private UIButton mGetRewardBtn;
    private UILabel mGetRewardLb;
    private ButtonType mBtnType;
    /// <summary>
    /// Shared by every row. It holds the id of the task claimed last.
    /// </summary>
    public static int TASK_ID;

    /// <summary>
    /// 进度条文本
    /// </summary>
    private UILabel mLblPro;
    /// <summary>
    /// 进度条
    /// </summary>
    private UISlider mProcess;

    /// <summary>
    /// Lets only the first SetReward call run InvalidAnimateNow; later commits just replace the
    /// data.
    /// </summary>
    private bool mIsFirst = true;

    protected override void Start()
    {
        //label
        mLabel = UnityHelper.GetLabel(transform, "lbTitle");
        mRewardProcess = XmlModel.GetLanguage("sevenday_process");
        //list
        mRewardList = UnityHelper.Get<UIListContent>(transform, "scollView/listContent");
        mRewardList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mRewardList.eventHandler = ShowItemDesc;
        //buton
        mGetRewardBtn = UnityHelper.GetButton(transform, "button");
        UIEventListener.Get(mGetRewardBtn.gameObject).onClick = OnClickGetReward;
        mGetRewardLb = UnityHelper.GetLabel(transform, "button/label");
        //progerss
        mLblPro = UnityHelper.GetLabel(transform, "lbProgress");
        mProcess = UnityHelper.Get<UISlider>(transform, "lbProgress/process");

        base.Start();
    }

    protected override void CommitData()
    {
        RewardValue data = mData as RewardValue;
        // Progress shows only for rows with a non-zero jump. A ratio of 3 out of 5 fills the bar
        // to 0.6; the float cast keeps the result from being cut to 0.
        if (data.xml.jump != 0)
        {
            mLblPro.text = string.Format(mRewardProcess, data.ratio, data.xml.ratio);
            mProcess.gameObject.SetActive(true);
            mProcess.value = (float)data.ratio / data.xml.ratio;
        }
        else
        {
            mLblPro.text = string.Empty;
            mProcess.gameObject.SetActive(false);
        }
        mLabel.text = data.xml.content;
        SetGetRewardBtn(data.finish, data.xml.jump, data.isEnable);
        SetReward(data.xml.reward);
    }

    private void SetGetRewardBtn(int type,int jump,bool btnEnable)
    {       
        mBtnType = (ButtonType)type;
        mGetRewardLb.text = XmlModel.GetLanguage(String.Format("sevenday_getbtn{0}", (int)mBtnType));
        // The button is disabled for Got, and for Jump when the row is not enabled. Get is always
        // clickable.
        if (mBtnType == ButtonType.Got || (!btnEnable && mBtnType == ButtonType.Jump))
        {
            mGetRewardBtn.isEnabled = false;
        }
        else
        {
            mGetRewardBtn.isEnabled = true;
        }
    }

    private void SetReward(string reward)
    {
        ListCollection list = new ListCollection();
        // Entries are separated by '|', so a|b gives two items. An empty string still yields one
        // empty entry.
        string[] rewardArr = reward.Split('|');
        foreach (string item in rewardArr)
        {
            list.Add(item);
        }
        mRewardList.DataProvider = list;
        if(mIsFirst)
        {
            mRewardList.InvalidAnimateNow(1);
            mIsFirst = false;
        }
    }

    private void OnClickGetReward(GameObject gameObj)
    {
        AudioManager.PlayButtonSound();
        XmlSevenTasks xmlSevenTask = (mData as RewardValue).xml;
        switch (mBtnType)
        {
            case ButtonType.Jump:
                if (eventHandler != null)
                {
                    eventHandler("Click", xmlSevenTask.jump);
                }
                break;
            case ButtonType.Get:
                // The task's config id is stored and sent as the task id.
                TASK_ID = xmlSevenTask.id;
                if (eventHandler != null)
                {
                    eventHandler("RewardEquip", TASK_ID.ToString());
                }
                break;
            case ButtonType.Got:
                break;

        }
    }

    private void ShowItemDesc(string type, System.Object data)
    {
        AudioManager.PlayButtonSound();
        // Each entry needs at least three comma-separated integers: bid, id and num. For example,
        // 3,1001,50 gives bid 3, id 1001, num 50 and ctype "3", the raw first field. Fewer fields
        // or a non-number make the indexing or int.Parse throw.
        string[] rewards = (data as string).Split(',');
        
        CommonRewardValue reward = new CommonRewardValue();
        reward.bid = int.Parse(rewards[0]);
        reward.id = int.Parse(rewards[1]);
        reward.ctype = rewards[0];
        reward.num = int.Parse(rewards[2]);
        ItemDescPopup.Show(reward);
    }
}
