/*
 * Shows a quantity picker for buying one family store item. CommitData reads the item's price
 * record, the buyer's contribution and the purchase counts to set maxNum, then fills the item view
 * and the limit labels. The slider and the add and subtract buttons keep realNum and the count
 * label in step, and isClickBtn stops a button-driven slider change from being recalculated in
 * OnChangeSlider. OK passes the chosen count as a string, with the store data, to the main
 * script's eventHandler and then closes the popup.
 */
using UnityEngine;
namespace SLGLibrary
{
	internal class LFamilyStoreBuyPopup : LSharpBehaviour
	{
		private FamilyStoreBuyPopup mMain;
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
		
		private int maxNum;
		/// <summary>
		/// Quantity currently chosen. The buttons keep it between 0 and maxNum, the slider sets it
		/// otherwise, and CommitData starts it at 1.
		/// </summary>
		private int realNum = 0;
		/// <summary>
		/// Set by the add and subtract handlers just before they move the slider, so the onChange
		/// callback that follows keeps their exact realNum instead of rounding it from the slider
		/// value.
		/// </summary>
		private bool isClickBtn = false;
		
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			mMain = mScript as FamilyStoreBuyPopup;
		}
		
		protected override void Start ()
		{
			mModel = ModelManager.GetModel<FamilyModel>();
			mItem = UnityHelper.GetObject(transform,"Top/ItemItemRender").GetComponent<UIItemItemRenderer>();
			mLblName = UnityHelper.GetLabel(transform,"Top/Name");
			mLblDesc = UnityHelper.GetLabel(transform,"Top/Desc");
			mLblPriceTitle = UnityHelper.GetLabel(transform,"Top/PriceTitle");
			mLblPrice = UnityHelper.GetLabel(transform,"Top/Price");
			mLblSelfTitle = UnityHelper.GetLabel(transform,"Top/SelfTitle");
			mLblSelfNum = UnityHelper.GetLabel(transform,"Top/SelfNum");
			mLblFamilyTitle = UnityHelper.GetLabel(transform,"Top/FamilyTitle");
			mLblFamilyNum = UnityHelper.GetLabel(transform,"Top/FamilyNum");
			
			mLblNum = UnityHelper.GetLabel(transform,"Bottom/Num");
			
			mLblOK = UnityHelper.GetLabel(transform,"Bottom/Btn_OK/Label");
			mLblCancel = UnityHelper.GetLabel(transform,"Bottom/Btn_cancel/Label");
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
			mSlider = UnityHelper.GetObject(transform,"Bottom/Slider").GetComponent<UISlider>();
			EventDelegate.Add(mSlider.onChange,OnChangeSlider);
			
			base.Start ();
		}
		
		private void OnChangeSlider()
		{
			if(isClickBtn)
			{
				isClickBtn = false;
			}
			else
			{
				// Maps the slider fraction back to a count: with maxNum 4, a value of 0.75 gives
				// 3.
				realNum = Mathf.RoundToInt(mSlider.value * maxNum);
				
			}
			mLblNum.text = realNum.ToString()+"/"+maxNum.ToString();
		}
		
		private void OnClickSub()
		{
			AudioManager.PlayButtonSound();
			if(realNum <= 0)
				return;
			isClickBtn = true;
			realNum--;
			// Steps the slider down by one unit. realNum is already decremented, so the label does
			// not depend on where the slider lands.
			mSlider.value -= 1.0f/maxNum;
			mLblNum.text = realNum.ToString()+"/"+maxNum.ToString();
		}
		
		private void OnClickAdd()
		{
			AudioManager.PlayButtonSound();
			if(realNum >= maxNum)
				return;
			isClickBtn = true;
			realNum ++;
			// Sets the exact fraction: 3 of 4 gives 0.75.
			mSlider.value  = (float)realNum/(float)maxNum;
			mLblNum.text = realNum.ToString()+"/"+maxNum.ToString();
		}
		
		private void OnClickOK()
		{
			AudioManager.PlayButtonSound();
			// A zero count is refused with a message, and in both branches the popup then closes.
			if(realNum > 0)
			{
				// The quantity travels as text. The store controller's OnBuyItem parses it back
				// with int.Parse, beside the StoreValue.
				mMain.eventHandler(realNum.ToString(),mMain.mData);
			}
			else
			{
				LabelAlert.Show(XmlModel.GetLanguage("family_storeCanNotZero"));
			}
			Close();
		}
		
