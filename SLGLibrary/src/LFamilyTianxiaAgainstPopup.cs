/*
 * Shows a tournament bracket and a report list that scrolls on its own. Start looks up the fixed
 * bracket slots (16, 8, 4 and 2 slots, plus one final slot) and the report list, and wires the
 * paging, close and report buttons. CommitData fills the bracket through CreateFigure and appends
 * report rows through CreateReport. It then registers two UpdateManager timers: UpdateEndTimer
 * counts down figureValue.Countdown, and UpdateReportTimer moves the report list one row per tick
 * and rebuilds it after the last row. Close removes both timers before removing the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace SLGLibrary
{
        internal class LFamilyTianxiaAgainstPopup : LSharpBehaviour
        {
            private FamilyTianxiaAgainstPopup mMain;
            //变量
            private UILabel mLblTitle;

            #region 对阵图内容

            /// <summary>
            /// Slot objects for each bracket round. Indexes start at 0 while the child names start
            /// at 1 (sixteen1 to sixteen16), and CreateFigure assigns data to them by the same
            /// index.
            /// </summary>
            private GameObject[] Sixteen;

            private GameObject[] Eight1;

            private GameObject[] Four;

            private GameObject[] Two;

            /// <summary>
            /// The single final slot. It shows a "Champion" placeholder when the final entry has no
            /// name.
            /// </summary>
            private GameObject One;

            private UIButton mBtnUP;
            private UIButton mBtnDown;

            #endregion

            private UIListContent mList;

            private GameObject mScroll;
            private UIButton mBtn_close;
            private UIButton mBtn_report;
            private UILabel mLblReport;

            private UILabel mLblTimeTitle;
            private UILabel mLblTime;

            /// <summary>
            /// Number of rows added by the last CreateReport call. UpdateReportTimer wraps its
            /// index at this value.
            /// </summary>
            private int reportLength = 0;

            /// <summary>
            /// Row that UpdateReportTimer last scrolled to. It is reset to 0 by CommitData and
            /// after each full cycle.
            /// </summary>
            private int index = 0;

            protected override void InitLSharp(object data)
            {
                base.InitLSharp(data);
                this.mMain = this.mScript as FamilyTianxiaAgainstPopup;
            }

            protected override void Start()
            {
                this.mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
                mLblTitle.text = XmlModel.GetLanguage("family_tianxiaTitle");
                Sixteen = new GameObject[16];
                Eight1 = new GameObject[8];
                Four = new GameObject[4];
                Two = new GameObject[2];
                // Slot paths are built from 1-based suffixes, so i = 0 finds "sixteen1".
                for (int i = 0; i < 16; i++)
                {
                    Sixteen[i] = UnityHelper.GetObject(this.transform, "Against/ScrollView/page1/Sixteen/sixteen" + (i + 1).ToString());
                }
                for (int i = 0; i < 8; i++)
                {
                    Eight1[i] = UnityHelper.GetObject(this.transform, "Against/ScrollView/page1/Eight/eight" + (i + 1).ToString());
                }
                for (int i = 0; i < 4; i++)
                {
                    Four[i] = UnityHelper.GetObject(this.transform, "Against/ScrollView/page2/Four/four" + (i + 1).ToString());
                }
                for (int i = 0; i < 2; i++)
                {
                    Two[i] = UnityHelper.GetObject(this.transform, "Against/ScrollView/page2/Two/two" + (i + 1).ToString());
                }
                // Slots for the 16 and 8 rounds sit under page1; the 4 and 2 rounds and the final
                // slot sit under page2.
                One = UnityHelper.GetObject(this.transform, "Against/ScrollView/page2/One");


                this.mList = UnityHelper.GetObject(this.transform, "Bottom/ListReport/List").GetComponent<UIListContent>();
                this.mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAgainstVSItemRenderer", "Family");
                this.mList.DataProvider = new ListCollection();
                // Clicking a report row opens that battle through OnGotoBattle.
                this.mList.eventHandler = OnGotoBattle;

                mScroll = UnityHelper.GetObject(transform, "Against/ScrollView");
                mBtnUP = UnityHelper.GetButton(this.transform, "Against/ScrollView/page1/Btn_up");
                mBtnDown = UnityHelper.GetButton(this.transform, "Against/ScrollView/page2/Btn_down");
                mBtn_close = UnityHelper.GetButton(this.transform, "Btn_close");
                mBtn_report = UnityHelper.GetButton(this.transform, "Bottom/Btn_report");
                EventDelegate.Add(mBtnUP.onClick, OnClickUP);
                EventDelegate.Add(mBtnDown.onClick, OnClickDown);
                EventDelegate.Add(mBtn_close.onClick, Close);
                EventDelegate.Add(mBtn_report.onClick, OnClickReport);

                mLblReport = UnityHelper.GetLabel(transform, "Bottom/Btn_report/Label");
                mLblTimeTitle = UnityHelper.GetLabel(transform, "TimeTitle");
                mLblTime = UnityHelper.GetLabel(transform, "Time");
                mLblReport.text = XmlModel.GetLanguage("family_tianxiaReport");
                mLblTimeTitle.text = XmlModel.GetLanguage("family_tianxiaNextTime");
                // Stays hidden until UpdateEndTimer finds a positive countdown.
                mLblTimeTitle.gameObject.SetActive(false);
                base.Start();
            }

            private void OnGotoBattle(string type, object data)
            {
                BattleTeamReportListValue report = data as BattleTeamReportListValue;
                // The data is cast with as and must be a BattleTeamReportListValue. Its Battle_key
                // selects the battle to show.
                BattleController.ShowTeamReport(report.Battle_key);
            }

            private void OnClickUP()
            {
                AudioManager.PlayButtonSound();
                // Springs the scroll panel to offset (0,-467). OnClickDown springs it back to
                // (0,0), so the two buttons switch between these two fixed offsets.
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

                // Hands the whole reportValue, not the row currently shown, to a separate popup
                // parented to the city module's transform.
                FamilyTianxiaVSPopup.Show(mMain.mData.reportValue, null, ModuleManager.City.transform);
            }

            protected void CommitData()
            {
                if (mMain.mData != null)
                {
                    // figureValue and reportValue are read without null checks, so mData must
                    // carry both.
                    CreateFigure(mMain.mData.figureValue);
                    CreateReport(mMain.mData.reportValue);
                    // Removing each handler before adding it keeps a single registration when
                    // CommitData runs more than once. The countdown is registered with a second
                    // argument of 1 and the report scroller with 3.
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                    UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1, -1);
                    // Report scrolling starts again from the first row.
                    index = 0;
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateReportTimer);
                    UpdateManager.GetInstance().AddTimerHandler(UpdateReportTimer, 3, -1);
                }
            }

            /// <summary>
            /// 赋值对阵图
            /// </summary>
            /// <param name="figure"></param>
            private void CreateFigure(FamilyBattleTeamAgainstFigureValue figure)
            {
                // Every round follows the same pattern. With data, slot i gets entry i, and an
                // entry with an empty Family_name is replaced by a "Top.N" placeholder with an
                // empty Family_huId. If the array is shorter than the round, the remaining slots
                // keep the Data they had before.
                if (figure.Evolutions_sixteen != null && figure.Evolutions_sixteen.Length > 0)
                {
                    for (int i = 0; i < figure.Evolutions_sixteen.Length; i++)
                    {
                        if (figure.Evolutions_sixteen[i].Family_name == "")
                        {
                            BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                            placeholder.Family_name = "Top.16";
                            placeholder.Family_huId = "";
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
                    // A null or empty round array fills all 16 slots with "Top.16" placeholders.
                    for (int i = 0; i < 16; i++)
                    {
                        BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                        placeholder.Family_name = "Top.16";
                        placeholder.Family_huId = "";
                        Sixteen[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                    }
                }

                // The 8-slot round is handled the same way, with "Top.8" placeholders.
                if (figure.Evolutions_eight != null && figure.Evolutions_eight.Length > 0)
                {
                    for (int i = 0; i < figure.Evolutions_eight.Length; i++)
                    {
                        if (figure.Evolutions_eight[i].Family_name == "")
                        {
                            BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                            placeholder.Family_name = "Top.8";
                            placeholder.Family_huId = "";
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
                    for (int i = 0; i < 8; i++)
                    {
                        BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                        placeholder.Family_name = "Top.8";
                        placeholder.Family_huId = "";
                        Eight1[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                    }
                }
                // The 4-slot round is handled the same way, with "Top.4" placeholders.
                if (figure.Evolutions_four != null && figure.Evolutions_four.Length > 0)
                {
                    for (int i = 0; i < figure.Evolutions_four.Length; i++)
                    {
                        if (figure.Evolutions_four[i].Family_name == "")
                        {
                            BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                            placeholder.Family_name = "Top.4";
                            placeholder.Family_huId = "";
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
                    for (int i = 0; i < 4; i++)
                    {
                        BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                        placeholder.Family_name = "Top.4";
                        placeholder.Family_huId = "";
                        Four[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                    }
                }
                // The 2-slot round is handled the same way, with "Top.2" placeholders.
                if (figure.Evolutions_two != null && figure.Evolutions_two.Length > 0)
                {
                    for (int i = 0; i < figure.Evolutions_two.Length; i++)
                    {
                        if (figure.Evolutions_two[i].Family_name == "")
                        {
                            BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                            placeholder.Family_name = "Top.2";
                            placeholder.Family_huId = "";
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
                    for (int i = 0; i < 2; i++)
                    {
                        BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                        placeholder.Family_name = "Top.2";
                        placeholder.Family_huId = "";
                        Two[i].GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                    }
                }
                // Evolutions_one is a single value, not an array, and is read without a null
                // check. An empty name shows the "Champion" placeholder instead.
                if (figure.Evolutions_one.Family_name != "")
                {
                    One.GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = figure.Evolutions_one;
                }
                else
                {
                    BattleTeamAgainstFigureListValue placeholder = new BattleTeamAgainstFigureListValue();
                    placeholder.Family_name = "Champion";
                    placeholder.Family_huId = "";
                    One.GetComponent<UIFamilyTianxiaAgainstItemRenderer>().Data = placeholder;
                }
            }

            private void CreateReport(FamilyBattleTeamReportValue report)
            {
                // Counts only the rows added in this call. The list is not cleared here, so a
                // caller that rebuilds must clear it first, as UpdateReportTimer does.
                reportLength = 0;
                // Rows are appended in this order: Report_two, then Report_four, Report_eight,
                // Report_sixteen and the qualifiers. Report_two counts only when its Battle_key is
                // non-empty.
                if (report.Report_two.Battle_key != "")
                {
                    reportLength++;
                    mList.DataProvider.Add(report.Report_two);
                }
                // For example, a filled Report_two, two Report_four entries and four Report_eight
                // entries give reportLength 1 + 2 + 4 = 7.
                if(report.Report_four != null && report.Report_four.Length > 0)
                {
                    reportLength += report.Report_four.Length;
                    for (int i = 0; i < report.Report_four.Length; i++)
                    {
                        mList.DataProvider.Add(report.Report_four[i]);
                    }
                }
                if (report.Report_eight!= null && report.Report_eight.Length > 0)
                {
                    reportLength += report.Report_eight.Length;
                    for (int i = 0; i < report.Report_eight.Length; i++)
                    {
                        mList.DataProvider.Add(report.Report_eight[i]);
                    }
                }
                if (report.Report_sixteen != null && report.Report_sixteen.Length > 0)
                {
                    reportLength += report.Report_sixteen.Length;
                    for (int i = 0; i < report.Report_sixteen.Length; i++)
                    {
                        mList.DataProvider.Add(report.Report_sixteen[i]);
                    }
                }
                if (report.Report_qualifiers != null && report.Report_qualifiers.Length > 0)
                {
                    reportLength += report.Report_qualifiers.Length;
                    for (int i = 0; i < report.Report_qualifiers.Length; i++)
                    {
                        mList.DataProvider.Add(report.Report_qualifiers[i]);
                    }
                }
                // The report button is shown only when at least one row was added.
                if(reportLength > 0)
                {
                    mBtn_report.gameObject.SetActive(true);
                }
                else
                {
                    mBtn_report.gameObject.SetActive(false);
                }
            }

            private void UpdateEndTimer()
            {
                // The countdown is decremented on the shared figureValue itself, so the remaining
                // time is stored on mMain.mData, not in this class. Each call shows the new value
                // and makes the title visible.
                if(mMain.mData.figureValue.Countdown > 0)
                {
                    mMain.mData.figureValue.Countdown--;
                    mLblTime.text = TimeHelper.GetString(mMain.mData.figureValue.Countdown);
                    mLblTimeTitle.gameObject.SetActive(true);
                }
                else
                {
                    // At zero the handler removes itself and hides the title. For example,
                    // Countdown 2 shows 1, then 0, and the third call stops the timer.
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                    mLblTimeTitle.gameObject.SetActive(false);
                }
            }

            private void UpdateReportTimer()
            {
                // Advances one row per tick. For example, with reportLength 3 the first two ticks
                // scroll to index 1 and 2 (y = 70 and 140), and the third tick wraps.
                index++;
                if(index >= reportLength)
                {
                    // Wrapping rebuilds the list from reportValue; Clear is needed because
                    // CreateReport only appends. The handler is then removed and added again. With
                    // reportLength 0, every tick takes this branch.
                    index = 0;
                    mList.DataProvider.Clear();
                    CreateReport(mMain.mData.reportValue);
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateReportTimer);
                    UpdateManager.GetInstance().AddTimerHandler(UpdateReportTimer, 3, -1);
                }
                else
                {
                    // Springs the list's parent scroll view so that y = index * 70, with x fixed
                    // at -93. Index 4 gives (-93, 280).
                    SpringPanel.Begin(this.mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(-93, index * 70), 10);
                }
            }

            private void Open(Transform parent = null)
            {
                PopupManager.AddPopup(this.gameObject, true, true, parent);
            }

            private void Close()
            {
                AudioManager.PlayCloseSound();
                // Both timers are removed so that they stop calling into this popup's labels and
                // list after it is removed.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateReportTimer);
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                FamilyTianxiaAgainstPopup.mInstance = null;
                PopupManager.RemovePopup(this.gameObject, true);
            }

            //override
            protected override void OnDestroy()
            { }
        }
}
