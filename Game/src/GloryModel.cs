/// <summary>
/// Registers protocol 23/5 with the socket manager, and NumberOneRankingInfo sends an empty request
/// on it. A reply that passes ActionResult.Check has its RankBattleTeamInfoValue sent to observers
/// under "number_one_ranking_info".
/// </summary>
public class GloryModel : Model
{
    public SocketManager mSocketManager;

	public GloryModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterProtocol(23, 5, typeof(RankBattleTeamInfoValue));
        mSocketManager.RegisterCallback(23, 5, GetNumberOneRankingInfo, true);

    }

    public void NumberOneRankingInfo()
    {
        mSocketManager.PushMessage((byte)23, (byte)5, null);
    }

    private void GetNumberOneRankingInfo(ASObject response, ASObject request)
    {
        RankBattleTeamInfoValue value = response["data"] as RankBattleTeamInfoValue;
        if (ActionResult.Check(value.actionResult, false, true))
        {
            NotifyAnObserver("number_one_ranking_info", value);
        }
    }
}
