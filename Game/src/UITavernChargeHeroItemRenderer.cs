/*
 * Renders one hero in the tavern hero list and switches its widgets on data.hero.status. Status 2
 * shows recharge progress or a recruit label, 1 shows the star-up cost for the next star, and 0
 * shows the recruit label alone. A tap reports "ShowItem" through eventHandler for a selected item
 * and "Select" otherwise.
 */
using UnityEngine;

public class UITavernChargeHeroItemRenderer : UIItemRenderer
{
	private TavernModel mModel;
	private UIHeroBodyItemRenderer mBody;
	private UISprite mSprSelect;
	private UISlider mSliderCharge;
	private UILabel mLblSliderCharge;
	private UILabel mLblRecruit;
	private UISprite mSprCost;
	private UILabel mLblCost;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<TavernModel>();

		mBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "Body");
		mSprSelect = UnityHelper.GetSprite(transform, "isSelect");
		mSliderCharge = UnityHelper.Get<UISlider>(transform, "Slider");
		mSliderCharge.gameObject.SetActive(false);
		mLblSliderCharge = UnityHelper.GetLabel(mSliderCharge, "Number");
		mLblRecruit = UnityHelper.GetLabel(transform, "Label");
		mLblRecruit.gameObject.SetActive(false);
		mSprCost = UnityHelper.GetSprite(transform, "Cost");
		mLblCost = UnityHelper.GetLabel(mSprCost, "LabelCost");

		UIEventListener.Get(gameObject).onClick = OnClickItem;

		base.Start();
	}


	protected override void CommitData()
	{
		if(mData != null)
		{
			GeneralsItemValue data = Data as GeneralsItemValue;
			mBody.Data = data.hero;
			XmlHero hero = XmlModel.Get<XmlHero>(data.hero.hero_id);

			//-----招募----
			if(data.hero.status == 2)
			{
				// The hero is recruitable once the charge total reaches its recharge_num; the
				// parent is also told through "item_god_hero_can_recruit" each time data is
				// committed.
				if(hero.recharge_num <= mModel.mChargeNumber)//大于该英雄要求的充值数，可招募
				{
					mSliderCharge.gameObject.SetActive(false);
					mLblRecruit.gameObject.SetActive(true);

                    if (data.hero.status == 2)
                    {
                        eventHandler.Invoke("item_god_hero_can_recruit", data);
                    }

					mLblRecruit.text = XmlModel.GetLanguage("tavern_can_summon");
				}
				else
				{
					mSliderCharge.gameObject.SetActive(true);
					mLblSliderCharge.text = mModel.mChargeNumber + "/" + hero.recharge_num;
					// Progress as a fraction: 300 charged of 1000 required gives 0.3 and the label
					// "300/1000".
					mSliderCharge.value = (float)mModel.mChargeNumber / (float)hero.recharge_num;
					mLblRecruit.gameObject.SetActive(false);
				}
						
				mSprCost.gameObject.SetActive(false);
			}

			//-----重新招募----
			if(data.hero.status == 1)
			{
				mSliderCharge.gameObject.SetActive(false);
				mLblRecruit.gameObject.SetActive(false);
				// The cost label's parent is hidden first and shown again only when an entry
				// matches the next star.
				mLblCost.transform.parent.gameObject.SetActive(false);
				// starup_cost is a '|' list of "star_type_amount" entries; the entry whose star
				// equals the current star plus one gives the cost, with type "1" shown as diamond
				// and anything else as gold.
				var costs = hero.starup_cost.Split('|');
				foreach (string cost in costs) 
				{
					var splitCost = cost.Split('_');
					if(splitCost[0].Equals((data.hero.star+1).ToString()))
					{
						mSprCost.gameObject.SetActive(true);
						if(splitCost[1].Equals("1"))
						{
							mSprCost.spriteName = "diamond";
						}
						else if(splitCost[1].Equals("2"))
						{
							mSprCost.spriteName = "gold";
						}
						else
						{
							mSprCost.spriteName = "gold";
						}	

						mLblCost.transform.parent.gameObject.SetActive(true);
						mLblCost.text = splitCost[2];
					}
				}

				mLblRecruit.text = XmlModel.GetLanguage("tavern_recall");
			}

			//-----完成任务----
			if(data.hero.status == 0)
			{
				mSliderCharge.gameObject.SetActive(false);
				mLblRecruit.gameObject.SetActive(true);
				mSprCost.gameObject.SetActive(false);
			}

			//-----是否被选择-------
			if(data.isSelected)
			{
				mSprSelect.gameObject.SetActive(true);
			}
			else
			{
				mSprSelect.gameObject.SetActive(false);
			}
		}
	}

	private void OnClickItem(GameObject go)
	{
		if(eventHandler != null)
		{
			if((Data as GeneralsItemValue).isSelected)
			{
				eventHandler.Invoke("ShowItem",mData);
			}
			else
			{
				eventHandler.Invoke("Select",mData);
			}
		}
	}
}
