/*
 * Shows one assembly that the player may join: its target, sponsor, troop totals, a countdown bar
 * and one row per marching queue. Start finds the widgets, hooks the buttons, subscribes to
 * BigMapModel events and requests the assembly of type mStype. The reply reaches OnGetArmySucceed,
 * which stores the sponsor record as Data and rebuilds the queue rows. Join, recall, speed-up and
 * dissolve actions go through the model. Their success events make OnUpdateAssembly request the
 * list again, so the view is redrawn from a fresh reply. While the component is enabled, Update
 * refreshes the bar once per second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城市驻防弹出框
/// </summary>
public class BigMapPalaceJoinMassPopup : UIScriptBehaviour
{
	private UILabel mTitle;
	private UISprite mPalace;
	private GameObject mTargetHead;
	private UISprite mTargetIcon;
	private UILabel mTargetName;
	private UISprite mMasterIcon;
	private UILabel mMasterName;
	private UIProgressBar mProgressBar;
	private UILabel mProgressLabel;
	private UILabel mSoldierNum;
	private UITable mTable;
	private UILabel mSoldierLimit;
	private UIButton mJoin;
	private UIButton mDissolve;
	private GameObject mRenderPrefab;
	/// <summary>
	/// Pool of row views that only grows; rows beyond the current queue count are hidden, not
	/// destroyed.
	/// </summary>
	private List<UIBigMapPalaceJoinRender> mRenders;
	/// <summary>
	/// Queues from the last reply, in reverse of the server's order; OnClickJoin scans it for the
	/// player's own main city.
	/// </summary>
	private List<BigMapArmyQueueValue> mListQueue;
	/// <summary>
	/// Set just before this popup requests a dissolve, so the later reply with no sponsor closes
	/// the popup without the dissolved alert; CommitData clears it.
	/// </summary>
	private bool mIsDissolve = false;
	/// <summary>
	/// Seconds accumulated since the last progress refresh.
	/// </summary>
	private float mDeltaTime;
	/// <summary>
	/// Free troop room (armyMax minus armyCur), refreshed only from stype 3 replies and passed to
	/// the expedition window as its cap.
	/// </summary>
	private int mMaxSoldier;
	/// <summary>
	/// Assembly type sent with every list and dissolve request; Start sends the first request, so
	/// set it before Start runs.
	/// </summary>
	private int mStype = 1;
	private BigMapModel mModel;

    /// <summary>
    /// 模块开启类型
    /// </summary>
	public int Stype
	{
		get { return mStype; }
		set { mStype = value; }
	}

    /// <summary>
    /// 模块启动时调用
    /// </summary>
	override protected void Start()
	{
		GameObject canvas = UnityHelper.GetObject(transform, "Canvas");
		mTitle = UnityHelper.GetLabel(canvas, "Title/Label");
		mPalace = UnityHelper.GetSprite(canvas, "Target/Palace");
		mTargetHead = UnityHelper.GetObject(canvas, "Target/Head");
		mTargetIcon = UnityHelper.GetSprite(canvas, "Target/Head/Icon");
		mTargetName = UnityHelper.GetLabel(canvas, "Target/Name");
		mMasterIcon = UnityHelper.GetSprite(canvas, "Master/Head/Icon");
		mMasterName = UnityHelper.GetLabel(canvas, "Master/Name");
		mProgressBar = UnityHelper.Get<UIProgressBar>(canvas, "Master/ProgressBar");
		mProgressLabel = UnityHelper.GetLabel(mProgressBar, "Label");
		mSoldierNum = UnityHelper.GetLabel(canvas, "List/Soldier/Label");
		mSoldierLimit = UnityHelper.GetLabel(canvas, "Master/Label");
		mSoldierLimit.text = XmlModel.GetLanguage("bigmap_jijieshangxian");
		mTable = UnityHelper.Get<UITable>(canvas, "List/Panel/Table");
		mJoin = UnityHelper.GetButton(canvas, "Master/Join");
		mDissolve = UnityHelper.GetButton(canvas, "Target/Dissolve");

		mRenderPrefab = AssetManager.LoadAtModule("BigMapPalaceJoinRender", "BigMap");
		mRenders = new List<UIBigMapPalaceJoinRender>();

		UnityHelper.SetLabelText(mDissolve.transform, "Label", "bigmap_jiesan");
		UnityHelper.SetLabelText(canvas.transform, "Target/Enemy/Label", "bigmap_mubiaodiren");
		UnityHelper.SetLabelText(canvas.transform, "Master/Source/Label", "bigmap_faqizhe");
		UnityHelper.SetLabelText(mJoin.transform, "Label", "bigmap_canyujijie");
		UIButton close = UnityHelper.GetButton(canvas, "btnClose");
		UIButton search = UnityHelper.GetButton(canvas, "Target/Search");

		EventDelegate.Add(close.onClick, OnClickClose);
		EventDelegate.Add(search.onClick, OnClickSearch);
		EventDelegate.Add(mJoin.onClick, OnClickJoin);
		EventDelegate.Add(mDissolve.onClick, OnClickDissolve);

		UIEventListener.Get(mTargetHead).onClick = OnClickTargetHead;

		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("GetAssemblyArmyListSucceed", OnGetArmySucceed);
		mModel.AddObserver("DissovleAssembleSucceed", OnDissovleSucceed);
		mModel.AddObserver("AddAttackQueueSucceed", OnUpdateAssembly);
		mModel.AddObserver("RecallAssemblySucceed", OnUpdateAssembly);
		mModel.AddObserver("SpeedRouteSucceed", OnUpdateAssembly);

		// Nothing is drawn until the reply to this request reaches OnGetArmySucceed.
		mModel.DoGetAssemblyArmy(mStype);

		base.Start();
	}

    /// <summary>
    /// 赋值传入的参数，赋值完成后被调该方法
    /// 该方需要继承类实现
    /// </summary>
	override protected void CommitData()
	{
		BigMapWangChengAssemblyValue val = mData as BigMapWangChengAssemblyValue;
		mTitle.text = val.stype != 3 ? XmlModel.GetLanguage("bigmap_canyujijie") : XmlModel.GetLanguage("bigmap_canyufangshou");
		// With no defending user (dfUserId 0), the building sprite replaces the defender head;
		// OnClickSearch later tests that sprite to choose what search does.
		mPalace.gameObject.SetActive(val.dfUserId == 0);
		mTargetHead.SetActive(val.dfUserId != 0);
		mTargetIcon.spriteName = "h" + val.dfAvatarID;
		mMasterIcon.spriteName = "h" + val.akAvatarID;
		mMasterName.text = val.akNickname;
		mSoldierNum.text = XmlModel.GetLanguage("bigmap_jijiebingliang") + val.armyCur + "/" + val.armyMax;
		// Joining is disabled for stype 2, and OnClickJoin repeats the check.
		mJoin.isEnabled = val.stype != 2;
		mDissolve.gameObject.SetActive(val.akUserId == GlobalModel.GetUser().id);
		// cityType 1 uses the fixed palace sprite and name; higher values read XmlLittleWonder row
		// cityType - 1, the same row GetSearchPosition reads.
		if (val.cityType > 1)
		{
			XmlLittleWonder lw = XmlModel.Get<XmlLittleWonder>(val.cityType - 1);
			mTargetName.text = val.dfUserId != 0 ? val.dfNickname : lw.lwonder_name;
			mPalace.spriteName = lw.sprite1;
			mPalace.MakePixelPerfect();
		}
		else
		{
			mTargetName.text = val.dfUserId != 0 ? val.dfNickname : BigMapHelper.GetGroundName(1);
			mPalace.spriteName = "palace";
			mPalace.MakePixelPerfect();
		}
		// Re-enabling before UpdateProgress restarts the ticking after each refresh;
		// UpdateProgress turns it off at once for stype 3 or a finished countdown.
		enabled = true;
		UpdateProgress();
		mIsDissolve = false;
	}

    /// <summary>
    /// 更新加入按钮状态
    /// </summary>
    /// <param name="army"></param>
	private void UpdateJoinStatus(BigMapWangchengArmyNumValue army)
	{
		// A null army leaves mMaxSoldier unchanged and shows the join button.
		if (army != null)
		{
			mMaxSoldier = army.armyMax - army.armyCur;
		}
		// For example, armyCur 5000 of armyMax 5000 hides the join button and shows the limit
		// label; 3200 of 5000 shows the button and leaves mMaxSoldier at 1800.
		if (army != null && army.armyCur >= army.armyMax)
		{
			mJoin.gameObject.SetActive(false);
			mSoldierLimit.gameObject.SetActive(true);
		}
		else
		{
			mJoin.gameObject.SetActive(true);
			mSoldierLimit.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// 当对象销毁时调用
    /// </summary>
	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetAssemblyArmyListSucceed", OnGetArmySucceed);
			mModel.RemoveObserver("AddAttackQueueSucceed", OnUpdateAssembly);
			mModel.RemoveObserver("RecallAssemblySucceed", OnUpdateAssembly);
			mModel.RemoveObserver("DissovleAssembleSucceed", OnDissovleSucceed);
			mModel.RemoveObserver("SpeedRouteSucceed", OnUpdateAssembly);
		}
	}

    /// <summary>
    /// 更新进度条
    /// </summary>
	private void UpdateProgress()
	{
		BigMapWangChengAssemblyValue val = mData as BigMapWangChengAssemblyValue;
		// stype 3 shows a full bar with a fixed label and stops Update until CommitData re-enables
		// it.
		if (val.stype == 3)
		{
			mProgressBar.value = 1f;
			mProgressLabel.text = XmlModel.GetLanguage("bigmap_zhanlingzhong");
			enabled = false;
		}
		else
		{
			// Elapsed time adds reduceTime, so speed-ups move the bar forward. For example, stime
			// 1000, etime 1600, now 1300 and reduceTime 60 give current 360, total 600, remain 240
			// and a bar value of 0.6.
			int current = (int)TimeHelper.ticks - val.stime + val.reduceTime;
			int total = val.etime - val.stime;
			int remain = Mathf.Max(0, total - current);
			float amount = (float)current / (float)total;
			mProgressBar.value = amount;
			string language = val.stype != 1 ? XmlModel.GetLanguage("bigmap_xingjunzhong") : XmlModel.GetLanguage("bigmap_jijiedaojishi");
			mProgressLabel.text = language + TimeHelper.GetString(remain);
			if (remain == 0)
			{
				enabled = false;
			}
		}
	}

    /// <summary>
    /// 每帧调用
    /// </summary>
    void Update()
    {
        // For example, frames of 0.7 and 0.5 seconds give 1.2, one refresh, and 0.2 carried into
        // the next second.
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1f)
        {
            mDeltaTime -= 1f;
            UpdateProgress();
        }
    }

    /// <summary>
    /// 获取集结军队事件
    /// </summary>
    /// <param name="data"></param>
    private void OnGetArmySucceed(object data)
    {
        BigMapWangChengAssemblyListValue[] list = data as BigMapWangChengAssemblyListValue[];
        if (list != null && list.Length > 0)
        {
            BigMapWangChengAssemblyValue val = list[0].SponsorList;
            // A sponsor id of 0 means the assembly is gone: the popup closes, and the alert shows
            // only if this popup did not request the dissolve.
            if (val.akUserId == 0)
            {
                if (!mIsDissolve)
                {
                    OnClickClose();
                    LabelAlert.Show(XmlModel.GetLanguage("bigmap_jijieyijingjiesan"));
                }
                return;
            }
            // Assigning Data passes the sponsor record to the base class, which then runs
            // CommitData to redraw the header.
            Data = list[0].SponsorList;
            if (val.stype == 3)
            {
                UpdateJoinStatus(list[0].armyNum);
            }
            // Reverses a copy of listvo, so the reply's own array keeps its order.
            mListQueue = new List<BigMapArmyQueueValue>(list[0].listvo);
            mListQueue.Reverse();
            int count = mListQueue != null ? mListQueue.Count : 0;
            // Creates rows only for the shortfall; for example, 3 existing rows and 5 queues add 2
            // rows wired to OnJoinTrigger.
            for (int i = mRenders.Count; i < count; i++)
            {
                GameObject go = NGUITools.AddChild(mTable.gameObject, mRenderPrefab);
                UIBigMapPalaceJoinRender res = go.GetComponent<UIBigMapPalaceJoinRender>();
                res.eventHandler = OnJoinTrigger;
                mRenders.Add(res);
            }
            // Each visible row gets a fresh wrapper whose isMaster flag is true only for the
            // sponsor; leftover rows are hidden along with their Grid child.
            for (int i = 0; i < mRenders.Count; i++)
            {
                if (i < count)
                {
                    mRenders[i].gameObject.SetActive(true);
                    BigMapWangChengAssemblyQueueValue valueX = new BigMapWangChengAssemblyQueueValue();
                    valueX.queue = mListQueue[i];
                    valueX.isMaster = val.akUserId == GlobalModel.GetUser().id;
                    mRenders[i].Data = valueX;
                }
                else
                {
                    UnityHelper.GetObject(mRenders[i], "Grid").SetActive(false);
                    mRenders[i].gameObject.SetActive(false);
                }
            }
            mTable.repositionNow = true;
        }
    }

    /// <summary>
    /// 解散集结成功事件
    /// </summary>
    /// <param name="data"></param>
    private void OnDissovleSucceed(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("bigmap_jiesanchenggong"));
        OnClickClose();
    }

    /// <summary>
    /// 更新集结事件
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateAssembly(object data)
    {
        mModel.DoGetAssemblyArmy(mStype);
    }

    /// <summary>
    /// 点击加入按钮
    /// </summary>
    private void OnClickJoin()
    {
        AudioManager.PlayButtonSound();
        BigMapWangChengAssemblyValue val = mData as BigMapWangChengAssemblyValue;
        if (val.stype == 2)
        {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_xingjunzhongbunengcanyu"));
            return;
        }
        // For stype 1, a queue whose source cell equals the player's main city means the player
        // has already joined, so the join is refused.
        if (val.stype == 1 && mListQueue != null)
        {
            BigMapMainCityInfoListValue mainCity = mModel.GetMainCity();
            for (int i = 0; i < mListQueue.Count; i++)
            {
                if (mListQueue[i].sx == mainCity.x && mListQueue[i].sy == mainCity.y)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("bigmap_yijingcanyu"));
                    return;
                }
            }
        }
        GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceJoinMassExpedition", "BigMap");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        UIBigMapPalaceJoinMassExpedition win = go.GetComponent<UIBigMapPalaceJoinMassExpedition>();
        win.Data = mData;
        // Every type except 3 gets -1; stype 3 gets the free room stored by UpdateJoinStatus.
        win.MaxSoldiers = val.stype != 3 ? -1 : mMaxSoldier;
    }

    /// <summary>
    /// 点击搜索按钮
    /// </summary>
	private void OnClickSearch()
	{
		AudioManager.PlayButtonSound();
		// The building sprite is visible only when there is no defending user; then search moves
		// the map to the building and hides the module, otherwise it opens the defender's player
		// info.
		if (mPalace.gameObject.activeSelf)
		{
			Vector3 pos = GetSearchPosition();
			mModel.MoveToCell((int)pos.x, (int)pos.y);
			ModuleManager.Hide();
		}
		else
		{
			BigMapWangChengAssemblyValue val = mData as BigMapWangChengAssemblyValue;
			PlayerInfoPopup.Show(val.dfUserId, false);
		}
	}

    /// <summary>
    /// 获取坐标
    /// </summary>
    /// <returns></returns>
	private Vector3 GetSearchPosition()
	{
		BigMapWangChengAssemblyValue val = mData as BigMapWangChengAssemblyValue;
		// cityType 1 has the fixed cell (201, 201). Other types split the row's "x,y" coordinate
		// text, so "150,80" gives (150, 80).
		if (val.cityType == 1)
		{
			return new Vector3(201, 201);
		}
		XmlLittleWonder lw = XmlModel.Get<XmlLittleWonder>(val.cityType - 1);
		char[] sep = new char[] { ',' };
		string[] cood = lw.coordinate.Split(sep);
		return new Vector3(float.Parse(cood[0]), float.Parse(cood[1]));
	}

    /// <summary>
    /// 点击解散按钮
    /// </summary>
	private void OnClickDissolve()
	{
		AudioManager.PlayButtonSound();
		Alert.Show(XmlModel.GetLanguage("bigmap_jiesanduilie"), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int detail)
		{
			// Only choice 1 of the confirm dialog dissolves; the flag is set before the request so
			// the reply that follows skips the dissolved alert.
			if (detail == 1)
			{
				mIsDissolve = true;
				mModel.DoDissovleAssemble(mStype);
			}
		});
	}

    /// <summary>
    /// 点击目标弹窗按钮
    /// </summary>
    /// <param name="go"></param>
	private void OnClickTargetHead(GameObject go)
	{
		AudioManager.PlayButtonSound();
		BigMapWangChengAssemblyValue val = mData as BigMapWangChengAssemblyValue;
		PlayerInfoPopup.Show(val.dfUserId, false);
	}

	/// <summary>
	/// Callback from the rows: "Recall" recalls that row's queue and "Speed" opens the speed-up
	/// popup for it; any other type is ignored.
	/// </summary>
	private void OnJoinTrigger(string type, object data)
	{
		var valueX = data as BigMapWangChengAssemblyQueueValue;
		if (type == "Recall")
		{
            mModel.DoRecallAssemble(valueX.queue.eventid, valueX.queue.userid);
		}
		else if (type == "Speed")
		{
			GameObject prefab = AssetManager.LoadAtModule("BigMapQueueSpeedPopup", "BigMap");
			GameObject go = NGUITools.AddChild(gameObject, prefab);
			BigMapQueueSpeedPopup win = go.GetComponent<BigMapQueueSpeedPopup>();
			win.Data = valueX.queue;
		}
	}

    /// <summary>
    /// 关闭模块时调用
    /// </summary>
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		// Hides rather than destroys, so the observers stay registered until the object is
		// destroyed.
		gameObject.SetActive(false);
	}
}
