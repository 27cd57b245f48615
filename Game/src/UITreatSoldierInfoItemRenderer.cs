/*
 * Shows a name and count pair and alternates the background using a static counter that all
 * instances share. Each CommitData advances the counter, hiding the background on even counts and
 * showing it on odd ones. When any instance is destroyed, the counter goes back to zero.
 */
using UnityEngine;

public class UITreatSoldierInfoItemRenderer : UIItemRenderer {

    const int Group = 2;

    #region inspector

    [SerializeField]
    [Tooltip("士兵名")]
    private UILabel mLbName;

    [SerializeField]
    [Tooltip("治疗士兵数量")]
    private UILabel mLbNum;

    [SerializeField]
    [Tooltip("奇数背景")]
    private UISprite mBackground;

    #endregion inspector

    /// <summary>
    /// 排序标记
    /// </summary>
    private static int Index = 0;

    protected override void Start()
    {
        base.Start();
    }

    protected override void CommitData()
    {
        var data = (System.Collections.Generic.KeyValuePair<string, int>)mData;

        mLbName.text = data.Key;
        mLbNum.text = data.Value.ToString();
        // The stripe depends on the order of commits, not on row position.
        mBackground.enabled = !(0 == Index++ % Group);
    }

    protected void OnDestroy()
    {
        Index = 0;
    }
}
