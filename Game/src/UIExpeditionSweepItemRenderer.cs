/*
 * Draws one sweep result row from a FightMapResultData and picks its layout from index: below
 * 10000 a numbered sweep with its rewards, 10000 to 19999 only the finish label, and 20000 or more
 * a grid of hero experience items. Start fixes the row size at 450 by 165, fills the finish text
 * and prepares the award list that normal rows refill.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UIExpeditionSweepItemRenderer : UIActualSizeItemRenderer
{
    private GameObject goNormal;
    private GameObject goHeroes;
    private UISprite mSprBack;
    private UILabel mLblTitle;
    private UILabel mLblEnd;
    private UIListContent mList;

    public UIExpeditionSweepItemRenderer()
    {
    }

    protected override void Start()
    {
        mActualWidth = 450;
        mActualHeight = 165;
        goNormal = UnityHelper.GetObject(transform, "Normal");
        goHeroes = UnityHelper.GetObject(transform, "Heroes");
        mSprBack = UnityHelper.GetSprite(transform, "BackGround");
        mLblTitle = UnityHelper.GetLabel(transform, "Normal/Title");
        mLblEnd = UnityHelper.GetLabel(transform, "End");
        mLblEnd.text = XmlModel.GetLanguage("expedition_sweepFinish");
        mList = UnityHelper.Get<UIListContent>(transform, "Normal/ListAward/List");
        mList.DataProvider = new ListCollection();
        mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Start may not have run when data arrives, so it runs here to cache the objects used
            // below.
            if (!mIsStart)
            {
                Start();
            }

            FightMapResultData value = mData as FightMapResultData;
            // Even indexes hide the background and odd ones show it, so rows alternate.
            if (value.index % 2 == 0)
            {
                mSprBack.gameObject.SetActive(false);
            }
            else
            {
                mSprBack.gameObject.SetActive(true);
            }

            if (value.index >= 20000)
            {
                goNormal.SetActive(false);
                goHeroes.SetActive(true);
                mLblEnd.gameObject.SetActive(false);

                // Sets a static flag on BattleWinPopup; nothing here resets it.
                BattleWinPopup.isPlay = true;

                GameObject itemGo = AssetManager.LoadAtControls("HeroExpItemRender");

                // Removes the old hero children before adding the new ones.
                for (int i = goHeroes.transform.childCount - 1; i >= 0; i--)
                {
                    // Iterates from the last child so each removal leaves the indexes still to
                    // visit unchanged.
                    NGUITools.Destroy(goHeroes.transform.GetChild(i).gameObject);
                }
                // hero_list must be non-null here; one item is added per hero.
                for (int i = 0; i < value.value.hero_list.Length; i++)
                {
                    GameObject heroGo = NGUITools.AddChild(goHeroes, itemGo);
                    UIHeroExpItemRenderer hero = heroGo.GetComponent<UIHeroExpItemRenderer>();
                    hero.Data = value.value.hero_list[i];
                }
                // Makes the grid lay out the newly added children.
                goHeroes.GetComponent<UIGrid>().repositionNow = true;
            }
            else if (value.index >= 10000)
            {
                goNormal.SetActive(false);
                goHeroes.SetActive(false);
                mLblEnd.gameObject.SetActive(true);
            }
            else
            {
                goNormal.SetActive(true);
                goHeroes.SetActive(false);
                mLblEnd.gameObject.SetActive(false);

                // value.index is the format's first argument, so the title carries the sweep
                // number.
                mLblTitle.text = string.Format(XmlModel.GetLanguage("expedition_sweepTimes"), value.index);
                // Cleared first so a reused row drops old rewards; reward_info entries come before
                // extreward_info entries, and a null or empty array adds nothing.
                mList.DataProvider.Clear();
                if (value.value.reward_info != null && value.value.reward_info.Length > 0)
                {
                    for (int i = 0; i < value.value.reward_info.Length; i++)
                    {
                        mList.DataProvider.Add(value.value.reward_info[i]);
                    }
                }

                if (value.value.extreward_info != null && value.value.extreward_info.Length > 0)
                {
                    for (int i = 0; i < value.value.extreward_info.Length; i++)
                    {
                        mList.DataProvider.Add(value.value.extreward_info[i]);
                    }
                }
            }
        }
    }
}
