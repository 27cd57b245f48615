/*
 * Singleton popup that browses team battle reports round by round from a
 * FamilyBattleTeamReportValue. CommitData marks which of the five rounds (Report_qualifiers,
 * Report_sixteen, Report_eight, Report_four and Report_two) have data, stores the first and last
 * such indexes as minNum and maxNum, and starts on the last. The left and right buttons step
 * nowListIndex between those bounds with wrap-around, and ChangeList refills the list and sets the
 * round title. Clicking a list entry opens that battle through BattleController.ShowTeamReport.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 家族弹出
/// </summary>
public class FamilyTianxiaVSPopup : UIAutoCommitBehaviour
{
    //------------------------------------------static---------------------------------
    public static FamilyTianxiaVSPopup mInstance;
    //--------------------------------------------------------------------------

    //--------------------------------变量---------------------------------

    public FamilyBattleTeamReportValue mData;

    //顶部标题
    UILabel mLblTopTitle;
    //第二标题
    UILabel mLblTitle;

    //关闭界面
    UIButton mBtnClose;

    //左右按钮
    UIButton mBtnLeft;
    UIButton mBtnRight;

    //战报排行列表 
    UIListContent mList;

    //-----------------------------------------------------------------------

    //-------------------------------------辅助-----------------------------------

    List<int> ListTag;

    /// <summary>
    /// maxNum and minNum are the last and first round indexes (0 to 4) that have reports;
    /// navigation wraps between them.
    /// </summary>
    int maxNum;
    int minNum;
    /// <summary>
    /// Round currently shown; ChangeList switches on it.
    /// </summary>
    int nowListIndex;

    //-----------------------------------------------------------------------

    //-------------------------------------初始化-----------------------------------
    protected override void Start()
    {
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");

        mBtnLeft = UnityHelper.GetButton(transform, "Btn_left");
        mBtnRight = UnityHelper.GetButton(transform, "Btn_right");

        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnLeft.onClick, OnClickLeft);
        EventDelegate.Add(mBtnRight.onClick, OnClickRight);

        mLblTopTitle = UnityHelper.GetLabel(transform, "Label");
        mLblTopTitle.text = XmlModel.GetLanguage("family_tianxiaReport");

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_tianxiaReport");

        mList = UnityHelper.Get<UIListContent>(transform, "ListRank/List");

        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAgainstVSMoveItemRenderer", "Family");
        mList.DataProvider = new ListCollection();
        // Item clicks reach OnGoTianxiaBattle with the clicked item's data.
        mList.eventHandler = OnGoTianxiaBattle;

        ListTag = new List<int>();

        base.Start();
    }

    private void OnGoTianxiaBattle(string type, object data)
    {
        // The data is treated as a BattleTeamReportListValue, and its Battle_key selects the
        // report to show.
        BattleTeamReportListValue val = data as BattleTeamReportListValue;
        BattleController.ShowTeamReport(val.Battle_key);
    }

    private void OnClickLeft()
    {
        AudioManager.PlayButtonSound();
        // With one round or none, minNum equals maxNum and both buttons do nothing beyond the
        // sound.
        if (maxNum == minNum)
        {
            return;
        }
        // Rounds between the bounds are all visited: with tags [0,1,0,1,0], minNum is 1 and maxNum
        // is 3, so left from 1 wraps to 3, and round 2 shows an empty list.
        if (nowListIndex <= minNum)
        {
            nowListIndex = maxNum;
        }
        else
        {
            nowListIndex--;
        }
        ChangeList();
    }

    private void OnClickRight()
    {
        AudioManager.PlayButtonSound();
        if (maxNum == minNum)
        {
            return;
        }
        // Mirrors OnClickLeft: stepping past maxNum wraps back to minNum.
        if (nowListIndex >= maxNum)
        {
            nowListIndex = minNum;
        }
        else
        {
            nowListIndex++;
        }
        ChangeList();
    }

    //数据绑定
    protected override void CommitData()
    {
        if (mData != null)
        {
            // ListTag gets exactly five entries, one per round in order, set to 1 when that round
            // has reports.
            ListTag.Clear();
            if (mData.Report_qualifiers != null && mData.Report_qualifiers.Length > 0)
            {
                ListTag.Add(1);
            }
            else
            {
                ListTag.Add(0);
            }
            if (mData.Report_sixteen != null && mData.Report_sixteen.Length > 0)
            {
                ListTag.Add(1);
            }
            else
            {
                ListTag.Add(0);
            }
            if (mData.Report_eight != null && mData.Report_eight.Length > 0)
            {
                ListTag.Add(1);
            }
            else
            {
                ListTag.Add(0);
            }
            if (mData.Report_four != null && mData.Report_four.Length > 0)
            {
                ListTag.Add(1);
            }
            else
            {
                ListTag.Add(0);
            }
            // The final round is a single value, judged by its Battle_key rather than by an array
            // length.
            if (mData.Report_two.Battle_key != string.Empty)
            {
                ListTag.Add(1);
            }
            else
            {
                ListTag.Add(0);
            }

            //查询最大显示位置
            maxNum = 0;
            minNum = 0;
            // The forward scan keeps the last index tagged 1, giving maxNum; with no 1s it stays
            // 0.
            for (int i = 0; i < ListTag.Count; i++)
            {
                if (ListTag[i] == 1)
                {
                    maxNum = i;
                }
            }
            // The backward scan keeps the lowest index tagged 1: tags [1,0,1,1,0] give minNum 0
            // and maxNum 3.
            for (int i = ListTag.Count-1; i >=0; i--)
            {
                if (ListTag[i] == 1)
                {
                    minNum = i;
                }
            }
            // The view starts at the latest round that has reports.
            nowListIndex = maxNum;

            //切换表
            ChangeList();
        }
    }

    /// <summary>
    /// Rebuilds the list for the current round with 1-based row numbers; a round with no array
    /// shows an empty list.
    /// </summary>
    private void ChangeList()
    {
        mList.DataProvider.Clear();
        switch (nowListIndex)
        {
            case 0:
                for (int i = 0; mData.Report_qualifiers != null && i < mData.Report_qualifiers.Length; i++)
                {
                    BattleTeamReportListData entry = new BattleTeamReportListData();
                    entry.index = i + 1;
                    entry.value = mData.Report_qualifiers[i];
                    mList.DataProvider.Add(entry);
                }
                break;
            case 1:
                for (int i = 0; mData.Report_sixteen != null && i < mData.Report_sixteen.Length; i++)
                {
                    BattleTeamReportListData entry = new BattleTeamReportListData();
                    entry.index = i + 1;
                    entry.value = mData.Report_sixteen[i];
                    mList.DataProvider.Add(entry);
                }
                break;
            case 2:
                for (int i = 0; mData.Report_eight != null && i < mData.Report_eight.Length; i++)
                {
                    BattleTeamReportListData entry = new BattleTeamReportListData();
                    entry.index = i + 1;
                    entry.value = mData.Report_eight[i];
                    mList.DataProvider.Add(entry);
                }
                break;
            case 3:
                for (int i = 0; mData.Report_four != null && i < mData.Report_four.Length; i++)
                {
                    BattleTeamReportListData entry = new BattleTeamReportListData();
                    entry.index = i + 1;
                    entry.value = mData.Report_four[i];
                    mList.DataProvider.Add(entry);
                }
                break;
            case 4:
                // The final round always adds exactly one entry, even when its Battle_key is
                // empty.
                BattleTeamReportListData finalEntry = new BattleTeamReportListData();
                finalEntry.index = 1;
                finalEntry.value = mData.Report_two;
                mList.DataProvider.Add(finalEntry);
                break;
            default:
                break;
        }

        // The title key is the prefix plus the index, so index 2 reads family_tianxiaVSTitle2.
        mLblTitle.text = XmlModel.GetLanguage("family_tianxiaVSTitle" + nowListIndex.ToString());
    }


    //打开当前界面
    void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }
    //关闭当前界面
    void Close()
    {
        AudioManager.PlayCloseSound();
        // Clearing mInstance makes the next Show build a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyBattleTeamReportValue val, TypeEventHandler handler = null, Transform parent = null)
    {
        // Only the first Show creates and opens the popup; later calls replace mData and redraw.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyTianxiaVSPopup", "Family");
            GameObject go = (GameObject)GameObject.Instantiate(prefab);
            mInstance = go.GetComponent<FamilyTianxiaVSPopup>();

            //传参数
            mInstance.Open(parent);
        }

        mInstance.mData = val;

        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected new void OnDestroy()
    {
    }
}
