/*
 * Shows an invite button when the treasure map model pushes a friend's invite, and refuses the
 * invite automatically if there is no answer within 30 seconds. Start registers the observers,
 * builds a hoard-name lookup and hides the button. A click opens an accept or refuse prompt naming
 * the friend and the hoard. Joining successfully opens the treasure map window in join mode and
 * cancels the pending auto-refuse.
 */
using System.Collections.Generic;
using UnityEngine;

//右上角宝图邀请
public class TreasureMapJoin : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds before AntiRefuse runs.
    /// </summary>
    private const float ANTI_TIME = 30;	//30秒不回复就自动拒绝

    private UIButton button;

    private Dictionary<int, string> mDicName;
    private TreasureMapPushFriendValue data;

    private UpdateManager updata;

    private TreasureMapModel mModel;

    void Start()
    {
        mModel = ModelManager.GetModel<TreasureMapModel>();
        mModel.AddObserver("ReceiveInvide", OnReceiveInvide);
        mModel.AddObserver("JoinFriendMap", OnJoinSuccess);

        button = GetComponent<UIButton>();
        EventDelegate.Add(button.onClick, OnButtonClick);

        updata = UpdateManager.GetInstance();
        if (updata != null)
        {
            // Clears any pending auto-refuse left from before this component started.
            updata.RemoveDelayCall(AntiRefuse);
        }

        mDicName = new Dictionary<int, string>();
        List<XmlHoardReward> reward = XmlModel.GetAll<XmlHoardReward>();
        foreach (XmlHoardReward each in reward)
        {
            mDicName.Add(each.hoard_id, each.hoard_name);
        }
        gameObject.SetActive(false);
    }

    //收到邀请
    void OnReceiveInvide(object obj)
    {
        data = obj as TreasureMapPushFriendValue;
        // A new invite replaces the old data and restarts the 30-second timer.
        updata.RemoveDelayCall(AntiRefuse);
        updata.DelayCall(AntiRefuse, ANTI_TIME);
        gameObject.SetActive(true);
    }

    //加入成功
    void OnJoinSuccess(object obj)
    {
        TreasureMapController.Show(TreaMapOpenType.Join);
        updata.RemoveDelayCall(AntiRefuse);
    }

    //过期拒绝
    void AntiRefuse()
    {
        // Refuses the most recently received invite and hides the button.
        mModel.RefuseJoin(data.team_key);//拒绝
        gameObject.SetActive(false);
    }

    //邀请按钮
    void OnButtonClick()
    {
        if (gameObject.activeInHierarchy)
        {
            Alert.Show(
            string.Format(XmlModel.GetLanguage("treasuremap_invide_tip"), data.nickname, mDicName[data.hoard_id]),
                XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                {
                    // 1 accepts and 0 refuses; the button is hidden either way.
                    if (detail == 1)//接受
                    {
                        mModel.JoinFriendMap(data.team_key);
                    }
                    if (detail == 0)//拒绝
                    {
                        mModel.RefuseJoin(data.team_key);
                    }
                }, XmlModel.GetLanguage("city_join"), XmlModel.GetLanguage("com_refuse"));
        }
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
    }
}
