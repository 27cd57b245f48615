/*
 * Show loads the picker prefab, adds it as a popup and sets its panel depth, then Initialize wires
 * the slider and the buttons and starts the count at 1. SetValue clamps each new count to 1..max
 * and moves the label and slider to match. OnChangeSlider maps the slider's position back to a
 * count. The static counter goes up in Start and down in Close, so a picker shown while others are
 * open gets a higher depth.
 */
using UnityEngine;

/// <summary>
/// Amount picker for a stack: the slider and the - and + buttons choose a count from 1 to the
/// maximum, and confirm hands that count (an int) to the handler. Either button closes it.
/// </summary>
public class ValueAlert : DisableBehaviour
{
    /// <summary>
    /// Pickers started and not yet closed, shared by every instance; Show adds it to the panel
    /// depth.
    /// </summary>
    private static int mCount = 0;

    private EventHandler mEventHandler;
    private int mMax;
    private int mValue;

    private UISlider mSlider;
    private UILabel mLblValue;

    protected override void Start()
    {
        mCount++;
        base.Start();
    }

    private void Initialize(int max, EventHandler eventHandler)
    {
        mMax = max;
        mEventHandler = eventHandler;

        mLblValue = UnityHelper.GetLabel(transform, "Value");
        mSlider = UnityHelper.Get<UISlider>(transform, "Slider");
        // One step per count, so position k of max - 1 is the count k + 1.
        mSlider.numberOfSteps = mMax;
        EventDelegate.Add(mSlider.onChange, OnChangeSlider);

        EventDelegate.Add(UnityHelper.GetButton(transform, "btnSub").onClick, OnClickSub);
        EventDelegate.Add(UnityHelper.GetButton(transform, "btnAdd").onClick, OnClickAdd);
        UIButton btnYes = UnityHelper.GetButton(transform, "btnYes");
        EventDelegate.Add(btnYes.onClick, OnClickYes);
        UnityHelper.GetLabel(btnYes, "Label").text = XmlModel.GetLanguage("com_confirm");
        UIButton btnNo = UnityHelper.GetButton(transform, "btnNo");
        EventDelegate.Add(btnNo.onClick, OnClickNo);
        UnityHelper.GetLabel(btnNo, "Label").text = XmlModel.GetLanguage("com_cancel");

        SetValue(1);
    }

    private void SetValue(int value)
    {
        // Clamping makes - at 1 and + at max do nothing; e.g. max 5 and value 6 give 5, shown as
        // "5/5".
        mValue = Mathf.Clamp(value, 1, mMax);
        mLblValue.text = mValue + "/" + mMax;
        // With a max of 1 there is only one count and no range to divide by, so the slider stays
        // where it is.
        if (mMax > 1)
        {
            // E.g. max 5 and count 3 give 0.5; OnChangeSlider turns 0.5 back into 3, so the round
            // trip settles.
            mSlider.value = (mValue - 1) / (float)(mMax - 1);
        }
    }

    private void OnChangeSlider()
    {
        if (mMax > 1)
        {
            // E.g. max 5 and slider 0.6 give 1 + round(2.4) = 3.
            SetValue(1 + Mathf.RoundToInt(mSlider.value * (mMax - 1)));
        }
    }

    private void OnClickSub()
    {
        AudioManager.PlayButtonSound();
        SetValue(mValue - 1);
    }

    private void OnClickAdd()
    {
        AudioManager.PlayButtonSound();
        SetValue(mValue + 1);
    }

    private void OnClickYes()
    {
        AudioManager.PlayButtonSound();
        if (mEventHandler != null)
        {
            mEventHandler(mValue);
        }
        Close();
    }

    private void OnClickNo()
    {
        AudioManager.PlayCloseSound();
        Close();
    }

    private void Close()
    {
        PopupManager.RemovePopup(gameObject);
        mCount--;
    }

    public static void Show(int max, EventHandler eventHandler, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtCommon("ValueAlert");
        if (prefab == null)
        {
            return;
        }
        GameObject agent = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(agent, true, true, parent);

        UIPanel panel = agent.GetComponent<UIPanel>();
        // One open picker puts a new one at depth 889, above it.
        panel.depth = 888 + mCount;

        agent.GetComponent<ValueAlert>().Initialize(max, eventHandler);
    }
}
