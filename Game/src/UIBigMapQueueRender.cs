/*
 * Renders one row of the big-map army queue list in one of three states: an empty slot, a locked
 * slot that shows its unlock level, or an active march. For a march, CommitData uses the queue's
 * move type and its XmlMovebasc record to pick the icon, caption, buttons and progress bar style.
 * It turns the component on only for timed cases, so that Update refreshes the bar once per second
 * through UpdateProgress. Collection marches also run SwapProgress, a looping fade that alternates
 * the label between time and amount collected. Button clicks pass an action name and the row data
 * to eventHandler.
 */
using UnityEngine;

public class UIBigMapQueueRender : UIItemRenderer
{
    private GameObject mInfo;
    private GameObject mEmpty;
    private GameObject mLock;
    private UISprite mBackground;
    private UISprite mIcon;
    private UILabel mIconLabel;
    private UILabel mText;
    private UIProgressBar mProgressBar;
    private UILabel mProgressLabel;
    private UISprite mProgressSprite;
    private UILabel mLockLabel;
    private UIGrid mButtonGrid;
    private UIButton mGoto;
    private UIButton mReturn;
    private UIButton mRecall;
    private UIButton mSpeed;
    private UIButton mDetail;

    private UILabel mLblDetail;
    private UILabel mLblRecall;
    private UILabel mLblReturn;
    
    /// <summary>
    /// Chooses the progress label text in UpdateProgress. 0 shows remaining time, 1 shows
    /// collection time, and any other value (SwapProgress produces -1) shows the amount collected.
    /// </summary>
    private int mProgressType;
    /// <summary>
    /// Seconds accumulated since the last once-per-second progress refresh in Update.
    /// </summary>
    private float mDeltaTime;
    /// <summary>
    /// The alpha tween of the current SwapProgress fade cycle. It is kept so CommitData can destroy
    /// it when the row receives new data.
    /// </summary>
    private UITweener mProgressTween;

    /// <summary>
    /// Looks up child widgets by path, wires the buttons and sets the localized captions, then
    /// calls the base Start. CommitData reads these fields, so this setup has to run first.
    /// </summary>
    protected override void Start()
    {
        mInfo = UnityHelper.GetObject(transform, "Info");
        mEmpty = UnityHelper.GetObject(transform, "Empty");
        mLock = UnityHelper.GetObject(transform, "Lock");
        mBackground = UnityHelper.GetSprite(transform, "Sprite");
        mIcon = UnityHelper.GetSprite(mInfo, "Icon");

        mIconLabel = UnityHelper.GetLabel(mIcon, "Label");
        mText = UnityHelper.GetLabel(mInfo, "Text");
        mProgressBar = UnityHelper.Get<UIProgressBar>(mInfo, "Progress");
        mProgressLabel = UnityHelper.GetLabel(mProgressBar, "Label");
        mProgressSprite = UnityHelper.GetSprite(mProgressBar, "Foreground");
        mLockLabel = UnityHelper.GetLabel(mLock, "Label");
        mButtonGrid = UnityHelper.Get<UIGrid>(mInfo, "Grid");
        mGoto = UnityHelper.GetButton(mButtonGrid, "Goto");
        mReturn = UnityHelper.GetButton(mButtonGrid, "Return");
        mRecall = UnityHelper.GetButton(mButtonGrid, "Recall");
        mSpeed = UnityHelper.GetButton(mInfo, "Speed");
        mDetail = UnityHelper.GetButton(mInfo, "Detail");
        // The Goto button shown in the empty-slot state. It raises the same Goto event as the one
        // in the march view.
        UIButton button1 = UnityHelper.GetButton(mEmpty, "Goto");


        EventDelegate.Add(mGoto.onClick, OnClickGoto);
        EventDelegate.Add(mReturn.onClick, OnClickReturn);
        EventDelegate.Add(mRecall.onClick, OnClickRecall);
        EventDelegate.Add(mSpeed.onClick, OnClickSpeed);
        EventDelegate.Add(mDetail.onClick, OnClickDetail);
        EventDelegate.Add(button1.onClick, OnClickGoto);

        UnityHelper.SetLabelText(mGoto.transform, "Label", "bigmap_qianwang");
        mLblReturn = UnityHelper.GetLabel(mReturn, "Label");
        mLblReturn.text = XmlModel.GetLanguage("bigmap_huicheng");
        mLblRecall = UnityHelper.GetLabel(mRecall, "Label");
        mLblRecall.text = XmlModel.GetLanguage("bigmap_zhaohui");
        UnityHelper.SetLabelText(button1.transform, "Label", "bigmap_qianwang");
        UnityHelper.SetLabelText(transform, "Empty/Label", "bigmap_tips8");

        base.Start();
    }

