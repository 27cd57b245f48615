/*
 * Shows the city's buildings as an upgrade list, together with the build queues in use, the user's
 * silver and gold. It handles upgrades, queue speed-ups and buying an extra queue. Start asks
 * CityModel for building info and draws right away from mCityModel.buildsCache. Each later reply
 * (info, upgrade, speed-up or added queue) redraws from that cache through OpenBuildInfoBack.
 * mValue keeps the last result and gates ClickAddTeam, and mLastListPosY is saved on an upgrade
 * click so the redraw can scroll back.
 */
using System;
using UnityEngine;

namespace SLGLibrary
{
    class LProcessUpgradeController : LSharpBehaviour
    {
        private UIListLayoutTiled mBuildList;
        private CityModel mCityModel;
        private ColdListValue mLastColdTime;
        private ListCollection mList;
        private UILabel mLblGold;
        private UILabel mLblBao;
        /// <summary>
        /// List y position saved on an upgrade click; OpenBuildInfoBack springs back to it when it
        /// is 300 or more.
        /// </summary>
        private float mLastListPosY;
        private GameObject mListPanel;
        private ResultBuildingValue mValue;

        private UIButton mBtnAddTeam;
        private UILabel mLblTimes;

        private ProcessUpgradeController mMain;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // The host component arrives as InitLSharp's data.
            mMain = data as ProcessUpgradeController;
        }

        protected override void Start()
        {
            mCityModel = ModelManager.GetModel<CityModel>();
            mCityModel.RequsetBuildingInfo(true);
            mCityModel.AddObserver("GetBuildInfo", OpenBuildInfoBack);
            mCityModel.AddObserver("UpGradeBuild", UpLevelBack);
            mCityModel.AddObserver("Speedqueue", ClearOrAddColdTimeBack);
            mCityModel.AddObserver("Addbuildqueue", ClearOrAddColdTimeBack);
            mListPanel = UnityHelper.GetObject(transform, "BuildScrollView");
            this.mBuildList = UnityHelper.Get<UIListLayoutTiled>(this.transform, "BuildScrollView/ListContent");
            this.mBuildList.ItemRenderer = AssetManager.LoadAtModule("ProcessBuildItemRenderer", "Process");
            this.mBuildList.EventHandler = this.OnClickHead;



            mLblGold = UnityHelper.GetLabel(transform, "gold/Label");
            mLblBao = UnityHelper.GetLabel(transform, "bao/Label");
            mBtnAddTeam = UnityHelper.GetButton(transform, "add");

            EventDelegate.Add(mBtnAddTeam.onClick, this.ClickAddTeam);

            mLblTimes = UnityHelper.GetLabel(transform, "times");

            mList = new ListCollection();
            // The list is drawn from the cache at once, so it appears before the reply comes back.
            OpenBuildInfoBack(mCityModel.buildsCache);
        }

        protected override void OnDestroy()
        {
            if (mCityModel != null)
            {
                mCityModel.RemoveObserver("GetBuildInfo", OpenBuildInfoBack);
                mCityModel.RemoveObserver("Speedqueue", ClearOrAddColdTimeBack);
                mCityModel.RemoveObserver("Addbuildqueue", ClearOrAddColdTimeBack);
                mCityModel.RemoveObserver("UpGradeBuild", UpLevelBack);
            }
        }

