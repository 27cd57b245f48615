/*
 * Renders one hero entry in the tavern summon list. An entry shows body art, up to three detail
 * lines each with a row of stars, a hero piece count against its cost, a selection mark and, under
 * some conditions, a locked state. CommitData reads the GeneralsItemValue held as the base class
 * data together with the hero's XmlHero entry. Clicking the item passes that data to the owner's
 * event handler. The price block's visibility depends on the current module, so the same renderer
 * acts differently inside and outside the Tavern module.
 */
using System;
using UnityEngine;

public class UITavernSummonItemRenderer : UIItemRenderer
{

    private GameObject mPrice;
    private UILabel mLblPrice;
    private UILabel mLblSummonLv;
    private UISprite mSpSelect;
    private UISprite mSpNull;
    public UISprite[] stars1;
    public UISprite[] stars2;
    public UISprite[] stars3;
    private UIGrid mGrid1;
    private UIGrid mGrid2;
    private UIGrid mGrid3;

    private UILabel mLblDetail1;
    private UILabel mLblDetail2;
    private UILabel mLblDetail3;
    private UIHeroBodyItemRenderer mBody;

    private TavernModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TavernModel>();

        mPrice = UnityHelper.GetObject(transform, "Price");
        mLblPrice = UnityHelper.GetLabel(transform, "Price/lbPrice");
        mLblSummonLv = UnityHelper.GetLabel(transform, "Body/summonLv");

        mSpSelect = UnityHelper.GetSprite(transform, "isSelect");

        mSpNull = UnityHelper.GetSprite(transform, "null");
        mBody = UnityHelper.Get<UIHeroBodyItemRenderer>(transform, "Body");
        mGrid1 = UnityHelper.Get<UIGrid>(transform, "Add/Star1");
        mGrid2 = UnityHelper.Get<UIGrid>(transform, "Add/Star2");
        mGrid3 = UnityHelper.Get<UIGrid>(transform, "Add/Star3");
        mLblDetail1 = UnityHelper.GetLabel(transform, "Add/Add1");
        mLblDetail2 = UnityHelper.GetLabel(transform, "Add/Add2");
        mLblDetail3 = UnityHelper.GetLabel(transform, "Add/Add3");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected override void CommitData()
    {      
        if (mData != null)
        {
            GeneralsItemValue value = mData as GeneralsItemValue;
            mBody.Data = value.hero;
            XmlHero xml = XmlModel.Get<XmlHero>(value.hero.hero_id);
            string[] cosetCrystalArr = xml.cost_crystal.Split('|');

            // The price shows only when the hero is below its max star and a current module
            // exists. That module must either not be Tavern, or be Tavern with a hero status other
            // than 1.
            mPrice.SetActive(value.hero.star != xml.star_max && (ModuleManager.Current != null && (ModuleManager.Current.name != "Tavern" || (ModuleManager.Current.name == "Tavern" && value.hero.status != 1))));

            string[] detailClient = xml.details_client.Split('|');
            // Clearing all labels and stars first means details missing from details_client show
            // empty, not values left from an earlier commit.
            mLblDetail1.text = mLblDetail2.text = mLblDetail3.text = string.Empty;
            RefreshStar(mGrid1, stars1, 0); RefreshStar(mGrid2, stars2, 0); RefreshStar(mGrid3, stars3, 0);
            for (int i = 0; i < detailClient.Length; i++)
            {
                string[] detailArr = detailClient[i].Split('_');
                // Each '|'-separated entry must split into exactly three '_' parts: the second is
                // the label text and the third is the star count. For example, "1_Speed_2" shows
                // "Speed" with two stars. Other entries, and any past the third, are ignored.
                if (detailArr.Length == 3)
                {
                    switch (i)
                    {
                        case 0:
                            mLblDetail1.text = detailArr[1];
                            RefreshStar(mGrid1, stars1, int.Parse(detailArr[2]));
                            break;
                        case 1:
                            mLblDetail2.text = detailArr[1];
                            RefreshStar(mGrid2, stars2, int.Parse(detailArr[2]));
                            break;
                        case 2:
                            mLblDetail3.text = detailArr[1];
                            RefreshStar(mGrid3, stars3, int.Parse(detailArr[2]));
                            break;
                    }
                }
            }
            {
                int pieceCount = GlobalModel.GetInstance().GetHeroPieceCountByItemID(xml.need_picec);
                // The label reads the caption plus owned/cost. For example, 3 owned of 10 needed
                // gives "3/10" in red, and the text turns green once owned reaches the cost.
                mLblPrice.text = XmlModel.GetLanguage("tavern_suipian") + pieceCount + "/" + xml.cost_piece;
                mLblPrice.color = pieceCount < xml.cost_piece ? Color.red : Color.green;
                if (value.isSelected == true)
                {
                    mSpSelect.gameObject.SetActive(true);
                }
                else
                {
                    mSpSelect.gameObject.SetActive(false);
                }

                // The locked look applies only inside Tavern, when the player owns no pieces, the
                // user's map_id has not passed summom_point and the model reports no recruit yet.
                // It shows the unlock text, hides the price and shows the null sprite.
                if (pieceCount <= 0 && GlobalModel.GetUser().map_id <= xml.summom_point && mModel.isHasRecuit == false && ModuleManager.Current != null && ModuleManager.Current.name == "Tavern")
                {
                    // ColorConfig.Star is indexed by star minus 3, so the hero's star must be at
                    // least 3 and within that array.
                    mLblSummonLv.text = ColorConfig.Star[xml.star - 3] + xml.client_limitpri + "[-]";
                    mPrice.gameObject.SetActive(false);
                    mSpNull.gameObject.SetActive(true);
                }
                else
                {
                    mLblSummonLv.text = string.Empty;
                    // The price visibility is worked out again with the same rule as above, so a
                    // renderer that was locked on an earlier commit gets its price back.
                    mPrice.gameObject.SetActive(value.hero.star != Convert.ToInt32(xml.star_max) && (ModuleManager.Current != null && (ModuleManager.Current.name != "Tavern" || (ModuleManager.Current.name == "Tavern" && value.hero.status != 1))));
                    mSpNull.gameObject.SetActive(false);
                }
            }
        }

    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("clickTavernSummonItem", mData);
        }
    }

    /// <summary>
    /// Turns on the first count sprites and hides the rest, so 0 hides all and a count above the
    /// array length shows all. The grid is then enabled and repositioned to lay out the changed
    /// sprites.
    /// </summary>
    protected void RefreshStar(UIGrid mGrid, UISprite[] stars, int count)
    {
        for (int index = 0; index < stars.Length; index++)
        {
            stars[index].gameObject.SetActive(index < count);
        }
        mGrid.enabled = true;
        mGrid.Reposition();
    }
}
