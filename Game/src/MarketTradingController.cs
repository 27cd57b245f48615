/*
 * Drives the trading tab: a buy side and a sale side, each with a slider, add/sub buttons that
 * step the slider by 0.1 and a confirm button. Start wires all widgets, zeroes both sliders and
 * asks the model for the trade value; UpdateData stores it as mTrade and computes both limits. An
 * amount is the side's limit times the slider fraction, truncated to int, and a confirm button is
 * enabled only for amounts above zero. After a confirmed trade the model notifies, and the handler
 * resets that side and recomputes the other side's limit, since both limits read the user's silver
 * and forage.
 */
using UnityEngine;

public class MarketTradingController : Controller
{
	private MarketModel mModel;
    private CityModel mCityModel;
	
	private  UISlider mBuySlider;			//购买滑动条
	private  UILabel mLblBuyResources;		//购买资源的text
	private  UILabel mLblBuyResourcesNum;	//购买资源的值
	private  UILabel mLblBuyCost;			//购买消耗银币的text
	private  UILabel mLblBuyCostNum;		//购买消耗银币的值
	private  UILabel mLblBuy;				//购买数量text
	private  UILabel mLblBuyNum;			//购买数量
	private UIButton mBtnBuyAdd;			//增加按钮，用来增加数值
	private UIButton mBtnBuySub;			//减少按钮，用来减少数值
	private UIButton mBtnBuy;				//购买按钮
	private UILabel mLblBtnBuy;			//购买按钮的text
	
	private UISlider mSaleSlider;			//出售滑动条
    private  UILabel mLblSaleResources;		//出售资源的text
	private  UILabel mLblSaleResourcesNum;	//出售资源的值
	private  UILabel mLblSaleGet;			//出售获得银币的text
	private  UILabel mLblSaleCostNum;		//出售获得银币的值
	private  UILabel mLblSale;				//出售数量text
	private  UILabel mLblSaleNum;			//出售数量
	private UIButton mBtnSaleAdd;			//增加按钮，用来增加数值
	private UIButton mBtnSaleSub;			//减少按钮，用来减少数值
	private UIButton mBtnSale;				//出售按钮
	private UILabel mLblBtnSale;			//出售按钮的text

