/*
 * Drives a button that alternates between activity entries, each with its own countdown. Start
 * shows entry 0, builds a rotation tween that waits 4.5 seconds and then spins, registers for the
 * model's activity list and requests it. Each time a spin finishes, OnAnimFinish moves to the next
 * entry. OnUpdateData loads one countdown per server entry and starts a one-second timer.
 * CounterRefresh ticks every countdown and, as soon as one reaches zero, stops the timer and
 * requests the list again, so OnUpdateData restarts the cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActivityNorCityButton : MonoBehaviour
{
    /// <summary>
    /// The language key is built from the index, so index 1 gives "activity_normal_icon_title1".
    /// </summary>
    private const string Icon_Name = "activity_normal_icon_title{0}";
    private const float Anim_Time = 4.5f;
    string[] Sprite_Name = new string[] { "icon_simple_activity", "icon_hell_activity" };
    /// <summary>
    /// This starts at 2 and is replaced by the server list length in OnUpdateData.
    /// </summary>
    int Origin_List_Num = 2;//其他的还有，暂时不考虑， 这里只考虑火炬和地狱火炬
    private UILabel mLbText;

    private UISprite mIcon;
    private UIButton mBtnSelf;

    private TweenRotation mTween_Anim;
    private int mCurIndex = 0;

    private List<TimeValue> mListCountTime;
    private UpdateManager mUpdata;
    private ActivityModel mModel;


    void Start()
    {
        mLbText = UnityHelper.GetLabel(transform, "Label");
        mLbText.text = FormatName(mCurIndex);
        mIcon = GetComponent<UISprite>();
        mIcon.spriteName = Sprite_Name[mCurIndex];

        mBtnSelf = GetComponent<UIButton>();
        mBtnSelf.normalSprite = Sprite_Name[mCurIndex];

        // The tween runs for 0.5 seconds toward a 360 rotation about the y axis. The delay of
        // Anim_Time holds the icon still between spins.
        mTween_Anim = TweenRotation.Begin(gameObject, 0.5f, new Quaternion());
        mTween_Anim.to = new Vector3(0,360);
        mTween_Anim.delay = Anim_Time;
        EventDelegate.Add(mTween_Anim.onFinished, new EventDelegate.Callback(OnAnimFinish));

        mListCountTime = new List<TimeValue>();
        for (int i = 0; i < Origin_List_Num; i++)
            mListCountTime.Add(new TimeValue());

        mUpdata = UpdateManager.GetInstance();

        mModel = ModelManager.GetModel<ActivityModel>();
        mModel.AddObserver("OpenNormalActivityView", OnUpdateData);
        mModel.OpenNormalActivityView();
    }

    string FormatName(int index, string time = "")
    {
        // The localized text receives the time as {0}, and the literal "\n" sequences become line
        // breaks.
        return string.Format(XmlModel.GetLanguage(string.Format(Icon_Name, index)), time).Replace("\\n", "\n");
    }

    void OnAnimFinish()
    {
        // The index wraps around, so with two entries it goes 0, 1, 0.
        mCurIndex = ++mCurIndex % Origin_List_Num;
        mLbText.text = FormatName(mCurIndex, mListCountTime[mCurIndex].ToString());
        mIcon.spriteName = Sprite_Name[mCurIndex];
        mBtnSelf.normalSprite = Sprite_Name[mCurIndex];
        mTween_Anim.ResetToBeginning();
        mTween_Anim.PlayForward();
    }

    void OnUpdateData(object obj)
    {
        EliteListValue[] et = obj as EliteListValue[];
        // Existing countdowns are reset and extra ones are appended, each set to count_time plus
        // three seconds. The list never shrinks.
        Origin_List_Num = et.Length;
        for(int i = 0 ; i<Mathf.Min(mListCountTime.Count, Origin_List_Num);i++)
        {
            mListCountTime[i].SetTime(et[i].count_time + 3);
        }
        for(int i = mListCountTime.Count; i< Origin_List_Num; i++)
        {
            mListCountTime.Add(new TimeValue(et[i].count_time + 3));
        }
        // Removing the handler before adding it keeps repeated updates from stacking timer
        // registrations.
        mUpdata.RemoveTimerHandler(CounterRefresh);
        mUpdata.AddTimerHandler(CounterRefresh, 1f, -1);
    }

    void CounterRefresh()
    {
        for (int i = 0; i < mListCountTime.Count; i++)
        {
            // Every countdown is decremented, but only the one that is shown refreshes the label.
            mListCountTime[i] --;
            if (mCurIndex == i)
            {
                mLbText.text = FormatName(mCurIndex, mListCountTime[mCurIndex].ToString());
            }
            // The loop breaks at the first countdown that reaches zero. Fresh data from the model
            // then restarts the timer through OnUpdateData.
            if(mListCountTime[i].IsEqualZero())
            {
                mUpdata.RemoveTimerHandler(CounterRefresh);
                mModel.OpenNormalActivityView();
                break;
            }
        }
    }

    void OnDisable()
    {
        //这个地方应该算是个bug吧，表现层方面，因为进出这个界面，这个按钮会一直在，按钮的完成度跟其他的不一样，那些都是删除后重新加载
        transform.localRotation = Quaternion.FromToRotation(transform.localRotation.eulerAngles, Vector3.zero);
    }

    void OnDestroy()
    {
        // The model's observer and the one-second timer are removed so neither calls into the
        // destroyed button.
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenNormalActivityView", OnUpdateData);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
    }
}
