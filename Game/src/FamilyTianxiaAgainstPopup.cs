/*
 * Draws a family tournament bracket and a self-scrolling list of battle reports from a
 * FamilyTianxiaAgainstData. Show keeps one instance in mInstance, stores the data and calls
 * InvalidNow. CommitData fills the bracket slots through CreateFigure, fills the report list
 * through CreateReport and starts two UpdateManager timers. UpdateEndTimer counts
 * figureValue.Countdown down and displays it, while UpdateReportTimer steps the report list one
 * row at a time and rebuilds it after the last row. The index and reportLength fields link
 * CreateReport to that timer, and Close removes both timers before the popup goes away.
 */
using UnityEngine;

public class FamilyTianxiaAgainstPopup : UIAutoCommitBehaviour
{
	public static FamilyTianxiaAgainstPopup mInstance;

    public FamilyTianxiaAgainstData mData;
    #region Children
    protected UILabel mLblTitle;          
    /// <summary>
    /// Slot objects for each bracket round, looked up by name in Start: 16 and 8 slots on page1,
    /// and 4, 2 and the single final slot on page2. CreateFigure writes to them by index, so the
    /// arrays it receives must not be longer than these.
    /// </summary>
    protected GameObject[] Sixteen;       
    protected GameObject[] Eight1;        
    protected GameObject[] Four;          
    protected GameObject[] Two;           
    protected GameObject  One;    
    protected UIButton    mBtnUP;
    protected UIButton    mBtnDown;
    protected UIListContent mList;
    protected GameObject mScroll;

    protected UIButton mBtn_close;
    protected UIButton mBtn_report;
    protected UILabel mLblReport;
    protected UILabel mLblTimeTitle;
    protected UILabel mLblTime;
    #endregion


    #region Functions

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_tianxiaTitle");
        Sixteen = new GameObject[16];
        Eight1 = new GameObject[8];
        Four = new GameObject[4];
        Two = new GameObject[2];
        // Child names are 1-based, so Sixteen[0] is sixteen1 and Sixteen[15] is sixteen16.
        for(int i = 0 ; i < 16 ; i++)
        {
            Sixteen[i] = UnityHelper.GetObject(transform,"Against/ScrollView/page1/Sixteen/sixteen" + (i + 1).ToString());
        }
        for(int i = 0 ; i < 8 ; i++)
        {
            Eight1[i] = UnityHelper.GetObject(transform,"Against/ScrollView/page1/Eight/eight" + (i + 1).ToString());
        }
        for(int i = 0 ; i < 4 ; i++)
        {
            Four[i] = UnityHelper.GetObject(transform,"Against/ScrollView/page2/Four/four" + (i + 1).ToString());
        }
        for(int i = 0 ; i < 2 ; i++)
        {
            Two[i] = UnityHelper.GetObject(transform,"Against/ScrollView/page2/Two/two" + (i + 1).ToString());
        }
        One = UnityHelper.GetObject(transform,"Against/ScrollView/page2/One");

        mList = UnityHelper.Get<UIListContent>(transform,"Bottom/ListReport/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAgainstVSItemRenderer", "Family");
        mList.DataProvider = new ListCollection();
        // Report rows raise their events to OnGotoBattle, which opens the chosen battle.
        mList.eventHandler = OnGotoBattle;

        mScroll = UnityHelper.GetObject(transform,"Against/ScrollView");

        // The up button sits on page1 and the down button on page2. Each one springs the bracket
        // panel to the other end of its range.
        mBtnUP = UnityHelper.GetButton(transform,"Against/ScrollView/page1/Btn_up");
        mBtnDown = UnityHelper.GetButton(transform,"Against/ScrollView/page2/Btn_down");
        mBtn_close = UnityHelper.GetButton(transform,"Btn_close");
        mBtn_report = UnityHelper.GetButton(transform,"Bottom/Btn_report");
        EventDelegate.Add(mBtnUP.onClick, OnClickUP);
        EventDelegate.Add(mBtnDown.onClick, OnClickDown);
        EventDelegate.Add(mBtn_close.onClick, Close);
        EventDelegate.Add(mBtn_report.onClick, OnClickReport);

        mLblReport = UnityHelper.GetLabel(transform,"Bottom/Btn_report/Label");
        mLblTimeTitle = UnityHelper.GetLabel(transform,"TimeTitle");
        mLblTime = UnityHelper.GetLabel(transform,"Time");
        mLblReport.text = XmlModel.GetLanguage("family_tianxiaReport");
        mLblTimeTitle.text = XmlModel.GetLanguage("family_tianxiaNextTime");