    /// <summary>
    /// Local copy of the model's trade value; it rises by each successful buy, which shrinks the
    /// trade quota computed in UpdataBuyMaxNum.
    /// </summary>
    private int mTrade;
    //购买所需要的最大值
    private int mBuyMaxNum;
    //购买的值
    private int mBuyNum;
    private int mSaleMaxNum;
    private int mSaleNum;
	protected override void Start ()
	{
		base.Start ();
        mModel = ModelManager.GetModel<MarketModel>();
        mModel.AddObserver("openTradingView", UpdateData);
        mModel.AddObserver("buyResourcesSuccess", BuyRecourcesSuccess);
        mModel.AddObserver("saleResourcesSuccess", SaleRecourcesSuccess);
        mCityModel = ModelManager.GetModel<CityModel>();
		
		mBuySlider = UnityHelper.GetObject(base.transform, "BuyItem/Slider").GetComponent<UISlider>();
		EventDelegate.Add (mBuySlider.onChange, OnClickBuySlider);
		
		mLblBuyResources = UnityHelper.GetLabel(base.transform, "BuyItem/Info/LblResources");
		mLblBuyResources.text = XmlModel.GetLanguage("marker_buyResources");
		mLblBuyResourcesNum = UnityHelper.GetLabel(base.transform, "BuyItem/Info/LblResourcesNum");
		
		mLblBuyCost = UnityHelper.GetLabel(base.transform, "BuyItem/Info/LblCost");
		mLblBuyCost.text = XmlModel.GetLanguage("marker_buyCost");
		mLblBuyCostNum = UnityHelper.GetLabel(base.transform, "BuyItem/Info/LblCostNum");
		
		mLblBuy = UnityHelper.GetLabel(base.transform, "BuyItem/Info/LblBuy");
		mLblBuyNum = UnityHelper.GetLabel(base.transform, "BuyItem/Info/LblBuyNum");
		
        mBtnBuyAdd = UnityHelper.GetButton(base.transform, "BuyItem/BtnAdd");
		EventDelegate.Add (mBtnBuyAdd.onClick, OnBuyAddBtn);
        mBtnBuySub = UnityHelper.GetButton(base.transform, "BuyItem/BtnSub");
		EventDelegate.Add (mBtnBuySub.onClick, OnBuySubBtn);
        mBtnBuy = UnityHelper.GetButton(base.transform, "BuyItem/BtnBuy");
		EventDelegate.Add (mBtnBuy.onClick, OnBuyBtn);
		mLblBtnBuy = UnityHelper.GetLabel(mBtnBuy, "Lbl");
		mLblBtnBuy.text = XmlModel.GetLanguage("marker_buy");
		
		mSaleSlider = UnityHelper.GetObject(base.transform, "SaleItem/Slider").GetComponent<UISlider>();
		EventDelegate.Add (mSaleSlider.onChange, OnClickSaleSlider);
		
		mLblSaleResources = UnityHelper.GetLabel(base.transform, "SaleItem/Info/LblResources");
		mLblSaleResources.text = XmlModel.GetLanguage("marker_saleResources");
		mLblSaleResourcesNum = UnityHelper.GetLabel(base.transform, "SaleItem/Info/LblResourcesNum");
		
		mLblSaleGet = UnityHelper.GetLabel(base.transform, "SaleItem/Info/LblCost");
		mLblSaleGet.text = XmlModel.GetLanguage("marker_saleGet");
		mLblSaleCostNum = UnityHelper.GetLabel(base.transform, "SaleItem/Info/LblCostNum");
		
		mLblSale = UnityHelper.GetLabel(base.transform, "SaleItem/Info/LblBuy");
		mLblSaleNum = UnityHelper.GetLabel(base.transform, "SaleItem/Info/LblBuyNum");
		
        mBtnSaleAdd = UnityHelper.GetButton(base.transform, "SaleItem/BtnAdd");
		EventDelegate.Add (mBtnSaleAdd.onClick, OnSaleAddBtn);
        mBtnSaleSub = UnityHelper.GetButton(base.transform, "SaleItem/BtnSub");
		EventDelegate.Add (mBtnSaleSub.onClick, OnSaleSubBtn);
        mBtnSale = UnityHelper.GetButton(base.transform, "SaleItem/BtnBuy");
		EventDelegate.Add (mBtnSale.onClick, OnSaleBtn);
		mLblBtnSale =  UnityHelper.GetLabel(mBtnSale,  "Lbl");
		mLblBtnSale.text = XmlModel.GetLanguage("marker_sale");
		
		//按钮和滑动条归0
		mBuySlider.value = 0;
		mSaleSlider.value = 0;

        // Must follow the AddObserver calls, because a cached trade value reaches UpdateData
        // synchronously.
        mModel.RequestOpenTradeStoreView();
	}
	protected override void OnDestroy ()
	{
		if(mModel!=null)
		{
			mModel.RemoveObserver("openTradingView", UpdateData);
			mModel.RemoveObserver("buyResourcesSuccess", BuyRecourcesSuccess);
			mModel.RemoveObserver("saleResourcesSuccess", SaleRecourcesSuccess);
		}
		base.OnDestroy ();
	}
	
