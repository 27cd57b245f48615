/// <summary>
/// Client side of the achievement messages. The constructor registers the (31, 1) list and (31, 2)
/// claim pairs with their result type and callbacks. Each request sends the current user id, plus
/// aid for a claim, and each reply reaches observers only when ActionResult.Check accepts its
/// result. StarEffect only relays a row's star sprite to observers.
/// </summary>
public class AchievementModel : Model
{
	public SocketManager mSocketManager;

	public AchievementModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterProtocol(31, 1, typeof(ResultAchievementListValue));
		mSocketManager.RegisterCallback(31, 1, GetAchievementViewInfo, true);
		mSocketManager.RegisterProtocol(31, 2, typeof(ResultAchievementListValue));
		mSocketManager.RegisterCallback(31, 2, GetReceiveAchievementInfo, true);
	}

	public void OpenAchievementView()
	{
		ASObject aSObject = new ASObject();
		aSObject["user_id"] = GlobalModel.GetUser().id;
		mSocketManager.PushMessage(31, 1, aSObject);
	}

	private void GetAchievementViewInfo(ASObject response, ASObject request)
	{
		ResultAchievementListValue resultAchievementListValue = response["data"] as ResultAchievementListValue;
		// A rejected result sends no notification, so the view keeps its current state.
		if (ActionResult.Check(resultAchievementListValue.actionResult))
		{
			NotifyAnObserver("Get_achievement_view_info", resultAchievementListValue.achievementList);
		}
	}

	public void ReceiveAchievement(int aid)
	{
		ASObject aSObject = new ASObject();
		aSObject["user_id"] = GlobalModel.GetUser().id;
		aSObject["aid"] = aid;
		mSocketManager.PushMessage(31, 2, aSObject);
	}

	private void GetReceiveAchievementInfo(ASObject response, ASObject request)
	{
		ResultAchievementListValue resultAchievementListValue = response["data"] as ResultAchievementListValue;
		if (ActionResult.Check(resultAchievementListValue.actionResult))
		{
			NotifyAnObserver("Receive_reward_success", resultAchievementListValue.achievementList);
		}
	}

	public void StarEffect(UISprite star)
	{
		NotifyAnObserver("Star_Effect", star);
	}
}
