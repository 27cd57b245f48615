/*
 * Window for daily activity points, shown as reward markers along a progress slider with a task
 * list below. InitView builds mDicTask from XmlAtvTask joined to XmlMissionInterface by jump
 * number, subscribes to AtvDegreeModel and requests the view data. DisplayView runs the reward,
 * task and score steps in that order. The score step sets the slider last, after the markers have
 * been placed using the same slider. Clicking a marker records its point value and requests the
 * reward, and "GET_REWARD" then shows the reward and marks the marker as claimed. SetArrow shows
 * the scroll arrow while more task content lies beyond the visible area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AtvDegreeController : Window
{

    private AtvDegreeModel mModel;
    private UILabel mLbAtvNum;
    private UISlider mProcess;
    private GameObject mThumb;
    /// <summary>
    /// Largest reward threshold seen, used as the denominator for all slider fractions. It is only
    /// raised, never lowered.
    /// </summary>
    private int MAX_DEGREE;
    private GameObject mPreProcessItem;
    private Dictionary<int, UIAtvProcessItemRender> mRewardList;
    private UIListContent mTaskList;
    private Dictionary<int, AtvTaskValue> mDicTask;
    private UIListScrollView mScrollView;

    /// <summary>
    /// Starting y of the task scroll view, the reference point for SetArrow.
    /// </summary>
    private int mOriginPos;
    [SerializeField, Tooltip("任务拖拽窗口箭头")]
    private GameObject mArrow;
    private int mLastRewardDegree;
    /// <summary>
    /// Compared against the server's integer finish codes: NotGet 0, Get 1, Got 2, NotOpen 3.
    /// </summary>
    public enum Finish
    {
        NotGet,
        Get,
        Got,
        NotOpen
    }
    /// <summary>
    /// Group order for SortTask. Tasks whose finish value is not listed here, such as Get, do not
    /// appear in the sorted list.
    /// </summary>
    private int[] SORT = { (int)Finish.NotGet, (int)Finish.NotOpen, (int)Finish.Got };

    protected override void InitView()
    {
      
        mProcess = UnityHelper.GetComponent(transform, "Information/AtvProcess", "UISlider") as UISlider;
        mThumb = UnityHelper.GetObject(mProcess.transform, "Thumb");

        title = XmlModel.GetLanguage("atvdegree_title");
        mLbAtvNum = UnityHelper.GetLabel(transform, "Information/AtvProcess/Thumb/num");
        mPreProcessItem = Load("AtvProcessItemRender");
        mRewardList = new Dictionary<int, UIAtvProcessItemRender>();
        UIButton btnTips = UnityHelper.GetButton(transform, "Information/btnTips");
        EventDelegate.Add(btnTips.onClick, OnTips);
     
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "TaskView");
        mScrollView.onStoppedMoving = SetArrow;
        mOriginPos = (int)mScrollView.transform.localPosition.y;
        mTaskList = UnityHelper.Get<UIListContent>(transform, "TaskView/ListContent");
        mTaskList.ItemRenderer = Load("AtvTaskItemRenderer");
     
        ArrayList xml = XmlModel.GetAll("XmlMissionInterface");
        Dictionary<int, XmlMissionInterface> xmlJumpList = new Dictionary<int, XmlMissionInterface>();
        foreach (XmlMissionInterface xmlMision in xml)
        {
            // Only the first interface row for each interface_number is kept.
            if (!xmlJumpList.ContainsKey(xmlMision.interface_number))
                xmlJumpList.Add(xmlMision.interface_number, xmlMision);
        }
        ArrayList list = XmlModel.GetAll("XmlAtvTask");
        mDicTask = new Dictionary<int, AtvTaskValue>();
        foreach (XmlAtvTask xmlAtv in list)
        {
            AtvTaskValue value = new AtvTaskValue();
            if (xmlJumpList.ContainsKey(xmlAtv.jump))
                value.xmlJump = xmlJumpList[xmlAtv.jump];
            value.xmlAtv = xmlAtv;
            // Dictionary.Add throws on a duplicate mission_number.
            mDicTask.Add(xmlAtv.mission_number, value);
        }

        mModel = ModelManager.GetModel<AtvDegreeModel>();
        mModel.AddObserver("OPEN_ATV_DEGREE_VIEW", DisplayView);
        mModel.AddObserver("GET_REWARD", GetRewardSuccess);

        mModel.OpenAtvDegreeView(false);
    }

    private void SetActiveDegree(int num)
    {
        mLbAtvNum.text = num.ToString();
        mProcess.value = (float)num / (float)MAX_DEGREE;
    }

    private void SetActiveReward(PresultEverydayListValue data)
    {
        AtvRewardListValue[] values = data.list_reward;
        List<AtvRewardValue> valueList = new List<AtvRewardValue>();
        foreach (AtvRewardListValue value in values)
        {
            bool isGet = value.finish == (int)Finish.Got;
            // All thresholds are scanned before any marker is created, so every marker is placed
            // against the final maximum.
            if (value.id > MAX_DEGREE)
                MAX_DEGREE = value.id;
            AtvRewardValue rValue = new AtvRewardValue();
            rValue.isGet = isGet;
            // A tier is claimable once the score reaches its id, which is used as the point
            // threshold.
            rValue.isCanGet = data.score >= value.id;
            rValue.liveness = value.id;
            rValue.reward = value.reward;
            valueList.Add(rValue);
        }
        foreach (AtvRewardValue value in valueList)
        {
            CreateAtvProcessItemRender(value);
        }
    }
    private void CreateAtvProcessItemRender(AtvRewardValue value)
    {
        // Places the marker by moving the slider to the tier's fraction and reading the thumb's x.
        // For example, tier 40 of a maximum of 100 sets the value to 0.4. DisplayView later resets
        // the value to the real score.
        mProcess.value = (float)value.liveness / (float)MAX_DEGREE;
        float posX = mThumb.transform.localPosition.x;
      

        GameObject renderItem = (GameObject)Instantiate(mPreProcessItem);
        renderItem.transform.parent = mProcess.transform;
        renderItem.transform.localScale = Vector3.one;
        renderItem.transform.localPosition = new Vector3(posX, 0, 0);
        UIAtvProcessItemRender render = renderItem.GetComponent("UIAtvProcessItemRender") as UIAtvProcessItemRender;
        render.Data = value;
        render.eventHandler = OnGetReward;
        // If two tiers share a threshold, both markers are created, but only the first can be
        // found for reward handling.
        if (!mRewardList.ContainsKey(value.liveness))
            mRewardList.Add(value.liveness, render);
    }
    private void SetActiveTask(AtvTaskListValue[] data)
    {
        foreach (AtvTaskListValue d in data)
        {
            // Server entries whose id is not in the task table are ignored.
            if (mDicTask.ContainsKey(d.id))
            {
                mDicTask[d.id].process = d.num;
                mDicTask[d.id].finish = d.finish;
            }
        }
        ListCollection collect = SortTask();
        mTaskList.childrenCount = collect.Count;
        mTaskList.DataProvider = collect;
    }

    private ListCollection SortTask()
    {
        ListCollection collect = new ListCollection();
        // For each status group in SORT order, tasks are picked by lowest unlock value, with ties
        // broken by the lower id. For example, tasks with (unlock, id) of (5, 12), (5, 9) and (3,
        // 20) come out as 20, 9, 12.
        for (int i = 0; i < SORT.Length; i++)
        {
            ArrayList tempList = new ArrayList();
            foreach (KeyValuePair<int, AtvTaskValue> pair in mDicTask)
            {
                if (pair.Value.finish == SORT[i])
                {
                    tempList.Add(pair.Key);
                }
            }
            int num = tempList.Count;
            for (int j = 0; j < num; j++)
            {
                int id = int.MaxValue;
                int unlock = int.MaxValue;
                foreach (int taskId in tempList)
                {
                    if (mDicTask[taskId].xmlAtv.unlock < unlock)
                    {
                        id = taskId;
                        unlock = mDicTask[taskId].xmlAtv.unlock;
                    }
                    else if (mDicTask[taskId].xmlAtv.unlock == unlock)
                    {
                        if (taskId < id)
                            id = taskId;
                    }
                }
                tempList.Remove(id);
                collect.Add(mDicTask[id]);
            }
        }
        
        return collect;
    }

    private void SetArrow()
    {
        UIPanel panel = mScrollView.GetComponent<UIPanel>();
        // showPos is how far down the view now reaches and dataPos is the total content height.
        // With itemSize 100 and 10 tasks, dataPos is 1000, and a showPos of 800 leaves a gap of
        // 200, which is above 150, so the arrow shows.
        int showPos = (int)(mScrollView.transform.localPosition.y + panel.baseClipRegion.w - mOriginPos);
        int dataPos = mTaskList.childrenCount * mTaskList.itemSize;
        bool showArrow = Mathf.Abs(showPos - dataPos) > mTaskList.itemSize * 1.5f;
        mArrow.SetActive(showArrow);
    }

    private void CheckRedPoint()
    {
        bool hasClaimable = false;
        foreach (KeyValuePair<int, UIAtvProcessItemRender> pair in mRewardList)
        {
            AtvRewardValue item = pair.Value.Data as AtvRewardValue;
            // A marker counts when its threshold is reached but not yet claimed. The city flag is
            // cleared only when no marker qualifies.
            if (item.isCanGet && !item.isGet)
            {
                hasClaimable = true;
                break;
            }
        }
        if (!hasClaimable)
        {
            CityController.RemoveFlag("AtvDegree",false);
        }
    }

    protected override void OnDestroy()
    {
        // The flag is cleared whenever the window is destroyed, whatever the claim state.
        CityController.RemoveFlag("AtvDegree",false);
        base.OnDestroy();
        if (mModel != null)
        {
            mModel.RemoveObserver("OPEN_ATV_DEGREE_VIEW", DisplayView);
            mModel.RemoveObserver("GET_REWARD", GetRewardSuccess);
        }
    }

    private void DisplayView(object data)
    {
        PresultEverydayListValue value = data as PresultEverydayListValue;
        SetActiveReward(value);
        SetActiveTask(value.list_task);
        SetActiveDegree(value.score);
    }

    private void GetRewardSuccess(object data)
    {
        // Uses the threshold stored by OnGetReward. The marker is reassigned its data so it
        // redraws as claimed.
        if (mRewardList.ContainsKey(mLastRewardDegree))
        {
            AtvRewardValue item = mRewardList[mLastRewardDegree].Data as AtvRewardValue;
            RewardPopup.Show(item.reward, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
            item.isGet = true;
            item.isCanGet = false;
            mRewardList[mLastRewardDegree].Data = item;
        }
    }

    private void OnGetReward(string type, object data)
    {
        switch (type)
        {
            case "Click":
                {
                    // The marker sends its threshold as a string, and int.Parse throws if the
                    // string is not numeric.
                    mLastRewardDegree = int.Parse(data as string);
                    mModel.GetReward(mLastRewardDegree);
                    break;
                }
        }
    }

    private void OnTips()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("atvdegree_tip"), XmlModel.GetLanguage("atvdegree_tip_title"), null, true);
    }
}
