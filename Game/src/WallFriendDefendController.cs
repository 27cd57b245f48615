/*
 * Shows the list of friends' teams that can help defend the wall and lets the player pick or
 * cancel one. On Start it gets the WallModel, wires the view, subscribes to the model's two
 * friend-defend notifications and asks the server for the list. The list reply triggers a redraw,
 * and CommitData then either binds the model's shared mWallFriendDefendInfo collection to the
 * tiled layout or shows the empty-state label. Renderer events either open a detail popup, created
 * once and reused, or send a set-defend request, and the set reply updates the matching entry's
 * used flag in place. OnDestroy clears the model and removes both observers.
 */
using UnityEngine;
using System;

public class WallFriendDefendController : Controller
{
	private UIButton mDescBtn;
	private UILabel mNoFriendDesc;
	private GameObject mFriendDefendView;
	private UIListLayoutTiled mLayout;

	private WallFriendDetailPopup mDetailPopup;

	private WallModel mWallModel;

	public WallFriendDefendController():base()
	{
	}

	protected override void Start()
	{
		base.Start();

		// The model must be fetched first because InitEvent subscribes to it and InitData sends
		// the list request through it.
		mWallModel = ModelManager.GetModel<WallModel>();

		InitView();
		InitEvent();
		// Observers are added in InitEvent before InitData sends the request, so the reply
		// notification already has its handler.
		InitData();
	}

	private void InitView()
	{
		mDescBtn = UnityHelper.GetButton(transform, "Desc");
		mNoFriendDesc = UnityHelper.GetLabel(transform, "NoFriendDesc");
		mFriendDefendView = UnityHelper.GetObject(transform, "FriendDefendView");
		mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "FriendDefendView/ScrollView/Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("WallFriendDefendHeroRender", "Wall");
		// Every item renderer reports through this handler with a type string and a payload.
		mLayout.EventHandler = OnWllFriendEvent;
	}

	private void InitEvent()
	{
		if(mWallModel != null)
		{
			mWallModel.AddObserver("Get_Wall_Friend_Defend_List_Succ", OnInitWallFriendDefendData);
			mWallModel.AddObserver("Set_Wall_Friend_Defend_Succ", OnSetWallFriendDefendData);
		}

		EventDelegate.Add(mDescBtn.onClick, OnDesc);
	}

	private void InitData()
	{
		mNoFriendDesc.text = XmlModel.GetLanguage("wall_nofrienddefend");

		mWallModel.ResquetGetWallFriendDefendInfo();
	}

	private void OnDesc()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("wall_wallfrienddefenddesclabel"), XmlModel.GetLanguage("com_shuoming"));
	}

	private void OnInitWallFriendDefendData(object data = null)
	{
		// The model has already refilled mWallFriendDefendInfo before sending this notification,
		// so only a redraw is needed here.
		InvalidNow();
	}

	/// <summary>
	/// data is the request ASObject echoed back by the model's set-defend callback; arrid is a
	/// friend's userid and used is "1" or "0", both as strings.
	/// </summary>
	private void OnSetWallFriendDefendData(object data)
	{
		ASObject resulobj = data as ASObject;

		int arrid = int.Parse((string)resulobj["arrid"]);
		int used = int.Parse((string)resulobj["used"]);

		if(used == 1)
		{
			LabelAlert.Show(XmlModel.GetLanguage("wall_frienddefendsucc"), null, 1.5f, 888);
		}
		else
		{
			// Requests carrying isdefend are the automatic cancels sent before a new pick, so they
			// stay silent and only an explicit cancel shows a message.
			if(!resulobj.ContainsKey("isdefend"))
			{
				LabelAlert.Show(XmlModel.GetLanguage("wall_friendcanceldefendsucc"), null, 1.5f, 888);
			}
		}

		// Each entry whose userid equals arrid takes the new used flag and is passed back through
		// UpdateItem on the collection bound to the layout.
		foreach(var item in mWallModel.mWallFriendDefendInfo)
		{
			WallFriendSupTeamVO temitem = item as WallFriendSupTeamVO;

			if(temitem.userid == arrid)
			{
				temitem.used = used;
				mWallModel.mWallFriendDefendInfo.UpdateItem(temitem);
			}
		}
	}

	private void OnWllFriendEvent(string type, object data)
	{
		if(type.Equals("Check_Wall_Friend_Desc"))
		{
			WallFriendSupTeamVO temitem = data as WallFriendSupTeamVO;

			if(mDetailPopup == null)
			{
				GameObject obj = AssetManager.LoadAtModule("WallFriendDetailPopup", "Wall");
				GameObject popup = NGUITools.AddChild(gameObject.transform.parent.gameObject, obj);

				mDetailPopup = popup.GetComponent<WallFriendDetailPopup>();
			}

			mDetailPopup.gameObject.SetActive(true);
			mDetailPopup.Data = temitem;
		}
		else if(type.Equals("Set_Wall_Friend_Defend"))
		{
			ASObject temData = data as ASObject;

			if(temData != null)
			{
				int isdefend = int.Parse((string)temData["used"]);

				if(isdefend == 1)
				{
					// Before a pick, every friend currently marked used gets a cancel request
					// flagged with isdefend. For example, if friend 5 is used and friend 9 is
					// picked, a cancel for 5 is pushed first, then the set for 9.
					foreach(var item in mWallModel.mWallFriendDefendInfo)
					{
						WallFriendSupTeamVO temitem = item as WallFriendSupTeamVO;

						if(temitem.used == 1)
						{
							ASObject canceldefendData = new ASObject();
							
							canceldefendData["arrid"] = temitem.userid.ToString();
							canceldefendData["used"] = "0";
							canceldefendData["isdefend"] = "1";
							
							mWallModel.ResquetSetFriendDefend(canceldefendData);
						}
					}
				}

				mWallModel.ResquetSetFriendDefend(temData);
			}
			else
			{
				LabelAlert.Show("wall_frienddefenderror", null, 1.5f, 888);
			}
		}
	}

	protected override void CommitData()
	{
		// A null or empty list hides the scroll view and shows the no-friend label instead.
		if(mWallModel.mWallFriendDefendInfo != null && mWallModel.mWallFriendDefendInfo.Count > 0)
		{
			mFriendDefendView.SetActive(true);
			mNoFriendDesc.gameObject.SetActive(false);

			mLayout.DataProvider = mWallModel.mWallFriendDefendInfo;
		}
		else
		{
			mFriendDefendView.SetActive(false);
			mNoFriendDesc.gameObject.SetActive(true);
		}
	}

	protected override void OnDestroy()
	{
		if(mWallModel != null)
		{
			// Clear stops the repair timer and resets the hero cache and group id on the model,
			// which other views share.
			mWallModel.Clear();

			mWallModel.RemoveObserver("Get_Wall_Friend_Defend_List_Succ", OnInitWallFriendDefendData);
			mWallModel.RemoveObserver("Set_Wall_Friend_Defend_Succ", OnSetWallFriendDefendData);
		}
	}
}
