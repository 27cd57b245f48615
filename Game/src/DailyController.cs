/*
 * Builds the daily-activities window: a scrolling list with one XmlBuild entry for each listed
 * module that the lookup resolves, plus left and right arrow sprites whose visibility follows the
 * scroll position. InitView sends the list's item events to OnClickButton and the scroll view's
 * stopped-moving event to DragScrollView. The under-palace entry opens a popup through CloudAlert.
 * Every other entry opens its module by key.
 */
using UnityEngine;

// 日常控制器
public class DailyController : Window
{
    private UIListContent mList;                // 列表
    private ListCollection mListCollection;     // 数据集合
    private UIListScrollView mScrollView;

    private UISprite mSpLeft;
    private UISprite mSpRight;

    /// <summary>
    /// Left scroll limit for the arrow logic, set to -464 in InitView. DragScrollView derives
    /// rightNum from it each time.
    /// </summary>
    private float leftNum;
    private float rightNum;

    UnderPalaceModel mUnderPalaceModel;

    public DailyController() { }

    protected override void InitView()
    {
        HideTab();
        mUnderPalaceModel = ModelManager.GetModel<UnderPalaceModel>();
        mList = UnityHelper.Get<UIListContent>(transform, "View/ScrollView/ListContent");
        mList.ItemRenderer = Load("DailyItemRender");
        mList.eventHandler = OnClickButton;
        mListCollection = new ListCollection();
        mLbTitle.text = kc.GetXmlByName("Daily").name;
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "View/ScrollView");
        mScrollView.onStoppedMoving = DragScrollView;
        leftNum = -464;

        mSpLeft = UnityHelper.GetSprite(transform, "View/Panel/Left");
        mSpRight = UnityHelper.GetSprite(transform, "View/Panel/Right");

        // The view starts at the left end with the left arrow hidden and the right arrow shown,
        // until the first stopped drag recalculates both.
        mSpLeft.gameObject.SetActive(false);
        mSpRight.gameObject.SetActive(true);

        // Entries are added and shown in this order. A key whose lookup returns null is left out,
        // so the list may hold fewer than five entries.
        AddButton("Arena");
        AddButton("UnderPalace");
        AddButton("TreasureMap");
        AddButton("WorldBoss");
        AddButton("Treasury");
        
        mList.DataProvider = mListCollection;
        mList.InvalidAnimateNow(2);
    }

    protected void AddButton(string module)
    {
        XmlBuild xml = kc.GetXmlByName(module);
        if (xml != null)
        {
            mListCollection.Add(xml);
        }
    }

    void OnClickButton(string type, object data)
    {
        if (type == "Click")
        {
            XmlBuild xml = data as XmlBuild;

            if (xml.key == "UnderPalace")
            {
                // Only entry 0 of AllPalaceMap is used. When the map is null or empty, nothing
                // opens and a log line is written instead.
                if(mUnderPalaceModel.AllPalaceMap != null && mUnderPalaceModel.AllPalaceMap.Count > 0)
                {
 
                    if (mUnderPalaceModel.AllPalaceMap[0].is_broken == 1 && mUnderPalaceModel.AllPalaceMap[0].is_auto == 1)   // 正在挑战中 且 自动挑战中
                    {
                        // The popup opens inside the callback, so it reads AllPalaceMap[0] when
                        // CloudAlert invokes it, not at click time. Both branches hand off to
                        // CloudAlert.Show and then reach ModuleManager.Hide in this method.
                        CloudAlert.Show(delegate
                        {
                            UnderBattlePopup.Show(mUnderPalaceModel.AllPalaceMap[0]);
                        });
                    }
                    else                                                                                                      // 不是正在自动挑战中
                    {
                        CloudAlert.Show(delegate
                        {
                            UnderBattleReadyPopup.Show(mUnderPalaceModel.AllPalaceMap[0]);
                        });
                    }
                
                    ModuleManager.Hide();
                }
                else
                {
                    Logger.Log("数据异常");
                }
                
            }
            else
            {
                ModuleManager.Show(xml.key, xml.key != "UnderPalace");
            }
        }
    }

    void DragScrollView()
    {
        // The right limit mirrors the left. With leftNum -464 and a content width of 1200,
        // rightNum is -(1200 - 464) = -736. A stop at x = -600 shows both arrows, x <= -736 shows
        // only the left arrow, and x >= -464 shows only the right one. Every position falls in
        // exactly one of the three ranges.
        rightNum = -(mScrollView.bounds.size.x + leftNum);
        if (mScrollView.transform.localPosition.x > rightNum && mScrollView.transform.localPosition.x < leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        if (mScrollView.transform.localPosition.x <= rightNum)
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