    protected override void CommitData()
    {
        // Update stays off unless a branch below needs ticking. Empty, locked and untimed rows
        // leave it disabled.
        enabled = false;
        BigMapArmyQueueListValue value = mData as BigMapArmyQueueListValue;

        if (value.isEmpty)
        {
            mInfo.SetActive(false);
            mEmpty.SetActive(true);
            mLock.SetActive(false);
            mBackground.spriteName = "panel28";
        }
        else if (value.isLock)
        {
            mInfo.SetActive(false);
            mEmpty.SetActive(false);
            mLock.SetActive(true);
            mLockLabel.text = string.Format(XmlModel.GetLanguage("bigmap_tips9"), value.open_level);
            // Locked slots use a different panel background. The other states set the normal one
            // again, because a row can be rebound to different data.
            mBackground.spriteName = "panel33";
        }
        else
        {
            mInfo.SetActive(true);
            mEmpty.SetActive(false);
            mLock.SetActive(false);
            mBackground.spriteName = "panel28";

            // Destroying the previous fade tween ends a SwapProgress loop left from earlier data.
            // Otherwise its finish callbacks would keep changing mProgressType and the label.
            if (mProgressTween != null)
            {
                DestroyImmediate(mProgressTween);
            }

            // The move type's XmlMovebasc record decides which buttons appear: Detail when
            // if_detail is 1, Recall when if_comeback is 1, and Return when if_comeback is 2. The
            // grid is then told to reposition so the visible buttons close up.
            XmlMovebasc xmlMovebasc = XmlModel.Get<XmlMovebasc>(value.queue.move_type);
            mDetail.gameObject.SetActive(xmlMovebasc.if_detail == 1);
            mRecall.gameObject.SetActive(xmlMovebasc.if_comeback == 1);
            mReturn.gameObject.SetActive(xmlMovebasc.if_comeback == 2);
            mButtonGrid.repositionNow = true;

            mDetail.gameObject.SetActive(false);
            mRecall.gameObject.SetActive(false);
            mReturn.gameObject.SetActive(false);
            mLblReturn.gameObject.SetActive(false);
            mLblRecall.gameObject.SetActive(false);
            mDetail.gameObject.SetActive(xmlMovebasc.if_detail == 1);
            mRecall.gameObject.SetActive(xmlMovebasc.if_comeback == 1);
            mReturn.gameObject.SetActive(xmlMovebasc.if_comeback == 2);
            mLblReturn.gameObject.SetActive(true);
            mLblRecall.gameObject.SetActive(true);


            // Covers resource collection (7) and supermine collection (18). These use a green bar
            // that starts on collection time and then loops through SwapProgress between time and
            // amount collected.
            if (value.queue.move_type == 7 || value.queue.move_type == 18)
            {
                if (value.queue.move_type == 18)
                {
                    XmlSupermine supermine = XmlModel.Get<XmlSupermine>(value.queue.res_id);
                    mIcon.spriteName = supermine == null ? string.Empty : supermine.icon;
                    // Resource and supermine icons get fixed sizes instead of MakePixelPerfect, so
                    // source art of different sizes fills the same slot.
                    mIcon.width = 90;
                    mIcon.height = 86;
                }
                else
                {
                    XmlResources resources = XmlModel.Get<XmlResources>(value.queue.res_id);
                    mIcon.spriteName = resources.res_photo;
                    mIcon.width = 90;
                    mIcon.height = 75;
                }
                mIconLabel.text = xmlMovebasc.move_name;
                mText.text = GetText(value, XmlModel.GetLanguage("bigmap_mudidi"), 2);

                mSpeed.gameObject.SetActive(false);
                mProgressBar.gameObject.SetActive(true);
                mProgressSprite.spriteName = "green_bar_yuan2";
                mProgressSprite.width = 450;
                mProgressSprite.height = 30;
                mProgressType = 1;
                // The label starts transparent because SwapProgress fades it in.
                mProgressLabel.alpha = 0f;
                UpdateProgress(false);
                SwapProgress(1);
                enabled = true;
            }
            else if (value.queue.move_type == 9 || value.queue.move_type == 10)
            {
                // Move types 9 and 10 show only the icon, caption and destination. They have no
                // bar, no speed button and no ticking.
                mProgressBar.gameObject.SetActive(false);
                mSpeed.gameObject.SetActive(false);
                mIcon.spriteName = xmlMovebasc.move_photo + "_1";
                mIcon.MakePixelPerfect();
                mIconLabel.text = xmlMovebasc.move_name;
                mText.text = GetText(value, XmlModel.GetLanguage("bigmap_mudidi"), 2);
            }
            else if (value.queue.move_type == 12 || value.queue.move_type == 20 ||
                     value.queue.move_type == 25 || value.queue.move_type == 30 ||
                     value.queue.move_type == 35)
            {
                // These move types show a full blue bar with a fixed status caption. mProgressType
                // is 0, but Update stays disabled, so the bar is never recalculated.
                mIcon.spriteName = xmlMovebasc.move_photo;
                mIcon.MakePixelPerfect();
                mIconLabel.text = xmlMovebasc.move_name;
                mText.text = GetText(value, XmlModel.GetLanguage("bigmap_mudidi"), 2);
                mSpeed.gameObject.SetActive(false);
                mProgressBar.gameObject.SetActive(true);
                mProgressSprite.spriteName = "blue_bar";
                mProgressSprite.width = 444;
                mProgressSprite.height = 26;
                // An active UITweenBar would keep animating the bar toward an old target, so it is
                // switched off before the bar is pinned at 1.
                UITweenBar bar = mProgressBar.GetComponent<UITweenBar>();

                if (bar != null)
                {
                    bar.enabled = false;
                }

                mProgressBar.value = 1f;
                mProgressType = 0;
                mProgressLabel.alpha = 1f;
                mProgressLabel.text = XmlModel.GetLanguage("bigmap_zhanlingzhong");
            }
            else if (value.queue.move_type == 13 || value.queue.move_type == 21 ||
                     value.queue.move_type == 26 || value.queue.move_type == 31 ||
                     value.queue.move_type == 36)
            {
                // These move types show the icon and destination only, with no progress bar and no
                // speed button.
                mIcon.spriteName = xmlMovebasc.move_photo;
                mIcon.MakePixelPerfect();
                mIconLabel.text = xmlMovebasc.move_name;
                mText.text = GetText(value, XmlModel.GetLanguage("bigmap_mudidi"), 2);

                mSpeed.gameObject.SetActive(false);
                mProgressBar.gameObject.SetActive(false);
            }
            else
            {
                // Any other move type is a timed march with a yellow bar, a remaining-time label
                // and a speed button. A returning march uses the _2 icon, the return caption and
                // its start coordinates. An outgoing march uses the _1 icon and its destination.
                if (value.isReturn)
                {
                    mIcon.spriteName = xmlMovebasc.move_photo + "_2";
                    mIcon.MakePixelPerfect();
                    mIconLabel.text = string.Format(XmlModel.GetLanguage("bigmap_fanhui"), xmlMovebasc.move_name);
                    mText.text = GetText(value, XmlModel.GetLanguage("bigmap_chufadi"), 1);
                    mRecall.gameObject.SetActive(false);
                    mRecall.gameObject.SetActive(false);
                }
                else
                {
                    mIcon.spriteName = xmlMovebasc.move_photo + "_1";
                    mIcon.MakePixelPerfect();
                    mIconLabel.text = xmlMovebasc.move_name;
                    mText.text = GetText(value, XmlModel.GetLanguage("bigmap_mudidi"), 2);
                }

                mSpeed.gameObject.SetActive(true);
                mProgressBar.gameObject.SetActive(true);
                mProgressSprite.spriteName = "yellow_bar";
                mProgressSprite.width = 450;
                mProgressSprite.height = 30;
                mProgressType = 0;
                mProgressLabel.alpha = 1f;
                // The first fill is set directly, without a tween, so the bar does not animate
                // from the previous row's value.
                UpdateProgress(false);
                enabled = true;
            }
        }
    }

