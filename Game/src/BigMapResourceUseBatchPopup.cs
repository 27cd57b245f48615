/*
 * A popup that lets the player pick how many of one big-map resource item to use at once, with a
 * slider, plus and minus buttons, a preview of the amount gained and a hint about a target or
 * capacity. Show creates one shared popup, stores the data, callback and limits, and calls
 * InvalidNow. CommitData sizes the slider to the item total and presets it toward the need or max
 * limit. Slider changes update the count, gain and hint, and Use sends the chosen count to the
 * caller's handler before closing.
 */
using System;
using UnityEngine;

/// <summary>
/// 大地资源批量使用弹窗
/// </summary>
public class BigMapResourceUseBatchPopup : Popup
{
	//单例弹窗
    private static BigMapResourceUseBatchPopup mInstance;
    //资源的数据
    private BigMapResourcesValue mData;
    //回调
    private TypeEventHandler mHanlder;
    //深度
    private int mDepth;
    //总量最大值
    private int mMax;
    //了解总量
    private int mNeed;
    //使用产出的资源总量
    private int mItemNum;
    //到达了解需要的次数
    private int mItemNeed;
    //到达最大资源的使用次数 
    private int mItemMax;
    //当前进度
    private int mNow;
	/// <summary>
	/// numberOfSteps is the item total plus 1 and value is the used fraction, so value times
	/// (numberOfSteps - 1) is the item count. With 5 items, 6 steps and value 0.4 mean 2 items.
	/// </summary>
	private UISlider mSlider;//滑动条
	private UILabel mSliderValue; //滑动条显示的值
	private UILabel mDesc;//描述
	private UIButton mBtnUse;//使用按钮
	private UIButton mBtnCancel;//取消按钮
	private UIButton mBtnAdd;//加按钮
	private UIButton mBtnSub;//减按钮
	private UISprite mSprIcon;//图标
	private UILabel mLblGet;//获得值
	private UIPanel mItem;//道具
	private UILabel mLblOverTips;//提示
	private UIBigMapResourceItemItemRenderer mItemGo;
	
	//使用的次数
	private int mItemCount = 1;

	/// <summary>
	/// 首个调用的方法
	/// </summary>
	protected override void Start()
	{ 
		//获取道具
		mItem = UnityHelper.Get<UIPanel>(transform,"Item");
		// Start runs after Show has stored mDepth, so the "Item" panel holding this renderer ends
		// up one depth above the depth given to Show.
		GameObject prefabItem = AssetManager.LoadAtModule("BigMapResourceItemItemRenderer","BigMapResource");
		GameObject newItem = GameObject.Instantiate(prefabItem) as GameObject;
		newItem.transform.parent = this.mItem.transform;
		newItem.transform.localScale = new Vector3(1, 1, 1);
		newItem.transform.localPosition = new Vector3(0, 0, 0);
		mItem.depth = this.mDepth+1;
		this.mItemGo = newItem.GetComponent<UIBigMapResourceItemItemRenderer>();
		this.mItemGo.eventHandler = this.OnClickItem;
		
		//获取滑动条
		mSlider =UnityHelper.Get<UISlider>(base.transform, "Control/Slider");
		this.mSlider.numberOfSteps = 1;
		EventDelegate.Add( this.mSlider.onChange, this.OnChangeSlider);
		
		//更新
		mDesc = UnityHelper.GetLabel(transform,"Desc");
		
		mBtnUse = UnityHelper.GetButton(transform,"Use");
		
		EventDelegate.Add(mBtnUse.onClick,OnClickUse);
		
		UILabel labelUseTitle = UnityHelper.GetLabel(mBtnUse.transform,"Label");
		labelUseTitle.text = XmlModel.GetLanguage("com_use");
		
		mBtnCancel = UnityHelper.GetButton(transform,"Cancel");
		
		EventDelegate.Add(mBtnCancel.onClick,OnClickCancel);
		
		UILabel labelBtnCancelTitle = UnityHelper.GetLabel(mBtnCancel.transform,"Label");
		labelBtnCancelTitle.text = XmlModel.GetLanguage("com_cancel");
		
		UILabel labelGetTitle = UnityHelper.GetLabel(transform,"Get/Title");
		labelGetTitle.text = XmlModel.GetLanguage("bigMapResouce_gonghuode");
		
		mSprIcon = UnityHelper.GetSprite(transform,"Get/Icon");
		this.mLblGet = UnityHelper.GetLabel(transform, "Get/Value");
		this.mSliderValue = UnityHelper.GetLabel(this.mSlider.transform, "Label");
		
		mBtnAdd = UnityHelper.GetButton(transform, "Control/Add");
		EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);

		mBtnSub = UnityHelper.GetButton(transform, "Control/Sub");
		EventDelegate.Add(mBtnSub.onClick, OnClickSub);
		
