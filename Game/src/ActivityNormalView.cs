/*
 * Drives one activity's panel: a countdown, a point bar with a marker per target, the points still
 * needed, the point sources and the rewards. Start localizes labels, loads point sources keyed by
 * id, and wires the buttons, the rank-icon tween and the list handlers. It then calls base.Start,
 * which calls Display. Display redraws from Data and may run repeatedly, because markers are
 * reused from mDicPointCache and the timer is removed before it is re-added. When the countdown
 * reaches zero, CounterRefresh unregisters itself and raises "Update" through eventHandler.
 */
using System.Collections.Generic;
using UnityEngine;
public class ActivityNormalView : NormalActivityView
{
    [Tooltip("倒计时类型标签")]
    [SerializeField]
    UILabel mLbCountType;

    [SerializeField]
    [Tooltip("倒计时标签")]
    UILabel mLbCount;

    TimeValue mCountTime;


    [SerializeField]
    [Tooltip("积分进度条")]
    [Header("积分面板")]
    UISlider mPointSlider;
    [Tooltip("高亮积分进度条")]
    [SerializeField]
    UISlider mHighLightSlider;

    GameObject mPreProcessItem;
    [SerializeField]
    [Tooltip("积分进度条滑动块")]
    GameObject mPointSliderThumb;

    Dictionary<int, Transform> mDicPointCache;


    [Tooltip("当前积分标签")]
    [SerializeField]
    UILabel mLbCurPoint;
    [Tooltip("下一阶段积分标签")]
    [SerializeField]
    UILabel mLbNextPoint;

    [SerializeField]
    [Header("底部面板")]
    [Tooltip("积分来源列表")]
    UIListContent mListPoint;
    Dictionary<int, XmlNorAtvPointfrom> mDicXmlPointSource;

    [Tooltip("奖励列表")]
    [SerializeField]
    UIListContent mListReward;

    [Tooltip("排名按钮动画正序")]
    [SerializeField]
    TweenScale mRankIconAnimFore;


    protected override void Start()
    {
        UILabel lbCurTp = UnityHelper.GetLabel(this.transform, "Process/lbCur/lbCurTip");
        lbCurTp.text = XmlModel.GetLanguage("activity_normal_current_point");

        UILabel lbTargetTp = UnityHelper.GetLabel(this.transform, "Process/lbTarget/lbTargetTip");
        lbTargetTp.text = XmlModel.GetLanguage("activity_normal_target_point");

        UILabel lbPathTp = UnityHelper.GetLabel(this.transform, "Bottom/lbPointTip");
        lbPathTp.text = XmlModel.GetLanguage("activity_normal_point_path");

        UILabel lbRewardTp = UnityHelper.GetLabel(this.transform, "Bottom/lbRewardTip");
        lbRewardTp.text = XmlModel.GetLanguage("activity_reward");

        UIButton tipsClickbtn = UnityHelper.GetButton(this.transform, "btnTips");
        EventDelegate.Add(tipsClickbtn.onClick,
            () =>
            {
                AudioManager.PlayButtonSound();
                // The help text key ends with the activity index, so each activity shows its own
                // tips.
                LabelScrollPopup.Show(XmlModel.GetLanguage("activity_normal_title_tips" + Data.index), XmlModel.GetLanguage("com_shuoming"));
            });

        mCountTime = new TimeValue();
        mDicPointCache = new Dictionary<int, Transform>();

        mPreProcessItem = AssetManager.LoadAtModule("item/ActivityNorProcessItemRenderer", "Activity");
        //加载积分来源
        List<XmlNorAtvPointfrom> listPath = XmlModel.GetAll<XmlNorAtvPointfrom>();
        mDicXmlPointSource = new Dictionary<int, XmlNorAtvPointfrom>();
        foreach (var item in listPath)
        {
            // Dictionary.Add throws if two point-source records share an id.
            mDicXmlPointSource.Add(item.id, item);
        }
        mListPoint.DataProvider = new ListCollection();
        mListPoint.ItemRenderer = AssetManager.LoadAtModule("item/ActivityNorPointItemRenderer", "Activity");
        mListPoint.eventHandler = PointClickHandler;
        //加载排名按钮
        UIButton rankBtn = UnityHelper.GetButton(this.transform, "Bottom/btnRank");
        EventDelegate.Add(rankBtn.onClick, () =>
            {
                AudioManager.PlayButtonSound();
                ActivityNorRankPopup.Show(Data.index);
            });
        // The captured flag flips on every finish, so the tween loops. After a forward run it
        // reverses at once; after a reverse run it waits a 3-second delay and plays forward again.
        bool isPlayFore = false;
        EventDelegate.Add(mRankIconAnimFore.onFinished,
            () =>
            {
                if (isPlayFore)
                {
                    mRankIconAnimFore.delay = 3;
                    mRankIconAnimFore.PlayForward();
                }
                else
                {
                    mRankIconAnimFore.delay = 0;
                    mRankIconAnimFore.PlayReverse();
                }
                isPlayFore = !isPlayFore;
            });

        mListReward.DataProvider = new ListCollection();
        mListReward.ItemRenderer = AssetManager.LoadAtModule("item/ActivityNorRewardItemRenderer", "Activity");
        mListReward.eventHandler = PointClickHandler;
        // base.Start calls Display, so everything Display reads, such as mCountTime,
        // mDicPointCache, the source dictionary and both lists, must be created before this call.
        base.Start();
    }

