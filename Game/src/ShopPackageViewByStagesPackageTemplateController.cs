/*
 * Fills the staged (per-day) package template. updataInfo puts the award items into a scrolling
 * list and builds the title and info texts from the activity description, which is split into two
 * format strings. Item names come from one of two config tables depending on the item id range.
 * Three text variants are produced: totals over all days, the gem amount followed by per-day
 * items, and per-day items alone. DragScrollView shows or hides the left and right arrows from the
 * scroll position after scrolling stops.
 */
using UnityEngine;

public class ShopPackageViewByStagesPackageTemplateController :ShopPackageViewTemplateController {
    private UIListContent mUIListContent;
    private ListCollection mListCollection;
    private UIListScrollView mScrollView;
    private UISprite mSpLeft;
    private UISprite mSpRight;
    /// <summary>
    /// leftNum is the x position at the left end of the scroll range; rightNum is worked out from
    /// it and the content width on each stop.
    /// </summary>
    private float leftNum;
    private float rightNum;

    protected override void Start()
    {
        base.Start();
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mScrollView.onStoppedMoving = DragScrollView;
        // Fixed at -126 - 300 = -426.
        leftNum = -126.0f - 300f;
        mUIListContent = UnityHelper.GetObject(transform, "ScrollView/GameObject").GetComponent<UIListContent>();
        mUIListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mUIListContent.eventHandler = OnClickListItem;
        // The list stays empty until updataInfo supplies data.
        mUIListContent.DataProvider = null;
        mSpLeft = UnityHelper.GetSprite(transform, "Left");
        mSpRight = UnityHelper.GetSprite(transform, "Right");
        mSpLeft.gameObject.SetActive(false);
        mSpRight.gameObject.SetActive(false);
    }

