/*
 * Renders one hero in the camp list: body, price badge, not-summoned tip and selection highlight.
 * CommitData first prices the hero from cost_crystal. For status 1, the price is then overwritten
 * with the star-up cost from starup_cost, using the same segment choice as
 * CampEvolveController.ClickOtherUp. A tap forwards the item's data to the list's eventHandler.
 */
using System;
using UnityEngine;

public class UICampEvolveHeroItemRenderer : UIItemRenderer
{
    UILabel mLblPrice;

    UISprite mSpPriceBg;

    UISprite mSpSelect;

    UILabel mLblTip;

    UIHeroBodyItemRenderer mBody;

    TavernModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TavernModel>();
        mLblPrice = UnityHelper.GetLabel(base.transform, "Price/lbPrice");
        mLblTip = UnityHelper.GetLabel(base.transform, "Tip");
        mLblTip.text = XmlModel.GetLanguage("camp_notSummon");
        mSpPriceBg = UnityHelper.GetSprite(base.transform, "Price");
        mSpSelect = UnityHelper.GetSprite(base.transform, "isSelect");
        mBody = UnityHelper.Get<UIHeroBodyItemRenderer>(base.transform, "Body");
        UIEventListener.Get(base.gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            GeneralsItemValue data = mData as GeneralsItemValue;
            mBody.Data = data.hero;
            XmlHero xmlHero = XmlModel.Get<XmlHero>(data.hero.hero_id);
            // Only the first segment is used. It has the form "currency_amount", where "2" is
            // compared with silver and anything else with gold.
            string[] vData = xmlHero.cost_crystal.Split('|');
            // The badge shows below star_max when a current module exists, and either that module
            // is not "Tavern" or the hero's status is not 1.
            mSpPriceBg.gameObject.SetActive(data.hero.star != xmlHero.star_max && ModuleManager.Current != null && (ModuleManager.Current.name != "Tavern" || (ModuleManager.Current.name == "Tavern" && data.hero.status != 1)));
            string color;
            string[] priceInfo = vData[0].Split('_');
            if (priceInfo.Length > 1 && priceInfo[1] != string.Empty)
            {
                if (priceInfo[0] == "2")
                {
                    // The amount is drawn white when the player can pay and red otherwise, using
                    // NGUI color tags closed by "[-]".
                    color = GlobalModel.GetUser().silver >= int.Parse(priceInfo[1]) ? "[ffffff]" : "[ff0000]";
                    mSpPriceBg.spriteName = "35000002";
                }
                else
                {
                    color = GlobalModel.GetUser().gold >= int.Parse(priceInfo[1]) ? "[ffffff]" : "[ff0000]";
                    mSpPriceBg.spriteName = "35000001";
                }

                // A status 0 hero always shows a price of "0".
                if (data.hero.status == 0)
                {
                    mLblPrice.text = "0";
                }
                else
                {
                    // Amounts above 1000 are cut to thousands by integer division; for example,
                    // 1500 shows as "1K".
                    mLblPrice.text = color + ((int.Parse(priceInfo[1]) <= 1000) ? priceInfo[1] : (int.Parse(priceInfo[1]) / 1000) + "K") + "[-]";
                }
            }
            // For status 1 the badge depends only on star_max. The price is replaced with the
            // star-up cost and loses its color tags.
            if (data.hero.status == 1)
            {
                mLblTip.gameObject.SetActive(false);
                mSpPriceBg.gameObject.SetActive(data.hero.star != xmlHero.star_max);
                string[] starUpInfo = xmlHero.starup_cost.Split('|');
                string[] priceInfo1 = starUpInfo[0].Split('_');
                string[] priceInfo2 = starUpInfo[1].Split('_');
                // When the first segment's target star is star+1 it is used; otherwise the second
                // segment is used.
                if ((data.hero.star + 1) == int.Parse(priceInfo1[0]))
                {
                    if (priceInfo1[1] == "2")//银币
                    {
                        mSpPriceBg.spriteName = "35000002";
                    }
                    else//元宝
                    {
                        mSpPriceBg.spriteName = "35000001";
                    }
                    mLblPrice.text = int.Parse(priceInfo1[2]) <= 1000 ? priceInfo1[2] : (int.Parse(priceInfo1[2]) / 1000) + "K";
                }
                else
                {
                    if (priceInfo2[1] == "2")//银币
                    {
                        mSpPriceBg.spriteName = "35000002";
                    }
                    else//元宝
                    {
                        mSpPriceBg.spriteName = "35000001";
                    }
                    mLblPrice.text = int.Parse(priceInfo2[2]) <= 1000 ? priceInfo2[2] : (int.Parse(priceInfo2[2]) / 1000) + "K";
                }
            }
            else
            {
                // Any status other than 1 shows the not-summoned tip and hides the price.
                mLblTip.gameObject.SetActive(true);
                mSpPriceBg.gameObject.SetActive(false);
            }
            mSpSelect.gameObject.SetActive(data.isSelected);
        }
    }

    void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            // CampEvolveController.OnClickItem ignores this type string.
            eventHandler("clickTavernSummonItem", mData);
        }
    }

    protected void RefreshStar(UIGrid mGrid, UISprite[] stars, int count)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // Shows the first count stars and hides the rest. For example, a count of 3 with 7
            // sprites shows indices 0 to 2, after which the grid is re-enabled and repositioned.
            stars[i].gameObject.SetActive(i < count);
        }

        (mGrid as MonoBehaviour).enabled = true;
        mGrid.Reposition();
    }
}
