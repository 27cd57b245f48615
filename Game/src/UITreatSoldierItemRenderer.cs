/*
 * Shows one soldier entry with a treat button: CommitData fills the name, icon, level background
 * and a localized count, and a button click reports "TreatPopup" with the entry's data to the
 * owning list through eventHandler.
 */
using UnityEngine;

public class UITreatSoldierItemRenderer : UIItemRenderer
{
    #region inspector

    [Tooltip("士兵名")]
    [SerializeField]
    private UILabel mLbName;

    [Tooltip("士兵图标")]
    [SerializeField]
    private UISprite mSoldier;

    [SerializeField]
    [Tooltip("兵种背景")]
    private UISprite mBackground;

    [SerializeField]
    [Tooltip("士兵数量")]
    private UILabel mLbNum;

    #endregion inspector

    protected override void Start()
    {
        var btnTreat = UnityHelper.GetButton(transform, "btnTreat");
        EventDelegate.Add(btnTreat.onClick, OnClickSoldier);

        var lbTreat = UnityHelper.GetLabel(btnTreat, "Label");
        lbTreat.text = XmlModel.GetLanguage("arena_treat");

        base.Start();
    }

    protected override void CommitData()
    {
        var soldier = mData as ArenaTrainSoldierValue;
        mLbName.text = soldier.xml.name;
        mSoldier.spriteName = soldier.xml.photo;
        mBackground.spriteName = soldier.LevelBackground;
        // "N0" adds digit grouping and no decimals, so 12345 shows as "12,345" under an English
        // culture.
        mLbNum.text = string.Format(XmlModel.GetLanguage("arena_treat_num"), soldier.data.num.ToString("N0"));
    }

    private void OnClickSoldier()
    {
        AudioManager.PlayButtonSound();
        // The click is dropped silently when no list has assigned eventHandler.
        if (eventHandler != null)
        {
            eventHandler("TreatPopup", mData as ArenaTrainSoldierValue);
        }
    }
}
