/*
 * Implements the dialog for transporting resources to another player. UIBigMapTransportation binds
 * one UIBigMapTransportRender slider per resource under its grid, and each slider's maximum is
 * what the user holds. Every slider change calls OnChangeResource, which clamps that slider so the
 * sum stays within a level-based limit and refreshes the tax and total labels. Travel time comes
 * from BigMapHelper and is recalculated when the model reports a speed bonus. Confirm sends the
 * per-resource amounts to the model, and a successful queue closes the dialog.
 */
using UnityEngine;

public class UIBigMapTransportRender : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mCount;
    private UISlider mSlider;
    private int mMaxValue;
    private int mValue;

    /// <summary>
    /// The mIsStart check lets Initialize run this setup before Unity calls Start. base.Start is
    /// called last.
    /// </summary>
    protected override void Start()
    {
        if (!mIsStart)
        {
            mIcon = UnityHelper.GetSprite(transform, "Head/Icon");
            mName = UnityHelper.GetLabel(transform, "Name");
            mCount = UnityHelper.GetLabel(transform, "Count/Label");
            mSlider = UnityHelper.Get<UISlider>(transform, "Slider");

            UIButton increase = UnityHelper.GetButton(transform, "Slider/Increase");
            UIButton reduce = UnityHelper.GetButton(transform, "Slider/Reduce");

            EventDelegate.Add(increase.onClick, OnClickIncrease);
            EventDelegate.Add(reduce.onClick, OnClickReduce);
            EventDelegate.Add(mSlider.onChange, OnChangeValue);

            base.Start();
        }
    }

    private void OnClickIncrease()
    {
        AudioManager.PlayButtonSound();

        // Increase moves the slider only when there is something to send. Each click adds 5% of
        // the maximum.
        if (mMaxValue > 0f)
        {
            mSlider.value += 0.05f;
        }
    }

    private void OnClickReduce()
    {
        AudioManager.PlayButtonSound();
        mSlider.value += -0.05f;
    }

    /// <summary>
    /// Converts the slider position to an amount, rounded up, so a maximum of 1000 at 0.05 gives
    /// 50. It then reports the change to the dialog, which may clamp the amount back through Value.
    /// </summary>
    private void OnChangeValue()
    {
        mValue = Mathf.CeilToInt(mMaxValue * mSlider.value);
        mCount.text = StringHelper.FormatNumber(mValue);
        onTrigger("Change", this);
    }

    public void Initialize()
    {
        if (!mIsStart)
        {
            Start();
        }
    }

    /// <summary>
    /// Setting the maximum resets the slider to 0 and disables it when the maximum is 0.
    /// </summary>
    public int MaxValue
    {
        set
        {
            mMaxValue = value;
            mSlider.value = 0f;
            mSlider.enabled = mMaxValue > 0;
        }
    }

    public int Value
    {
        get
        {
            return mValue;
        }
        // Positions the slider from an amount; for example, 250 of a maximum of 1000 sets it to
        // 0.25. A value equal to the current one is ignored.
        set
        {
            if (mValue != value)
            {
                float percentage = (float)value / mMaxValue;
                mSlider.value = percentage;
                mCount.text = StringHelper.FormatNumber(value);
                mValue = value;
            }
        }
    }

    /// <summary>
    /// Takes an XmlEquip id and shows that item's name and icon.
    /// </summary>
    public int Data
    {
        set
        {
            XmlEquip equip = XmlModel.Get<XmlEquip>(value);
            mName.text = equip.item_name;
            mIcon.spriteName = equip.item_icon;
        }
    }
}

public class UIBigMapTransportation : UIScriptBehaviour
{
    private UILabel mGrain;
    private UILabel mIron;
    private UILabel mWood;
    private UILabel mMithral;
    private UILabel mGold;
    private UISprite mIcon;
    private UILabel mNickname;
    private UILabel mTax;
    private UILabel mTaxValue;
    private UILabel mTransValue;
    private UILabel mMoveTime;
    private UILabel mTimeAttribute;
    private UIBigMapTransportRender[] mRenders;
    /// <summary>
    /// The sum of all slider amounts, which OnChangeResource keeps at or below mMaxValue.
    /// </summary>
    private int mCurrntValue;
    private int mMaxValue;
    private float mTaxRatio;
    private BigMapModel mModel;