    private void UpdateData(object data)
    {
        // data is the model's trade value boxed as an int.
        mTrade = (int)data;
        UpdataBuyOrSaleLimitNum();
        UpdateLblBuy();
        UpdateLblSale();
		mBtnBuy.isEnabled = false;
		mBtnSale.isEnabled = false;
		// mBuyNum was just reset to 0, so the slider goes to 0; the zero check avoids dividing by
		// a zero limit.
		mBuySlider.value = mBuyMaxNum != 0 ? (float)mBuyNum/(float)mBuyMaxNum : 0f;
    }
	//  购买或者出售的限制数
	private void UpdataBuyOrSaleLimitNum()
	{
		// Amounts are reset before their limits are recomputed, so the label refresh that follows
		// starts from zero rather than from an amount chosen against the old limit.
		mSaleNum = 0;
		UpdataSaleMaxNum();
		mBuyNum = 0;
		UpdataBuyMaxNum();
	}
	//购买资源成功后
	private void BuyRecourcesSuccess(object data)
	{
		// Both the model's cached trade and the local copy grow by the amount just bought, so a
		// reopened tab and the quota here agree.
		mModel.trade += mBuyNum;
		mTrade += mBuyNum;
		//购买剩余的限制数
        mBuyMaxNum = mBuyMaxNum - mBuyNum;
		//归0
		mBuyNum = 0; 
		// The buy limit above is lowered by subtraction rather than recomputed, e.g. a limit of
		// 500 after buying 200 becomes 300; the slider and amount then return to 0.
		mBuySlider.value = 0f;
		UpdateLblBuy();
		
		// A purchase changes what the sale limit reads, so it is recomputed here.
		UpdataSaleMaxNum();
		UpdateLblSale();
	
	}
	//出售资源成功后
	private void SaleRecourcesSuccess(object data)
	{
		//归0
		mSaleSlider.value = 0f;
		mSaleNum = 0;
		//出售资源的剩余总数
		UpdataSaleMaxNum();
		UpdateLblSale();
		// Buy limit here is the remaining trade quota capped by silver and by granary room.
		UpdataBuyMaxNum();
		// mBuyNum is not reset after a sale, so the slider moves to the fraction that amount is of
		// the new limit, or to 0 when the limit is 0.
		mBuySlider.value = mBuyMaxNum != 0 ? (float)mBuyNum/(float)mBuyMaxNum : 0f;
		UpdateLblBuy();
	}
	//购买资源的最大值
	private void UpdataBuyMaxNum()
	{
		// Three caps apply and the smallest wins: the trading quota left (trading for building
		// 22000009's clv minus mTrade), the user's silver, and the granary room (granary at
		// building 22000003's clv + 1 minus forage). Example: quota 800, silver 300 and room 500
		// give a limit of 300.
		int mMaxNumOne = (((XmlModel.Get("XmlMarket", mCityModel.GetBuildDataById(22000009).clv)) as  XmlMarket).trading - mTrade); //交易剩余最大限量
        int mMaxNumTwo = (((XmlModel.Get("XmlWarehouse", mCityModel.GetBuildDataById(22000003).clv + 1))) as  XmlWarehouse).granary - GlobalModel.GetUser().forage;
       
        mBuyMaxNum = (GlobalModel.GetUser().silver >= mMaxNumOne) ? mMaxNumOne : GlobalModel.GetUser().silver;
        mBuyMaxNum = (mBuyMaxNum >= mMaxNumTwo) ? mMaxNumTwo : mBuyMaxNum;
		mLblBuyNum.text = "/" + mBuyMaxNum;
	}
	//出售资源的最大值
	private void UpdataSaleMaxNum()
	{
        // The sale limit is the smaller of the user's forage and the vault room left (vault at
        // building 22000003's clv + 1 minus silver), e.g. forage 1000 and room 250 give 250.
        int num = (XmlModel.Get("XmlWarehouse", mCityModel.GetBuildDataById(22000003).clv + 1) as XmlWarehouse).vault - GlobalModel.GetUser().silver;
      
        mSaleMaxNum = GlobalModel.GetUser().forage >= num ? num : GlobalModel.GetUser().forage;
		mLblSaleNum.text = "/" + mSaleMaxNum;	
	}
	