    public override void updataInfo(object obj)
    {
        base.updataInfo(obj);
        PresultPackageListValue npackageListValue = obj as PresultPackageListValue;
        // The list shows the award items unchanged; only the texts below scale counts by the
        // number of days.
        mListCollection = new ListCollection();
        XmlRecharge xmlrecharge = XmlModel.Get("XmlRecharge", npackageListValue.listvo.price) as XmlRecharge;

        foreach (var item in npackageListValue.listvo.awardList)
        {
            mListCollection.Add(item);
        }
        SetListSize(mUIListContent, mListCollection, 6, mScrollView);
        mSpLeft.gameObject.SetActive(false);
        // The list starts at its left end, so only the right arrow can apply: it shows when the
        // items at least fill the rendered children.
        mSpRight.gameObject.SetActive(mListCollection.Count >= mUIListContent.childrenCount);
        mUIListContent.DataProvider = mListCollection;

        string reward1 = string.Empty;
        string reward2 = string.Empty;
        string reward3 = string.Empty;
        string reward4 = string.Empty;

        // reward2 holds only the gem amount, and only when it is positive.
        if (xmlrecharge.gem > 0)
        {
            reward2 += " " + XmlModel.GetLanguage("activity_zuanshi") + " x" + xmlrecharge.gem;
        }

        // Names come by id range: at least 28000001 from XmlHoardReward by id; above 12010000 from
        // XmlEquip by id; above 0 from XmlEquip by bid. An id of 0 or less adds no text but still
        // appears in the list.
        foreach (CommonRewardValue item in npackageListValue.listvo.awardList)
        {
            if (item.id >= 28000001)
            {
                if (reward1 != string.Empty)
                {
                    // reward1 shows totals for the whole period, num times day: num 2 over 7 days
                    // gives "x14". The first entry starts with a space, later ones with ", ".
                    reward1 += ", " + XmlModel.Get<XmlHoardReward>(item.id).hoard_name + " x" + item.num * npackageListValue.listvo.day;
                }
                else
                {
                    reward1 += " " + XmlModel.Get<XmlHoardReward>(item.id).hoard_name + " x" + item.num * npackageListValue.listvo.day;
                }
                // reward3 continues after reward2. When gem text exists, even the first item
                // starts with ", ", as in " Gems x100" followed by ", Sword x2".
                if (reward2 != string.Empty || reward3 != string.Empty)
                {
                    reward3 += ", " + XmlModel.Get<XmlHoardReward>(item.id).hoard_name + " x" + item.num;
                }
                else
                {
                    reward3 += " " + XmlModel.Get<XmlHoardReward>(item.id).hoard_name + " x" + item.num;
                }
                // reward4 lists per-day items on their own, without the gem amount.
                if (reward4 != string.Empty)
                {
                    reward4 += ", " + XmlModel.Get<XmlHoardReward>(item.id).hoard_name + " x" + item.num;
                }
                else
                {
                    reward4 += " " + XmlModel.Get<XmlHoardReward>(item.id).hoard_name + " x" + item.num;
                }
            }
            else if (item.id > 12010000)
            {
                if (reward1 != string.Empty)
                {
                    reward1 += ", " + XmlModel.Get<XmlEquip>(item.id).item_name + " x" + item.num*npackageListValue.listvo.day;
                }
                else
                {
                    reward1 += " " + XmlModel.Get<XmlEquip>(item.id).item_name + " x" + item.num*npackageListValue.listvo.day;
                }
                if (reward2 != string.Empty || reward3 != string.Empty)
                {
                    reward3 += ", " + XmlModel.Get<XmlEquip>(item.id).item_name + " x" + item.num;
                }
                else
                {
                    reward3 += " " + XmlModel.Get<XmlEquip>(item.id).item_name + " x" + item.num;
                }
                if (reward4 != string.Empty)
                {
                    reward4 += ", " + XmlModel.Get<XmlEquip>(item.id).item_name + " x" + item.num;
                }
                else
                {
                    reward4 += " " + XmlModel.Get<XmlEquip>(item.id).item_name + " x" + item.num;
                }
            }
            else if (item.id>0)
            {
                XmlEquip config = XmlModel.Get<XmlEquip>(item.bid);
                if (reward1 != string.Empty)
                {
                    reward1 += ", " + config.item_name + " x" + item.num * npackageListValue.listvo.day;
                }
                else
                {
                    reward1 += " " + config.item_name + " x" + item.num * npackageListValue.listvo.day;
                }
                if (reward2 != string.Empty || reward3 != string.Empty)
                {
                    reward3 += ", " + config.item_name + " x" + item.num;
                }
                else
                {
                    reward3 += " " + config.item_name + " x" + item.num;
                }
                if (reward4 != string.Empty)
                {
                    reward4 += ", " + config.item_name + " x" + item.num ;
                }
                else
                {
                    reward4 += "  " + config.item_name + " x" + item.num;
                }
            }
        }
        XmlActiveConfig mCondition = XmlModel.Get("XmlActiveConfig", npackageListValue.listvo.active_id) as XmlActiveConfig;
        
        // desc must contain '|'. Part 0 formats the title with {0}=day and {1}=reward1; part 1
        // formats the info with {0}..{2}=reward2..reward4 and {3}=day.
        string[] debgs = mCondition.desc.Split('|');
        mLblTitle.text = string.Format(debgs[0].Replace("\\n", "\n"), npackageListValue.listvo.day, reward1);
        mLblInfo.text = string.Format(debgs[1].Replace("\\n", "\n"), reward2, reward3, reward4, npackageListValue.listvo.day);
    }

    //点击显示物品信息
    private void OnClickListItem(string type, object obj)
    {
        AudioManager.PlayButtonSound();
        // Plays the click sound and opens the item popup with the clicked item's data.
        ItemDescPopup.Show(obj, null, 1);
    }

    /// <summary>
    /// 滚动是否显示左右箭头
    /// </summary>
    private void DragScrollView()
    {
        // Example: with leftNum -426 and content width 1000, rightNum is -574. Between the two,
        // both arrows show; at -574 or less only the left one shows; at -426 or more only the
        // right one.
        rightNum = -(mScrollView.bounds.size.x + leftNum);
        if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        else if (mScrollView.transform.localPosition.x <= rightNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(false);
        }
        else if (mScrollView.transform.localPosition.x >= leftNum)
        {
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(true);
        }
    }
}