    protected override void Start()
    {
        Transform panel = UnityHelper.GetObject(transform, "Canvas").transform;
        mGrain = UnityHelper.GetLabel(panel, "Resource/Grain/Label");
        mIron = UnityHelper.GetLabel(panel, "Resource/Iron/Label");
        mWood = UnityHelper.GetLabel(panel, "Resource/Wood/Label");
        mMithral = UnityHelper.GetLabel(panel, "Resource/Mithral/Label");
        mGold = UnityHelper.GetLabel(panel, "Resource/Gold/Label");
        mIcon = UnityHelper.GetSprite(panel, "Icon/Sprite");
        mNickname = UnityHelper.GetLabel(panel, "Icon/Name");
        mTax = UnityHelper.GetLabel(panel, "Info/Tax");
        mTaxValue = UnityHelper.GetLabel(panel, "Info/TaxValue");
        mTransValue = UnityHelper.GetLabel(panel, "Info/TransValue");
        mMoveTime = UnityHelper.GetLabel(panel, "MoveTime/Label");
        mTimeAttribute = UnityHelper.GetLabel(panel, "MoveTime/Addition");

        UserValue user = GlobalModel.GetUser();
        GameObject root = UnityHelper.GetObject(panel, "ScrollView/Grid");
        // The values and indexes arrays are paired with the renders by position. The i-th slider
        // gets the i-th amount as its maximum and the i-th id as its item, and Confirm relies on
        // the same order for its field names.
        int[] values = { user.grain, user.iron, user.wood, user.mithral, user.silver };
        int[] indexes = { 27, 29, 28, 30, 2 };

        mRenders = root.GetComponentsInChildren<UIBigMapTransportRender>();

        for (int i = 0; i < mRenders.Length; i++)
        {
            mRenders[i].Initialize();
            mRenders[i].Data = indexes[i];
            mRenders[i].MaxValue = values[i];
            mRenders[i].onTrigger = OnChangeResource;
        }

        mModel = ModelManager.GetModel<BigMapModel>();
        mModel.AddObserver("AddResourceQueueSucceed", OnAddQueueSucceed);
        mModel.AddObserver("GetAdditionSucceed", OnGetAdditionSucceed);
        // Requests the speed bonus. The reply arrives at OnGetAdditionSucceed, and both observers
        // are removed in OnDestroy.
        mModel.DoGetAddition();

        UIButton confirm = UnityHelper.GetButton(panel, "Confirm");
        UIButton close = UnityHelper.GetButton(panel, "btnClose");

        EventDelegate.Add(confirm.onClick, OnClickConfirm);
        EventDelegate.Add(close.onClick, OnClickClose);
        UnityHelper.SetLabelText(panel, "Title/Label", "bigmap_title6");
        UnityHelper.SetLabelText(panel, "Info/Info", "bigmap_yunshuliang");
        UnityHelper.SetLabelText(panel, "Confirm/Label", "bigmap_yunshu");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapInfoListValue value = mData as BigMapInfoListValue;
        UserValue user = GlobalModel.GetUser();

        mGrain.text = StringHelper.FormatNumber(user.grain);
        mIron.text = StringHelper.FormatNumber(user.iron);
        mWood.text = StringHelper.FormatNumber(user.wood);
        mMithral.text = StringHelper.FormatNumber(user.mithral);
        mGold.text = StringHelper.FormatNumber(user.silver);
        mIcon.spriteName = "h" + value.userInfo.avatarID;
        mNickname.text = "Lv." + value.userInfo.level + " " + value.userInfo.nickname;
        mCurrntValue = 0;
        // The total carrying limit is 50000 per user level, so a level 10 user can send 500,000.
        mMaxValue = user.level * 50000;
        // Tax is 20% plus 1% for every two levels of difference, capped at 50%. The halving uses
        // integer division, so a difference of 7 gives 3 and a tax of 23%. A difference of 60 or
        // more reaches the cap.
        mTaxRatio = Mathf.Min(0.5f, 0.2f + Mathf.Abs(value.userInfo.level - user.level) / 2 * 0.01f);
        mTax.text = XmlModel.GetLanguage("bigmap_yunshushui") + mTaxRatio.ToString("P0");

        // Shows the base travel time with a 0% bonus until OnGetAdditionSucceed replaces it.
        int time = BigMapHelper.GetMoveTime(value.x, value.y, 3);
        mMoveTime.text = TimeHelper.GetStringWithoutHour(time);
        mTimeAttribute.text = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), "0%");

        UpdateInfo();
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("AddResourceQueueSucceed", OnAddQueueSucceed);
            mModel.RemoveObserver("GetAdditionSucceed", OnGetAdditionSucceed);
        }
    }

    private void UpdateInfo()
    {
        // The tax shown is the current total times the ratio, so 100,000 at 23% shows -23,000.
        mTaxValue.text = "-" + (mCurrntValue * mTaxRatio).ToString("N0");
        mTransValue.text = mCurrntValue.ToString("N0") + "/" + mMaxValue.ToString("N0");
    }

    private void OnAddQueueSucceed(object data)
    {
        this.OnClickClose();
    }

    private void OnGetAdditionSucceed(object data)
    {
        BigMapAdditionValue value = data as BigMapAdditionValue;
        BigMapInfoListValue info = mData as BigMapInfoListValue;

        // techSpeed is in thousandths. A value of 250 divides the travel time by 1.25, so 100 s
        // becomes 80 s, and the label shows 250/10 = 25%.
        float time = BigMapHelper.GetMoveTime(info.x, info.y, 3) / (1f + value.techSpeed / 1000f);
        mMoveTime.text = TimeHelper.GetStringWithoutHour((int)time);
        mTimeAttribute.text = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), (value.techSpeed / 10) + "%");
    }

    /// <summary>
    /// Recomputes the total from every other slider, then clamps the changed slider to what is
    /// left. For example, with a limit of 100,000, others at 80,000 and the sender asking for
    /// 30,000, only 20,000 remains. The sender is set back to 20,000 and the total becomes 100,000.
    /// </summary>
    private void OnChangeResource(string type, object data)
    {
        UIBigMapTransportRender sender = data as UIBigMapTransportRender;
        mCurrntValue = 0;

        int add = sender.Value;

        //count current value
        for (int i = 0; i < mRenders.Length; i++)
        {
            if (mRenders[i] != sender && mRenders[i].Value > 0)
            {
                mCurrntValue += mRenders[i].Value;
            }
        }

        //if values out of maximum, change current.
        int remain = mMaxValue - mCurrntValue;

        if (add > remain)
        {
            // The floor of 0 keeps the sender from being set below zero when nothing remains.
            add = Mathf.Max(0, remain);
            sender.Value = add;
        }

        mCurrntValue += add;
        UpdateInfo();
    }

    private void OnClickConfirm()
    {
        AudioManager.PlayButtonSound();

        // When nothing is selected, a tip is shown and no request is sent.
        if (mCurrntValue == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips11"), null, 1.5f, 888);
            return;
        }

        BigMapInfoListValue value = mData as BigMapInfoListValue;
        string[] types = { "food", "iron", "wood", "silver", "gold" };
        ASObject info = new ASObject();
        info["targetUserId"] = value.userInfo.userId;

        // Each render's amount is stored under the field name at the same index.
        for (int i = 0; i < mRenders.Length; i++)
        {
            info[types[i]] = mRenders[i].Value;
        }

        mModel.DoAddResourceQueue(info);
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
