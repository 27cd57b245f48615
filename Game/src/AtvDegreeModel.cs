//
// 活动度
//
public class AtvDegreeModel : Model
{
    private const int DEST = 11;
    private const int CMD_OPEN_VIEW = 3;
    private const int CMD_GET_REWARD = 4;

    private const string DEGREE = "num";

    private SocketManager mSocketManager;
    private bool mIsRedPoint;
    private int CAN_GET = 1;

    public AtvDegreeModel()
    {
        mSocketManager = SocketManager.GetInstance();

        //打开活动度界面
        mSocketManager.RegisterProtocol(DEST, CMD_OPEN_VIEW, typeof(PresultEverydayListValue));
        // Responses to the open-view command are routed to OpenAtvDegreeViewCallback, and reward
        // responses further down go to GetRewardCallback; both commands use destination DEST.
        mSocketManager.RegisterCallback(DEST, CMD_OPEN_VIEW, OpenAtvDegreeViewCallback, true);

        //领取奖励
        mSocketManager.RegisterProtocol(DEST, CMD_GET_REWARD, typeof(ActionResult));
        mSocketManager.RegisterCallback(DEST, CMD_GET_REWARD, GetRewardCallback, true);
    }

    /// <summary>
    /// 打开活动度界面
    /// </summary>
    public void OpenAtvDegreeView(bool isRedPoint = false)
    {
        // The flag is stored before sending so the shared callback knows which mode to use. If a
        // second call comes before the first response arrives, it overwrites the flag, and both
        // responses are then handled in the later mode.
        mIsRedPoint = isRedPoint;
        mSocketManager.PushMessage(DEST, CMD_OPEN_VIEW, null);
    }
    private void OpenAtvDegreeViewCallback(ASObject response, ASObject request)
    {
        PresultEverydayListValue listValue = response["data"] as PresultEverydayListValue;
        // When the check fails, no observer is notified in either mode.
        if (ActionResult.Check(listValue.actionResult))
        {
            if (mIsRedPoint)
            {
                //显示红点
                NotifyAnObserver("CHECK_RED_POINT", CheckRedPoint(listValue.list_reward));
            }
            else
            {
                //显示界面
                NotifyAnObserver("OPEN_ATV_DEGREE_VIEW", listValue);
            }
        }
    }
    //检查活动度中是否可领取
    private bool CheckRedPoint(AtvRewardListValue[] list)
    {
        bool flag = false;

        //开放等级检查
        int level = ModelManager.GetModel<CityModel>().GetXmlByName("AtvDegree").open_point;
        // Below the opening level the method reports false even if rewards are claimable. For
        // example, with open_point 20 and user level 19 it returns false.
        if (GlobalModel.GetInstance().User.level < level)
        {
            return false;
        }

        // The loop stops at the first entry whose finish equals CAN_GET (1). An empty list leaves
        // the result false.
        foreach (var item in list)
        {
            if (CAN_GET == item.finish)
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// 领取活动度奖励
    /// </summary>
    /// <param name="degree"></param>
    public void GetReward(int degree)
    {
        ASObject parameters = new ASObject();
        // The degree is sent under the key "num", which the request needs.
        parameters[DEGREE] = degree;
        mSocketManager.PushMessage(DEST, CMD_GET_REWARD, parameters);
    }
    private void GetRewardCallback(ASObject response, ASObject request)
    {
        ActionResult result = response["data"] as ActionResult;
        if (ActionResult.Check(result))
        {
            // The notification carries no payload, so observers learn only that the claim
            // succeeded.
            NotifyAnObserver("GET_REWARD", null);
        }
    }
}
