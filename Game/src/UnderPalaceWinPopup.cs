/*
 * Shows the result of a won palace battle. Start looks up the labels and the close button, and
 * CommitData writes the result text and a reward list built as in the loss popup. SetData stores
 * the data and calls CommitData directly, which runs Start first if needed. Closing shows the city
 * again, tells the model the run is finished, destroys the parent object and sets the global win
 * flag.
 */
using UnityEngine;

public class UnderPalaceWinPopup : UIAutoCommitBehaviour
{

    /// <summary>
    /// 陵墓数据模型
    /// </summary>
    private UnderPalaceModel mModel;

    /// <summary>
    /// 宫殿数据
    /// </summary>
    private UnderPalaceLoseData mData;

    /// <summary>
    /// 胜利展示label
    /// </summary>
    private UILabel mLblWin;
    /// <summary>
    /// 奖励展示label
    /// </summary>
    private UILabel mLblShow;

    /// <summary>
    /// 奖励label
    /// </summary>
    private UILabel mLblReward;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton mBtnClose;

    /// <summary>
    /// 奖励label
    /// </summary>
    private UILabel mLblAward;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<UnderPalaceModel>();

        mLblWin = UnityHelper.GetLabel(transform, "winShow");
        mLblShow = UnityHelper.GetLabel(transform, "awardShow");
        mLblShow.text = XmlModel.GetLanguage("family_bossAwardTitle");
        // mLblShow and mLblReward look up the same "awardShow" child, so the reward list written
        // in CommitData replaces the title set just above.
        mLblReward = UnityHelper.GetLabel(transform, "awardShow");
        mLblAward = UnityHelper.GetLabel(transform, "award");
        mLblAward.text = XmlModel.GetLanguage("under_won");
        mBtnClose = UnityHelper.GetButton(transform, "close");
        mBtnClose.onClick.Add(new EventDelegate(Close));
        mBtnClose.GetLabel("Label").text = XmlModel.GetLanguage("arena_close");
        base.Start();
    }

    protected override void CommitData()
    {
        // SetData can call CommitData before Unity runs Start, so the labels are looked up here
        // first when needed.
        if (!mIsStart)
        {
            Start();
        }
        if (mData != null)
        {
            // The result text is read from the lose field of the shared data type.
            mLblWin.text = mData.lose;

            string str = string.Empty;
            if (mData.rewardValue != null && mData.rewardValue.Length > 0)
            {
                foreach (var a in mData.rewardValue)
                {
                    var xml = XmlModel.Get<XmlEquip>(a.bid);
                    if (xml != null)
                    {
                        str += xml.item_name + " x " + a.num + "\n";
                    }
                }
            }
            mLblReward.text = str;
        }
    }

    public void SetData(UnderPalaceLoseData data)
    {
        mData = data;
        CommitData();
    }
    /// <summary>
    /// 关闭当前界面
    /// </summary>
    private void Close()
    {
        ModuleManager.City.SetActive(true);
        // Close uses mData.mausoleum_id, so SetData must have been called before the button is
        // pressed.
        mModel.FinishThisBattle(mData.mausoleum_id);
        // The parent object is destroyed, not just this one, so the popup sits under its own
        // container.
        GameObject.Destroy(transform.parent.gameObject);
        ModelManager.GetModel<GlobalModel>().underWinFlag = 1;
    }
}
