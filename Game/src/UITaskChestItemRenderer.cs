/*
 * Renders a daily-task chest whose sprite shows not-yet-earned, claimable or claimed, greyed with
 * a lock and an open-level tip when locked. Clicking the chest raises GetReward with the chest
 * data, but only while the lock isn't shown.
 */
using UnityEngine;

/// <summary>
/// 每日任务宝箱，渲染
/// </summary>
public class UITaskChestItemRenderer : UIItemRenderer
{
    /// <summary>
    /// 未获得
    /// </summary>
    private const string FRAME_NO_GET = "noget";
    /// <summary>
    /// 可获得
    /// </summary>
    private const string FRAME_CAN_GET = "canget";
    /// <summary>
    /// 已获得
    /// </summary>
    private const string FRAME_GOT = "got";
    /// <summary>
    /// 大小
    /// </summary>
    private const float SCALE = 1.5f;

    /// <summary>
    /// 宝箱精灵
    /// </summary>
    [Tooltip("宝箱精灵")]
    [SerializeField]
    private UISprite mChest;
    /// <summary>
    /// 宝箱锁物体
    /// </summary>
    [SerializeField]
    [Tooltip("宝箱锁物体")]
    private GameObject mLock;
    /// <summary>
    /// 提示标签
    /// </summary>
    [SerializeField]
    [Tooltip("开放等级提示标签")]
    private UILabel mLbOpenTip;

    protected override void Start()
    {
        UIEventListener.Get(mChest.gameObject).onClick = OnGetReward;
        base.Start();
    }

    protected override void CommitData()
    {
        CastleChestTaskValue data = mData as CastleChestTaskValue;
        // Claimed takes priority; otherwise isCanGet chooses between the claimable and
        // not-yet-earned frames.
        if (data.isGet)
        {
            mChest.spriteName = FRAME_GOT;
        }
        else
        {
            if (!data.isCanGet)
            {
                mChest.spriteName = FRAME_NO_GET;
            }
            else
            {
                mChest.spriteName = FRAME_CAN_GET;
            }
        }
        // Resets the sprite to its native size before the fixed 1.5 scale, so each frame is
        // enlarged from its own size.
        mChest.MakePixelPerfect();
        mChest.transform.localScale = new Vector3(SCALE, SCALE);
        bool isLock = data.isNotOpen;
        mChest.color = !isLock ? ColorConfig.White : ColorConfig.Gray;
        mLock.SetActive(isLock);
        mLbOpenTip.gameObject.SetActive(isLock);
        mLbOpenTip.text = string.Format(XmlModel.GetLanguage("task_chest_open"), data.open_lv);
    }

    /// <summary>
    /// 点击领取奖励
    /// </summary>
    /// <param name="go">宝箱</param>
    private void OnGetReward(GameObject go)
    {
        // The lock object doubles as the click guard, so a locked chest plays no sound and sends
        // nothing.
        if (!mLock.activeInHierarchy)
        {
            AudioManager.PlayButtonSound();
            eventHandler("GetReward", mData);
        }
    }
}
