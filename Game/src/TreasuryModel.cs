using UnityEngine;


public class TreasuryModel : Model
{
	public bool isDragMap;
	public bool isOpen;
	public bool isItemEnter;

	private int mTreasuryId;
	private bool isMissionFlag;
	private TreasuryMapValue mMapData;

	public bool canMove = true;

	private SocketManager mSocketManager;

    public TreasuryModel()
    {
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterProtocol (22, 2, typeof(ActionResult));
		mSocketManager.RegisterProtocol (22, 3, typeof(ResultTreasuryMapValue));
		mSocketManager.RegisterProtocol (22, 4, typeof(ResultTreasuryMoveValue));
		mSocketManager.RegisterProtocol (22, 5, typeof(ActionResult));
		mSocketManager.RegisterProtocol (22, 6, typeof(ResultTreasuryFastPassValue));
		mSocketManager.RegisterProtocol (22, 7, typeof(ActionResult));
		mSocketManager.RegisterProtocol (22, 8, typeof(ActionResult));

		mSocketManager.RegisterCallback (22, 2, TreasuryFightCallBack);
		mSocketManager.RegisterCallback (22, 3, TreasuryEnterCallBack);
		mSocketManager.RegisterCallback (22, 4, TreasuryMoveCallBack);
		mSocketManager.RegisterCallback (22, 5, AddArmyCallBack);
		mSocketManager.RegisterCallback (22, 6, FastPassCallBack);
		mSocketManager.RegisterCallback (22, 7, TreasuryExitCallBack);
		mSocketManager.RegisterCallback (22, 8, TreasuryBuyActionCallBack);
    }

	#region 属性

	public int treasuryId
	{
		get 
		{
			return mTreasuryId;
		}
	}

	public bool isMission
	{
		get 
		{
			return isMissionFlag;
		}
	}

	public TreasuryMapValue mapData 
	{
		get
		{
			return mMapData;
		}

		private set 
		{
			mMapData = value;
			isMissionFlag = false;
			foreach (var item in mMapData.mapdata) 
			{
				if (item.etype == 5 || item.etype == 6)
				{
					isMissionFlag = true;
				}
			}
		}
	}

	#endregion

	#region 通讯相关

	public void RequsetTreasuryFight(int treasury_id)
	{
		ASObject request = new ASObject ();
		mTreasuryId = treasury_id;
		request ["treasury_id"] = mTreasuryId;
		mSocketManager.PushMessage (22, 2, request);
	}

	void TreasuryFightCallBack(ASObject response, ASObject request)
	{
		if (ActionResult.Check (response)) 
		{
			RequsetTreasuryEnter (mTreasuryId);
			if (!isItemEnter) 
			{
				GlobalModel.GetInstance ().treasuryFree += 1;
			}
			else
			{
				isItemEnter = false;
			}
		}
		else
		{
			mTreasuryId = 0;
		}
	}

	public void RequsetTreasuryEnter(int treasury_id)
	{
		ASObject request = new ASObject ();
		mTreasuryId = treasury_id;
		request ["treasury_id"] = mTreasuryId;
		mSocketManager.PushMessage (22, 3, request);
	}

	void TreasuryEnterCallBack(ASObject response, ASObject request)
	{
		ResultTreasuryMapValue data = response ["data"] as ResultTreasuryMapValue;
		if (ActionResult.Check (data.actionResult)) 
		{
			mapData = data.listvo;
			if (!isOpen) 
			{
				CloudAlert.Show(delegate {
					TreasuryView.Show ();
				}, false, null, 0.7f);
			}
			else
			{
				NotifyAnObserver ("Update", null);
			}
		}
		else
		{
			mTreasuryId = 0;
		}
	}

	public void RequsetTreasuryMove(string move_id, int use_step = 0)
	{
		ASObject request = new ASObject ();
		request ["move_id"] = move_id;
		request ["use_step"] = use_step;
		mSocketManager.PushMessage (22, 4, request);
	}

	public void RequsetTreasuryMove(int x, int y, int use_step = 0)
	{
		RequsetTreasuryMove (x + "_" + y, use_step);
	}

	void TreasuryMoveCallBack(ASObject response, ASObject request)
	{
		ResultTreasuryMoveValue data = response ["data"] as ResultTreasuryMoveValue;
		mMapData.round = data.listvo.round;
		mMapData.use_add = data.listvo.use_add;
		if (0 >= mMapData.round && data.actionResult.msg.Equals("22_7"))
		{
			NotifyAnObserver("TipBuyAct", null);
			canMove = true;
		}
		else if (ActionResult.Check (data.actionResult))
		{
			NotifyAnObserver ("Move", data);
		}
		else
		{
			canMove = true;
		}
	}

	public void RequsetAddArmy()
	{
		mSocketManager.PushMessage (22, 5, null);
	}

	void AddArmyCallBack(ASObject response, ASObject request)
	{
		if (ActionResult.Check (response,true)) 
		{
			RequsetTreasuryEnter (mTreasuryId);
		}
	}

	public void RequsetFastPass()
	{
		mSocketManager.PushMessage (22, 6, null);
	}

	void FastPassCallBack(ASObject response, ASObject request)
	{
		ResultTreasuryFastPassValue data = response ["data"] as ResultTreasuryFastPassValue;
		if (ActionResult.Check (data.actionResult))
		{
			NotifyAnObserver ("FastPass", data.rewardvo);
		}
	}

	public void RequsetTreasuryExit()
	{
		mSocketManager.PushMessage (22, 7, null);
	}

	void TreasuryExitCallBack(ASObject response, ASObject request)
	{
		if (ActionResult.Check (response)) 
		{
			NotifyAnObserver ("Exit", null);
		}
	}

	public void RequsetTreasuryBuyAction(int type)
	{
		ASObject request = new ASObject();
		request["type"] = type;
		mSocketManager.PushMessage (22, 8, request);
	}

	void TreasuryBuyActionCallBack(ASObject response, ASObject request)
	{
		if (ActionResult.Check (response)) 
		{
			RequsetTreasuryEnter(mTreasuryId);
		}
	}

	#endregion
}