		private void OnClickCancel()
		{
			AudioManager.PlayButtonSound();
			FamilyStoreBuyPopup.Hide();
		}
		
		protected void CommitData()
		{
			if(mMain.mData != null)
			{
				XmlFamilyStorePrice mXmlPrice = XmlModel.Get("XmlFamilyStorePrice",mMain.mData.item_id) as XmlFamilyStorePrice;
				//装备数量限制
				int[] mInt = new int[3];
				mInt[0] = mXmlPrice.alliance_limit-mMain.mData.has_buy;
				mInt[1] = mXmlPrice.personal_limit-mMain.mData.person_buy;
				mInt[2] = mModel.crontribute/mXmlPrice.sale_price;
				// A limit of zero in the price record means that limit does not apply, so only
				// caps for non-zero limits are compared with the affordability cap. Example:
				// family limit 10 with 4 bought, personal limit 3 with 1 bought, and contribution
				// 500 at price 100 give caps 6, 2 and 5, so maxNum is 2.
				if (mXmlPrice.alliance_limit == 0 && mXmlPrice.personal_limit == 0)
				{
					maxNum = mInt[2];
				}
				else if (mXmlPrice.alliance_limit == 0 && mXmlPrice.personal_limit != 0 )
				{
					if(mInt[1] > mInt[2])
					{
						maxNum = mInt[2];
					}
					else
						maxNum = mInt[1];
				}
				else if (mXmlPrice.alliance_limit != 0 && mXmlPrice.personal_limit == 0)
				{
					if(mInt[0] > mInt[2])
					{
						maxNum = mInt[2];
					}
					else
						maxNum = mInt[0];
				}
				else if (mXmlPrice.alliance_limit != 0 && mXmlPrice.personal_limit != 0)
				{
					maxNum = mInt[0];
					for (int i = 1;i<mInt.Length ;i++ )
					{
						if(maxNum > mInt[i])
						{
							maxNum = mInt[i];
						}
					}
				}
				XmlEquip _Equip = XmlModel.Get("XmlEquip",mMain.mData.item_id) as XmlEquip;
				mItem.Data = _Equip;
				mLblName.text = ColorConfig.QulityStr[_Equip.quality_id] + _Equip.item_name  + "[-]";
				mLblDesc.text = _Equip.description;
				mLblPrice.text = "#GX#" + mXmlPrice.sale_price.ToString();
				// A purchase-count row, shown as bought/limit, appears only for a limit that
				// applies.
				if(mXmlPrice.personal_limit == 0)
				{
					mLblSelfNum.gameObject.SetActive(false);
					mLblSelfTitle.gameObject.SetActive(false);
				}
				else
				{
					mLblSelfNum.gameObject.SetActive(true);
					mLblSelfNum.text = mMain.mData.person_buy.ToString() + "/" + mXmlPrice.personal_limit.ToString();
					mLblSelfTitle.gameObject.SetActive(true);
					mLblSelfTitle.text = XmlModel.GetLanguage("family_storeSelf");
				}
				if(mXmlPrice.alliance_limit == 0)
				{
					mLblFamilyNum.gameObject.SetActive(false);
					mLblFamilyTitle.gameObject.SetActive(false);
				}
				else
				{
					mLblFamilyNum.gameObject.SetActive(true);
					mLblFamilyNum.text = mMain.mData.has_buy.ToString() + "/" + mXmlPrice.alliance_limit.ToString();
					mLblFamilyTitle.gameObject.SetActive(true);
					mLblFamilyTitle.text = XmlModel.GetLanguage("family_storeFamily");
				}
				mLblNum.text = "1/"+maxNum.ToString();
				realNum = 1;
				mSlider.value = 1.0f/maxNum;
				// One slider step per whole count from 0 to maxNum, so 1/maxNum sits on the step
				// for a quantity of 1.
				mSlider.numberOfSteps = maxNum+1;
				if(maxNum == 0)
				{
					mBtnOK.isEnabled = false;
				}
				else
					mBtnOK.isEnabled = true;
			}
		}
		
		private void Open(Transform parent = null)
		{
			PopupManager.AddPopup(gameObject,true,true,parent);
		}
		
		private void Close()
		{
			// Clears the confirm handler and the static instance before removing the popup, so
			// neither outlives it.
			mMain.eventHandler = null;
			FamilyStoreBuyPopup.mInstance = null;
			PopupManager.RemovePopup(gameObject);
		}
		
		protected override void OnDestroy ()
		{
		}
	}
}
