/*
 * Row for one buff category, given a list of that category's variants. It shows the first variant
 * that still has time left (ctime above 0), or else the first entry. An idle variant shows its
 * name and description; an active one shows an effect label and a countdown bar. The countdown is
 * an UpdateManager timer that lowers ctime by one each second and re-runs CommitData when it
 * reaches zero.
 */
using UnityEngine;

public class UIBigMapBuffSimpleRender : UIItemRenderer
{
    private GameObject mLine;
    private UISprite mIcon;
    private GameObject mNormal;
    private UILabel mName;
    private UILabel mDesc;
    private GameObject mUsed;
    private UILabel mEffect;
    private UIProgressBar mProgress;
    private UILabel mTime;
    private UIButton mDetail;
    private BigMapBuffTypeValue mValue;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon/Sprite");
        mNormal = UnityHelper.GetObject(transform, "Normal");
        mName = UnityHelper.GetLabel(mNormal, "Name");
        mDesc = UnityHelper.GetLabel(mNormal, "Desc");
        mUsed = UnityHelper.GetObject(transform, "Used");
        mEffect = UnityHelper.GetLabel(mUsed, "Effect");
        mProgress = UnityHelper.Get<UIProgressBar>(mUsed, "Progress");
        mTime = UnityHelper.GetLabel(mProgress, "Label");
        mDetail = UnityHelper.GetButton(transform, "Detail");

        EventDelegate.Add(mDetail.onClick, OnClickDetail);

        base.Start();
    }

    protected override void CommitData()
    {
        System.Collections.Generic.List<BigMapBuffTypeValue> list = mData as System.Collections.Generic.List<BigMapBuffTypeValue>;
        // Defaults to the first entry; the list must not be empty, because list[index] is read
        // afterwards.
        int index = 0;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].value.ctime > 0)
            {
                index = i;
                break;
            }
        }

        mValue = list[index];
        mIcon.spriteName = mValue.xml.icon;

        if (mValue.value.ctime <= 0)
        {
            mNormal.SetActive(true);
            mUsed.SetActive(false);
            mName.text = mValue.xml.mid_typename;
            mDesc.text = mValue.xml.mid_typedetail;
        }
        else
        {
            mNormal.SetActive(false);
            mUsed.SetActive(true);

            mEffect.text = mValue.xml.name;
            SetProgress(false);

            // Removed before being added, so recommitting an active row does not register the
            // timer twice.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1f, -1);
        }

        // The Detail button is hidden for big_type 5.
        mDetail.gameObject.SetActive(mValue.xml.big_type != 5);
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
    }

    private void UpdateTime()
    {
        mValue.value.ctime--;
        SetProgress(true);

        if (mValue.value.ctime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);

            // On expiry, CommitData runs again and picks another active variant or falls back to
            // the idle view.
            CommitData();
        }
    }

    private void SetProgress(bool tween)
    {
        // Fill is elapsed time over duration; e.g. dur_time 3600 with ctime 900 gives 2700/3600 =
        // 0.75.
        float value = (float)(mValue.xml.dur_time - mValue.value.ctime) / mValue.xml.dur_time;
        mTime.text = string.Format(XmlModel.GetLanguage("bigmap_xiaoguo"), TimeHelper.GetStringAllHour(mValue.value.ctime));

        // Timer ticks tween the bar; the first commit sets it at once.
        if (tween)
        {
            UITweenBar.Begin(mProgress, value, 1, 0);
        }
        else
        {
            mProgress.value = value;
        }
    }

    private void OnClickDetail()
    {
        AudioManager.PlayButtonSound();

        eventHandler.Invoke("Detail", mData);
    }

    public void SetLineVisible(bool value)
    {
        // The divider is looked up on first use, because the owning section may call this.
        if (mLine == null)
        {
            mLine = UnityHelper.GetObject(transform, "Sprite");
        }

        mLine.SetActive(value);
    }
}
