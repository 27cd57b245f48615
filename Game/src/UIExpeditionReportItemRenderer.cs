/*
 * Renders one report row from a MapViderData. Start caches the labels, fills the fixed captions
 * from the language table and wires the button. CommitData writes the level, nickname and power,
 * and a Btn click raises 'check' through eventHandler with the row's data.
 */
using UnityEngine;

public class UIExpeditionReportItemRenderer : UIItemRenderer
{
    private UISprite mSprBack;
    private UILabel mLblName;
    private UILabel mLblPowerTitle;
    private UILabel mLblPower;
    private UILabel mLblLevel;
    private UILabel mLblCheck;

    private UIButton mBtn;

    public UIExpeditionReportItemRenderer()
    {
    }

    protected override void Start()
    {
        mSprBack = UnityHelper.GetSprite(transform, "BackGround");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblPowerTitle = UnityHelper.GetLabel(transform, "PowerTitle");
        mLblPower = UnityHelper.GetLabel(transform, "Power");
        mLblLevel = UnityHelper.GetLabel(transform, "Level");
        mLblCheck = UnityHelper.GetLabel(transform, "Btn/Label");
        mLblPowerTitle.text = XmlModel.GetLanguage("expedition_reportPower");
        mLblCheck.text = XmlModel.GetLanguage("family_bossRankFormation");
        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickCheck);
        base.Start();
    }

    void OnClickCheck()
    {
        eventHandler.Invoke("check", mData);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            MapViderData value= mData as MapViderData;
            // Even indexes hide the background and odd ones show it, so rows alternate; index 3,
            // for example, shows it.
            if (value.index % 2 == 0)
            {
                mSprBack.gameObject.SetActive(false);
            }
            else
            {
                mSprBack.gameObject.SetActive(true);
            }
            mLblLevel.text = "Lv." + value.value.level;
            mLblName.text = value.value.NickName;
            // The N0 format groups digits and drops decimals according to the current culture.
            mLblPower.text = value.value.Power.ToString("N0");
        }
    }
}
