/*
 * Lets the player choose how many units of one family store item to buy, then reports that count.
 * Show creates the popup once and sets the item and the callback. CommitData caps the quantity by
 * the remaining alliance and personal allowances and by contribution, and resets the choice to 1.
 * The slider and the minus and plus buttons all edit one shared float, realNum, kept in step with
 * the slider. OK passes the rounded count back as a string before closing.
 */
using UnityEngine;

public class FamilyStoreBuyPopup:UIAutoCommitBehaviour
{
	/// <summary>
	/// Shared instance; Close resets it so that Show rebuilds the popup.
	/// </summary>
	public static FamilyStoreBuyPopup mInstance;

	public TypeEventHandler eventHandler;

	public StoreValue mData;
	private FamilyModel mModel;

	private UIItemItemRenderer mItem;
	private UILabel mLblName;
	private UILabel mLblDesc;
	private UILabel mLblPriceTitle;
	private UILabel mLblPrice;
	private UILabel mLblSelfTitle;
	private UILabel mLblSelfNum;
	private UILabel mLblFamilyTitle;
	private UILabel mLblFamilyNum;

	private UILabel mLblNum;
	private UILabel mLblOK;
	private UILabel mLblCancel;

	private UIButton mBtnSub;
	private UIButton mBtnAdd;
	private UIButton mBtnOK;
	private UIButton mBtnCancel;

	private UISlider mSlider;

	/// <summary>
	/// Largest buyable count, set by CommitData; the slider spans 0 to maxNum.
	/// </summary>
	private int maxNum;
	/// <summary>
	/// Chosen quantity, kept as a float because it is derived from the slider position. It is
	/// rounded or truncated when shown or sent.
	/// </summary>
	private float realNum;
	/// <summary>
	/// The minus and plus handlers set this before they move the slider. The onChange that follows
	/// then keeps their exact count instead of recomputing it from the slider value.
	/// </summary>
	private bool isClickBtn;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<FamilyModel>();

		mItem = UnityHelper.Get<UIItemItemRenderer>(transform,"Top/ItemItemRender");
		mLblName = UnityHelper.GetLabel(transform,"Top/Name");
		mLblDesc = UnityHelper.GetLabel(transform,"Top/Desc");
		mLblPriceTitle = UnityHelper.GetLabel(transform,"Top/PriceTitle");
		mLblPrice = UnityHelper.GetLabel(transform,"Top/Price");
		mLblSelfTitle = UnityHelper.GetLabel(transform,"Top/SelfTitle");
		mLblSelfNum = UnityHelper.GetLabel(transform,"Top/SelfNum");
		mLblFamilyTitle = UnityHelper.GetLabel(transform,"Top/FamilyTitle");
		mLblFamilyNum = UnityHelper.GetLabel(transform,"Top/FamilyNum");

		mLblNum = UnityHelper.GetLabel(transform,"Bottom/Num");
		mLblOK = UnityHelper.GetLabel(transform, "Bottom/Btn_OK/Label");
		mLblCancel = UnityHelper.GetLabel(transform, "Bottom/Btn_cancel/Label");

		mLblPriceTitle.text = XmlModel.GetLanguage("family_storeContribute");
		mLblOK.text = XmlModel.GetLanguage("family_ok");
		mLblCancel.text = XmlModel.GetLanguage("family_cancel");

		mBtnSub = UnityHelper.GetButton(transform,"Bottom/Btn_sub");
		mBtnAdd = UnityHelper.GetButton(transform,"Bottom/Btn_add");
		mBtnOK = UnityHelper.GetButton(transform,"Bottom/Btn_OK");
		mBtnCancel = UnityHelper.GetButton(transform,"Bottom/Btn_cancel");
		EventDelegate.Add(mBtnSub.onClick,OnClickSub);
		EventDelegate.Add(mBtnAdd.onClick,OnClickAdd);
		EventDelegate.Add(mBtnOK.onClick,OnClickOK);
		EventDelegate.Add(mBtnCancel.onClick,OnClickCancel);

		mSlider = UnityHelper.Get<UISlider>(transform,"Bottom/Slider");
		EventDelegate.Add(mSlider.onChange,OnChangeSlider);

