/*
 * Shows a single task shortcut in the city view: it picks one task from the task model, scrolls
 * that task's description as a looping marquee, and makes the button either claim the reward or
 * jump to the task's module. Start wires the observers and fills the view once. "GetViewInfo" and
 * "GetReward" notifications both end in OnCommitData, which refreshes the display. The mGetReward
 * flag links a click on a completed task to the "GetReward" notification that follows it, so the
 * reward feedback appears only for claims made here. OnDestroy detaches every observer that Start
 * added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityTaskShotcutController : MonoBehaviour
{
    TaskModel mTaskModel;
    CityModel mCityModel;
    GlobalModel mGlobalModel;

    GameObject mLabel;
    UILabel mLabel1, mLabel2;
    UIButton mButton;
    UILabel mButtonLabel;
    GameObject mButtonAnim;
    TweenPosition mTween;
    TaskListValue mData;
    bool mGetReward = false;

    void Start()
    {
        // Created before any task is chosen, so OnClickButton always finds a non-null mData.
        mData = new TaskListValue();
        mLabel = UnityHelper.GetObject(transform, "Panel/Label");
        mLabel1 = UnityHelper.Get<UILabel>(mLabel, "Label 1");
        mLabel2 = UnityHelper.Get<UILabel>(mLabel, "Label 2");
        mButton = UnityHelper.Get<UIButton>(transform, "Button");
        mButtonLabel = UnityHelper.Get<UILabel>(mButton, "Label");
        mButtonAnim = UnityHelper.GetObject(mButton, "Anim");
        mTaskModel = ModelManager.GetModel<TaskModel>();
        mTaskModel.AddObserver("GetViewInfo", OnCommitData);
        mTaskModel.AddObserver("GetReward", OnGetReward);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", OnUpdateTask);
        mCityModel = ModelManager.GetModel<CityModel>();
        EventDelegate.Add(mButton.onClick, OnClickButton);
        // Fills the view from whatever the task model already holds, without waiting for a
        // notification.
        OnCommitData(null);
    }

    void OnDestroy()
    {
        if (mTaskModel != null)
        {
            mTaskModel.RemoveObserver("GetViewInfo", OnCommitData);
            mTaskModel.RemoveObserver("GetReward", OnGetReward);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateTask);
        }
    }

    /// <summary>
    /// Completed tasks take priority, and the first entry the dictionary enumerates is used;
    /// otherwise the first uncompleted city task whose unlock_lv is at or below the user's level is
    /// used. When both dictionaries are empty, the display is left untouched.
    /// </summary>
    void OnCommitData(object data)
    {
        if (mTaskModel.DicXmlCompleted != null && mTaskModel.DicXmlCompleted.Count != 0)
        {
            foreach (KeyValuePair<int, XmlMission> kvp in mTaskModel.DicXmlCompleted)
            {
                mData.task_id = kvp.Key;
                mData.task_status = (Int32)ETaskState.Completed;
                break;
            }
        }
        else if (mTaskModel.DicXmlNoCompletedCity.Count != 0)
        {
            foreach (KeyValuePair<int, XmlMission> kvp in mTaskModel.DicXmlNoCompletedCity)
            {
                // If no entry passes this level check, mData keeps its previous task, and that
                // task is redrawn below.
                if (mGlobalModel.User.level >= kvp.Value.unlock_lv)
                {
                    mData.task_id = kvp.Value.mission_number;
                    mData.task_status = (Int32)ETaskState.NoCompleted;
                    break;
                }
            }
        }
        else
        {
            return;
        }

        // Resets the label to its start point so the new tween begins from the origin.
        mLabel.transform.localPosition = new Vector3(0f, -2f, 0f);

        XmlMission xml = XmlModel.Get<XmlMission>(mData.task_id);
        if (xml == null)
            return;

        mLabel1.text = xml.description;
        mLabel2.text = xml.description;

        // Two copies of the text sit side by side, at least 430 wide plus a 10-unit gap, so the
        // scroll looks continuous; a label 300 wide gives posX 430 and places the second copy at x
        // 440.
        var posX = Mathf.Max(430, mLabel1.width);
        mLabel2.transform.localPosition = new Vector3(posX + 10, -2f, 0f);

        if (mData.task_status == (Int32)ETaskState.Completed)
        {
            mButtonLabel.text = XmlModel.GetLanguage("city_task_receive");
            mButton.normalSprite = "btn_purple_45";
            mButtonAnim.SetActive(true);
        }
        else
        {
            mButtonLabel.text = XmlModel.GetLanguage("city_task_goto");
            mButton.normalSprite = "btn_orange_45";
            mButtonAnim.SetActive(false);
        }

        // Moves the pair left by exactly one copy plus the gap, so the second copy ends where the
        // first started; speed is 60 units per second, so posX 430 gives to.x -440 and about 7.33
        // s per loop.
        Vector3 to = new Vector3(0 - posX - 10, -2f, 0f);
        float duration = Math.Abs(to.x / 60f);
        mTween = TweenPosition.Begin(mLabel.gameObject, duration, to);
        mTween.from = new Vector3(0f, -2f, 0f);
        mTween.style = UITweener.Style.Loop;
    }

    void OnGetReward(object data)
    {
        // Cleared before use, so a later notification not caused by a click here only refreshes
        // the view.
        if (mGetReward)
        {
            mGetReward = false;
            XmlMission xml = XmlModel.Get<XmlMission>(mData.task_id);
            // drop_1 holds '|'-separated reward entries, which go to the popup as an array.
            string[] drop = xml.drop_1.Split('|');
            string str = string.Format(XmlModel.GetLanguage("task_get_tip"), XmlModel.GetLanguage("task_title"));
            TextAlert.Show(str, ColorConfig.Green, 45);
            RewardAnimationPopup.Show(drop);
            AudioManager.PlaySound("get_award");
        }
        OnCommitData(null);
    }

    /// <summary>
    /// 监听，主线任务提示
    /// </summary>
    /// <param name="data"></param>
    void OnUpdateTask(object data)
    {
        // Null or non-array data is ignored; each item typed "task" calls OpenMainTaskView, so
        // several such items call it several times.
        PushResourceValue[] dataArray = data as PushResourceValue[];
        if (dataArray != null)
        {
            foreach (PushResourceValue item in dataArray)
            {
                if (item.type == "task")
                {
                    mTaskModel.OpenMainTaskView();
                }
            }
        }
    }

    void OnClickButton()
    {
        if (mData == null)
            return;

        AudioManager.PlayButtonSound();
        if (mData.task_status != (Int32)ETaskState.Completed)
        {
            XmlMission xml = XmlModel.Get<XmlMission>(mData.task_id);
            // The mission's jump id selects the module row; without one the click does nothing
            // further, and no guide starts.
            XmlMissionInterface xml1 = XmlModel.Get<XmlMissionInterface>(xml.jump);
            if (xml1 == null)
                return;

            // The gate uses the town level unless OpenLevel.type is User, in which case it uses
            // the user's level.
            if ((xml1.OpenLevel.type != ELevelType.User
                    ? mCityModel.townLevel
                    : GlobalModel.GetUser().level) >= xml1.OpenLevel.level)
            {
                // Family pages above 0 are blocked with a message while the user's family_id is 0.
                if (xml1.modules_name == "Family" && xml1.page > 0 && GlobalModel.GetUser().family_id == 0)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("task_chuang"), null, 1.5f, 888);
                }
                else if (ModuleManager.CurDrag.name != "Expedition")
                {
                    Window.Show(xml1.modules_name, xml1.page);
                }
                else
                {
                    if (xml1.modules_name == "Town")
                    {
                        ModuleManager.Show("Home", false);
                    }
                    else
                    {
                        Window.Show(xml1.modules_name, xml1.page);
                    }
                }
            }
            else
            {
                string str = string.Format(XmlModel.GetLanguage("19_1"), xml1.OpenLevel.level);
                LabelAlert.Show(str, null, 1.5f, 888);
            }

            // Runs even when the level gate failed. A guide value of 100 or less gives 100 and
            // anything higher gives 101, so Execute receives 10000 or 10100.
            if (xml1.guide > 0 && !mGlobalModel.isInGuide)
            {
                GuideModel gm = ModelManager.GetModel<GuideModel>();
                int num = xml1.guide <= 100 ? 100 : 101;
                gm.mission = xml1;
                gm.Execute(num * 100);
            }
        }
        else
        {
            // The flag is set before the request so the "GetReward" notification it triggers shows
            // the reward feedback.
            mGetReward = true;
            mTaskModel.GetReward(mData.task_id);
            mGlobalModel.NotifyAnObserver("HideTaskTip", null);
        }
    }
}
