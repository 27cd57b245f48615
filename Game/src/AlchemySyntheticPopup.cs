/*
 * Lets the player choose how many items to make from a recipe, limited by how much of the required
 * material the player holds, and sends the chosen amount. CommitData works out the maximum from
 * the material count in GlobalModel's item list; the slider and the plus and minus buttons both
 * set realNum, and Refresh redraws the labels and the OK button from it. OK sends the material id
 * and the total material used to GeneralsModel, then closes.
 */
using System;
using UnityEngine;
public class AlchemySyntheticPopup:UIAutoCommitBehaviour
{
	private static AlchemySyntheticPopup mInstance = null;
	
	private XmlAlchemySynthesis2 mData = null;
	
	private UIItemItemRenderer mItemMaterial = null;
	private UIItemItemRenderer mItemProduct = null;

	private UILabel mLblTitle = null;
	private UILabel mLblMateriualTitle  = null;
	private UILabel mLblMateriualNum   = null;
	private UILabel mLblProductTitle  = null;
	private UILabel mLblProductNum  = null;
	private UILabel mLblOK = null;
	private UILabel mLblCancel  = null;

	private UIButton mBtnSub = null;
	private UIButton mBtnAdd = null;
	private UIButton mBtnOK = null;
	private UIButton mBtnCancel = null;

	private UISlider mSlider = null;

	/// <summary>
	/// maxNum is how many products the held material allows, and realNum, from 0 to maxNum, is how
	/// many the player has picked.
	/// </summary>
	private int maxNum = 0;
	private int realNum = 0;

	/// <summary>
	/// Set when a button moves the slider, so that the slider's own change event for that move is
	/// skipped once.
	/// </summary>
	private bool isClickBtn =false;

	protected override void Start()
	{
		mItemMaterial = UnityHelper.Get<UIItemItemRenderer>(transform,"Bottom/Material/ItemItemRender");
		mItemProduct = UnityHelper.Get<UIItemItemRenderer>(transform,"Bottom/Product/ItemItemRender");

		mLblTitle = UnityHelper.GetLabel(transform, "Title");
		mLblMateriualTitle = UnityHelper.GetLabel(transform,"Bottom/Material/Title");
		mLblMateriualNum = UnityHelper.GetLabel(transform,"Bottom/Material/Num");
		mLblProductTitle = UnityHelper.GetLabel(transform,"Bottom/Product/Title");
		mLblProductNum = UnityHelper.GetLabel(transform,"Bottom/Product/Num");
		mLblOK = UnityHelper.GetLabel(transform, "Bottom/Btn_OK/Label");
		mLblCancel = UnityHelper.GetLabel(transform, "Bottom/Btn_cancel/Label");

		mLblTitle.text =  XmlModel.GetLanguage("alchemy_synthesisPopTitle");
		mLblMateriualTitle.text =  XmlModel.GetLanguage("alchemy_robMaterial");
		mLblProductTitle.text =  XmlModel.GetLanguage("alchemy_synthesisPopProduce");
		mLblProductNum.text = "0";
		mLblOK.text =  XmlModel.GetLanguage("family_ok");
		mLblCancel.text =  XmlModel.GetLanguage("family_cancel");

		mBtnSub = UnityHelper.GetButton(transform,"Bottom/Btn_sub");
		mBtnAdd = UnityHelper.GetButton(transform,"Bottom/Btn_add");
		mBtnOK = UnityHelper.GetButton(transform,"Bottom/Btn_OK");
		mBtnCancel = UnityHelper.GetButton(transform,"Bottom/Btn_cancel");
		EventDelegate.Add(mBtnSub.onClick,new EventDelegate.Callback(this.OnClickSub));
		EventDelegate.Add(mBtnAdd.onClick,new EventDelegate.Callback(this.OnClickAdd));
		EventDelegate.Add(mBtnOK.onClick,new EventDelegate.Callback(this.OnClickOK));
		EventDelegate.Add(mBtnCancel.onClick,new EventDelegate.Callback(this.OnClickCancel));

		mSlider = UnityHelper.Get<UISlider>(transform,"Bottom/Slider");
		EventDelegate.Add(mSlider.onChange,new EventDelegate.Callback(this.OnChangeSlider));

		base.Start();
	}
	/// <summary>
	/// Turns the slider position into a count, e.g. value 0.5 with maxNum 2 rounds to 1; when the
	/// change was made by a button, the count is already set and is left as is.
	/// </summary>
	private void OnChangeSlider()
	{
		if(isClickBtn)
		{
			isClickBtn = false;
			return;
		}
		realNum =(int)Math.Round(mSlider.value*maxNum);
		Refresh();
	}
	private void OnClickSub()
	{
		AudioManager.PlayButtonSound();
		// The bounds checks return before the division below, so when maxNum is 0 both buttons
		// stop at realNum 0 and never divide by zero.
		if(realNum<=0) return;
		isClickBtn = true;
		realNum--;
		mSlider.value = realNum/(float)maxNum;
		Refresh();
	}
	private void OnClickAdd()
	{
		AudioManager.PlayButtonSound();
		if(realNum>=maxNum) return;
		isClickBtn = true;
		realNum++;
		mSlider.value = realNum/(float)maxNum;
		Refresh();
	}
	private void Refresh()
	{
		// Shows material needed against material held, e.g. realNum 2 with quantity 3 and 7 held
		// gives "6/7"; OK is enabled only for at least one product.
		mLblMateriualNum.text = (realNum*mData.quantity).ToString()+"/"+GetItemNum(mData.required_item);
		mLblProductNum.text = realNum.ToString();
		if(realNum>=1)
		{
			mBtnOK.isEnabled = true;
		}else{
			mBtnOK.isEnabled = false;
		}
	}