    private void UpdateLblBuy()
    {
        mLblBuyResourcesNum.text = mBuyNum.ToString();
        // The cost label shows the same number as the amount.
        mLblBuyCostNum.text = mBuyNum.ToString();
        // The amount is wrapped in NGUI colour tags, then the "/limit" label is moved to start
        // where the amount's width ends, so the two read as one "120/300".
        mLblBuy.text = "[ffff00]" + mBuyNum + "[-]";
		mLblBuyNum.text = "/" + mBuyMaxNum;
		mLblBuyNum.transform.localPosition = new Vector3(mLblBuy.transform.localPosition.x+mLblBuy.localSize.x,mLblBuyNum.transform.localPosition.y);
		
		if(mBuyNum>0)
		{
			mBtnBuy.isEnabled = true;
		}else
		{
			mBtnBuy.isEnabled = false;
		}
    }
	
    private void UpdateLblSale()
    {
		// Unlike the buy side, the sale amount is recomputed here from the slider, so the sale
		// buttons only need to move the slider: a limit of 250 at 0.5 gives 125.
		mSaleNum = (int)(mSaleMaxNum*mSaleSlider.value);
		mLblSaleResourcesNum.text = mSaleNum.ToString();
		mLblSaleCostNum.text = mSaleNum.ToString();
		mLblSale.text = "[ffff00]" + mSaleNum + "[-]";
		mLblSaleNum.text = "/" + mSaleMaxNum;
		mLblSaleNum.transform.localPosition = new Vector3(mLblSale.transform.localPosition.x+mLblSale.localSize.x,mLblSaleNum.transform.localPosition.y);
		if(mSaleNum>0)
		{
			mBtnSale.isEnabled = true;
		}else
		{
			mBtnSale.isEnabled = false;
		}
    }
	private void OnClickBuySlider()
	{
		AudioManager.PlayButtonSound();
		// UIProgressBar.current is the slider raising onChange; the clamp turns a negative
		// product, from a negative limit, into 0.
		mBuyNum = (int)(mBuyMaxNum*UIProgressBar.current.value);
        mBuyNum = mBuyNum <= 0 ? 0 : mBuyNum;
		UpdateLblBuy();
	}
	
	private void OnClickSaleSlider()
	{
		AudioManager.PlayButtonSound();
		mSaleNum = (int)(mSaleMaxNum*UIProgressBar.current.value);
		UpdateLblSale();
	}
	private void OnBuyAddBtn()
	{
		AudioManager.PlayButtonSound();
		// Steps by a tenth, capped at 1, then truncates: a limit of 300 at 0.1 gives 30.
		mBuySlider.value = (mBuySlider.value+0.1f)<1 ? mBuySlider.value+0.1f : 1;
		mBuyNum = (int)(mBuyMaxNum*mBuySlider.value);
        mBuyNum = mBuyNum <= 0 ? 0 : mBuyNum;
		UpdateLblBuy();
	}	
	
	private void OnBuySubBtn(){
		
		AudioManager.PlayButtonSound();
		mBuySlider.value = (mBuySlider.value-0.1f)>0 ? mBuySlider.value-0.1f : 0;
		mBuyNum = (int)(mBuyMaxNum*mBuySlider.value);
        mBuyNum = mBuyNum <= 0 ? 0 : mBuyNum;
		UpdateLblBuy();
	}
	
	private void OnBuyBtn(){
		AudioManager.PlayButtonSound();
        // 1 marks a buy; the model stores it in isBuy to pick "buyResourcesSuccess" when the reply
        // arrives.
        mModel.RequestOnBuyTrade(1, mBuyNum);
	}
	
	private void OnSaleAddBtn()
	{
		AudioManager.PlayButtonSound();
		mSaleSlider.value = (mSaleSlider.value+0.1f)<1 ? mSaleSlider.value+0.1f : 1;
		UpdateLblSale();
	}
	
	private void OnSaleSubBtn(){
		
		AudioManager.PlayButtonSound();
		mSaleSlider.value = (mSaleSlider.value-0.1f)>0 ? mSaleSlider.value-0.1f : 0;
		UpdateLblSale();
	}
	
	private void OnSaleBtn(){
		AudioManager.PlayButtonSound();
        // 2 marks a sale, which the model reports through "saleResourcesSuccess".
        mModel.RequestOnBuyTrade(2, mSaleNum);
	}
}