    /// <summary>
    /// Runs only while enabled. Time accumulates, and each full second refreshes the bar with a
    /// tween. Subtracting 1 instead of resetting keeps the fraction, so 1.3 s carries over as 0.3
    /// s.
    /// </summary>
    private void Update()
    {
        mDeltaTime += Time.deltaTime;

        if (mDeltaTime >= 1f)
        {
            mDeltaTime -= 1;
            UpdateProgress(true);
        }
    }

    /// <summary>
    /// Elapsed time is now minus stime, plus reduce_time and callbackTime, measured against the
    /// span etime minus stime. For example, stime 1000, etime 1600, now 1300 and no reductions give
    /// elapsed 300, total 600, progress 0.5 and 300 seconds left. Once the time left reaches 0, the
    /// component disables itself, which stops Update.
    /// </summary>
    private void UpdateProgress(bool tween)
    {
        BigMapArmyQueueListValue value = mData as BigMapArmyQueueListValue;

        int elapsedTime = (int)TimeHelper.ticks - value.queue.stime + value.queue.reduce_time + value.queue.callbackTime;
        int totalTime = value.queue.etime - value.queue.stime;
        float progress = (float)elapsedTime / totalTime;
        int remainTime = Mathf.Max(0, totalTime - elapsedTime);

        // With tween, UITweenBar moves the bar to the new value over one second, which matches the
        // Update interval. Without tween, the tween component is disabled so it cannot overwrite
        // the value set directly.
        if (tween)
        {
            UITweenBar.Begin(mProgressBar, progress, 1f, 0, null);
        }
        else
        {
            UITweenBar bar = mProgressBar.GetComponent<UITweenBar>();

            if (bar != null)
            {
                bar.enabled = false;
            }

            mProgressBar.value = progress;
        }

        if (mProgressType == 0)
        {
            mProgressLabel.text = XmlModel.GetLanguage("bigmap_shengyushijian") + TimeHelper.GetString(remainTime);
        }
        else if (mProgressType == 1)
        {
            mProgressLabel.text = XmlModel.GetLanguage("bigmap_caijishijian") + TimeHelper.GetString(remainTime);
        }
        else
        {
            // In amount mode, supermines (18) use collectTotal, and other collection uses the
            // smaller of resCurNum and collectTotal. The shown amount is total times progress,
            // rounded up. So a total of 1000 shows 250/1000 at progress 0.25 and 251/1000 at
            // 0.2501.
            int total = value.queue.move_type == 18 ? value.queue.collectTotal : Mathf.Min(value.queue.resCurNum, value.queue.collectTotal);
            int curr = Mathf.CeilToInt(total * progress);
            mProgressLabel.text = XmlModel.GetLanguage("bigmap_caijiliang") + curr + "/" + total;
        }

        if (remainTime == 0)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Runs one label cycle for the given mode: fade in over 2 s, wait 1 s, fade out over 2 s, then
    /// restart with the negated mode and refresh the text. Starting with 1 alternates between
    /// collection time (1) and amount (-1). Each callback is added as one-shot, and the newest
    /// tween is stored in mProgressTween so CommitData can break the chain.
    /// </summary>
    private void SwapProgress(int type)
    {
        mProgressType = type;
        mProgressTween = TweenAlpha.Begin(mProgressLabel.gameObject, 2f, 1f);
        mProgressTween.delay = 0f;
        EventDelegate.Add(mProgressTween.onFinished, () =>
        {
            mProgressTween = TweenAlpha.Begin(this.mProgressLabel.gameObject, 2f, 0f);
            mProgressTween.delay = 1f;
            EventDelegate.Add(mProgressTween.onFinished, () =>
            {
                this.SwapProgress(-type);
                this.UpdateProgress(true);
            }, true);
        }, true);
    }

    /// <summary>
    /// Picks the target name from the move type. The queue's ename is used for types 2 and 3, the
    /// 13/21/26/31/36 group, and type 1 without a resource. A resource name is used for types 4 and
    /// 7 and for type 1 with a resource. Type 5 gets a monster name, and the 11–15 group uses
    /// BigMapHelper.GetGroundName(1). Each numbered four-type group gets one of XmlLittleWonder
    /// records 1 to 4, and 17 and 18 get a supermine name. Any other type gives an empty string.
    /// </summary>
    private string GetName(BigMapArmyQueueListValue value)
    {
        if (value.queue.move_type == 2 ||
            value.queue.move_type == 3 ||
            value.queue.move_type == 13 ||
            value.queue.move_type == 21 ||
            value.queue.move_type == 26 ||
            value.queue.move_type == 31 ||
            value.queue.move_type == 36 ||
            (value.queue.move_type == 1 && value.queue.res_id == 0))
        {
            return value.queue.ename;
        }
        else if (value.queue.move_type == 4 ||
                 (value.queue.move_type == 1 && value.queue.res_id != 0) ||
                 value.queue.move_type == 7)
        {
            XmlResources resource = XmlModel.Get<XmlResources>(value.queue.res_id);
            return resource != null ? resource.res_name : string.Empty;
        }
        else if (value.queue.move_type == 5)
        {
            XmlResourcesMonster resource = XmlModel.Get<XmlResourcesMonster>(value.queue.monsterId);
            return resource != null ? resource.enemy_name : string.Empty;
        }
        else if (value.queue.move_type == 11 || value.queue.move_type == 12 || value.queue.move_type == 14 || value.queue.move_type == 15)
        {
            return BigMapHelper.GetGroundName(1);
        }
        else if (value.queue.move_type == 19 || value.queue.move_type == 20 || value.queue.move_type == 22 || value.queue.move_type == 23)
        {
            XmlLittleWonder building = XmlModel.Get<XmlLittleWonder>(1);
            return building.lwonder_name;
        }
        else if (value.queue.move_type == 24 || value.queue.move_type == 25 || value.queue.move_type == 27 || value.queue.move_type == 28)
        {
            XmlLittleWonder building = XmlModel.Get<XmlLittleWonder>(2);
            return building.lwonder_name;
        }
        else if (value.queue.move_type == 29 || value.queue.move_type == 30 || value.queue.move_type == 32 || value.queue.move_type == 33)
        {
            XmlLittleWonder building = XmlModel.Get<XmlLittleWonder>(3);
            return building.lwonder_name;
        }
        else if (value.queue.move_type == 34 || value.queue.move_type == 35 || value.queue.move_type == 37 || value.queue.move_type == 38)
        {
            XmlLittleWonder building = XmlModel.Get<XmlLittleWonder>(4);
            return building.lwonder_name;
        }
        else if (value.queue.move_type == 17 || value.queue.move_type == 18)
        {
            XmlSupermine supermine = XmlModel.Get<XmlSupermine>(value.queue.res_id);
            return supermine == null ? string.Empty : supermine.name;
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds the two-line row text. The first line holds the title, target name and coordinates,
    /// and the second holds the army size with thousands separators. Type 1 uses the start point
    /// (sx, sy); any other type uses the end point (ex, ey).
    /// </summary>
    private string GetText(BigMapArmyQueueListValue value, string title, int type)
    {
        if (type == 1)
        {
            return title + GetName(value) + "(X:" + value.queue.sx + " Y:" + value.queue.sy + ")\n" + XmlModel.GetLanguage("bigmap_guimo") + value.queue.army_num.ToString("N0");
        }
        else
        {
            return title + GetName(value) + "(X:" + value.queue.ex + " Y:" + value.queue.ey + ")\n" + XmlModel.GetLanguage("bigmap_guimo") + value.queue.army_num.ToString("N0");
        }
    }

    /// <summary>
    /// Each click handler only plays the button sound and forwards an action name with the row
    /// data. The list owner decides what each action does.
    /// </summary>
    private void OnClickGoto()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Goto", mData);
    }

    private void OnClickReturn()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Return", mData);
    }

    private void OnClickRecall()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Recall", mData);
    }

    private void OnClickSpeed()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Speed", mData);
    }

    private void OnClickDetail()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Detail", mData);
    }
}
