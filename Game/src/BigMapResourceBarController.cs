/*
 * Shows the player's five resource totals in a bar and opens a use popup for whichever resource is
 * clicked. Show builds one shared bar on its first call and updates its callback, depth and use
 * type on every call. Start wires the clicks and subscribes to the global model's "UpdateResource"
 * notice, which refreshes the labels. Results from the use popup either refresh the labels or are
 * passed on to the caller's handler.
 */
using System;
using UnityEngine;

/**
 * 域外大地资源条UI
 **/
public class BigMapResourceBarController : Controller
{
    /// <summary>
    /// The one shared bar. Show fills it on first use, and Hide and NoHide do nothing while it is
    /// still null.
    /// </summary>
    private static BigMapResourceBarController mInstance;

	/// <summary>
	/// Callback given to Show, possibly null. It receives "UpdateResource" when the use popup
	/// reports that it closed.
	/// </summary>
	private TypeEventHandler mHandler;
	
	//深度
    private int mDepth;

    //金
    private GameObject mGold;

    //粮
    private GameObject mGrain;

    //木
    private GameObject mWood;

    //铁矿
    private GameObject mIron;

    //魔矿
    private GameObject mMithral;

    //金Label
    private UILabel mLabelGold;

    //粮Label
    private UILabel mLabelGrain;

    //木Label
    private UILabel mLabelWood;

    //铁矿Label
    private UILabel mLabelIron;

    //魔矿Label
    private UILabel mLabelMithral;

    //使用类型
    private int mUseType = 5;
	
	//全局Model
	private GlobalModel mGlobalModel;
	
    //初始化
    protected override void Start()
    {
        // These child names are also the names OnClickResource compares against, so a renamed
        // child in the prefab loses its click action.
        mGold = UnityHelper.GetObject(transform, "Grid/Gold");
        mGrain = UnityHelper.GetObject(transform, "Grid/Grain");
        mWood = UnityHelper.GetObject(transform, "Grid/Wood");
        mIron = UnityHelper.GetObject(transform, "Grid/Iron");
        mMithral = UnityHelper.GetObject(transform, "Grid/Mithral");

        UIEventListener.Get(mGold.gameObject).onClick = OnClickResource;
        UIEventListener.Get(mGrain.gameObject).onClick = OnClickResource;
        UIEventListener.Get(mWood.gameObject).onClick = OnClickResource;
        UIEventListener.Get(mIron.gameObject).onClick = OnClickResource;
        UIEventListener.Get(mMithral.gameObject).onClick = OnClickResource;

        mLabelGold = UnityHelper.GetLabel(mGold, "Label");
        mLabelGrain = UnityHelper.GetLabel(mGrain, "Label");
        mLabelWood = UnityHelper.GetLabel(mWood, "Label");
        mLabelIron = UnityHelper.GetLabel(mIron, "Label");
        mLabelMithral = UnityHelper.GetLabel(mMithral, "Label");
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Subscribed here and removed in OnDestroy. The direct CommitData call fills the labels
		// before any notice arrives.
		mGlobalModel.AddObserver("UpdateResource",OnUpdateResource);
        CommitData();

        base.Start();
    }
	
	//更新资源
	private void OnUpdateResource(System.Object data)
	{
		CommitData();
	}
	
	//销毁时执行
    protected override void OnDestroy()
    {
        base.OnDestroy();
		
		// mGlobalModel is only set in Start, so an object destroyed before Start never subscribed
		// and has nothing to remove.
		if(mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateResource",OnUpdateResource);
		}
    }

    //更新UI显示
    protected override void CommitData()
    {
        UserValue user = GlobalModel.GetUser();
        // The gold slot displays the user's silver field.
        mLabelGold.text = StringHelper.FormatNumber(user.silver);
        mLabelGrain.text = StringHelper.FormatNumber(user.grain);
        mLabelWood.text = StringHelper.FormatNumber(user.wood);
        mLabelIron.text = StringHelper.FormatNumber(user.iron);
        mLabelMithral.text = StringHelper.FormatNumber(user.mithral);
    }

    //点击资源
    private void OnClickResource(GameObject go)
    {
        if (go.name == "Grain")
        {
            // The popup gets a depth four above the bar's so it draws on top. With the default
            // Depth of 32, it gets 36.
            BigMapResourceUsePopup.Show(OpenType.Grain, OnOperateUsePopup, mDepth+4, 0, mUseType);
        }
        else if (go.name == "Wood")
        {
          
			BigMapResourceUsePopup.Show(OpenType.Wood, OnOperateUsePopup, mDepth+4, 0, mUseType);
        }
        else if (go.name == "Iron")
        {
            BigMapResourceUsePopup.Show(OpenType.Iron,OnOperateUsePopup, mDepth+4, 0,mUseType);
        }
        else if (go.name == "Mithral")
        {
			BigMapResourceUsePopup.Show(OpenType.Mithral, OnOperateUsePopup, mDepth+4, 0, mUseType);
        }
        else if (go.name == "Gold")
        {
             
			 BigMapResourceUsePopup.Show(OpenType.Gold, OnOperateUsePopup, mDepth+4, 0, mUseType);
        }
    }
    private void OnOperateUsePopup(string type,System.Object data)
	{
		// A close is passed on to the caller rather than handled here, while an update only
		// refreshes this bar's labels.
		if (type == "OnCloseBigMapResourceUse")
		{
			if(mHandler != null)
			{
				mHandler("UpdateResource",null);
			}
		}
		else if (type == "OnUpdateBigMapResource")
		{
			CommitData();
		}
	}
	
	//隐藏
	public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.gameObject.SetActive(false);
        }
    }	

	//取消隐藏
	public static void NoHide()
    {
        if (mInstance != null)
        {
            mInstance.gameObject.SetActive(true);
        }
    }

    //显示
    public static void Show(Transform tran,TypeEventHandler handler = null,int Depth = 32,int Ypos = 320,int Xpos = 0,float Scale = 0.6f,int useType = 5)
    {
        if (mInstance == null)
        {
			GameObject prefab = AssetManager.LoadAtModule("BigMapResourceBar","BigMapResource");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.transform.parent = tran;
            go.transform.localPosition = new Vector3(Xpos, Ypos, 0);
            go.transform.localScale = new Vector3(Scale,Scale,Scale);
            go.GetComponent<UIPanel>().depth = Depth;
            mInstance = go.GetComponent<BigMapResourceBarController>();
        }
        // Runs on every call, unlike the creation block above. A second Show therefore changes the
        // handler, the use type and mDepth (and with it the popup depth), but keeps the parent,
        // position, scale and panel depth from the first call.
        mInstance.mDepth = Depth;
        mInstance.mHandler = handler;
        mInstance.mUseType = useType;
        mInstance.gameObject.SetActive(true);
    }
}
