/*
 * Renders one mass-attack entry: the initiator's portrait and name, the soldier count, a target
 * that is either a site or a player, and a progress bar with a countdown. Start caches the child
 * widgets and sets the two fixed captions. CommitData fills them from a
 * BigMapWangChengAssemblyValue, runs UpdateProgress once and turns Update on. Update then calls
 * UpdateProgress once a second until UpdateProgress turns the component off. The only state shared
 * between these calls is mData and the mDeltaTime accumulator.
 */
using UnityEngine;

public class UIFamilyMassAttackRender : UIItemRenderer
{
    private UISprite mStartIcon;
    private UILabel mStartName;
    private UILabel mSoldierNum;
    private UIProgressBar mProgressBar;
    private UILabel mProgressLabel;
    private UISprite mTargetBorder;
    private UISprite mTargetIcon;
    private UILabel mTargetName;
    private UISprite mTargetPalace;

    /// <summary>
    /// Frame time gathered since the last refresh. Update spends it one second at a time.
    /// </summary>
    private float mDeltaTime;

    protected override void Start()
    {
        mStartIcon = UnityHelper.GetSprite(transform, "Start/Icon");
        mStartName = UnityHelper.GetLabel(transform, "Start/Name");
        mSoldierNum = UnityHelper.GetLabel(transform, "Soldier/Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mProgressLabel = UnityHelper.GetLabel(mProgressBar, "Label");
        mTargetBorder = UnityHelper.GetSprite(transform, "Target/Border");
        mTargetIcon = UnityHelper.GetSprite(transform, "Target/Icon");
        mTargetName = UnityHelper.GetLabel(transform, "Target/Name");
        mTargetPalace = UnityHelper.GetSprite(transform, "Target/Palace");

        // These captions come from fixed language keys and are set once here. CommitData never
        // changes them.
        UnityHelper.SetLabelText(transform, "Start/Label", "family_faqizhe");
        UnityHelper.SetLabelText(transform, "Target/Label", "family_mubiao");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapWangChengAssemblyValue value = mData as BigMapWangChengAssemblyValue;
        // Portrait sprites are "h" plus the avatar id, so id 12 gives "h12".
        mStartIcon.spriteName = "h" + value.akAvatarID;
        mStartName.text = value.akNickname;
        // Shows current over maximum, so 30 and 50 give "30/50".
        mSoldierNum.text = value.armyCur + "/" + value.armyMax;
        // A dfUserId of 0 means the target is a site. It shows the site sprite at 0.67 scale
        // instead of a player portrait.
        if (value.dfUserId == 0)
        {
            // Each branch sets the active state of all three target widgets, so widgets from the
            // other layout stay hidden.
            mTargetBorder.gameObject.SetActive(false);
            mTargetIcon.gameObject.SetActive(false);
            mTargetPalace.gameObject.SetActive(true);
            mTargetPalace.spriteName = GetPalaceSpriteName(value.cityType);
            // Resets the sprite to its native size before the fixed 0.67 scale is applied.
            mTargetPalace.MakePixelPerfect();
            mTargetPalace.transform.localScale = new Vector3(0.67f, 0.67f);
            mTargetName.text = GetPalaceName(value.cityType);
        }
        else
        {
            mTargetBorder.gameObject.SetActive(true);
            mTargetIcon.gameObject.SetActive(true);
            mTargetPalace.gameObject.SetActive(false);
            mTargetIcon.spriteName = "h" + value.dfAvatarID;
            // Puts dfPname in brackets on the first line and the nickname on the second.
            mTargetName.text = "[" + value.dfPname + "]" + "\n" + value.dfNickname;
        }
        UpdateProgress();
        // This runs after UpdateProgress, so Update is turned back on even when that call has just
        // turned it off. The first tick's UpdateProgress then turns it off again.
        enabled = true;
    }

    private string GetPalaceName(int type)
    {
        // Type 1 is the palace. Other types map to little wonder rows at type minus one.
        if (type == 1)
        {
            return BigMapHelper.GetGroundName(1);
        }
        else
        {
            XmlLittleWonder xml = XmlModel.Get<XmlLittleWonder>(type - 1);
            return xml.lwonder_name;
        }
    }

    /// <summary>
    /// Uses the same lookup rule as GetPalaceName. Type 1 gets the fixed "palace" sprite, and other
    /// types get sprite1 of the little wonder row at type minus one.
    /// </summary>
    private string GetPalaceSpriteName(int type)
    {
        if (type == 1)
        {
            return "palace";
        }
        else
        {
            XmlLittleWonder xml = XmlModel.Get<XmlLittleWonder>(type - 1);
            return xml.sprite1;
        }
    }

    private void OnClick()
    {
        // Plays the close sound before passing the click on.
        AudioManager.PlayCloseSound();
        eventHandler("Click", mData);
    }

    private void UpdateProgress()
    {
        BigMapWangChengAssemblyValue value = mData as BigMapWangChengAssemblyValue;
        // Type 3 shows a full bar and stops the per-second refresh.
        if (value.stype == 3)
        {
            mProgressBar.value = 1;
            mProgressLabel.text = XmlModel.GetLanguage("family_zhanlingzhong");
            enabled = false;
            return;
        }
        // reduceTime counts as time already elapsed. With stime 100, now 130 and reduceTime 10,
        // delta is 40.
        int delta = (int)TimeHelper.ticks - value.stime + value.reduceTime;
        // Full span of the march. With stime 100 and etime 160, all is 60.
        int all = value.etime - value.stime;
        // Remaining time is clamped at zero. With all 60 and delta 40, 20 remains.
        int remainTime = Mathf.Max(0,  all - delta);
        // Fraction already elapsed. With delta 40 and all 60, the bar is at about 0.67.
        mProgressBar.value = (float)delta / (float)all;
        string str = string.Empty;
        // stype 1 uses the countdown caption. Any other type that gets here uses the marching
        // caption.
        if (value.stype == 1)
        {
            str = XmlModel.GetLanguage("family_daojishi");
        }
        else
        {
            str = XmlModel.GetLanguage("family_xingjunzhong");
        }
        mProgressLabel.text = str + TimeHelper.GetString(remainTime);
        // Stops refreshing once the countdown ends.
        if (remainTime <= 0)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Unity calls this only while the component is enabled.
    /// </summary>
    private void Update()
    {
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1.0f)
        {
            // Keeps the leftover fraction so ticks stay one second apart.
            mDeltaTime -= 1.0f;
            UpdateProgress();
        }
    }
}
