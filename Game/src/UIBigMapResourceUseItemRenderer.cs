/*
 * Draws one row of the resource use popup: the icon cell, the description, a slider sized to the
 * owned count, and Use, Use batch and Buy buttons. Start builds the child icon cell and wires each
 * control, and CommitData fills them from a BigMapResourcesValue. Clicks go to the owner through
 * eventHandler as UseResourceItem, ItemUseBatch, UseAndBuyResourceItem or Select, and the owner
 * sends the requests.
 */
using UnityEngine;

public class UIBigMapResourceUseItemRenderer : UIItemRenderer
{
    private UISlider mSlider;
    private UILabel mSliderValue;
    private UILabel mDesc;
    private UIButton mBtnUse;
    private UIButton mBtnBuy;
    private UILabel mLbPrice;
    private UIButton mBtnAdd;
    private UIButton mBtnSub;
    private GameObject mGoControl;
    private UIButton mBtnUseBatch;
    private UIAddSpriteAtLabel mAddSpritePrice;
    private UIBigMapResourceItemItemRenderer mItemGo;
    public UIBigMapResourceUseItemRenderer()
    {

    }

    protected override void Start()
    {
        GameObject item = AssetManager.LoadAtModule("BigMapResourceItemItemRenderer","BigMapResource");
        GameObject itemView = GameObject.Instantiate(item) as GameObject;
        itemView.transform.parent = transform;
        itemView.transform.localScale = new Vector3(1,1,1);
        // The icon cell is placed left of the row's centre, and its Select events come back
        // through OnClickItem here.
        itemView.transform.localPosition = new Vector3(-264, 0, 0);
        mItemGo = itemView.GetComponent<UIBigMapResourceItemItemRenderer>();
        mItemGo.eventHandler = OnClickItem;
        mSlider = UnityHelper.Get<UISlider>(transform, "Control/Slider");
        // This step count is overwritten in CommitData from the owned total.
        mSlider.numberOfSteps = 5;
        EventDelegate.Add(mSlider.onChange, OnChangeSlider);
        mBtnAdd = UnityHelper.GetButton(transform, "Control/Add");
        EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);
        mBtnSub = UnityHelper.GetButton(transform, "Control/Sub");
        EventDelegate.Add(mBtnSub.onClick, OnClickSub);
        mSliderValue = UnityHelper.GetLabel(mSlider, "Label");
        mDesc = UnityHelper.GetLabel(transform, "Desc/Label");
        mBtnUse = UnityHelper.GetButton(transform, "Use");
        EventDelegate.Add(mBtnUse.onClick, OnClickUse);
        UILabel lbBtnUse = UnityHelper.GetLabel(mBtnUse,"Label");
        lbBtnUse.text = XmlModel.GetLanguage("com_use");
        mBtnUseBatch = UnityHelper.GetButton(transform, "UseBatch");
        EventDelegate.Add(mBtnUseBatch.onClick, OnClickBatch);
        UILabel lbBtnUseBatch = UnityHelper.GetLabel(mBtnUseBatch, "Label");
        lbBtnUseBatch.text = XmlModel.GetLanguage("com_use_batch");
        mBtnBuy = UnityHelper.GetButton(transform, "Buy");
        EventDelegate.Add(mBtnBuy.onClick, OnClickBuy);
        UILabel lbBuy = UnityHelper.GetLabel(mBtnBuy, "Label");
        lbBuy.text = XmlModel.GetLanguage("bigMapResource_goumaibinshiyong");
        mLbPrice = UnityHelper.GetLabel(mBtnBuy, "Price");
        mLbPrice.text = XmlModel.GetLanguage("bigMapResource_goumaijiaqian");
        mAddSpritePrice = mLbPrice.GetComponent<UIAddSpriteAtLabel>();
        mGoControl = UnityHelper.GetObject(transform, "Control");
        base.Start();
    }
    /// <summary>
    /// Ignores the arguments from the icon cell and reports this row's own table entry.
    /// </summary>
    void OnClickItem(string type, object data) {
        BigMapResourcesValue bigMapResourcesValue = mData as BigMapResourcesValue;
        if (eventHandler != null)
        {
            eventHandler("Select", bigMapResourcesValue.xmlEquip);
        }
    }
    /// <summary>
    /// No useNum is sent; the owner buys and uses one item.
    /// </summary>
    void OnClickBuy() {
        BigMapResourcesValue bigMapResourcesValue = mData as BigMapResourcesValue;
        if (eventHandler != null) {
            ASObject useData = new ASObject();
            useData["data"] = bigMapResourcesValue;
            eventHandler("UseAndBuyResourceItem", useData);
        }
    }
    void OnClickBatch()
    {
        BigMapResourcesValue bigMapResourcesValue = mData as BigMapResourcesValue;
        if (eventHandler != null)
        {
            eventHandler("ItemUseBatch", bigMapResourcesValue);
        }
    }
    /// <summary>
    /// With no stacks an alert is shown and nothing is sent; otherwise the request always carries
    /// useNum 1, whatever the slider shows.
    /// </summary>
    void OnClickUse() {
        if (eventHandler != null)
        {
            BigMapResourcesValue bigMapResourcesValue  = mData as BigMapResourcesValue;
            if (bigMapResourcesValue.items.Count <= 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("bigMapResouce_meiyougaidaoju"),null ,1.5f,888);
                return;
            }
            ASObject useData = new ASObject();
            useData["data"] = bigMapResourcesValue;
            useData["useNum"] = 1;
            eventHandler("UseResourceItem",useData );
        }
    }
    void OnChangeSlider() {
        // Shows the current step over the last step. Example: 5 steps at value 0.5 gives ceil(0.5
        // × 4) = 2, shown as 2/4.
        mSliderValue.text = Mathf.Ceil((mSlider.value * (mSlider.numberOfSteps - 1))) + "/" + (mSlider.numberOfSteps - 1);
        mBtnUse.isEnabled = true;

    }
    void OnClickAdd() {
        // Moves up one step while below the top; the step-count check keeps the divisor above
        // zero.
        if (mSlider.value < 1 && mSlider.value >= 0 && mSlider.numberOfSteps > 1) {
            mSlider.value += 1f / (mSlider.numberOfSteps - 1);
        }
    }

    void OnClickSub()
    {
        if (mSlider.value <= 1 && mSlider.value > 0 &&  mSlider.numberOfSteps > 1)
        {
            mSlider.value -= 1f / (mSlider.numberOfSteps - 1);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            BigMapResourcesValue bigMapResourcesValue = mData as BigMapResourcesValue;
            mDesc.text = bigMapResourcesValue.xmlEquip.description;
            // numberOfSteps becomes the owned total plus one, so the slider runs from 0 to the
            // total. Example: stacks of 3 and 1 give 5 steps, first shown as 0/4.
            int num = 1;
            foreach (ItemValue item in bigMapResourcesValue.items)
            {
                num += item.num;
            }
            mItemGo.Data = bigMapResourcesValue;
            int steps = num;
            if (steps > 0)
            {
                mSlider.numberOfSteps = steps;
            }
            else
            {
                mSlider.numberOfSteps = 1;
            }
            mSlider.value = 0;
            mSliderValue.text = Mathf.Ceil((mSlider.value * (mSlider.numberOfSteps - 1))) + "/" + (mSlider.numberOfSteps - 1);
            
            // Only when nothing is owned, leaving one step, is Buy shown with Use and Use batch
            // hidden; otherwise it is the other way round.
            mBtnBuy.gameObject.SetActive(mSlider.numberOfSteps == 1);
            mBtnUse.gameObject.SetActive(!mBtnBuy.gameObject.activeSelf);
            mBtnUseBatch.gameObject.SetActive(!mBtnBuy.gameObject.activeSelf);
            // item_cost is split on '_'. A first part of 1 or 2 picks the marker placed before the
            // second part, and UIAddSpriteAtLabel is then refreshed. Any other first part leaves
            // the current price text, which is still refreshed.
            string[] strs = bigMapResourcesValue.xmlEquip.item_cost.Split('_');
            if (strs.Length > 1)
            {
                if (strs[0] == "1")
                {
                    mLbPrice.text = "#D#" + strs[1];

                }
                else if (strs[0] == "2")
                {
                    mLbPrice.text = "#G#" + strs[1];
                }
                mAddSpritePrice.refreshOnStart = false;
                mAddSpritePrice.Refresh();
            }


            // The slider and step buttons work only with more than one step, and the Control group
            // is hidden in every case.
            mSlider.enabled = mBtnSub.isEnabled = mBtnAdd.isEnabled =  steps > 1;
            mGoControl.gameObject.SetActive(false);
        }
    }
}
