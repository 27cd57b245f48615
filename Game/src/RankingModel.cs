/*
 * Requests the three ranking lists and one player's details over the shared socket, and passes
 * successful replies on to observers. The constructor binds each code pair to a reply type and a
 * callback. Each request method pushes a message, and its callback checks ActionResult, caches the
 * three rankings in public fields and notifies under the names RankingController listens for.
 * Replies that fail the check are dropped with no notification.
 */
using UnityEngine;




public class RankingModel : Model
{

	public SocketManager mSocketManager;
	public RankFamilyInfoValue mRankFamilyInfoValue;
	public RankProsperityInfoValue mRankProsperityInfoValue;
    public RankUserPowerListValue mRankUserPowerListValue;
	public RankingModel(){
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterProtocol(0x17, 0x1, typeof(RankFamilyInfoValue));
		mSocketManager.RegisterCallback(0x17, 0x1, GetRangingFamily);
		
		mSocketManager.RegisterProtocol(0x17, 0x2, typeof(RankProsperityInfoValue));
		mSocketManager.RegisterCallback(0x17, 0x2, GetRankingProsperity);

        mSocketManager.RegisterProtocol(0x17, 0x3, typeof(RankUserPowerListValue));
        mSocketManager.RegisterCallback(0x17, 0x3, GetRankingUserPower);

        mSocketManager.RegisterProtocol(0x17, 0x4, typeof(RankHeroListValue));
        mSocketManager.RegisterCallback(0x17, 0x4, GetPlayerInfo);
	}

	//家族排行
	public void RangingFamily() {
		// Sent with no body, since the ranking requests take no parameters.
		mSocketManager.PushMessage(0x17, 0x1, null);
	}
	void GetRangingFamily(ASObject response, ASObject request) {
		RankFamilyInfoValue value = response["data"] as RankFamilyInfoValue;
		if (ActionResult.Check(value.actionResult)) {
			// The cached field and the observers get the same object, so both see identical data.
			mRankFamilyInfoValue = value;
			NotifyAnObserver("Open_family_ranking", mRankFamilyInfoValue);
		}
	}

	//士兵阵营排行
	public void RankingProsperity() {
		mSocketManager.PushMessage(0x17, 0x2, null);
	}
	void GetRankingProsperity(ASObject response, ASObject request) {
		RankProsperityInfoValue value = response["data"] as RankProsperityInfoValue;
		if (ActionResult.Check(value.actionResult)) {
			mRankProsperityInfoValue = value;
			NotifyAnObserver("Open_prosperity_ranking", mRankProsperityInfoValue);
		}
	}

    //战力排行
    public void RankingUserPower()
    {
        mSocketManager.PushMessage(0x17, 0x3, null);
    }
    void GetRankingUserPower(ASObject response, ASObject request)
    {
        RankUserPowerListValue value = response["data"] as RankUserPowerListValue;
        if (ActionResult.Check(value.actionResult))
        {
            mRankUserPowerListValue = value;
            NotifyAnObserver("Open_user_power", mRankUserPowerListValue);
        }
    }


    //查看排行榜对手信息
    public void RankingPlayerInfo(int id)
    {
        ASObject request = new ASObject();
        // The target player's id travels as deuserid, and the reply lands in GetPlayerInfo.
        request["deuserid"] = id;
        mSocketManager.PushMessage(0x17, 0x4, request);
    }

    void GetPlayerInfo(ASObject response, ASObject request)
    {
        // Player details are not cached, only broadcast as Player_info.
        RankHeroListValue value = response["data"] as RankHeroListValue;
        if (ActionResult.Check(value.actionResult))
        {
            NotifyAnObserver("Player_info", value);
        }
    }


}
