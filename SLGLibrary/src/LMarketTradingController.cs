/*
 * Drives the market's panels for buying and selling resources. Start wires each panel's slider,
 * plus and minus buttons and action button, then asks MarketModel for the store view. The
 * "openTradingView" answer sets the amount already traded and recomputes both caps. The caps come
 * from building levels in CityModel and the user's silver and forage. The amounts are the cap
 * times the slider value, truncated. The two success observers reset their panel and recompute the
 * caps, and OnDestroy removes all three observers.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LMarketTradingController : LSharpBehaviour
    {
        private MarketModel mModel;
        private CityModel mCityModel;

        private UISlider mBuySlider;
        private UILabel mLblBuyResources;
        private UILabel mLblBuyResourcesNum;
        private UILabel mLblBuyCost;
        private UILabel mLblBuyCostNum;
        private UILabel mLblBuy;
        private UILabel mLblBuyNum;
        private UIButton mBtnBuyAdd;
        private UIButton mBtnBuySub;
        private UIButton mBtnBuy;
        private UILabel mLblBtnBuy;

        private UISlider mSaleSlider;
        private UILabel mLblSaleResources;
        private UILabel mLblSaleResourcesNum;
        private UILabel mLblSaleGet;
        private UILabel mLblSaleCostNum;
        private UILabel mLblSale;
        private UILabel mLblSaleNum;
        private UIButton mBtnSaleAdd;
        private UIButton mBtnSaleSub;
        private UIButton mBtnSale;
        private UILabel mLblBtnSale;

        /// <summary>
        /// Amount already traded. It is set from the openTradingView payload and raised by each
        /// purchase.
        /// </summary>
        private int mTrade;
        /// <summary>
        /// Largest buy amount. mBuyNum is this value times the buy slider value, truncated toward
        /// zero.
        /// </summary>
        private int mBuyMaxNum;
        private int mBuyNum;
        /// <summary>
        /// Largest sell amount. UpdateLblSale derives mSaleNum from it and the sale slider.
        /// </summary>
        private int mSaleMaxNum;
        private int mSaleNum;
		
		protected override void InitLSharp(object data)
        {
			base.InitLSharp(data);	
        }

		protected override void Start()
		{
			base.Start();
			this.mModel = ModelManager.GetModel<MarketModel>();
			this.mModel.AddObserver("openTradingView", this.UpdateData);
			this.mModel.AddObserver("buyResourcesSuccess", this.BuyRecourcesSuccess);
            this.mModel.AddObserver("saleResourcesSuccess", this.SaleRecourcesSuccess);
            this.mCityModel = ModelManager.GetModel<CityModel>();

            this.mBuySlider = UnityHelper.GetObject(this.transform, "BuyItem/Slider").GetComponent<UISlider>();
            EventDelegate.Add(this.mBuySlider.onChange, this.OnClickBuySlider);
            this.mLblBuyResources = UnityHelper.GetLabel(this.transform, "BuyItem/Info/LblResources");
            this.mLblBuyResources.text = XmlModel.GetLanguage("marker_buyResources");
            this.mLblBuyResourcesNum = UnityHelper.GetLabel(this.transform, "BuyItem/Info/LblResourcesNum");
            this.mLblBuyCost = UnityHelper.GetLabel(this.transform, "BuyItem/Info/LblCost");
            this.mLblBuyCost.text = XmlModel.GetLanguage("marker_buyCost");
            this.mLblBuyCostNum = UnityHelper.GetLabel(this.transform, "BuyItem/Info/LblCostNum");
            this.mLblBuy = UnityHelper.GetLabel(this.transform, "BuyItem/Info/LblBuy");
            this.mLblBuyNum = UnityHelper.GetLabel(this.transform, "BuyItem/Info/LblBuyNum");
            this.mBtnBuyAdd = UnityHelper.GetButton(this.transform, "BuyItem/BtnAdd");
            EventDelegate.Add(this.mBtnBuyAdd.onClick, this.OnBuyAddBtn);
            this.mBtnBuySub = UnityHelper.GetButton(this.transform, "BuyItem/BtnSub");
            EventDelegate.Add(this.mBtnBuySub.onClick, this.OnBuySubBtn);
            this.mBtnBuy = UnityHelper.GetButton(this.transform, "BuyItem/BtnBuy");
            EventDelegate.Add(this.mBtnBuy.onClick, this.OnBuyBtn);
            this.mLblBtnBuy = UnityHelper.GetLabel(this.mBtnBuy, "Lbl");
            this.mLblBtnBuy.text = XmlModel.GetLanguage("marker_buy");

            this.mSaleSlider = UnityHelper.GetObject(this.transform, "SaleItem/Slider").GetComponent<UISlider>();
			EventDelegate.Add(this.mSaleSlider.onChange, this.OnClickSaleSlider);
            this.mLblSaleResources = UnityHelper.GetLabel(this.transform, "SaleItem/Info/LblResources");
            this.mLblSaleResources.text = XmlModel.GetLanguage("marker_saleResources");
            this.mLblSaleResourcesNum = UnityHelper.GetLabel(this.transform, "SaleItem/Info/LblResourcesNum");
            this.mLblSaleGet = UnityHelper.GetLabel(this.transform, "SaleItem/Info/LblCost");
            this.mLblSaleGet.text = XmlModel.GetLanguage("marker_saleGet");
            this.mLblSaleCostNum = UnityHelper.GetLabel(this.transform, "SaleItem/Info/LblCostNum");
            this.mLblSale = UnityHelper.GetLabel(this.transform, "SaleItem/Info/LblBuy");
            this.mLblSaleNum = UnityHelper.GetLabel(this.transform, "SaleItem/Info/LblBuyNum");
            this.mBtnSaleAdd = UnityHelper.GetButton(this.transform, "SaleItem/BtnAdd");
            EventDelegate.Add(this.mBtnSaleAdd.onClick, this.OnSaleAddBtn);
            this.mBtnSaleSub = UnityHelper.GetButton(this.transform, "SaleItem/BtnSub");
            EventDelegate.Add(this.mBtnSaleSub.onClick, this.OnSaleSubBtn);
            this.mBtnSale = UnityHelper.GetButton(this.transform, "SaleItem/BtnBuy");
            EventDelegate.Add(this.mBtnSale.onClick, this.OnSaleBtn);
            this.mLblBtnSale = UnityHelper.GetLabel(this.mBtnSale, "Lbl");
            this.mLblBtnSale.text = XmlModel.GetLanguage("marker_sale");

			// Both sliders start at zero; no caps are shown until UpdateData runs.
			this.mBuySlider.value = 0;
			this.mSaleSlider.value = 0;

            this.mModel.RequestOpenTradeStoreView();
		}

		protected override void OnDestroy ()
		{
			if(null != this.mModel) {
                this.mModel.RemoveObserver("openTradingView", this.UpdateData);
                this.mModel.RemoveObserver("buyResourcesSuccess", this.BuyRecourcesSuccess);
                this.mModel.RemoveObserver("saleResourcesSuccess", this.SaleRecourcesSuccess);
			}
			base.OnDestroy();
		}

        private void UpdateData(object data)
        {
            // The payload has to be a boxed int, or the cast throws InvalidCastException.
            this.mTrade = (int)data;
            this.UpdataBuyOrSaleLimitNum();
            this.UpdateLblBuy();
            this.UpdateLblSale();
            this.mBtnBuy.isEnabled = false;
			this.mBtnSale.isEnabled = false;
			// mBuyNum was reset to 0 above, so for a positive cap this moves the buy slider back
			// to the start.
			this.mBuySlider.value = (float)mBuyNum / (float)mBuyMaxNum;
        }

        private void UpdataBuyOrSaleLimitNum()
        {
            // Each amount is zeroed before its cap is recomputed. The sale cap comes first because
            // it does not depend on the buy side.
            this.mSaleNum = 0;
            this.UpdataSaleMaxNum();
            this.mBuyNum = 0;
            this.UpdataBuyMaxNum();
        }

        private void BuyRecourcesSuccess(object data)
        {
            // The bought amount is added to the model's trade total and the local one, and it is
            // taken off the remaining cap without recomputing it. For example, a cap of 500 after
            // buying 120 becomes 380.
            this.mModel.trade = this.mModel.trade + mBuyNum;
            this.mTrade = this.mTrade + mBuyNum;
            this.mBuyMaxNum -= mBuyNum;

            this.mBuyNum = 0;
            this.mBuySlider.value = 0;
            this.UpdateLblBuy();

            // The sell cap is recomputed from the current user values, since it depends on silver.
            this.UpdataSaleMaxNum();
            this.UpdateLblSale();
        }

        private void SaleRecourcesSuccess(object data)
        {
            // The slider has to be zeroed before UpdateLblSale, which derives mSaleNum from it
            // again.
            this.mSaleSlider.value = 0;
            this.mSaleNum = 0;
            // After a sale the cap is recomputed with the vault limit that UpdataSaleMaxNum
            // applies.
            this.UpdataSaleMaxNum();
            this.UpdateLblSale();

            // Quota left for the market level (building 22000009), capped by silver and by free
            // granary space.
            this.UpdataBuyMaxNum();
            // mBuyNum keeps its pre-sale amount, so the slider moves to where that amount sits
            // under the new cap: 100 of a cap of 400 puts it at 0.25.
            this.mBuySlider.value = (float)mBuyNum / (float)mBuyMaxNum;
            this.UpdateLblBuy();
        }

        /// <summary>
        /// Example: a trading allowance of 1000 with mTrade 300 leaves 700. Silver 500 lowers that
        /// to 500, and granary 2000 minus forage 1800 leaves 200, so the cap is 200.
        /// </summary>
        private void UpdataBuyMaxNum()
        {
            // The XmlMarket row is chosen by the current level (clv) of building 22000009, and the
            // XmlWarehouse row by that of 22000003.
            int Trading = (XmlModel.Get("XmlMarket",mCityModel.GetBuildDataById(22000009).clv) as XmlMarket).trading - this.mTrade;
            int granray = (XmlModel.Get("XmlWarehouse", mCityModel.GetBuildDataById(22000003).clv) as XmlWarehouse).granary - GlobalModel.GetUser().forage;
            this.mBuyMaxNum = GlobalModel.GetUser().silver < Trading ? GlobalModel.GetUser().silver : Trading;
            this.mBuyMaxNum = this.mBuyMaxNum < granray ? this.mBuyMaxNum : granray;
            this.mLblBuyNum.text = "/" + mBuyMaxNum;
        }
        /// <summary>
        /// The cap is the smaller of forage and vault capacity minus silver. For example, vault
        /// 5000 with silver 4200 and forage 1500 gives 800.
        /// </summary>
        private void UpdataSaleMaxNum()
        {
            int vault = (XmlModel.Get("XmlWarehouse", mCityModel.GetBuildDataById(22000003).clv) as XmlWarehouse).vault - GlobalModel.GetUser().silver;
            this.mSaleMaxNum = GlobalModel.GetUser().forage < vault ? GlobalModel.GetUser().forage : vault;
            this.mLblSaleNum.text = "/" + this.mSaleMaxNum;
        }

		/// <summary>
		/// Resource and cost labels show the same number. The amount uses NGUI's [ffff00]…[-] color
		/// markup, and the cap follows after a slash.
		/// </summary>
		private void UpdateLblBuy()
		{
            this.mLblBuyResourcesNum.text = this.mBuyNum.ToString();
            this.mLblBuyCostNum.text = this.mBuyNum.ToString();
            this.mLblBuy.text = "[ffff00]" + mBuyNum + "[-]";
            this.mLblBuyNum.text = "/" + mBuyMaxNum;
            
            // Moves the "/cap" label to start where the amount label ends, so it follows the
            // amount as the text width changes.
            this.mLblBuyNum.transform.localPosition = new Vector3(this.mLblBuy.transform.localPosition.x + this.mLblBuy.localSize.x,
				this.mLblBuyNum.transform.localPosition.y);

			if (mBuyNum > 0) {
				this.mBtnBuy.isEnabled = true;
			} else {
				this.mBtnBuy.isEnabled = false;
			}
        }

		private void UpdateLblSale()
		{
			// The amount is always derived again from the slider, replacing whatever a caller
			// stored, so a cap of 800 at 0.25 gives 200.
			mSaleNum = (int)(mSaleMaxNum * this.mSaleSlider.value);
            this.mLblSaleResourcesNum.text = this.mSaleNum.ToString();
            this.mLblSaleCostNum.text = this.mSaleNum.ToString();
            this.mLblSale.text = "[ffff00]" + mSaleNum + "[-]";
            this.mLblSaleNum.text = "/" + this.mSaleMaxNum;
            
            this.mLblSaleNum.transform.localPosition = new Vector3(this.mLblSale.transform.localPosition.x + this.mLblSale.localSize.x,
                this.mLblSaleNum.transform.localPosition.y);

			if (mSaleNum > 0) {
				this.mBtnSale.isEnabled = true;
			} else {
				this.mBtnSale.isEnabled = false;
			}
        }

        private void OnClickBuySlider()
        {
            AudioManager.PlayButtonSound();
            // UIProgressBar.current is the slider that raised onChange. A cap of 200 at 0.5 gives
            // 100, and a negative product is raised to 0.
            this.mBuyNum = (int)(this.mBuyMaxNum * UIProgressBar.current.value);
            this.mBuyNum = this.mBuyNum > 0 ? this.mBuyNum : 0;
            this.UpdateLblBuy();
        }

        private void OnClickSaleSlider()
        {
            AudioManager.PlayButtonSound();
            this.mSaleNum = (int)(this.mSaleMaxNum * UIProgressBar.current.value);
            this.UpdateLblSale();
        }

        private void OnBuyAddBtn()
        {
            AudioManager.PlayButtonSound();
            // Steps up by a tenth and stops at 1, so 0.95 becomes 1. The amount is then taken from
            // the new value.
            this.mBuySlider.value = this.mBuySlider.value + 0.1f < 1f ? this.mBuySlider.value + 0.1f : 1f;
            this.mBuyNum = (int)(this.mBuyMaxNum * this.mBuySlider.value);
            this.mBuyNum = this.mBuyNum > 0 ? this.mBuyNum : 0;
            this.UpdateLblBuy();
        }

        private void OnBuySubBtn()
        {
            AudioManager.PlayButtonSound();
            // Steps down by a tenth and stops at 0, so 0.05 becomes 0.
            this.mBuySlider.value = this.mBuySlider.value - 0.1f > 0f ? this.mBuySlider.value - 0.1f : 0f;
            this.mBuyNum = (int)(this.mBuyMaxNum * this.mBuySlider.value);
            this.mBuyNum = this.mBuyNum > 0 ? this.mBuyNum : 0;
            this.UpdateLblBuy();
        }

        private void OnBuyBtn()
        {
            AudioManager.PlayButtonSound();
            // The first argument 1 marks a purchase of mBuyNum; OnSaleBtn sends the same request
            // with 2.
            this.mModel.RequestOnBuyTrade(1, this.mBuyNum);
        }

        private void OnSaleAddBtn()
        {
            AudioManager.PlayButtonSound();
            // The amount is not set here; UpdateLblSale derives it from the moved slider.
            this.mSaleSlider.value = this.mSaleSlider.value + 0.1f < 1f ? this.mSaleSlider.value + 0.1f : 1f;
            this.UpdateLblSale();
        }

        private void OnSaleSubBtn()
        {
            AudioManager.PlayButtonSound();
            this.mSaleSlider.value = this.mSaleSlider.value - 0.1f > 0f ? this.mSaleSlider.value - 0.1f : 0f;
            this.UpdateLblSale();
        }

        private void OnSaleBtn()
        {
            AudioManager.PlayButtonSound();
            // Uses the buy request with 2 as the first argument and the derived mSaleNum as the
            // amount.
            this.mModel.RequestOnBuyTrade(2, this.mSaleNum);
        }
    }
}