		mLblOverTips = UnityHelper.GetLabel(base.transform, "OverTips");
		
		base.Start();
    }
	
	
	/// <summary>
	/// 点击取消按钮
	/// </summary>
	private void OnClickCancel()
	{
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(gameObject,true);
	}
	
	
	/// <summary>
	/// 点击使用按钮
	/// </summary>
	private void OnClickUse()
	{
		AudioManager.PlayButtonSound();
        // Without a handler nothing is sent and the popup just closes. With a handler but no
        // items, an alert is shown and the popup stays open.
        if (this.mHanlder != null)
        {
            BigMapResourcesValue data = this.mData;
            if (data.items.Count <= 0)
            {

                LabelAlert.Show(XmlModel.GetLanguage("bigMapResouce_meiyougaidaoju"), null, 1.5f, 888);
                return;
            }
            ASObject aSObject = new ASObject();
            aSObject["data"] = data;
            // Turns the fraction back into a whole item count, rounded up. For example, 0.4 with 6
            // steps gives 2. Mathf.Ceil returns a float, so useNum holds a float.
            aSObject["useNum"] = Mathf.Ceil(this.mSlider.value * (float)(this.mSlider.numberOfSteps - 1));
            this.mHanlder.Invoke("UseResourceItem", aSObject);
        }
		OnClickCancel();
	}
	
	
	/// <summary>
	/// 点击道具
	/// </summary>
	private void OnClickItem(string type,System.Object data)
    {
        BigMapResourcesValue data2 = this.mData;
        if (this.mHanlder != null)
        {
            // The renderer's arguments are ignored, and the handler gets this popup's xmlEquip
            // under "Select".
            this.mHanlder.Invoke("Select", data2.xmlEquip);
        }
    }
	
	
	/// <summary>
	/// 拖动滑块
	/// </summary>
	private void OnChangeSlider()
	{
		mSliderValue.text = (Mathf.Ceil(this.mSlider.value * (float)(this.mSlider.numberOfSteps - 1))).ToString() + "/" + (this.mSlider.numberOfSteps - 1);
        this.mBtnUse.isEnabled = (float)this.mSlider.value > 0f;
		// Same split as CommitData: the chest id comes after the first underscore of
		// contains_content, and the chest content gives the resource id first and the per-item
		// amount third.
		XmlOpenChest chest = XmlModel.Get<XmlOpenChest>(mData.xmlEquip.contains_content.Split('_')[1]);
		string value = string.Empty;
		if(chest != null)
		{
			int item = int.Parse(chest.content.Split('_')[2]);
			// Unlike the count label, this does not round the fraction up. A per-item 300 at 0.4
			// of 5 items shows 600.
			mLblGet.text = (item*this.mSlider.value*(float)(this.mSlider.numberOfSteps - 1)).ToString("N0");
			XmlResourcesId xml = XmlModel.Get<XmlResourcesId>(int.Parse(chest.content.Split('_')[0]));
			if(xml!=null)
			{
				value = xml.item_name;
			}
		}
		//当使用量+当前量>需求量 
		mLblOverTips.text = string.Empty;
		if(mNeed>0)
		{
			// Example: need 1000, now 200, per-item 300. Two items give 800, within need, so the
			// else branch shows 1000 - 600 - 200 = 200 still missing plus the resource name. Three
			// items give 1100, which shows the over-need tip.
			if((Mathf.Ceil(this.mSlider.value * (float)(this.mSlider.numberOfSteps - 1))*mItemNum + mNow)>mNeed)
			{
				mLblOverTips.text = XmlModel.GetLanguage("bigMapResouce_chaoguoxuqiu");
			}
			else
			{
				mLblOverTips.text = string.Format(XmlModel.GetLanguage("bigMapResouce_haichaduoshao"), (this.mNeed - this.mSlider.value * (float)(this.mSlider.numberOfSteps - 1) * this.mItemNum - this.mNow).ToString("N0") + value);
			}
		}
		//大地资源使用上限是否已满
		else if(mMax>0&&(Mathf.Ceil(this.mSlider.value * (float)(this.mSlider.numberOfSteps - 1))*mItemNum + mNow)>mMax)
		{
			// Capacity is checked only when no need is set, and this text starts with an NGUI
			// colour tag.
			this.mLblOverTips.text = "[ff006c]"+XmlModel.GetLanguage("bigMapResouce_chaoguochuliang");
		}
		
	}
	
	/// <summary>
	/// 点击加按钮
	/// </summary>
	private void OnClickAdd()
	{
		AudioManager.PlayButtonSound();
		// Moves by one item, i.e. 1/(numberOfSteps - 1) of the slider, so with 5 items each press
		// adds 0.2. The guard skips the step at the full end and when there are no items.
		if (this.mSlider.value < 1f && this.mSlider.value >= 0f && this.mSlider.numberOfSteps > 1f)
        {
			this.mSlider.value += 1f / (float)(this.mSlider.numberOfSteps - 1);
        }
	}
	
	/// <summary>
	/// 点击减按钮
	/// </summary>
	private void OnClickSub()
	{
		AudioManager.PlayButtonSound();
		if ((float)this.mSlider.value <= 1f && (float)this.mSlider.value > 0f && this.mSlider.numberOfSteps > 1f)
        {
			// Mirror of Add: one item down, skipped at zero or when there are no items.
			this.mSlider.value -= 1f / (float)(this.mSlider.numberOfSteps - 1);
        }
	}
	
	
	
	
	/// <summary>
	/// 提交数据
	/// </summary>
	protected override void CommitData()
	{
        if (this.mData != null)
        {
            BigMapResourcesValue resourcesValue = this.mData;
            this.mDesc.text = resourcesValue.xmlEquip.description;
            
            this.mItemCount = 1;
            foreach(var itemData in resourcesValue.items)
			{
				// mItemCount restarts at 1 on each call, so it is the item total plus 1.
				this.mItemCount += itemData.num;
			}
			
			//赋值
            this.mItemGo.Data = resourcesValue;
            int itemCount = this.mItemCount;
            if (itemCount > 0)
            {
                this.mSlider.numberOfSteps = itemCount;
            }
            else
            {
                this.mSlider.numberOfSteps = 1;
            }
            XmlOpenChest openChest = XmlModel.Get<XmlOpenChest>(this.mData.xmlEquip.contains_content.Split('_')[1]);
            if(openChest!=null)
            {
                // Per-item amount, used below to turn the remaining need or capacity into a whole
                // number of items.
                this.mItemNum = int.Parse(openChest.content.Split('_')[2]);
                XmlResourcesId item = XmlModel.Get<XmlResourcesId>( int.Parse(openChest.content.Split('_')[0]));
                if (item != null)
                {
                    this.mSprIcon.spriteName = item.item_icon.ToString();
                }
            }
            this.mLblOverTips.text = string.Empty;
            if (this.mNeed > 0)
            {
                // Items that fit the remaining need, rounded down and capped at all items. Need
                // 1000, now 200 and per-item 300 give 2, so with 5 items the slider starts at 2/5
                // = 0.4.
                this.mItemNeed = Mathf.FloorToInt((float)(this.mNeed - this.mNow) / (float)this.mItemNum);
                if ((float)this.mItemNeed > (float)(this.mSlider.numberOfSteps - 1))
                {
                    this.mSlider.value = 1f;
                }
                else
                {
                    this.mSlider.value = (float)this.mItemNeed / (float)(this.mSlider.numberOfSteps - 1);
                }
            }
            else if (this.mMax > 0)
            {
                // Same preset against capacity, used only when no need is given: the most items
                // that stay within max, capped at all items.
                this.mItemMax = Mathf.FloorToInt((float)(this.mMax - this.mNow) / (float)this.mItemNum);
                if ((float)this.mItemMax > (float)(this.mSlider.numberOfSteps - 1))
                {
                    this.mSlider.value = 1f;
                }
                else
                {
                    this.mSlider.value = (float)this.mItemMax / (float)(this.mSlider.numberOfSteps - 1);
                }
            }
            this.mSliderValue.text = (Mathf.Ceil(this.mSlider.value * (float)(this.mSlider.numberOfSteps - 1))).ToString() + "/" + (this.mSlider.numberOfSteps - 1);
            this.mBtnUse.isEnabled = (float)this.mSlider.value > 0f;
            // With no items (itemCount 1), the slider and both step buttons are disabled.
            bool canChange = itemCount > 1;
            this.mSlider.enabled = canChange;
            this.mBtnAdd.isEnabled = canChange;
            this.mBtnSub.isEnabled = canChange;
        }
	}
	
    /// <summary>
    /// Builds and registers the popup only once, so later calls keep the first panel depth and only
    /// replace data, callback and limits. need and max default to 0, which turns that limit off,
    /// and now is the current amount both are compared with.
    /// </summary>
    public static void Show(BigMapResourcesValue data, TypeEventHandler handler, int depth = 30, int need = 0, int max = 0, int now = 0)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapResourceUseBatchPopup","BigMapResource");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.GetComponent<UIPanel>().depth = depth;
            PopupManager.AddPopup(go,true,true,null);
            mInstance = go.GetComponent<BigMapResourceUseBatchPopup>();
        }
        mInstance.mDepth = depth;
        mInstance.mData = data;
        mInstance.mHanlder = handler;
        mInstance.mMax = max;
        mInstance.mNeed = need;
        mInstance.mNow = now;
        mInstance.InvalidNow();
    }
}
