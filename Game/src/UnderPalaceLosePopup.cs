/*
 * Shows the result of a lost palace battle: a loss text and one line per reward taken from
 * UnderPalaceLoseData. SetData stores the data and calls InvalidNow to refresh the view. The
 * confirm button calls Close(0) and the revive button calls Close(1). Close passes that number to
 * eventHandler and then destroys the popup, so the caller decides what each choice does.
 */
using UnityEngine;

public class UnderPalaceLosePopup : UIAutoCommitBehaviour
{
    private UnderPalaceLoseData mData;

    /// <summary>
    /// 关闭回调
    /// </summary>
    public CloseEventHandler eventHandler;

    /// <summary>
    /// 展示失败label
    /// </summary>
    private UILabel mLblLose;

    /// <summary>
    /// 奖励label
    /// </summary>
    private UILabel mLblReward;

    /// <summary>
    /// 标题label
    /// </summary>
    private UILabel mLblTitle;

    /// <summary>
    /// 复活按钮
    /// </summary>
    private UIButton mBtnReLife;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton mBtnClose;

    protected override void Start()
    {

        mLblLose = UnityHelper.GetLabel(transform, "loseShow");
        mLblTitle = UnityHelper.GetLabel(transform, "awardShow");
        mLblTitle.text = XmlModel.GetLanguage("family_bossAwardTitle");
        mLblReward = UnityHelper.GetLabel(transform, "award");
        mBtnClose = UnityHelper.GetButton(transform, "btnConfirm");
        mBtnClose.onClick.Add(new EventDelegate(() =>
        {
            // 0 means the popup was just closed. The revive button below sends 1.
            Close(0);
        }));
        mBtnClose.GetLabel("Label").text = XmlModel.GetLanguage("tavern_close");
        mBtnReLife = UnityHelper.GetButton(transform, "btnRelife");
        mBtnReLife.onClick.Add(new EventDelegate(()=> {
            Close(1);
        }));
        mBtnReLife.GetLabel("Label").text = XmlModel.GetLanguage("under_relife");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mLblLose.text = mData.lose;

            string str = string.Empty;
            // Rewards whose bid has no XmlEquip entry are left out. For example, two known items
            // give two lines of "name x num".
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
            // With no rewards, the label is set to an empty string.
            mLblReward.text = str;
        }
    }

    public void SetData(UnderPalaceLoseData data)
    {
        mData = data;
        InvalidNow();
    }


    /// <summary>
    /// 关闭当前界面
    /// </summary>
    private void Close(int detail)
    {
        if (eventHandler != null)
        {
            // The handler runs before the destroy call, while this popup still exists.
            eventHandler(detail);
        }
        GameObject.Destroy(gameObject);
    }

}
