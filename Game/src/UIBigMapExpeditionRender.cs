/*
 * One soldier-type row of the expedition panel, where a slider maps a fraction of the available
 * troops to a chosen count. The ±0.05 buttons and dragging both move the slider. OnChangeSlider
 * rounds data.num × slider up and raises "Change" with this render when the count differs. The
 * Value setter lets the panel set a count by moving the slider, and Weight is the per-soldier
 * carry value read from the training table in CommitData.
 */
using UnityEngine;

public class UIBigMapExpeditionRender : UIItemRenderer {
    private UISprite    mHeadBG;
    private UISprite    mHeadIcon;
    private UISlider    mSlider;
    private UISprite    mCareerIcon;
    private UILabel     mCareerLabel;
    private UILabel     mCount;

    private int         mValue;
    private int         mWeight;

    protected override void Start() {
        // The Value setter can call Start before Unity does, so a second call returns early.
        if (mIsStart) {
            return;
        }

        mHeadBG         = UnityHelper.GetSprite(transform, "Head");
        mHeadIcon       = UnityHelper.GetSprite(transform, "Head/Icon");
        mSlider         = UnityHelper.Get<UISlider>(transform, "Slider");
        mCareerIcon     = UnityHelper.GetSprite(transform, "Career");
        mCareerLabel    = UnityHelper.GetLabel(transform, "Career/Label");
        mCount          = UnityHelper.GetLabel(transform, "Count/Label");
        mCount.text     = mValue.ToString("N0");

        UIButton btnIncrease    = UnityHelper.GetButton(transform, "Slider/Increase");
        UIButton btnReduce      = UnityHelper.GetButton(transform, "Slider/Reduce");

        EventDelegate.Add(btnIncrease.onClick, OnClickIncrease);
        EventDelegate.Add(btnReduce.onClick, OnClickReduce);
        EventDelegate.Add(mSlider.onChange, OnChangeSlider);

        base.Start();
    }

    protected override void CommitData() {
        ArenaSoldierValue       soldier         = mData as ArenaSoldierValue;
        XmlSTrain               train           = XmlModel.Get<XmlSTrain>(soldier.id);

        mCareerIcon.spriteName                  = train.s_type.ToString();
        mCareerLabel.text                       = train.name;
        mHeadBG.spriteName                      = "headIcon" + (train.s_lv + 1);
        mHeadIcon.spriteName                    = train.photo;
        // Read through Weight by the panel to total the carry load.
        mWeight                                 = train.s_weight;
    }
    
    private void OnClickIncrease() {
        AudioManager.PlayButtonSound();
        // Each press moves the slider 5% of the available troops, e.g. 20 of 400.
        mSlider.value               += 0.05f;
    }

    private void OnClickReduce() {
        AudioManager.PlayButtonSound();
        mSlider.value               -= 0.05f;
    }

    private void OnChangeSlider() {
        ArenaSoldierValue data          = mData as ArenaSoldierValue;
        if (data != null) {
            // Rounds up, e.g. 333 troops at 0.5 gives 167.
            int num                     = Mathf.CeilToInt(data.num * mSlider.value);

            if (mValue != num) {
                mValue                  = num;
                mCount.text             = mValue.ToString("N0");
            
                // The screen is told only when the count actually changes, by a drag or by Value.
                eventHandler("Change", this);
            }
        }
    }
    
    public int Value {
        get {
            return mValue;
        }
        // Moves the slider. mValue is set after the slider moves, so OnChangeSlider still sees
        // the old count and notifies the screen, whose troop totals (Quick, Clear) rest on it.
        set {
            if (mValue != value) {
                if (!mIsStart) {
                    Start();
                }

                ArenaSoldierValue data  = mData as ArenaSoldierValue;
                // Converts the count back to a slider fraction, e.g. 100 of 400 gives 0.25.
                float sliderValue       = (float)value / data.num;
                mSlider.value           = sliderValue;
                mCount.text             = value.ToString("N0");

                mValue                  = value;
            }
        }
    }

    public int Weight {
        get {
            return mWeight;
        }
    }
}