        // The countdown title stays hidden until UpdateEndTimer sees a positive Countdown.
        mLblTimeTitle.gameObject.SetActive(false);
        base.Start();
    }

    private void OnGotoBattle(string type, object data)
    {
        // The row data must be a BattleTeamReportListValue. Its Battle_key selects the report that
        // BattleController shows.
        var report = data as BattleTeamReportListValue;
        BattleController.ShowTeamReport(report.Battle_key);
    }

    private void OnClickUP()
    {
        AudioManager.PlayButtonSound();
        // Moves the bracket panel to offset (0, -467), the position that OnClickDown returns from
        // to (0, 0), with spring strength 10.
        SpringPanel.Begin(mScroll.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, -467), 10);
    }

    private void OnClickDown()
    {
        AudioManager.PlayButtonSound();
        SpringPanel.Begin(mScroll.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, 0), 10);
    }

    private void OnClickReport()
    {
        AudioManager.PlayButtonSound();
        // Opens the full report popup with the same reportValue, parented under the City module's
        // transform rather than under this popup.
        FamilyTianxiaVSPopup.Show(mData.reportValue, null, ModuleManager.City.transform);
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            // The bracket and the report list are built before the timers start, so the first
            // UpdateReportTimer tick already has a reportLength to compare with.
            CreateFigure(mData.figureValue);
            CreateReport(mData.reportValue);

            // Each handler is removed before it is added, so calling Show again while the popup is
            // open keeps one registration per handler. The end timer uses interval 1, and
            // Countdown drops by 1 on each tick.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1, -1);

            // index goes back to the first report row whenever new data arrives. The report timer
            // uses interval 3.
            index = 0;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateReportTimer);
            UpdateManager.GetInstance().AddTimerHandler(UpdateReportTimer, 3, -1);
        }
    }

    /// <summary>
    /// Sets every bracket slot's UIFamilyTianxiaAgainstItemRenderer to either the server entry or a
    /// placeholder. Every round follows the same rule. An entry whose Family_name is exactly
    /// string.Empty becomes a placeholder labelled with the round, such as "Top.16" or "Top.2",
    /// with an empty Family_huId. A null or empty array fills all slots of that round with
    /// placeholders. An entry whose name is null passes through unchanged, and when an array is
    /// shorter than its slot array the remaining slots keep whatever Data they had.
    /// </summary>
    private void CreateFigure(FamilyBattleTeamAgainstFigureValue figure)
    {
        if(figure.Evolutions_sixteen != null && figure.Evolutions_sixteen.Length > 0)
        {
            for(int i = 0 ; i < figure.Evolutions_sixteen.Length ; i++)
            {
                // For example, with 16 entries where entries 3 and 9 have empty names, slots
                // sixteen4 and sixteen10 show "Top.16" and the other 14 show their families.
                if(figure.Evolutions_sixteen[i].Family_name == string.Empty)
                {
                    BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                    placeholder.Family_name = "Top.16";
                    placeholder.Family_huId = string.Empty;
                    Sixteen[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                }
                else
                {
                    Sixteen[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = figure.Evolutions_sixteen[i];
                }
            }
        }
        else
        {
            for(int i = 0 ; i < 16 ; i++)
            {
                BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                placeholder.Family_name = "Top.16";
                placeholder.Family_huId = string.Empty;
                Sixteen[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
            }
        }

        if(figure.Evolutions_eight != null && figure.Evolutions_eight.Length > 0)
        {
            for(int i = 0 ; i < figure.Evolutions_eight.Length ; i++)
            {
                if(figure.Evolutions_eight[i].Family_name == string.Empty)
                {
                    BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                    placeholder.Family_name = "Top.8";
                    placeholder.Family_huId = string.Empty;
                    Eight1[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                }
                else
                {
                    Eight1[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = figure.Evolutions_eight[i];
                }
            }
        }
        else
        {
            for(int i = 0 ; i < 8 ; i++)
            {
                BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                placeholder.Family_name = "Top.8";
                placeholder.Family_huId = string.Empty;
                Eight1[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
            }
        }

        if(figure.Evolutions_four != null && figure.Evolutions_four.Length > 0)
        {
            for(int i = 0 ; i < figure.Evolutions_four.Length ; i++)
            {
                if(figure.Evolutions_four[i].Family_name == string.Empty)
                {
                    BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                    placeholder.Family_name = "Top.4";
                    placeholder.Family_huId = string.Empty;
                    Four[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                }
                else
                {
                    Four[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = figure.Evolutions_four[i];
                }
            }
        }
        else
        {
            for(int i = 0 ; i < 4 ; i++)
            {
                BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                placeholder.Family_name = "Top.4";
                placeholder.Family_huId = string.Empty;
                Four[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
            }
        }

        if(figure.Evolutions_two != null && figure.Evolutions_two.Length > 0)
        {
            for(int i = 0 ; i < figure.Evolutions_two.Length ; i++)
            {
                if(figure.Evolutions_two[i].Family_name == string.Empty)
                {
                    BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                    placeholder.Family_name = "Top.2";
                    placeholder.Family_huId = string.Empty;
                    Two[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                }
                else
                {
                    Two[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = figure.Evolutions_two[i];
                }
            }
        }
        else
        {
            for(int i = 0 ; i < 2 ; i++)
            {
                BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                placeholder.Family_name = "Top.2";
                placeholder.Family_huId = string.Empty;
                Two[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
            }
        }
        // Evolutions_one is read directly, so it must be non-null. An empty name shows the
        // "Champion" placeholder in the final slot.
        if(figure.Evolutions_one.Family_name != string.Empty)
        {
            One.GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = figure.Evolutions_one;
        }
        else
        {
            BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
            placeholder.Family_name = "Champion";
            placeholder.Family_huId = string.Empty;
            One.GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
        }
    }

    /// <summary>
    /// The number of report rows added by the last CreateReport. UpdateReportTimer wraps around
    /// when index reaches this count.
    /// </summary>
    int reportLength;
    /// <summary>
    /// The row the report list is currently scrolled to. It advances by one on every report tick.
    /// </summary>
    int index;

    /// <summary>
    /// Appends report rows to mList without clearing it and counts them in reportLength, in the
    /// order Report_two, Report_four, Report_eight, Report_sixteen, Report_qualifiers. For example,
    /// Report_two with a key plus 2 four entries and 4 eight entries and nothing else gives
    /// reportLength 7.
    /// </summary>
    private void CreateReport(FamilyBattleTeamReportValue report)
    {
        reportLength = 0;

        // Report_two is a single value that is read directly, so it must be non-null. It is added
        // and counted only when its Battle_key is not empty.
        if(report.Report_two.Battle_key != string.Empty)
        {
            reportLength++;
            mList.DataProvider.Add(report.Report_two);
        }

        if(report.Report_four != null && report.Report_four.Length > 0)
        {
            reportLength+=report.Report_four.Length;
            for(int i = 0 ; i < report.Report_four.Length ; i++)
            {
                mList.DataProvider.Add(report.Report_four[i]);
            }
        }

        if(report.Report_eight != null && report.Report_eight.Length > 0)
        {
            reportLength+=report.Report_eight.Length;
            for(int i = 0 ; i < report.Report_eight.Length ; i++)
            {
                mList.DataProvider.Add(report.Report_eight[i]);
            }
        }

        if(report.Report_sixteen != null && report.Report_sixteen.Length > 0)
        {
            reportLength+=report.Report_sixteen.Length;
            for(int i = 0 ; i < report.Report_sixteen.Length ; i++)
            {
                mList.DataProvider.Add(report.Report_sixteen[i]);
            }
        }

        if(report.Report_qualifiers != null && report.Report_qualifiers.Length > 0)
        {
            reportLength+=report.Report_qualifiers.Length;
            for(int i = 0 ; i < report.Report_qualifiers.Length ; i++)
            {
                mList.DataProvider.Add(report.Report_qualifiers[i]);
            }
        }

        // The button that opens the full report popup is shown only when at least one row was
        // added.
        if(reportLength > 0)
        {
            mBtn_report.gameObject.SetActive(true);
        }
        else
        {
            mBtn_report.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Changes mData.figureValue.Countdown in place, so the data object itself holds the remaining
    /// time. Starting from 2, the ticks show 1 and then 0. The third tick finds 0, removes the
    /// handler and hides the title, which leaves the last text in mLblTime.
    /// </summary>
    private void UpdateEndTimer()
    {
        if(mData.figureValue.Countdown > 0)
        {
            mData.figureValue.Countdown -= 1;
            mLblTime.text = TimeHelper.GetString(mData.figureValue.Countdown);
            mLblTimeTitle.gameObject.SetActive(true);
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            mLblTimeTitle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Trace with reportLength 3: the first two ticks move index to 1 and 2 and spring the list to
    /// y 70 and y 140. The third tick reaches 3, resets index to 0, rebuilds the list from
    /// mData.reportValue and registers the handler again. With reportLength 0, every tick takes the
    /// rebuild path.
    /// </summary>
    private void UpdateReportTimer()
    {
        index ++;
        if(index >= reportLength)
        {
            index = 0;
            // Clearing before CreateReport keeps the rows from being appended a second time,
            // because CreateReport only adds rows.
            mList.DataProvider.Clear();
            CreateReport(mData.reportValue);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateReportTimer);
            UpdateManager.GetInstance().AddTimerHandler(UpdateReportTimer, 3, -1);
        }
        else
        {
            // Each step moves 70 units on y, with x fixed at -93. The panel moved is the
            // UIScrollView on mList's parent.
            SpringPanel.Begin(mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-93,index * 70), 10);
        }
    }

    protected virtual void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    protected virtual void Close()
    {
        AudioManager.PlayCloseSound();
        // Both timers are removed before the popup is dropped, so neither handler keeps running
        // against the removed popup's labels and data.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateReportTimer);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyTianxiaAgainstData val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var go = AssetManager.LoadAtModule("FamilyTianxiaAgainstPopup", "Family");
            var clone = GameObject.Instantiate(go) as GameObject;
            mInstance = clone.GetComponent<FamilyTianxiaAgainstPopup>();
            mInstance.Open(parent);
        }
        // val defaults to null. With null data, CommitData does nothing and no timers start.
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

    protected void OnDestroy()
    {

    }
    #endregion
}