        void ClickAddTeam()
        {
            if (mValue == null)
            {
                return;
            }
            // Up to four queues can be held; at four, the button is hidden and a click only shows
            // a message.
            if (mValue.maxteam < 4)
            {
                // The price depends on maxTimeCount: above 2 it is 2000, otherwise 500. At 2 or
                // more, a confirmation is asked first. For example, 2 asks for 500, 3 asks for
                // 2000, and 1 buys at 500 without asking.
                if (mCityModel.maxTimeCount >= 2)
                {
                    Alert.Show(string.Format(XmlModel.GetLanguage("city_addTime"), mCityModel.maxTimeCount > 2 ? 2000 : 500), null, 15, null, (int type) =>
                    {
                        if (type == 1)
                        {
                            CheckHasGold(mCityModel.maxTimeCount > 2 ? 2000 : 500);
                        }
                    });
                }
                else
                {
                    CheckHasGold(mCityModel.maxTimeCount > 2 ? 2000 : 500);
                }

            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("3_9"));
            }
            
        }

        void CheckHasGold(int cost)
        {
            // Gold is checked locally, so no request goes out when the user cannot pay; the
            // shortfall dialog offers to open the Pay module.
            if (GlobalModel.GetUser().gold >= cost)
            {
                mCityModel.RequestAddbuildqueue();
            }
            else
            {
                Alert alert  = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail)
                {
                    if (detail == 1)
                    {
                        ModuleManager.Show("Pay");
                    }
                });
                alert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }

        void OnClickHead(string type, object data)
        {
            if (type == "ClickUpgrapBuild")
            {
                BuildingValue value = data as BuildingValue;
                mCityModel.RequsetUpGradeBuilding(value.bid, 0);
                // The position is saved after sending, so the redraw triggered by the reply can
                // scroll back here.
                mLastListPosY = mListPanel.transform.localPosition.y;
               
            }

            if (type == "ClickSubColdTime")
            {
                mLastColdTime = data as ColdListValue;
                // A confirmation is shown only when the setting is on and more than 300 seconds
                // remain. It gives the time in minutes as ctime / 60 + 1, so 301 seconds shows 6.
                if (SettingConfig.isGoldBuildCD && mLastColdTime.ctime > 300)
                {
                    string content = string.Format(XmlModel.GetLanguage("city_cleartime"), (mLastColdTime.ctime / 60 + 1));
                    Alert.Show(content, XmlModel.GetLanguage("com_tips"), 3, null, delegate(int detail)
                    {
                        if (detail == 1)
                        {
                            mCityModel.RequestSpeedqueue(mLastColdTime.qid, 1);
                        }
                    });
                }
                else
                {
                    mCityModel.RequestSpeedqueue(mLastColdTime.qid, 1);
                }

            }

            if (type == "ClickTimeOut")
            {
                // A finished timer redraws from the cache without sending a request.
                OpenBuildInfoBack(mCityModel.buildsCache);
            }
        }

        void ClearOrAddColdTimeBack(object data)
        {
            OpenBuildInfoBack(mCityModel.buildsCache);
        }

        void OpenBuildInfoBack(object data)
        {
            // Data that is not a ResultBuildingValue leaves the view unchanged, although mValue
            // becomes null.
            mValue = data as ResultBuildingValue;
            if (mValue != null)
            {
                int num = 0;
                if (mValue.coldlist != null)
                {
                    for (int i = 0; i < mValue.coldlist.Length; i++)
                    {
                        // Only queues with time left count as busy. For example, two entries, one
                        // with ctime 0, show "1/" followed by maxteam, such as "1/2".
                        if (mValue.coldlist[i].ctime > 0)
                        {
                            num++;
                        }
                    }
                }

                mLblTimes.text = num + "/";
                mLblTimes.text += mValue.maxteam;


                this.mList.Clear();
                for (int i = 0; i < mValue.blist.Length; i++)
                {
                    this.mList.Add(mValue.blist[i]);
                }

                mBuildList.DataProvider = mList;

                // The entry animation plays only on the model's first draw; isFirst is cleared
                // below, so later redraws appear without it.
                if (mCityModel.isFirst)
                {
                    mBuildList.InvalidAnimateNow(1);
                }

                mBtnAddTeam.gameObject.SetActive(mValue.maxteam < 4);

                mCityModel.isFirst = false;

                // mLblGold shows the user's silver and mLblBao shows the gold.
                mLblGold.text = GlobalModel.GetUser().silver.ToString();
                mLblBao.text = GlobalModel.GetUser().gold.ToString();
               

                if (mLastListPosY >= 300)
                {
                    // The large strength makes the spring reach the saved y almost at once.
                    SpringPanel.Begin(mListPanel, new Vector3(mListPanel.transform.localPosition.x, mLastListPosY), 200000);
                }
            }

        }

        void UpLevelBack(object data)
        {
            GameObject panel = UnityHelper.GetObject(transform, "Panel");
            // The message is placed at this view's position, converted into the Panel object's
            // local space.
            UIBattleLabel.Show(XmlModel.GetLanguage("city_gradeup"), Color.green, panel.transform, panel.transform.InverseTransformPoint(transform.position));
            OpenBuildInfoBack(mCityModel.buildsCache);
        }

    }
}
