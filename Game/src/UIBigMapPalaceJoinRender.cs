/*
 * List row for one queue in a city assembly. CommitData shows the sender's name, either a finished
 * mark or a travel progress bar, and a collapsible grid with one soldier row per entry in the
 * queue plus their total. While the queue is travelling, the component stays enabled and Update
 * refreshes the progress once per second until the remaining time reaches zero. Recall and Speed
 * clicks pass the bound data to the row's eventHandler for the owner to act on.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBigMapPalaceJoinRender : UIItemRenderer
{
    private UILabel mNickname;
    private UILabel mSoldierNum;
    private GameObject mArrow;
    private UILabel mFinish;
    private UIProgressBar mProgressBar;
    private UILabel mProgressLabel;
    private UIGrid mGrid;
    private GameObject mLine;
    private UIButton mRecall;
    private UIButton mSpeed;

    private float mDeltaTime = 0f;
    private int mSoldierCount = 0;
    private List<UIBigMapPalaceJoinSoldierRender> mRenders;
    private GameObject mSoldierPrefab;



    protected override void Start()
    {
        mNickname = UnityHelper.GetLabel(transform, "Nickname");
        mSoldierNum = UnityHelper.GetLabel(transform, "Soldier/Label");
        mArrow = UnityHelper.GetObject(transform, "Arrow");
        mFinish = UnityHelper.GetLabel(transform, "Finish");
        mFinish.text = XmlModel.GetLanguage("bigmap_yidaoda");

        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mProgressLabel = UnityHelper.GetLabel(mProgressBar, "Label");

        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mLine = UnityHelper.GetObject(transform, "Line");
        mRecall = UnityHelper.GetButton(transform, "Recall");
        UnityHelper.SetLabelText(mRecall.transform, "Label", "bigmap_chezou");
        mRenders = new List<UIBigMapPalaceJoinSoldierRender>();

        mSoldierPrefab = AssetManager.LoadAtModule("BigMapPalaceJoinSoldierRender", "BigMap");

        mSpeed = UnityHelper.GetButton(mProgressBar, "Speed");

        EventDelegate.Add(mRecall.onClick, new EventDelegate.Callback(OnClickRecall));
        EventDelegate.Add(mSpeed.onClick, new EventDelegate.Callback(OnClickSpeed));

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapWangChengAssemblyQueueValue data = mData as BigMapWangChengAssemblyQueueValue;

        mNickname.text = data.queue.sname;

        int ticks = (int)TimeHelper.ticks;

        // The queue counts as arrived once now plus reduce_time reaches etime.
        if (ticks + data.queue.reduce_time >= data.queue.etime)
        {
            mFinish.gameObject.SetActive(true);
            mProgressBar.gameObject.SetActive(false);
        }
        else
        {
            mFinish.gameObject.SetActive(false);
            mProgressBar.gameObject.SetActive(true);
            // The speed button is hidden for move_type 11.
            mSpeed.gameObject.SetActive(data.queue.move_type != 11);
            UpdateProgress(false);

            // Enabling the component starts the per-second ticks in Update; UpdateProgress
            // disables it again at arrival.
            this.enabled = true;
        }

        int aTotalSoldier = 0;
        mSoldierCount = data.queue.soldiers != null ? data.queue.soldiers.Length : 0;

        // Soldier rows are only added, never removed; surplus rows are hidden below.
        for (int i = mRenders.Count; i < mSoldierCount; i++)
        {
            GameObject item = NGUITools.AddChild(mGrid.gameObject, mSoldierPrefab);
            mRenders.Add(item.GetComponent<UIBigMapPalaceJoinSoldierRender>());
        }

        mGrid.repositionNow = true;

        for (int i = 0; i < mRenders.Count; i++)
        {
            mRenders[i].gameObject.SetActive(i < mSoldierCount);
            if (i < mSoldierCount)
            {
                aTotalSoldier += data.queue.soldiers[i].num;
                mRenders[i].Data = data.queue.soldiers[i];
            }
        }

        mSoldierNum.text = aTotalSoldier.ToString("N0");

        // Rebinding while the grid is open runs OnClick, which collapses the grid.
        if (mGrid.gameObject.activeSelf)
        {
            OnClick();
        }
    }

    private void UpdateProgress(bool tween)
    {
        BigMapWangChengAssemblyQueueValue data = mData as BigMapWangChengAssemblyQueueValue;

        // reduce_time counts as time already travelled. Example: stime 1000, etime 1600, now 1300
        // and reduce_time 60 give progress 360 of 600, so the bar shows 0.6 with 240 seconds left.
        int progress = (int)TimeHelper.ticks - data.queue.stime + data.queue.reduce_time;
        int total = data.queue.etime - data.queue.stime;
        float value = (float)progress / (float)total;

        int time = Mathf.Max( 0, total - progress);

        mProgressLabel.text = XmlModel.GetLanguage("bigmap_xingjunzhong") + TimeHelper.GetString(time);

        if (tween)
        {
            UITweenBar.Begin(mProgressBar, value, 1f);
        }
        else
        {
            // Any running tween is stopped first, so it cannot overwrite the value set directly
            // below.
            UITweenBar bar = mProgressBar.GetComponent<UITweenBar>();

            if (bar != null)
            {
                bar.enabled = false;
            }

            mProgressBar.value = value;
        }

        // Arrival switches the row to the finished mark and disables the component, which stops
        // Update.
        if (time <= 0)
        {
            mFinish.gameObject.SetActive(true);
            mProgressBar.gameObject.SetActive(false);
            this.enabled = false;
        }
    }

    private void Update()
    {
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1f)
        {
            // Subtracting 1 rather than resetting keeps the leftover fraction, so the ticks stay
            // on whole seconds.
            mDeltaTime -= 1f;
            UpdateProgress(true);
        }
    }

    private void OnClick()
    {
        AudioManager.PlayButtonSound();
        BigMapWangChengAssemblyQueueValue data = mData as BigMapWangChengAssemblyQueueValue;

        float duration = 0.05f;

        if (mGrid.gameObject.activeSelf)
        {
            if (mRecall.gameObject.activeSelf)
            {
                mRecall.gameObject.SetActive(false);
            }

            // Collapse squashes the grid vertically and hides it when the tween ends; the listener
            // is added as one-shot, so it runs only once.
            TweenScale scale = TweenScale.Begin(mGrid.gameObject, duration, new Vector3(1f, 0.01f));
            scale.updateTable = true;
            EventDelegate.Add(scale.onFinished, () => mGrid.gameObject.SetActive(false), true);
            TweenRotation.Begin(mArrow, duration, Quaternion.identity);
            TweenPosition.Begin(mLine, duration, new Vector3(0f, -70));
        }
        else
        {
            // Recall is offered only to the master of the assembly, and only for a queue with no
            // hero.
            if (data.isMaster && string.IsNullOrEmpty(data.queue.hero))
            {
                mRecall.gameObject.SetActive(true);

                // Each soldier row takes 30 units of height. Example: 3 rows put Recall at y =
                // -135 and the line at -160.
                mRecall.transform.localPosition = new Vector3(220, -45 - 30 * mSoldierCount);
            }

            mGrid.gameObject.SetActive(true);
            TweenScale scale = TweenScale.Begin(mGrid.gameObject, duration, new Vector3(1f, 1f));
            scale.updateTable = true;
            TweenRotation.Begin(mArrow, duration, Quaternion.Euler(new Vector3(0, 0, -90)));
            TweenPosition.Begin(mLine, duration, new Vector3(0f, -70 - 30 * mSoldierCount));
        }
    }

    private void OnClickRecall()
    {
        AudioManager.PlayButtonSound();

        // The row does no recall work itself; the owner receives "Recall" with the bound queue
        // data.
        eventHandler.Invoke("Recall", mData);
    }

    private void OnClickSpeed()
    {
        AudioManager.PlayButtonSound();

        eventHandler.Invoke("Speed", mData);
    }
}
