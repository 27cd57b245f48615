/*
 * Drives a seven-day event view through the SevenDayController script taken from mScript, which
 * owns the day and page lists. The selected day and page are kept in static fields of
 * UISevenDayItemRender; Start and OnDestroy reset both to 1. SetDayList and SetPageList read those
 * fields to mark the selected buttons. SetDayList builds seven day buttons, enabled up to the
 * reported day count and red-pointed when any page flag of that day is true, and SetPageList
 * builds three page buttons for the current day. JudgeIfJump opens another module only if the
 * player's level meets both opening levels.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
namespace SLGLibrary
{
    class LSevenDayController : LSharpBehaviour
    {
        private const int DAY = 7;
        private const int PAGE = 3;

        public const int DEFAULT = 1;

        private SevenDayController mController;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // mScript must be a SevenDayController; otherwise mController stays null and Start
            // fails on its first call.
            mController = mScript as SevenDayController;
        }

        protected override void Start()
        {
            // INDEX and PAGE are static, so they are reset before the view opens, or a selection
            // from an earlier opening would carry over.
            UISevenDayItemRender.INDEX = DEFAULT;
            UISevenDayItemRender.PAGE = DEFAULT;
            mController.OpenSevenDayView();
        }

        protected override void OnDestroy()
        {
            UISevenDayItemRender.INDEX = DEFAULT;
            UISevenDayItemRender.PAGE = DEFAULT;
            mController.RemoveModelObserver();
        }

        public void UpdateDayList(object obj)
        {
            DayBtnValue value = obj as DayBtnValue;
            // Page buttons are built with index -1, so their events leave the day selection alone.
            if (value.index == -1)
            {
                return;
            }
            // Finds the previously selected day, clears its flag and redraws only that item before
            // the new index is stored.
            foreach (DayBtnValue tmp in mController.mDayList.DataProvider as ArrayList)
            {
                if (tmp.index == UISevenDayItemRender.INDEX)
                {
                    tmp.isSelect = false;
                    mController.mDayList.DataProvider.UpdateItem(tmp);
                    break;
                }
            }
            UISevenDayItemRender.INDEX = value.index;
        }

        public void JudgeIfJump(object obj)
        {
            XmlMissionInterface value = obj as XmlMissionInterface;

            int iPlayerLv = GlobalModel.GetUser().level;

            XmlBuild xmlBuild = ModelManager.GetModel<CityModel>().GetXmlByName(value.modules_name);
            // A module with no building entry is skipped silently, with no alert.
            if (xmlBuild != null)
            {
                // The last '_' segment of open_point is parsed as a level; for example "a_12"
                // gives 12, and a non-numeric last segment makes int.Parse throw.
                string[] city_name = value.open_point.Split('_');
                int open_point = int.Parse(city_name[city_name.Length - 1]);
                if (iPlayerLv >= xmlBuild.open_point && iPlayerLv >= open_point)
                {
                    JumpToModule(value.modules_name, value.page);
                }
                else
                {
                    LabelAlert.Show(XmlModel.GetLanguage("sevenday_disopen"));
                }
            }

        }

        private void JumpToModule(string module,int page)
        {
            // Hides the current module before showing the target module with the requested page.
            OnClose();
            Window.Show(module, page);
        }

        public void SetDayList(object obj, object obj2)
        {
            SevenDayListValue value = obj as SevenDayListValue;
            Dictionary<int, Dictionary<int, bool>> dic = obj2 as Dictionary<int, Dictionary<int, bool>>;
            int days = value.days;
            ListCollection collection = new ListCollection();
            // Days 1 through days, capped at 7, are enabled. For example, days = 3 gives three
            // enabled buttons, and the next loop adds days 4 to 7 disabled; if days is 7 or more,
            // the second loop adds nothing.
            for (int i = 1; i <= days && i <= DAY; i++)
            {
                DayBtnValue v = new DayBtnValue(i, -1);
                if (UISevenDayItemRender.INDEX == i)
                {
                    v.isSelect = true;
                }
                // dic maps each day to page flags; a single true flag for any page lights that
                // day's red point.
                if (dic != null && dic.ContainsKey(i))
                {
                    foreach (KeyValuePair<int, bool> kv in dic[i])
                    {
                        if (kv.Value)
                        {
                            v.isRedPoint = true;
                            break;
                        }
                    }
                }
                collection.Add(v);
            }
            for (int i = days + 1; i <= DAY; i++)
            {
                DayBtnValue v = new DayBtnValue(i, -1);
                v.isEnable = false;
                collection.Add(v);
            }
            mController.mDayList.DataProvider = collection;
            // The entry animation plays only on the first build; later rebuilds only swap the
            // data.
            if (mController.mIsFirstDayAction)
            {
                mController.mIsFirstDayAction = false;
                mController.mDayList.InvalidAnimateNow(1f);
            }
        }

        public void SetPageList(object obj)
        {
            Dictionary<int, Dictionary<int, bool>> dic = obj as Dictionary<int, Dictionary<int, bool>>;
            ListCollection collection = new ListCollection();
            for (int i = 1; i <= PAGE; i++)
            {
                DayBtnValue v = new DayBtnValue(-1, i);
                if (UISevenDayItemRender.PAGE == i)
                {
                    v.isSelect = true;
                }
                // Red points are read from whichever day INDEX holds when this runs, so the page
                // flags follow the current day selection.
                if (dic != null && dic.ContainsKey(UISevenDayItemRender.INDEX) && dic[UISevenDayItemRender.INDEX].ContainsKey(i))
                {
                    if (dic[UISevenDayItemRender.INDEX][i])
                    {
                        v.isRedPoint = true;
                    }
                }
                collection.Add(v);
            }
            mController.mPageList.DataProvider = collection;
            if (mController.mIsFirstPageAction)
            {
                mController.mIsFirstPageAction = false;
                mController.mPageList.InvalidAnimateNow(1f);
            }
        }

        private void OnClose(GameObject go = null)
        {
            AudioManager.PlayCloseSound();
            ModuleManager.Hide();
        }
    }
}
