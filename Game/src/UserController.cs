/*
 * Keeps the top HUD in step with the player's data. This covers the user panel (avatar, level,
 * experience, diamonds, orders, power) and the resource grid (gold, grain, wood, iron, mithral).
 * Start resolves the widgets, attaches click handlers and subscribes to BattleModel, CityModel and
 * GlobalModel notifications, and OnDestroy removes those subscriptions. CommitData copies the
 * shared UserValue into the labels. The resource bars are filled separately by RefreshProgress,
 * against caps that OnUpdateInfo reads from warehouse data.
 */
using UnityEngine;

public class UserController : UIAutoCommitBehaviour
{
    UISprite mIcon;

    UILabel mLbLevel;
	UILabel mLbExp;
    UILabel mLbDiamond;
    UILabel mLbOrders;
    UILabel mLbPower;
	
	UIProgressBar mExpProgress;
	UIProgressBar mOrdersProgress;

    UIGrid mGrid;

    GameObject mGrain;
    GameObject mWood;
    GameObject mIron;
    GameObject mMithral;

    UILabel mLbGold;
    UILabel mLbGrain;
    UILabel mLbWood;
    UILabel mLbIron;
    UILabel mLbMithral;

    UIProgressBar mGoldProgress;
    UIProgressBar mGrainProgress;
    UIProgressBar mWoodProgress;
    UIProgressBar mIronProgress;
    UIProgressBar mMithralProgress;

	/// <summary>
	/// mMaxGold and mMaxResource are the divisors for the resource bars; they are set only in
	/// OnUpdateInfo, when the storage level is above zero.
	/// </summary>
	int mMaxGold;
	int mMaxArmy;
	int mMaxResource;

	/// <summary>
	/// Reference taken from GlobalModel.User in Start; every label and bar reads from it.
	/// </summary>
	UserValue mUser;
	CityModel mCityModel;
	BattleModel mBattleModel;
    GlobalModel mGlobalModel;
	
	System.DateTime mSeverDate;

	// Use this for initialization
	protected override void Start ()
    {
        Transform mTrans = UnityHelper.GetObject(transform, "UserPanel").transform;

        mIcon = UnityHelper.GetSprite(mTrans, "Icon/Sprite");
        UIEventListener.Get(mIcon.parent.gameObject).onClick = OnClickHead;

        mLbLevel = UnityHelper.GetLabel(mTrans, "Level/Label");

        mLbExp = UnityHelper.GetLabel(mTrans, "Exp/Label");
        UIEventListener.Get(mLbExp.transform.parent.gameObject).onClick = OnClickTips;
		
		mExpProgress = UnityHelper.Get<UIProgressBar>(mTrans, "Exp/ExpBar");
		UIEventListener.Get(mExpProgress.gameObject).onClick = OnClickTips;

        GameObject diamond = UnityHelper.GetObject(mTrans, "Diamond");
        UIEventListener.Get(diamond).onClick = OnClickTips;
        mLbDiamond = UnityHelper.GetLabel(diamond.transform, "Label");
        UIButton btn = UnityHelper.GetButton(diamond.transform, "Add");
        EventDelegate.Add(btn.onClick, OnGotoPay);

        mLbOrders = UnityHelper.GetLabel(mTrans, "Orders/Label");
        UIEventListener.Get(mLbOrders.transform.parent.gameObject).onClick = OnClickTips;

        mLbPower = UnityHelper.GetLabel(mTrans, "Power/Label");
        UIEventListener.Get(mLbPower.transform.parent.gameObject).onClick = OnClickTips;
        mOrdersProgress = UnityHelper.Get<UIProgressBar>(mTrans, "Orders/OrdersBar");
        
        UIButton btnAdd = UnityHelper.GetButton(mTrans, "Orders/Add");
        EventDelegate.Add(btnAdd.onClick, OnGotoOrder);

        // The resource grid is looked up from ModuleManager.UIPanel rather than under this
        // object's transform.
        mGrid = UnityHelper.Get<UIGrid>(ModuleManager.UIPanel, "AnchorTopRight/InfoGrid");

        mGrain = UnityHelper.GetObject(mGrid, "Grain");
        mWood = UnityHelper.GetObject(mGrid, "Wood");
        mIron = UnityHelper.GetObject(mGrid, "Iron");
        mMithral = UnityHelper.GetObject(mGrid, "Mithral");
        
        mLbGold = UnityHelper.GetLabel(mGrid.transform, "Gold/Label");
        // Click handlers sit on each label's parent, and that parent's object name is what
        // OnClickTips switches on.
        UIEventListener.Get(mLbGold.transform.parent.gameObject).onClick = OnClickTips;

        mLbGrain = UnityHelper.GetLabel(mGrid.transform, "Grain/Label");
        UIEventListener.Get(mLbGrain.transform.parent.gameObject).onClick = OnClickTips;

        mLbWood = UnityHelper.GetLabel(mGrid.transform, "Wood/Label");
        UIEventListener.Get(mLbWood.transform.parent.gameObject).onClick = OnClickTips;

        mLbIron = UnityHelper.GetLabel(mGrid.transform, "Iron/Label");
        UIEventListener.Get(mLbIron.transform.parent.gameObject).onClick = OnClickTips;

        mLbMithral = UnityHelper.GetLabel(mGrid.transform, "Mithral/Label");
        UIEventListener.Get(mLbMithral.transform.parent.gameObject).onClick = OnClickTips;

        mGoldProgress = UnityHelper.Get<UIProgressBar>(mGrid.transform, "Gold/Progress");
        mGrainProgress = UnityHelper.Get<UIProgressBar>(mGrid.transform, "Grain/Progress");
        mWoodProgress = UnityHelper.Get<UIProgressBar>(mGrid.transform, "Wood/Progress");
        mIronProgress = UnityHelper.Get<UIProgressBar>(mGrid.transform, "Iron/Progress");
        mMithralProgress = UnityHelper.Get<UIProgressBar>(mGrid.transform, "Mithral/Progress");

		mBattleModel = ModelManager.GetModel<BattleModel>();
		mBattleModel.AddObserver("Close", OnCloseBattle);

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("UpdateInfo", OnUpdateInfo);
        mCityModel.AddObserver("ChangeHead", OnUpdateHead);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", OnUpdateUser);
        mGlobalModel.AddObserver("UpdateUserOverPower", OnUpdateUserOverPower);
        mUser = mGlobalModel.User;

        // InvalidNow is called last, once mUser and every widget that CommitData reads have been
        // assigned.
        base.Start();

        InvalidNow();
    }

