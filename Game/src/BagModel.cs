/// <summary>
/// 背包模块
/// </summary>
public class BagModel : Model
{
	//可以据点的最后金钱
	public int lastSilver = -1;
	
	/// <summary>
	/// Number of UpdateTime calls canShow stays false after it returns true. Starting from 5, the
	/// calls count mTime down 5→4→3→2→1→0, and the sixth call sees 0, sets mCanShow back to true
	/// and removes the timer.
	/// </summary>
	private const int SHOWCD = 5;
	private int mTime;
	/// <summary>
	/// Holds the string from the latest RequestSellItem so SellItemCallback can hand it to
	/// "SellItemSuccess" observers; a newer request overwrites it before an older reply arrives.
	/// </summary>
	private string mSellItems;
	/// <summary>
	/// Set by RequestGetAward; GetAwardCallback treats 0 as the bag-management request and any
	/// other value as a claimed item id.
	/// </summary>
	private int mLastGetTid;
	private bool mCanShow = true;
	private GlobalModel mGlobalModel;
	private SocketManager mSocketManager;
	
	public BagModel()
	{
		// Each request pair (5,x) gets a reply type and a callback registered here, so replies to
		// RequestSellItem, RequestBuyBag, RequestGetAward, RequestUseItem and RequestBuyItem reach
		// the handlers below.
		mSocketManager = SocketManager.GetInstance();
		//出售物品
		mSocketManager.RegisterProtocol(5,3,typeof(ActionResult));
		//购买背包
		mSocketManager.RegisterProtocol(5,4,typeof(ActionResult));
		//领取物品
		mSocketManager.RegisterProtocol(5,5,typeof(ActionResult));
		
		mSocketManager.RegisterProtocol(5,13,typeof(UseItemListValue));
		
		mSocketManager.RegisterProtocol(5, 19, typeof(ActionResult));
		
		mSocketManager.RegisterCallback(5,3,new SocketCallback(SellItemCallback));
		mSocketManager.RegisterCallback(5,4,new SocketCallback(BuyBagCallback));
		mSocketManager.RegisterCallback(5,5,new SocketCallback(GetAwardCallback));
		
		mSocketManager.RegisterCallback(5,13,new SocketCallback(UseItemCallback));
		
		mSocketManager.RegisterCallback(5,19,new SocketCallback(BuyItemCallback));
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
	}
	
	/// <summary>
	/// Reading this getter has a side effect: a true result immediately starts the cooldown, so a
	/// second read right after returns false. Read it once per decision.
	/// </summary>
	public bool canShow{
		get{
			bool ret = mCanShow;
			if(ret) StartUpdateTime();
			return ret;
		}
	}
	
	void StartUpdateTime()
	{
		mCanShow = false;
		mTime = SHOWCD;
		// Removing before adding keeps a single registered handler even if the cooldown is
		// restarted.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
		UpdateManager.GetInstance().AddTimerHandler(UpdateTime,1,-1);
	}
	
	void UpdateTime()
	{
		if(mTime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
			mCanShow = true;
		}
		mTime--;
	}
	
	/// <summary>
	/// 出售物品
	/// </summary>
	public void RequestSellItem(string array)
	{
		// Silver is saved before the sale. It stays set when the sale succeeds and is reset to -1
		// when the reply fails the check.
		lastSilver = mGlobalModel.User.silver;
		ASObject data = new ASObject();
		mSellItems = array;
		data["array_str"] = array;
		mSocketManager.PushMessage(5,3,data);
	}

	void SellItemCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response,false,true))
		{
			NotifyAnObserver("SellItemSuccess",mSellItems);
		}else
		{
			lastSilver = -1;
		}
	}
	
	/// <summary>
	/// 购买背包
	/// </summary>
	public void RequestBuyBag()
	{
		mSocketManager.PushMessage(5,4);
	}
	
	void BuyBagCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response,true,true))
		{
			PushResourceValue[] arr = new PushResourceValue[]{new PushResourceValue()};
			// The bag size is raised locally by 4 on success, for example 20 to 24. The new total
			// is then pushed to GlobalModel observers as an "UpdateResource" entry of type
			// "bag_num".
			mGlobalModel.User.bag_num += 4;
			arr[0].type = "bag_num";
			arr[0].value = mGlobalModel.User.bag_num;
			mGlobalModel.NotifyAnObserver("UpdateResource",arr);
		}
	}
	
	/// <summary>
	/// 摩拳擦掌，领取物品
	/// </summary>
	public void RequestGetAward(int tid=0)
	{
		// Remembered because the reply handler needs it to choose its branch. The default 0
		// selects the bag-management follow-up.
		mLastGetTid = tid;
		ASObject data = new ASObject();
		data["tid"] = tid;
		mSocketManager.PushMessage(5,5,data);
	}
	
	void GetAwardCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response,true,true))
		{
			//是摩拳擦掌
			if(mLastGetTid == 0)
			{
				mGlobalModel.RequestManageBag();
			}else{//领取物品
				NotifyAnObserver("GetItemSuccess",mLastGetTid);
			}
		}
	}
	
	/// <summary>
	/// 使用物品
	/// </summary>
	public void RequestUseItem(int tid,int num,int id=0)
	{
		ASObject data = new ASObject();
		data["tid"] = tid;
		data["num"] = num;
		data["id"] = id;
		mSocketManager.PushMessage(5,13,data);
	}
	
	void UseItemCallback(ASObject response,ASObject request)
	{
		// The reply payload sits under "data"; the check runs on its embedded actionResult, not on
		// the response itself.
		UseItemListValue result = response["data"] as UseItemListValue;
		if(ActionResult.Check(result.actionResult,false,true))
		{
			NotifyAnObserver("RewardEquip",result.list);
			// The id and count come from the original request. Item 12030002 gives 50 per unit and
			// 12030001 gives 5, so using 3 of 12030002 shows the equip-18 name followed by " +150"
			// in green.
			int itemId = (int)request["id"];
			int num = (int)request["num"];
			if (itemId == 12030002 || itemId == 12030001)
			{
				XmlEquip xml = XmlModel.Get<XmlEquip>(18);
				string name = xml.item_name;
				string plus = " +";
				int add;
				if (itemId == 12030002)
				{
					add = 50 * num;
				}
				else
				{
					add = 5 * num;
				}
					
				TextAlert.Show(name + plus + add,UnityEngine.Color.green, 45, null);
			}
			// Message code "5_48" is shown as a green floating text. Any other non-empty code goes
			// to LabelAlert instead.
			if (result.actionResult.msg != string.Empty)
			{
				if (result.actionResult.msg == "5_48")
				{
					TextAlert.Show(ActionResult.PrintMsg(result.actionResult.msg), UnityEngine.Color.green, 45, null);
				}
				else
				{
					LabelAlert.Show(ActionResult.PrintMsg(result.actionResult.msg), null, 1.5f, 888);
				}
			}
		}
	}
	
	/// <summary>
	/// 购买物品
	/// </summary>
	public void RequestBuyItem(int itemid,int num,int type)
	{
		ASObject data = new ASObject();
		data["item_id"] = itemid;
		data["num"] = num;
		data["type"] = type;
		mSocketManager.PushMessage(5,19,data);
	}
	
	void BuyItemCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response,false,true))
		{
			// Observers get the original request so they can read its item_id, num and type.
			NotifyAnObserver("BuyItem", request);
		}
	}
}
