/*
 * Fills one row of the activity task list. Start finds the row's widgets, sets the fixed localized
 * captions, and attaches OnClickJumb to the jump button. CommitData writes the task's icon, name,
 * description and drop, then uses finish to choose between a progress bar with a jump button and a
 * finished or locked text. A click opens the window named by the task's jump entry.
 */
using System.Collections.Generic;
using UnityEngine;

//
// 活动任务
//
public class UIAtvTaskItemRenderer : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mLbTitle;
    private UILabel mLbDesc;
    private UILabel mLbReward;

    private UILabel mLbProgress;
    private UISlider mProgressBar;
    private UIButton mBtnJumb;
    private UILabel mLbBtnFinish;

    /// <summary>
    /// This list holds the row background, icon, title backdrop and fire sprites, gathered in
    /// Start.
    /// </summary>
    private List<UISprite> mSpriteList;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "itemBg/Icon");
        mLbTitle = UnityHelper.GetLabel(transform, "showDesc/lbTitle");
        UILabel lbDescTip = UnityHelper.GetLabel(transform, "showDesc/lbDescTip");
        lbDescTip.text = XmlModel.GetLanguage("task_decs");
        mLbDesc = UnityHelper.GetLabel(transform, "showDesc/lbDesc");
        UILabel lbRewardTip = UnityHelper.GetLabel(transform, "showDesc/lbRewardTip");
        lbRewardTip.text = XmlModel.GetLanguage("task_reward");
        mLbReward = UnityHelper.GetLabel(transform, "showDesc/lbReward");

        mLbProgress = UnityHelper.GetLabel(transform, "lbProgress");
        // The slider is looked up under the progress label, so hiding that label's object also
        // hides the bar.
        mProgressBar = UnityHelper.Get<UISlider>(mLbProgress, "ProgressBar");
        mBtnJumb = UnityHelper.GetButton(transform, "btnJumb");
        UILabel lbWay = UnityHelper.GetLabel(mBtnJumb, "Label");
        lbWay.text = XmlModel.GetLanguage("task_go");
        // The handler is added once, in Start, so it is not added again each time CommitData runs.
        EventDelegate.Add(mBtnJumb.onClick, OnClickJumb);

        mLbBtnFinish = UnityHelper.GetLabel(transform, "lbFinish");

        mSpriteList = new List<UISprite>();
        mSpriteList.Add(GetComponent<UISprite>());
        mSpriteList.Add(mIcon);
        mSpriteList.Add(UnityHelper.GetSprite(transform, "showDesc/lbTitle/bg"));
        mSpriteList.Add(UnityHelper.GetSprite(transform, "showDesc/fire"));
        base.Start();
    }

    protected override void CommitData()
    {        
        AtvTaskValue taskValue = mData as AtvTaskValue;

        mIcon.spriteName = taskValue.xmlAtv.mission_icon;
        mLbTitle.text = taskValue.xmlAtv.mission_name;
        mLbDesc.text = taskValue.xmlAtv.description;
        mLbReward.text = taskValue.xmlAtv.drop.ToString();

        // finish 0 means in progress, 2 means cleared, and any other value shows the opening
        // condition with the unlock value.
        if (taskValue.finish == 0)
        {
            //未完成（可完成或者未达成开放条件）
            mLbProgress.gameObject.SetActive(true);
            mBtnJumb.gameObject.SetActive(true);
            mLbBtnFinish.gameObject.SetActive(false);
            mLbProgress.text = taskValue.process + " / " + taskValue.xmlAtv.description_times;
            // Both operands are cast to float so the division is not integer division. For
            // example, process 3 of 5 gives 0.6 instead of 0.
            mProgressBar.value = (float)taskValue.process / (float)taskValue.xmlAtv.description_times;
            // isEnabled is set to true first so that a row that had no jump target before becomes
            // clickable again.
            mBtnJumb.isEnabled = true;
            if (taskValue.xmlJump == null)
            {
                mBtnJumb.isEnabled = false;
            }
        }
        else
        {
            // These objects are hidden here and shown again in the in-progress branch when a
            // reused row's data changes.
            mLbProgress.gameObject.SetActive(false);
            mBtnJumb.gameObject.SetActive(false);
            mLbBtnFinish.gameObject.SetActive(true);
            if (taskValue.finish == 2)
            {
                mLbBtnFinish.text = XmlModel.GetLanguage("atvdegree_clear");
            }
            else
            {
                // The localized prefix and the unlock value are joined with no separator.
                mLbBtnFinish.text = XmlModel.GetLanguage("atvdegree_open") + taskValue.xmlAtv.unlock;
            }
        }
    }

    private void OnClickJumb()
    {
        // This check covers clicks that come before any data is assigned. A null xmlJump is not
        // checked here; it relies on CommitData disabling the button in that case.
        if (mData != null)
        {
            AudioManager.PlayButtonSound();
            XmlMissionInterface item = (mData as AtvTaskValue).xmlJump;
            // The jump entry supplies both the module name and the page to open.
            Window.Show(item.modules_name, item.page);
        }       
    }
}