	private void OnClickOK()
	{
		AudioManager.PlayButtonSound();
		// The second argument is the total material to use, not the product count.
		ModelManager.GetModel<GeneralsModel>().compoundMedicament(mData.required_item,realNum*mData.quantity);
		Hide();
	}
	private void OnClickCancel()
	{
		AudioManager.PlayButtonSound();
		Hide();
	}

	protected override void CommitData()
	{
		if(mData!=null)
		{
			// Integer division drops leftover material, e.g. 7 held with quantity 3 gives maxNum
			// 2, and the slider gets 3 steps for 0, 1 and 2.
			maxNum = GetItemNum(mData.required_item)/mData.quantity;
			mSlider.numberOfSteps = maxNum+1;
			mLblMateriualNum.text = "0/"+GetItemNum(mData.required_item);
			mItemMaterial.Data = mData.required_item;
			mItemProduct.Data = mData.item_id;
			mBtnOK.isEnabled = false;
		}
	}

	/// <summary>
	/// Adds up num over every stack with this item id, skipping stacks flagged isTemp; an id not
	/// held gives 0.
	/// </summary>
	private int GetItemNum(int id)
	{
		GlobalModel gm = ModelManager.GetModel<GlobalModel>();
		int num = 0;
		for(int i=0;i<gm.Items.Count;i++)
		{
			if(gm.Items[i].item_id == id &&!gm.Items[i].isTemp)
			{
				num += gm.Items[i].num;
			}
		}
		return num;
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(this.gameObject,true,true,parent);
	}
	private void Close()
	{
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject,true);
	}

	/// <summary>
	/// Reuses the open popup if there is one and only replaces the recipe; handler is not used.
	/// </summary>
	public static void Show(XmlAlchemySynthesis2 data,  TypeEventHandler handler = null, Transform parent = null)
	{
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("AlchemySyntheticPopup","Alchemy");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<AlchemySyntheticPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
	}
	
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	protected void OnDestroy()
	{
	}
}
