/*
 * Drives two progress bars with their labels. Widget lookups happen lazily in Initialize, called
 * by Start or by SetData, whichever comes first. SetData sets both ratios and both texts, and
 * switches the foreground alpha tween on or off.
 */
using UnityEngine;

public class CampProgressBarComponent : Script
{
    UIProgressBar mAminProgress;

    UIProgressBar mProgress;

    UILabel mLblAminProgress;

    UILabel mLblShow;

    UISprite mSpBg;

    TweenAlpha mTween;

    /// <summary>
    /// Ensures the lookups run once, even when SetData is called before Start.
    /// </summary>
    bool mIsInitialize;

    protected override void Start()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
        base.Start();
    }

    protected void Initialize()
    {
        mAminProgress = UnityHelper.Get<UIProgressBar>(base.transform, "progressBar1");
        mProgress = UnityHelper.Get<UIProgressBar>(base.transform, "progressBar2");
        mLblAminProgress = UnityHelper.GetLabel(mAminProgress, "Label");
        mLblShow = UnityHelper.GetLabel(base.transform, "Label");
        mTween = UnityHelper.Get<TweenAlpha>(mProgress, "Foreground");
        mSpBg = UnityHelper.GetSprite(mProgress, "Foreground");
        mIsInitialize = true;
    }

    public void SetData(float progeressNum1, float progeressMaxNum1, float progeressNum2, float progeressMaxNum2, string str1, string str2, bool isAnim)
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
        // Each bar gets a plain ratio; for example, 30 of 120 gives 0.25. This is float division,
        // so a max of 0 gives infinity or NaN.
        mAminProgress.value = progeressNum1 / progeressMaxNum1;
        mProgress.value = progeressNum2 / progeressMaxNum2;
        mLblShow.text = str1;
        mLblAminProgress.text = str2;
        if (isAnim)
        {
            mTween.enabled = true;
        }
        else
        {
            // Stopping the tween leaves alpha wherever it stopped, so it is reset to fully opaque.
            mTween.enabled = false;
            this.mSpBg.alpha = 1f;
        }
    }
}
