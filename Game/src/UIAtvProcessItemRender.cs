/*
 * Shows one reward marker on the activity progress bar. Start moves the marker left by half its
 * own sprite width, finds its flag, number and light children, and wires the flag's click.
 * CommitData turns the AtvRewardValue's isGet and isCanGet into one of three flag frames plus the
 * light. A click shows a tip, shows a reward preview, or raises a "Click" event, depending on the
 * same two flags.
 */
using UnityEngine;

//
// 进度条奖励icon物件
//
public class UIAtvProcessItemRender : UIItemRenderer
{
    private const string FRAME_NO_GET = "noget";
    private const string FRAME_CAN_GET = "canget";
    private const string FRAME_GOT = "got";
    private const float SCALE = 1.5f;

    private UISprite mFlag;
    private UILabel mNum;
    private GameObject mLight;

    protected override void Start()
    {
        // This centres the marker on its set point. For example, a sprite 60 wide moves 30 units
        // left. Start runs once per object, so the shift is applied once.
        int offSetX = GetComponent<UISprite>().width / 2;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x - offSetX, pos.y, pos.z);

        mFlag = UnityHelper.GetSprite(transform, "flag");
        UIEventListener.Get(mFlag.gameObject).onClick = OnGetReward;
        mNum = UnityHelper.GetLabel(transform, "num");
        mLight = UnityHelper.GetObject(transform, "light");

        base.Start();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected override void CommitData()
    {
        // 奖励
        AtvRewardValue info = mData as AtvRewardValue;

        // The light follows isCanGet alone. An item with both flags true shows the "got" frame
        // with the light still on.
        mLight.SetActive(info.isCanGet);
        mNum.text = info.liveness.ToString();

        if (info.isGet)
        {
            // 已经领取
            mFlag.spriteName = FRAME_GOT;
        }
        else
        {
            // 还未领取, 或者可以领取
            if (!info.isCanGet)
            {
                mFlag.spriteName = FRAME_NO_GET;
            }
            else
            {
                mFlag.spriteName = FRAME_CAN_GET;
            }
        }
        // MakePixelPerfect resets the sprite to the new frame's native size, so the 1.5 scale has
        // to be applied after it each time.
        mFlag.MakePixelPerfect();
        mFlag.transform.localScale = new Vector3(SCALE, SCALE);

    }

    // 领取这个奖励
    private void OnGetReward(GameObject go)
    {
        AudioManager.PlayButtonSound();
        AtvRewardValue info = mData as AtvRewardValue;
        if (info.isGet)
        {
            // SCALE doubles here as the alert delay.
            LabelAlert.Show(XmlModel.GetLanguage("atvdegree_tip_reward"), delay: SCALE, depth: 888);
        }
        else if (!info.isCanGet)
        {
            RewardPopup.Show(info.reward, XmlModel.GetLanguage("family_templeBoxTitle"));
        }
        else
        {
            // The claimable case passes the liveness number as label text, not the data object, to
            // the "Click" handler.
            eventHandler.Invoke("Click", mNum.text);
        }
    }

}