		base.Start();
	}

	private void OnChangeSlider()
	{
		// One change consumes the flag, so later drags recompute realNum from the slider.
		if(isClickBtn)
		{
			isClickBtn = false;
		}
		else
		{
			// Example: with maxNum 5 and the slider at 0.4, realNum becomes 2 and the label reads
			// 2/5.
			realNum = mSlider.value*maxNum;
		}
		
		mLblNum.text = Mathf.RoundToInt(realNum).ToString()+"/"+maxNum.ToString();

	}

	private void OnClickSub()
	{
		AudioManager.PlayButtonSound();
		// Stops at zero. Each press moves one unit and shifts the slider by one step of 1/maxNum.
		if(realNum <= 0)
			return;

		isClickBtn = true;
		realNum--;
		mSlider.value -= 1f/maxNum;
		mLblNum.text = ((int)realNum).ToString()+"/"+maxNum.ToString();
	}

	private void OnClickAdd()
	{
		AudioManager.PlayButtonSound();
		// Stops at maxNum. Here the slider is set from realNum directly rather than by adding a
		// step.
		if(realNum >= maxNum)
			return;

		isClickBtn = true;
		realNum++;
		mSlider.value = realNum/maxNum;
		mLblNum.text = ((int)realNum).ToString()+"/"+maxNum.ToString();
	}

	private void OnClickOK()
	{
		AudioManager.PlayButtonSound();
		// The count travels as the event's type string, with the StoreValue as data, and
		// FamilyStoreController parses it back with int.Parse. The popup closes whether or not a
		// purchase was sent.
		if(Mathf.RoundToInt(realNum) > 0)
		{
			eventHandler(Mathf.RoundToInt(realNum).ToString(),mData);
		}
		else
		{
			LabelAlert.Show(XmlModel.GetLanguage("family_storeCanNotZero"),null,1.5f,888);
		}
		
		Hide();
	}

	private void OnClickCancel()
	{
		AudioManager.PlayButtonSound();
		Hide();
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			XmlFamilyStorePrice price = XmlModel.Get<XmlFamilyStorePrice>(mData.item_id);


			// nums holds the remaining alliance allowance, the remaining personal allowance, and
			// how many units the contribution can pay for, using integer division that rounds
			// down. A limit of 0 counts as no limit and is left out of the minimum.
			int[] nums = new int[3];
			nums[0] = price.alliance_limit - mData.has_buy;
			nums[1] = price.personal_limit - mData.person_buy;
			nums[2] = mModel.crontribute/price.sale_price;

			if(price.alliance_limit == 0 && price.personal_limit == 0)
			{
				maxNum = nums[2];
			}
			else if(price.alliance_limit == 0 && price.personal_limit != 0)
			{
				if(nums[1] > nums[2])
				{
					maxNum = nums[2];
				}
				else
				{
					maxNum = nums[1];
				}
			}
			else if(price.alliance_limit != 0 && price.personal_limit == 0)
			{
				if(nums[0] > nums[2])
				{
					maxNum = nums[2];
				}
				else
				{
					maxNum = nums[0];
				}
			}
			else if(price.alliance_limit != 0 && price.personal_limit != 0)
			{
				// Example: alliance limit 10 with 7 bought gives 3, personal limit 5 with 1 bought
				// gives 4, and contribution 250 at price 100 gives 2, so maxNum is 2.
				maxNum = nums[0];
				for(int i = 1;i<nums.Length;i++)
				{
					if(maxNum > nums[i])
					{
						maxNum = nums[i];
					}
				}
			}

			XmlEquip equip = XmlModel.Get<XmlEquip>(mData.item_id);
			mItem.Data = equip;
			// The quality colour prefix is closed by NGUI's [-] tag, so only the name is tinted.
			mLblName.text = ColorConfig.QulityStr[equip.quality_id]+equip.item_name+"[-]";
			mLblDesc.text = equip.description;
			mLblPrice.text = "#GX#"+price.sale_price.ToString();

			// The personal and alliance counters are shown only when their limit is non-zero,
			// matching how maxNum treats a zero limit.
			if(price.personal_limit == 0)
			{
				mLblSelfNum.gameObject.SetActive(false);
				mLblSelfTitle.gameObject.SetActive(false);
			}
			else
			{
				mLblSelfNum.gameObject.SetActive(true);
				mLblSelfNum.text = mData.person_buy.ToString()+"/"+price.personal_limit.ToString();
				mLblSelfTitle.gameObject.SetActive(true);
				mLblSelfTitle.text = XmlModel.GetLanguage("family_storeSelf");
			}

			if(price.alliance_limit == 0)
			{
				mLblFamilyNum.gameObject.SetActive(false);
				mLblFamilyTitle.gameObject.SetActive(false);
			}
			else
			{
				mLblFamilyNum.gameObject.SetActive(true);
				mLblFamilyNum.text = mData.has_buy.ToString()+"/"+price.alliance_limit.ToString();
				mLblFamilyTitle.gameObject.SetActive(true);
				mLblFamilyTitle.text = XmlModel.GetLanguage("family_storeFamily");
			}



			// Each refresh resets the choice to 1. A numberOfSteps of maxNum + 1 makes the slider
			// snap to whole counts from 0 through maxNum.
			mLblNum.text = "1/"+maxNum.ToString();
			realNum = 1;
			mSlider.value = 1f/maxNum;
			mSlider.numberOfSteps = maxNum + 1; 

			// With nothing buyable, the OK button is disabled.
			if(maxNum == 0)
			{
				mBtnOK.isEnabled = false;
			}
			else
			{
				mBtnOK.isEnabled = true;
			}
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject,true,true,parent);
	}

	/// <summary>
	/// Handler and instance are cleared before removal, so the next Show builds a fresh popup.
	/// </summary>
	private void Close()
	{
		eventHandler = null;
		mInstance = null;

		PopupManager.RemovePopup(gameObject , true);
	}

	public static void Show(StoreValue data,TypeEventHandler handler = null,Transform parent = null)
	{
		// A new instance is added through Open, while an existing one only gets new data and a new
		// handler.
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("FamilyStoreBuyPopup","Family");
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			mInstance = instance.GetComponent<FamilyStoreBuyPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = data;
		mInstance.eventHandler = handler;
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
