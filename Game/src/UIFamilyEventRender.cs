/*
 * Shows one event entry from a BigMapMineInfoValue: an icon, a name, a status label and a
 * countdown that refreshes once a second. CommitData picks the icon and name by stype, calls
 * UpdateStatus, and enables the component so Unity starts calling Update. Update adds up frame
 * time and calls UpdateStatus after each full second. When the remaining time reaches zero,
 * UpdateStatus raises "Finish" through eventHandler and disables the component, which stops the
 * refreshes. A click raises "Click" with the same data.
 */
using UnityEngine;

public class UIFamilyEventRender : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mStatus;
    private UILabel mTime;

    private float mDeltaTime;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mStatus = UnityHelper.GetLabel(transform, "Status");
        mTime = UnityHelper.GetLabel(transform, "Time");
        
        base.Start();
    }

    protected override void CommitData()
    {
        BigMapMineInfoValue value = mData as BigMapMineInfoValue;
        if (value.stype == 1)
        {
            mIcon.spriteName = "palace";
            mIcon.width = 100;
            mIcon.height = 87;
            mName.text = BigMapHelper.GetGroundName(1);
        }
        else if (value.stype == 6)
        {
            mIcon.spriteName = "boss";
            mIcon.width = 52;
            mIcon.height = 80;
            mName.text = XmlModel.GetLanguage("family_boss_title");
        }
        else
        {
            // Any other stype looks up an XmlLittleWonder at stype - 1; for example, stype 3 reads
            // entry 2.
            XmlLittleWonder xml = XmlModel.Get<XmlLittleWonder>(value.stype - 1);
            mIcon.spriteName = xml.sprite1;
            mIcon.MakePixelPerfect();
            // MakePixelPerfect sets the native size first, and then the scale brings the width to
            // 100 units. For example, a sprite 50 wide gets a scale of 2. X and Y both use the
            // width, so the aspect ratio is kept.
            mIcon.transform.localScale = new Vector3(100.0f / (float)mIcon.width, 100.0f / (float)mIcon.width);
            mName.text = xml.lwonder_name;
        }
        UpdateStatus();

        enabled = true;
    }

    private void Update()
    {
        mDeltaTime += Time.deltaTime;
        // Subtracting 1 instead of resetting to zero keeps the leftover fraction, so refreshes
        // stay on one-second steps.
        if (mDeltaTime >= 1.0f)
        {
            mDeltaTime -= 1.0f;
            UpdateStatus();
        }
    }

    private void UpdateStatus()
    {
        BigMapMineInfoValue value = mData as BigMapMineInfoValue;
        // An end time already in the past clamps to 0, which shows a zero countdown and triggers
        // Finish below.
        int remainTime = value.timeEnd - (int)TimeHelper.ticks;
        remainTime = Mathf.Max(0, remainTime);
        if (value.stype == 6)   // Boss
        {
            mStatus.text = XmlModel.GetLanguage("family_boss_shengyushijian") + ": ";
            mTime.color = mStatus.color = Color.green;
            mTime.text = TimeHelper.GetStringAllHour(remainTime);
        }
        else if (value.wangchengStatus == 1)   // 抢多中
        {
            mStatus.text = XmlModel.GetLanguage("family_qiangduozhong") + ": ";
            mTime.color = mStatus.color = Color.red;
            mTime.text = TimeHelper.GetStringAllHour(remainTime);
        }
        else if (value.wangchengStatus == 2)    // 已占领
        {
            mStatus.text = XmlModel.GetLanguage("family_yizhanling") + ": ";
            mTime.color = mStatus.color = Color.green;
            mTime.text = TimeHelper.GetStringAllHour(remainTime);
        }
        else if (value.wangchengStatus == 3)    // 保护中
        {
            mStatus.text = XmlModel.GetLanguage("family_baohuzhong") + ": ";
            mTime.color = mStatus.color = Color.green;
            mTime.text = TimeHelper.GetStringAllHour(remainTime);
        }
        
        // Status text is set only for stype 6 or wangchengStatus 1 to 3. Other values leave the
        // labels unchanged, but the Finish check still runs.
        if (remainTime == 0)
        {
            eventHandler("Finish", mData);
            enabled = false;
        }
    }

    void OnClick()
    {
        eventHandler("Click", mData);
    }
}
