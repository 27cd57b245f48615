/*
 * Renders one invite-reward row from an InvideRewardValue: the description, progress toward the
 * row's gold target, the reward text and a claim button. Start caches the widgets and wires the
 * button, and CommitData then pushes the data into them. A click records the row's target in the
 * static NEED_GOLD_NUM and raises a RewardEquip event for the list's handler.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 邀请奖励条目
/// </summary>
public class UIInvideRewardItemRender : UIItemRenderer
{
    /// <summary>
    /// The underlying values are 0, 1 and 2 in this order, because the row state is cast straight
    /// to this type.
    /// </summary>
    public enum ButtonType
    {
        NotGet,
        Get,
        Got
    }
   
    private UILabel mLabel;
    private UIButton mGetRewardBtn;
    private UILabel mGetRewardLb;
    private ButtonType mBtnType;
    /// <summary>
    /// Shared by every row. It holds the gold target of the row clicked last.
    /// </summary>
    public static int NEED_GOLD_NUM;
    /// <summary>
    /// 进度条
    /// </summary>
    private UISlider mProcess;
    private UILabel mLbProcess;

    private UILabel mLbRewardNum;

    protected override void Start()
    {
        //Label
        mLabel = UnityHelper.GetLabel(transform, "lbTitle");
        //buton
        mGetRewardBtn = UnityHelper.GetButton(transform, "button");
        UIEventListener.Get(mGetRewardBtn.gameObject).onClick = OnClickGetReward;
        mGetRewardLb = UnityHelper.GetLabel(transform, "button/label");
        //progerss
        mProcess = UnityHelper.Get<UISlider>(transform, "process");
        mLbProcess = UnityHelper.GetLabel(transform, "process/lbProcess");

        UILabel rewardtip = UnityHelper.GetLabel(transform, "lbRewardTip");
        rewardtip.text = XmlModel.GetLanguage("invide_rewardtip2");

        mLbRewardNum = UnityHelper.GetLabel(transform, "lbRewardTip/num");
        base.Start();
    }

    protected override void CommitData()
    {
        //data source
        InvideRewardValue data = mData as InvideRewardValue;
        //desciption
        StringBuilder sb = new StringBuilder(data.xml.description);
        mLabel.text = sb.ToString();
        //process
        SetProcess(data.xml.need_gold);
        //button
        SetGetRewardBtn(data.state);
        //reward
        SetRewardLabel(data.xml.reward);
    }

    /// <summary>
    /// 进度条表现
    /// </summary>
    /// <param name="needGold"></param>
    private void SetProcess(int needGold)
    {
        // The float cast avoids integer division. With cur 30 and needGold 100, int division would
        // give 0, but this gives 0.3. The label reads 30, then the localized separator, then 100.
        mProcess.value = (float)InvideRewardValue.cur / needGold;
        mLbProcess.text = InvideRewardValue.cur + XmlModel.GetLanguage("invide_rewardprocess") + needGold;
    }

    private void SetRewardLabel(string reward)
    {
        mLbRewardNum.text = reward;
    }

    /// <summary>
    /// Only state Get (1) enables the button. Got (2) also switches to the second text and sets a
    /// black effect colour. NotGet (0) keeps the first text and stays disabled.
    /// </summary>
    private void SetGetRewardBtn(int state)
    {
        mBtnType = (ButtonType)state;
        mGetRewardLb.text = XmlModel.GetLanguage(mBtnType == ButtonType.Got ? "sevenday_getbtn2" : "sevenday_getbtn1");
        if (mBtnType == ButtonType.Got)
        {
            mGetRewardLb.effectColor = new Color(0, 0, 0);
        }
        if (mBtnType != ButtonType.Get)
        {
            mGetRewardBtn.isEnabled = false;
        }
        else
        {
            mGetRewardBtn.isEnabled = true;
        }
    }

    private void OnClickGetReward(GameObject gameObj)
    {
        AudioManager.PlayButtonSound();      
        InvideRewardValue data = mData as InvideRewardValue;
        NEED_GOLD_NUM = data.xml.need_gold;
        
        if (eventHandler != null)
        {
            eventHandler("RewardEquip", NEED_GOLD_NUM);
        }
    }
}