    /// <summary>
    /// Null checks cover a destroy before Start has run; each removal matches one AddObserver call
    /// in Start.
    /// </summary>
    public void OnDestroy()
    {
        if(mGlobalModel != null)
        { 
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateUser);
            mGlobalModel.RemoveObserver("UpdateUserOverPower", OnUpdateUserOverPower);
        }
        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("UpdateInfo", OnUpdateInfo);
            mCityModel.RemoveObserver("ChangeHead", OnUpdateHead);
        }
		if(mBattleModel != null)
		{
            mBattleModel.RemoveObserver("Close", OnCloseBattle);
		}
    }

    void OnClickHead(GameObject go)
    {
        Window.Show("Town", 1);
    }

    /// <summary>
    /// The clicked object's name chooses the popup. The five resource names open
    /// BigMapResourceUsePopup with their OpenType. Orders, Power and Exp read the XmlCityTips entry
    /// keyed by that name and anchor CityTipsPopup at the clicked object. Any other name only plays
    /// the button sound.
    /// </summary>
    void OnClickTips(GameObject go)
    {
        AudioManager.PlayButtonSound();
        switch (go.name)
        {
            case "Gold":
                BigMapResourceUsePopup.Show(OpenType.Gold, null, 33, 0, 5);
                break;
            case "Grain":
                BigMapResourceUsePopup.Show(OpenType.Grain, null, 33, 0, 5);
                break;
            case "Wood":
                BigMapResourceUsePopup.Show(OpenType.Wood, null, 33, 0, 5);
                break;
            case "Iron":
                BigMapResourceUsePopup.Show(OpenType.Iron, null, 33, 0, 5);
                break;
            case "Mithral":
                BigMapResourceUsePopup.Show(OpenType.Mithral, null, 33, 0, 5);
                break;
            case "Orders":
            case "Power":
            case "Exp":
                XmlCityTips tips = XmlModel.Get<XmlCityTips>(go.name);
                CityTipsPopup.Show(tips.tips, tips, go.transform);
                break;
        }
    }

	void OnGotoOrder()
	{
        BuyOrdersPopup.Show();
	}

	/// <summary>
	/// Does nothing at all while GlobalModel.needDelay is set.
	/// </summary>
	protected override void CommitData ()
    {
        if (mGlobalModel.needDelay) return;

        // A char plus a string yields a string, so avatarID 3 becomes sprite "h3"; OnUpdateHead
        // builds the same name.
        mIcon.spriteName = 'h' + mUser.avatarID.ToString();

        mLbLevel.text = mUser.level.ToString();
        mLbExp.text = StringHelper.FormatNumber(mUser.exp) + "/" + StringHelper.FormatNumber(mUser.max_exp);
        // The Gold label shows the silver field, while the diamond label below shows the gold
        // field.
        mLbGold.text = StringHelper.FormatNumber(mUser.silver);
        mLbGrain.text = StringHelper.FormatNumber(mUser.grain);
        mLbWood.text = StringHelper.FormatNumber(mUser.wood);
        mLbIron.text = StringHelper.FormatNumber(mUser.iron);
        mLbMithral.text = StringHelper.FormatNumber(mUser.mithral);
        mLbDiamond.text = StringHelper.FormatNumber(mUser.gold);
        mLbOrders.text = mUser.orders.ToString();

        // N0 formats with group separators and no decimals; for example, 12345 becomes "12,345" in
        // an English culture.
        mLbPower.text = mGlobalModel.setOverallPower().ToString("N0");
        // The orders bar is set directly (30 of 60 orders gives 0.5), whereas the experience bar
        // is tweened over one second.
        mOrdersProgress.value = (float)mUser.orders / (float)mUser.orders_max;

		UITweenBar.Begin(mExpProgress, (float)mUser.exp / (float)mUser.max_exp, 1f);
	}

    /// <summary>
    /// CommitData does not touch the resource bars, so they are refreshed here as well.
    /// </summary>
    void OnUpdateUser(object data)
    {
        InvalidNow();
        RefreshProgress();
    }

    void OnGotoPay()
    {
        ModuleManager.Show("Pay", false);
    }
    void OnUpdateHead(object data)
    {
        mIcon.spriteName = 'h' + mUser.avatarID.ToString();
    }

	/// <summary>
	/// With a storage level above zero, the gold bar is shown and the caps come from the
	/// XmlWarehouse entry keyed by storageLevel + 1 (level 2 reads entry 3). vault caps gold, and
	/// granary is the single cap shared by grain, wood, iron and mithral. At level 0 the gold bar
	/// is hidden and the caps keep their earlier values.
	/// </summary>
	void OnUpdateInfo(object data)
	{
        if (mCityModel.storageLevel > 0)
        {
            mGoldProgress.gameObject.SetActive(true);
            XmlWarehouse xml = XmlModel.Get<XmlWarehouse>(mCityModel.storageLevel + 1);
            mMaxGold = xml.vault;
            mMaxResource = xml.granary;
        }
        else
        {
            mGoldProgress.gameObject.SetActive(false);
        }
        RefreshProgress();

        // Repositioning lets the grid lay its items out again after the gold bar has been shown or
        // hidden.
        mGrid.Reposition();
	}

    /// <summary>
    /// Only bars whose own object is active are tweened, each over one second toward amount divided
    /// by cap; for example, 5000 silver against a vault of 10000 gives 0.5.
    /// </summary>
    void RefreshProgress()
    {
        if (mGoldProgress.gameObject.activeSelf)
            UITweenBar.Begin(mGoldProgress, (float)mUser.silver / (float)mMaxGold, 1f);
        if (mGrainProgress.gameObject.activeSelf)
            UITweenBar.Begin(mGrainProgress, (float)mUser.grain / (float)mMaxResource, 1f);
        if (mWoodProgress.gameObject.activeSelf)
            UITweenBar.Begin(mWoodProgress, (float)mUser.wood / (float)mMaxResource, 1f);
        if (mIronProgress.gameObject.activeSelf)
            UITweenBar.Begin(mIronProgress, (float)mUser.iron / (float)mMaxResource, 1f);
        if (mMithralProgress.gameObject.activeSelf)
            UITweenBar.Begin(mMithralProgress, (float)mUser.mithral / (float)mMaxResource, 1f);
    }

	void OnCloseBattle(object data)
	{
		InvalidNow();
	}

    /// <summary>
    /// Updates only the power label, without a full redraw.
    /// </summary>
    void OnUpdateUserOverPower(object data)
    {
        mLbPower.text = mGlobalModel.setOverallPower().ToString("N0");
    }
}

/// <summary>
/// Plain data holder: a build string, its XML data as an untyped object, and two flags.
/// </summary>
public class BuildDetailValue
{
    public string build;
    public object xmlData;
    public bool isTitle;
    public bool isNowLevel;

}