    public override void Display(EliteListValue data = null)
    {
        // With no argument the previous Data is kept. The first call, which comes from base.Start,
        // therefore relies on SetData having supplied Data.
        if (null != data)
        {
            Data = data;
        }
        //刷新倒计时类型及倒计时

        mLbCountType.text=XmlModel.GetLanguage("activity_normal_count"+Data.status);
        mCountTime.SetTime(Data.count_time);
        mLbCount.text = mCountTime.ToString();

        // Removing the handler first keeps repeated Display calls from registering CounterRefresh
        // twice. A countdown already at zero registers nothing.
        UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
        if (!mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().AddTimerHandler(CounterRefresh, 1, -1);
        }

        //显示进度条
        for (int i = 0; i < Data.GetStep; i++)
        {
            // Each marker is placed by moving the main slider to its fraction and reading the
            // thumb's x. With 4 targets, step 2 sets the value to 0.5 and puts the marker where
            // the thumb sits there. A marker is created the first time and reused under the same
            // zero-based key afterwards.
            if (mDicPointCache.ContainsKey(i))
            {
                SetProcessItemRender(i + 1, Data.targets.Length, Data.targets[i].point, i == Data.targets.Length - 1);
            }
            else
            {
                CreateProcessItemRender(i + 1, Data.targets.Length, Data.targets[i].point, i == Data.targets.Length - 1);
            }
        }
        mHighLightSlider.numberOfSteps = Data.GetStep + 1;
        //显示当前积分
        this.mLbCurPoint.text = Data.point.ToString();
        //显示下一阶段积分
        if (null != Data.targets)
        {
            int index = Data.GetCurrentTargetIndex();
            int point = 0;
            // An index equal to the target count means every target is reached. The bar is then
            // full, and the remainder is measured against the last target and clamped to 0 below.
            // For example, targets 100, 200 and 300 with 350 points give 300 - 350 = -50, which is
            // shown as 0.
            if (index == Data.targets.Length)//已达成最后一阶段目标
            {
                point = Data.targets[index - 1].point - Data.point;
                mPointSlider.value = 1;
            }
            else
            {
                point = Data.targets[index].point - Data.point;
                // This real value overwrites the fractions used to place the markers, so the
                // marker loop has to run first.
                mPointSlider.value = Data.CalculatePercent();

            }

            if (0 > point) { point = 0; }
            mLbNextPoint.text = point.ToString();
        }

        //列表展示积分来源
        mListPoint.DataProvider.Clear();
        int[] source = Data.GetPointSource;
        if (null != source)
        {
            for (int i = 0; i < source.Length; i++)
            {
                // Every source id must exist in the point-source table, or the dictionary lookup
                // throws KeyNotFoundException.
                mListPoint.DataProvider.Add(mDicXmlPointSource[source[i]]);
            }
        }
        mListPoint.childrenCount = mListPoint.DataProvider.Count;

        mListReward.DataProvider.Clear();
        //列表展示奖励
        if (null != Data.targets)
        {
            for (int i = 0; i < Data.targets.Length; i++)
            {
                // Completion is recomputed before each reward is added: 150 points against targets
                // 100 and 200 mark the first done and the second not.
                Data.targets[i].isCompleted = Data.point >= Data.targets[i].point;
                mListReward.DataProvider.Add(Data.targets[i]);
            }
        }
        mListReward.childrenCount = mListReward.DataProvider.Count;

    }



    void CounterRefresh()
    {
        mCountTime--;
        mLbCount.text = mCountTime.ToString();
        if (mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
            if (eventHandler != null)
            {
                //避免活动下线后还来回调
                if (this.gameObject.activeInHierarchy)
                {
                    eventHandler("Update", null);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates a marker under the slider at the thumb's x for part/sum. It is cached under
    /// part - 1, the same zero-based index Display checks, and a repeated key would make
    /// Dictionary.Add throw.
    /// </summary>
    void CreateProcessItemRender(int part, int sum, int point, bool isLast)
    {
        mPointSlider.value = (float)part / (float)sum;
        //按滑动块位置放置小格子
        float posx = mPointSliderThumb.transform.localPosition.x;
        GameObject clone = GameObject.Instantiate(mPreProcessItem) as GameObject;
        clone.transform.parent = this.mPointSlider.transform;
        clone.transform.localScale = Vector3.one;
        clone.transform.localPosition = new Vector3(posx, 0, 0);
        mDicPointCache.Add(part - 1, clone.transform);
        SetSetProcessItemRenderNode(clone.transform, point, isLast);
    }

    void SetProcessItemRender(int part, int sum, int point, bool isLast)
    {
        mPointSlider.value = (float)part / (float)sum;
        float posx = mPointSliderThumb.transform.localPosition.x;
        mDicPointCache[part - 1].localPosition = new Vector3(posx, 0, 0);
        SetSetProcessItemRenderNode(mDicPointCache[part - 1], point, isLast);
    }


    /// <summary>
    /// Shows the target's points and hides the connecting Line object on the last marker.
    /// </summary>
    void SetSetProcessItemRenderNode(Transform trans, int point, bool isLast)
    {
        UILabel num = UnityHelper.GetLabel(trans, "lbNum");
        num.text = point.ToString();
        GameObject go = UnityHelper.GetObject(trans, "Line");
        go.SetActive(!isLast);
    }

    void PointClickHandler(string name, object data)
    {
        switch (name)
        {
            case "ClickOpenViewTip":
                AudioManager.PlayButtonSound();
                // Only "ClickOpenViewTip" is handled. Its data must be a boxed
                // KeyValuePair<string, Vector3>, or the unboxing cast throws InvalidCastException.
                var pair = (KeyValuePair<string, Vector3>)(data);
                ActivityNorPointPopup.Show(pair.Key, pair.Value);
                break;
            default:
                break;
        }
    }
    protected override void OnDestroy()
    {
        // Unregisters the per-second handler so the manager stops calling into this destroyed
        // view.
        UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
    }


}
