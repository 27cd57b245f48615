/*
 * Runs the family temple screen: four tabbed pages for the temple box and give buttons, the temple
 * war, the rankings and a message log. Start finds every widget by its path under this transform,
 * registers observers on the shared FamilyModel and requests box data. Server replies come back as
 * model notifications that fill the pages, while CommitData fills page 1 and the log lists from
 * mMain.mData, which the companion FamilyTemplePopup holds. Several actions depend on the server
 * clock, and a per-second timer counts down mMain.time once the player has given. Close and
 * OnDestroy clear the shared state: the static instance, the observers, the model's war flag and
 * the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// Every widget field is filled in Start and its two Create methods, so the notification
    /// handlers and CommitData only work once Start has run.
    /// </summary>
    class LFamilyTemplePopup:LSharpBehaviour
    {
        protected override void InitLSharp(object data)
        {
            // The base call runs first so that mScript is set before it is cast below.
            base.InitLSharp(data);
            // The as-cast leaves mMain null if the script is not a FamilyTemplePopup, and every
            // later use of mMain.mData or mMain.time would then throw.
            mMain = mScript as FamilyTemplePopup;
        }
        private FamilyTemplePopup mMain;
        private FamilyModel mModel;
        /// <summary>
        /// Box state as last reported by RefreshBox; it picks the box sprite and is passed to
        /// FamilyTempleBoxPopup when the box is clicked.
        /// </summary>
        private int boxState = 0;

        private UIButton mBtnClose;
        private UILabel mLblTitle;
        private UISprite mSprTog1;
        private UISprite mSprTog2;
        private UISprite mSprTog3;
        private UISprite mSprTog4;
        private UILabel mLblTog1;
        private UILabel mLblTog2;
        private UILabel mLblTog3;
        private UILabel mLblTog4;
        private GameObject mGoPage1;
        private GameObject mGoPage2;
        private GameObject mGoPage3;
        private GameObject mGoPage4;
        /// <summary>
        /// Set by CommitData when a type 1 event log involves the player's own family, and never
        /// cleared in this class.
        /// </summary>
        private bool isPoint;
        /// <summary>
        /// Ensures the page 2 tab flag is added at most once during this popup's lifetime, even
        /// when CommitData runs many times.
        /// </summary>
        private bool isEverShowPoint;
        private UISprite mTexBox;
        private UILabel mLblLevel;
        private UILabel mLblProNum;
        private UILabel mLblNumTitle;
        private UILabel mLblNum;
        private UILabel mLblNumTitle2;
        private UILabel mLblNum2;
        private UILabel mLblDiamondLabel;
        private UILabel mLblDiamondCost;
        private UILabel mLblGoldLabel;
        private UILabel mLblGoldCost;
        private UILabel mLblSelfNum;
        private UILabel mLblTime;
        private UIButton mBtnDiamond;
        private UIButton mBtnGold;
        private UIButton mBtnHelp;
        private UIProgressBar mPro;
        private GameObject mGoNumLeft;
        private GameObject mGoNumRight;
        private UILabel mLblFamilyNum;
        private UILabel mLblFamilyNumTitle;
        private UILabel mLblPage2Tips;
        private UILabel mLblPage4Tips;
        private GameObject mGoPage2Top1;
        private GameObject mGoPage2Top2;
        private GameObject mGoPage2Bottom1;
        private GameObject mGoPage2Bottom2;
        private UILabel mLblPage2Title1;
        private UILabel mLblPage2Title2;
        private UIListContent mListIcon;
        private UIListContent mListIcon2;
        private UIListContent mListIcon3;
        private UIListContent mListReport;
        private UIListContent mListCity;
        private UIListContent mListRank;
        private UIListContent mListMessage;
        private UIPopupList mPopupList;
        private UILabel mLblPage3Title;
        private UILabel mLblPage3Flag;
        private UILabel mLblPage3Name;
        private UISprite mSprPage3Head;
        private UIFamilyEM mFamilyEM;
        private FamilyRankingValue mFamilyRankingValue;
        private ResultTempleRankingValue mResultTempleRankingValue;
        private UILabel mLblPage3Tip;

        /// <summary>
        /// Order matters: the observers are registered before any request is sent, and the widgets
        /// are looked up before the request whose reply writes into them.
        /// </summary>
        protected override void Start()
        {
            mModel = ModelManager.GetModel<FamilyModel>();
            // Each notification name is paired with one handler here, and OnDestroy removes the
            // same five names.
            mModel.AddObserver("openTempleRank", new NotificationObserver(OpenTempleRank));
            
            mModel.AddObserver("openTempleWar", new NotificationObserver(OpenTempleWar));
            mModel.AddObserver("refreshTempleBox", new NotificationObserver(RefreshBox));
            mModel.AddObserver("showTempleBoxAward", new NotificationObserver(ShowAward));
            mModel.AddObserver("showTempleFamilyRank", new NotificationObserver(OpenTempleFamilyRank));
            
            mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
            EventDelegate.Add(mBtnClose.onClick, Close);

            mLblTitle = UnityHelper.GetLabel(transform, "Title");
            mLblTitle.text = XmlModel.GetLanguage("family_templeTitle");

            mSprTog1 = UnityHelper.GetSprite(transform, "Toggle/Tog1");
            mSprTog2 = UnityHelper.GetSprite(transform, "Toggle/Tog2");
            mSprTog3 = UnityHelper.GetSprite(transform, "Toggle/Tog3");
            mSprTog4 = UnityHelper.GetSprite(transform, "Toggle/Tog4");

            mLblTog1 = UnityHelper.GetLabel(transform, "Toggle/Tog1/Label");
            mLblTog2 = UnityHelper.GetLabel(transform, "Toggle/Tog2/Label");
            mLblTog3 = UnityHelper.GetLabel(transform, "Toggle/Tog3/Label");
            mLblTog4 = UnityHelper.GetLabel(transform, "Toggle/Tog4/Label");

            mGoPage1 = UnityHelper.GetObject(transform, "Page1");
            mGoPage2 = UnityHelper.GetObject(transform, "Page2");
            mGoPage3 = UnityHelper.GetObject(transform, "Page3");
            mGoPage4 = UnityHelper.GetObject(transform, "Page4");

            // Every page is hidden and every tab is reset to the unselected look, and then page 1
            // alone is shown and marked as selected, which matches the initial value of the page
            // field.
            SetAllPage();
            SetAllToggleLabel();
            SetAllToggleSprite();
            mGoPage1.SetActive(true);

          
            // In NGUI label markup the hex code in brackets colours the text and [-] ends that
            // colour; the selected tab uses df7513 and sprite tab4, while SetAllToggleLabel and
            // SetAllToggleSprite give the others fcecb6 and tab3.
            mLblTog1.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog1") + "[-]";
            mSprTog1.spriteName = "tab4";

            UIEventListener.Get(mSprTog1.gameObject).onClick = OnClickTog1;
            UIEventListener.Get(mSprTog2.gameObject).onClick = OnClickTog2;
            UIEventListener.Get(mSprTog3.gameObject).onClick = OnClickTog3;
            UIEventListener.Get(mSprTog4.gameObject).onClick = OnClickTog4;

            CreatePage1();
            CreateOtherPage();
            // Page 1 opens by default, so its box data is requested right away; OnClickTog1 sends
            // the same request again when the player returns to that tab.
            mModel.RequestOpenTempleBox();
            // The base Start runs last, after all widgets and observers exist.
            base.Start();
        }


        /// <summary>
        /// Looks up the page 1 widgets, sets their fixed texts and wires the box, give and help
        /// buttons.
        /// </summary>
        void CreatePage1()
        {
            mTexBox = UnityHelper.GetSprite(transform, "Page1/Box");
            UIEventListener.Get(mTexBox.gameObject).onClick = OnClickBox;

            mLblLevel = UnityHelper.GetLabel(transform, "Page1/Level");
            mLblProNum = UnityHelper.GetLabel(transform, "Page1/ProgressNum");
            mLblNumTitle = UnityHelper.GetLabel(transform, "Page1/NumLeft/NumTitle");
            mLblNum = UnityHelper.GetLabel(transform, "Page1/NumLeft/Num");
            mLblNumTitle2 = UnityHelper.GetLabel(transform, "Page1/NumRight/NumTitle2");
            mLblNum2 = UnityHelper.GetLabel(transform, "Page1/NumRight/Num2");
            mLblDiamondLabel = UnityHelper.GetLabel(transform, "Page1/Bottom/Btn_diamond/Label");
            mLblDiamondCost = UnityHelper.GetLabel(transform, "Page1/Bottom/Btn_diamond/Cost");
            mLblGoldLabel = UnityHelper.GetLabel(transform, "Page1/Bottom/Btn_gold/Label");
            mLblGoldCost = UnityHelper.GetLabel(transform, "Page1/Bottom/Btn_gold/Cost");
            mLblSelfNum = UnityHelper.GetLabel(transform, "Page1/SelfNum");
            mLblTime = UnityHelper.GetLabel(transform, "Page1/Time");

            mLblNumTitle.text = XmlModel.GetLanguage("family_templeCanGetBoxNum");
            mLblNumTitle2.text = XmlModel.GetLanguage("family_templeCanGetBoxNum");
            mLblDiamondLabel.text = XmlModel.GetLanguage("family_templeSpecialGive");
            mLblDiamondCost.text = XmlModel.GetLanguage("family_templeCostDiamond");
            mLblGoldLabel.text = XmlModel.GetLanguage("family_templeNormalGive");
            mLblGoldCost.text = XmlModel.GetLanguage("family_templeCostGold");

            mBtnDiamond = UnityHelper.GetButton(transform, "Page1/Bottom/Btn_diamond");
            mBtnGold = UnityHelper.GetButton(transform, "Page1/Bottom/Btn_gold");
            mBtnHelp = UnityHelper.GetButton(transform, "Page1/Btn_help");

            EventDelegate.Add(mBtnDiamond.onClick, OnClickSpecial);
            EventDelegate.Add(mBtnGold.onClick, OnClickNormal);
            EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);

            mPro = UnityHelper.GetObject(transform, "Page1/Progress").GetComponent<UIProgressBar>();
            mGoNumLeft = UnityHelper.GetObject(transform, "Page1/NumLeft");
            mGoNumRight = UnityHelper.GetObject(transform, "Page1/NumRight");


            // Both box count panels are hidden while the server hour is 12 through 15. This is
            // checked only once, when the page is created, so the panels stay as they are if the
            // window opens or closes while the popup is open.
            DateTime time = TimeHelper.GetServerTime();
            if (time.Hour >= 12 && time.Hour < 16)
            {
                mGoNumLeft.SetActive(false);
                mGoNumRight.SetActive(false);
            }
            else
            {
                mGoNumLeft.SetActive(true);
                mGoNumRight.SetActive(true);
            }
        }

        /// <summary>
        /// Sets up the widgets of pages 2 to 4. Each list gets a renderer loaded from the Family
        /// module and an empty ListCollection, which the notification handlers and CommitData clear
        /// and refill later.
        /// </summary>
        void CreateOtherPage()
        {
            mLblFamilyNum = UnityHelper.GetLabel(transform, "Page2/Top2/Top/Box/FamilyNum");
            mLblFamilyNumTitle = UnityHelper.GetLabel(transform, "Page2/Top2/Top/Box/FamilyNumTitle");
            mLblFamilyNumTitle.text = XmlModel.GetLanguage("family_templeFamilyBoxNum");
            mLblPage2Tips = UnityHelper.GetLabel(transform, "Page2/Bottom/Label");
            mLblPage4Tips = UnityHelper.GetLabel(transform, "Page4/Label");


            mLblPage2Tips.text = XmlModel.GetLanguage("family_templePage2Tips");
            mLblPage4Tips.text = XmlModel.GetLanguage("family_templePage4Tips");
            // Both empty-list tips start hidden; CommitData shows each one only when its list ends
            // up empty.
            mLblPage2Tips.gameObject.SetActive(false);
            mLblPage4Tips.gameObject.SetActive(false);

            mGoPage2Top1 = UnityHelper.GetObject(transform, "Page2/Top");
            mGoPage2Top2 = UnityHelper.GetObject(transform, "Page2/Top2");
            mGoPage2Bottom1 = UnityHelper.GetObject(transform, "Page2/Bottom");
            mGoPage2Bottom2 = UnityHelper.GetObject(transform, "Page2/Bottom2");

            mLblPage2Title1 = UnityHelper.GetLabel(transform, "Page2/Top2/Top/Title");
            mLblPage2Title2 = UnityHelper.GetLabel(transform, "Page2/Top2/Bottom/Title");

            mLblPage2Title1.text = XmlModel.GetLanguage("family_templePage2Title1");
            mLblPage2Title2.text = XmlModel.GetLanguage("family_templePage2Title2");

            // Only the family list on page 2's Top panel and the city list take click handlers;
            // the other lists display data only.
            mListIcon = UnityHelper.GetObject(transform, "Page2/Top/ListFamily/List").GetComponent<UIListContent>();
            mListIcon.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleIconItemRenderer", "Family");
            mListIcon.DataProvider = new ListCollection();
            mListIcon.eventHandler = OnClickIcon;

            mListIcon2 = UnityHelper.GetObject(transform, "Page2/Top2/Top/ListFamily/List").GetComponent<UIListContent>();
            // The Icon2 renderer serves both mListIcon2 and mListIcon3, which CommitData fills
            // with families on either side of type 1 event logs.
            mListIcon2.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleIcon2ItemRenderer", "Family");
            mListIcon2.DataProvider = new ListCollection();

            mListIcon3 = UnityHelper.GetObject(transform, "Page2/Top2/Bottom/ListFamily/List").GetComponent<UIListContent>();
            mListIcon3.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleIcon2ItemRenderer", "Family");
            mListIcon3.DataProvider = new ListCollection();

            mListReport = UnityHelper.GetObject(transform, "Page2/Bottom/ListReport/List").GetComponent<UIListContent>();
            // The report list and the page 4 message list share one renderer, since both hold
            // TempleEventLogData items built in CommitData.
            mListReport.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleMessageItemRenderer", "Family");
            mListReport.DataProvider = new ListCollection();

            mListCity = UnityHelper.GetObject(transform, "Page2/Bottom2/ListCity/List").GetComponent<UIListContent>();
            mListCity.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleCityItemRenderer", "Family");
            mListCity.DataProvider = new ListCollection();
            mListCity.eventHandler = OnGoToPlace;

            mListRank = UnityHelper.GetObject(transform, "Page3/ListRank/List").GetComponent<UIListContent>();
            mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleRankItemRenderer", "Family");
            mListRank.DataProvider = new ListCollection();

            mListMessage = UnityHelper.GetObject(transform, "Page4/ListMessage/List").GetComponent<UIListContent>();
            mListMessage.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleMessageItemRenderer", "Family");
            mListMessage.DataProvider = new ListCollection();

            mPopupList = UnityHelper.GetObject(transform, "Page3/Top/popupList").GetComponent<UIPopupList>();
            // The items are added in the order type 1, 2, 3. OnChangeRankType finds the selection
            // by comparing the shown text with these same language strings.
            mPopupList.AddItem(XmlModel.GetLanguage("family_templeRankType1"));
            mPopupList.AddItem(XmlModel.GetLanguage("family_templeRankType2"));
            mPopupList.AddItem(XmlModel.GetLanguage("family_templeRankType3"));
            EventDelegate.Add(mPopupList.onChange, OnChangeRankType);

            mLblPage3Title = UnityHelper.GetLabel(transform, "Page3/Top/Title");
            mLblPage3Flag = UnityHelper.GetLabel(transform, "Page3/Top/Rank");
            mLblPage3Name = UnityHelper.GetLabel(transform, "Page3/Top/Head/Name");
            mSprPage3Head = UnityHelper.GetSprite(transform, "Page3/Top/Head");
            mFamilyEM = UnityHelper.GetObject(transform, "Page3/Top/FamilyEM").GetComponent<UIFamilyEM>();

            mLblPage3Flag.text = XmlModel.GetLanguage("family_templeRankBnagzhu");

            UIEventListener.Get(mSprPage3Head.gameObject).onClick = OnClickHead;
            UIEventListener.Get(mFamilyEM.gameObject).onClick = OnClickFamily;
            mLblPage3Tip = UnityHelper.GetLabel(transform, "Page3/Tip");
            mLblPage3Tip.text = XmlModel.GetLanguage("family_templeRankNoneData");
        }

        /// <summary>
        /// Current tab, 1 to 4. Each OnClickTog method returns early when its tab is already
        /// current, so clicking the active tab sends no request and plays no sound.
        /// </summary>
        int page = 1;
        /// <summary>
        /// Rank type chosen in the popup list; OpenTempleRank reads it to choose its title, since
        /// types 1 and 3 share that handler.
        /// </summary>
        int rankType = 1;

        /// <summary>
        /// Turns the popup selection into a request. Types 1 and 3 both call RequestOpenTempleRank,
        /// with 0 and 1, and their replies arrive at OpenTempleRank; type 2 asks for the family
        /// ranking, which arrives at OpenTempleFamilyRank. A value that matches none of the three
        /// strings does nothing.
        /// </summary>
        void OnChangeRankType()
        {
            if (mPopupList.value.Equals(XmlModel.GetLanguage("family_templeRankType1")))
            {
                rankType = 1;
                mModel.RequestOpenTempleRank(0);
            }
            else if (mPopupList.value.Equals(XmlModel.GetLanguage("family_templeRankType2")))
            {
                rankType = 2;
                mModel.RequestGetTempleFamilyRank();
            }
            else if (mPopupList.value.Equals(XmlModel.GetLanguage("family_templeRankType3")))
            {
                rankType = 3;
                mModel.RequestOpenTempleRank(1);
            }
        }
        void OnClickHead(GameObject go)
        {
            // Passes the last person ranking received, which is null until OpenTempleRank has run.
            FamilyTemplePeoplePopup.Show(mFamilyRankingValue);
        }
        void OnClickFamily(GameObject go)
        {
            // Passes the last family ranking received, which is null until OpenTempleFamilyRank
            // has run.
            FamilyTempleFamilyPopup.Show(mResultTempleRankingValue);
        }
        /// <summary>
        /// Hides all four pages; every tab switch calls this before it shows its own page, so
        /// exactly one page is visible afterwards.
        /// </summary>
        void SetAllPage()
        {
            mGoPage1.SetActive(false);
            mGoPage2.SetActive(false);
            mGoPage3.SetActive(false);
            mGoPage4.SetActive(false);
        }
        void SetAllToggleLabel()
        {
            mLblTog1.text = "[fcecb6]" + XmlModel.GetLanguage("family_templeTog1") + "[-]";
            mLblTog2.text = "[fcecb6]" + XmlModel.GetLanguage("family_templeTog2") + "[-]";
            mLblTog3.text = "[fcecb6]" + XmlModel.GetLanguage("family_templeTog3") + "[-]";
            mLblTog4.text = "[fcecb6]" + XmlModel.GetLanguage("family_templeTog4") + "[-]";
        }
        void SetAllToggleSprite()
        {
            mSprTog1.spriteName = "tab3";
            mSprTog2.spriteName = "tab3";
            mSprTog3.spriteName = "tab3";
            mSprTog4.spriteName = "tab3";
        }
        /// <summary>
        /// Switches to page 1 right away and asks for fresh box data, which arrives through the
        /// refreshTempleBox notification.
        /// </summary>
        void OnClickTog1(GameObject go)
        {
            if (page == 1)
            {
                return;
            }
            page = 1;
            SetAllPage();
            mGoPage1.SetActive(true);
            SetAllToggleLabel();
            mLblTog1.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog1") + "[-]";
            SetAllToggleSprite();
            mSprTog1.spriteName = "tab4";
   
            mModel.RequestOpenTempleBox();

            AudioManager.PlaySound("switch_interface");
        }
        /// <summary>
        /// Unlike the other tabs, this one does not change page here: it only sends the request,
        /// and OpenTempleWar switches to page 2 when the reply arrives. Until then the page field
        /// still holds the old tab.
        /// </summary>
        void OnClickTog2(GameObject go)
        {
            if (page == 2)
            {
                return;
            }
           
            mModel.RequestOpenTempleWar();

            AudioManager.PlaySound("switch_interface");
        }
        /// <summary>
        /// Only switches the view. The ranking list keeps whatever the last rank reply left in it
        /// until the popup selection changes.
        /// </summary>
        void OnClickTog3(GameObject go)
        {
            if (page == 3)
            {
                return;
            }
            page = 3;
            SetAllPage();
            mGoPage3.SetActive(true);
            SetAllToggleLabel();
            mLblTog3.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog3") + "[-]";
            SetAllToggleSprite();
            mSprTog3.spriteName = "tab4";
            
            AudioManager.PlaySound("switch_interface");
        }
        /// <summary>
        /// Only switches the view; page 4's message list is filled by CommitData.
        /// </summary>
        void OnClickTog4(GameObject go)
        {
            if (page == 4)
            {
                return;
            }
            page = 4;
            SetAllPage();
            mGoPage4.SetActive(true);
            SetAllToggleLabel();
            mLblTog4.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog4") + "[-]";
            SetAllToggleSprite();
            mSprTog4.spriteName = "tab4";
           
            AudioManager.PlaySound("switch_interface");
        }

        /// <summary>
        /// With at least one box the box popup opens with the current state and count; with zero or
        /// fewer a tip popup opens instead.
        /// </summary>
        void OnClickBox(GameObject go)
        {
            if (mMain.mData.BoxNum > 0)
            {
                FamilyTempleBoxPopup.Show(boxState, mMain.mData.BoxNum);
            }
            else
            {
                FamilyTempleBoxTipPopup.Show();
            }
        }
        /// <summary>
        /// Declares war on the clicked family after a confirm dialog. Nothing happens unless the
        /// player's family_place is 1 or 2 and the model is not already at war; flags equal to 1 is
        /// the confirm button.
        /// </summary>
        void OnClickIcon(string type, object data)
        {
            TempleCanWarFamilyValue value = data as TempleCanWarFamilyValue;
            // The user object is fetched twice here; both reads must refer to the same player.
            if (GlobalModel.GetUser().family_place == 1 || GlobalModel.GetUser().family_place == 2)
            {
                if (!mModel.isWaring)
                {
                    Alert.Show(XmlModel.GetLanguage("family_templeWarTo"), XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler((int flags) =>
                    {
                        if (flags == 1)
                        {
                            mModel.RequestMakeWarToFamily(value.Id);
                        }
                    }), "com_confirm", "com_cancel");
                }
            }
        }
        void OnGoToPlace(string type, object data)
        {
            // The list item is the XmlBuild produced by GetCityData. Its id looks up the city in
            // PlaceModel, which is stored as cityData before the Place module opens so that module
            // can read it.
            XmlBuild xbuild = data as XmlBuild;
            WorldCityValue value = ModelManager.GetModel<PlaceModel>().GetPlaceDataById(xbuild.id);
            ModelManager.GetModel<PlaceModel>().cityData = value;
            ModuleManager.Show("Place", false);
        }
        /// <summary>
        /// 打开神殿排行榜数据
        /// </summary>
        /// <param name="data"></param>
        void OpenTempleRank(object data)
        {
            // Both rank types 1 and 3 arrive here. The full reply is kept for OnClickHead, and the
            // list shows only the entries with Num greater than 0.
            FamilyRankingValue fvalue = data as FamilyRankingValue;
            mFamilyRankingValue = fvalue;
            mListRank.DataProvider.Clear();
            if (fvalue.RankingList != null && fvalue.RankingList.Length > 0)
            {
                for (int i = 0; i < fvalue.RankingList.Length; i++)
                {
                    if (fvalue.RankingList[i].Num > 0)
                    {
                        mListRank.DataProvider.Add(fvalue.RankingList[i]);
                    }
                }
                // The header shows the first entry, and only when its Num is above 0. For example,
                // a list of three entries whose first has Num 0 hides the head and name and shows
                // the no-data tip, even if later entries were added to the list.
                if (fvalue.RankingList[0].Num > 0)
                {
                    mSprPage3Head.gameObject.SetActive(true);
                    mLblPage3Name.gameObject.SetActive(true);
                    mSprPage3Head.spriteName = "h" + fvalue.RankingList[0].AvatarID.ToString();
                    mLblPage3Name.text = fvalue.RankingList[0].Nickname;
                    mLblPage3Tip.gameObject.SetActive(false);
                }              
                else
                {
                    mSprPage3Head.gameObject.SetActive(false);
                    mLblPage3Name.gameObject.SetActive(false);
                    mLblPage3Tip.gameObject.SetActive(true);
                }
            }
            else
            {
                mSprPage3Head.gameObject.SetActive(false);
                mLblPage3Name.gameObject.SetActive(false);
                mLblPage3Tip.gameObject.SetActive(true);
            }
               
            // Since rankType 2 never routes here, any value other than 1 gets the type 3 title.
            if (rankType == 1)
            {
                mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType1");
            }
            else
            {
                mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType3");
            }
            // The family emblem belongs to the family ranking view, so it is hidden whenever a
            // person ranking is shown.
            mFamilyEM.gameObject.SetActive(false);
        }
        /// <summary>
        /// 打开家族神殿排行榜数据
        /// </summary>
        /// <param name="data"></param>
        void OpenTempleFamilyRank(object data)
        {
            // The person header is hidden here, the mirror image of OpenTempleRank hiding the
            // family emblem, so only one of the two headers is visible at a time.
            mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType2");
            mSprPage3Head.gameObject.SetActive(false);
            mLblPage3Name.gameObject.SetActive(false);

            ResultTempleRankingValue value = data as ResultTempleRankingValue;
            mResultTempleRankingValue = value;
            mListRank.DataProvider.Clear();
            if (value.Temple_list != null && value.Temple_list.Length > 0)
            {
                for (int i = 0; i < value.Temple_list.Length; i++)
                {
                    if (value.Temple_list[i].Num > 0)
                    {
                        mListRank.DataProvider.Add(value.Temple_list[i]);
                    }
                }
                // As in OpenTempleRank, the header comes from the first entry only when its Num is
                // above 0, and uses its Huid and Family_name.
                if (value.Temple_list[0].Num > 0)
                {
                    mFamilyEM.gameObject.SetActive(true);
                    mFamilyEM.SetData(value.Temple_list[0].Huid, value.Temple_list[0].Family_name);
                    mLblPage3Tip.gameObject.SetActive(false);
                }            
                else
                {
                    mFamilyEM.gameObject.SetActive(false);
                    mLblPage3Tip.gameObject.SetActive(true);
                }
            }
            else 
            {
                mFamilyEM.gameObject.SetActive(false);
                mLblPage3Tip.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 打开争夺页面
        /// </summary>
        /// <param name="data"></param>
        void OpenTempleWar(object data)
        {
            // This is where page 2 actually becomes current, after OnClickTog2's request has been
            // answered.
            page = 2;
            SetAllPage();
            mGoPage2.SetActive(true);
            SetAllToggleLabel();
            mLblTog2.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog2") + "[-]";
            SetAllToggleSprite();
            mSprTog2.spriteName = "tab4";

            // Opening page 2 clears the tab flag that CommitData may have added.
            CityController.RemoveFlag(mLblTog2.transform);

            FamilyTempleCanWarFamilyListValue value = data as FamilyTempleCanWarFamilyListValue;
            // A gold value of 0 in the action result shows the Top and Bottom panels; any other
            // value shows Top2 and Bottom2 instead, so exactly one panel of each pair is visible.
            if (value.actionResult.gold == 0)
            {
                mGoPage2Top1.gameObject.SetActive(true);
                mGoPage2Top2.gameObject.SetActive(false);
                mGoPage2Bottom1.gameObject.SetActive(true);
                mGoPage2Bottom2.gameObject.SetActive(false);
            }
            else
            {
                mGoPage2Top1.gameObject.SetActive(false);
                mGoPage2Top2.gameObject.SetActive(true);
                mGoPage2Bottom1.gameObject.SetActive(false);
                mGoPage2Bottom2.gameObject.SetActive(true);
            }

            // Every family is listed. If any of them has against equal to 1 the model's isWaring
            // becomes true, which blocks OnClickIcon; nothing here sets it back to false, and only
            // OnDestroy does.
            mListIcon.DataProvider.Clear();
            if (value.FamilyList != null && value.FamilyList.Length > 0)
            {
                for (int i = 0; i < value.FamilyList.Length; i++)
                {
                    if (value.FamilyList[i].against == 1)
                    {
                        mModel.isWaring = true;
                    }           
                    mListIcon.DataProvider.Add(value.FamilyList[i]);
                }
            }

            mListCity.DataProvider.Clear();
            // The player's place_id picks which city entries are listed. Exactly 13000002 gives
            // one entry; 13000003 to 13000005 give the three entries 13000003, 13000004 and
            // 13000005; 13000006 to 13000008 give 13000006 to 13000008. Any other id leaves the
            // list empty.
            int placeID = GlobalModel.GetUser().place_id;
            if (placeID == 13000002)
            {
                mListCity.DataProvider.Add(GetCityData(13000002));
            }
            else if (placeID > 13000002 && placeID <= 13000005)
            {
                mListCity.DataProvider.Add(GetCityData(13000003));
                mListCity.DataProvider.Add(GetCityData(13000004));
                mListCity.DataProvider.Add(GetCityData(13000005));
            }
            else if (placeID > 13000005 && placeID <= 13000008)
            {
                mListCity.DataProvider.Add(GetCityData(13000006));
                mListCity.DataProvider.Add(GetCityData(13000007));
                mListCity.DataProvider.Add(GetCityData(13000008));
            }
        }

        /// <summary>
        /// The as-cast returns null when the table row is missing or of another type, and that null
        /// would then be added to the city list.
        /// </summary>
        XmlBuild GetCityData(int cityID)
        {
            return XmlModel.Get("XmlBuild", cityID) as XmlBuild;
        }
        /// <summary>
        /// 刷新宝箱状态
        /// </summary>
        /// <param name="data"></param>
        void RefreshBox(object data)
        {
            TempleDailvRewardValue value = data as TempleDailvRewardValue;
            boxState = value.get;
            if (boxState == 2)
            {
                mTexBox.spriteName = "box4";
            }
            else
            {
                mTexBox.spriteName = "box3";
            }
        }
        /// <summary>
        /// The reward strings scale with the current box count: with BoxNum 3 they read "9,1,300"
        /// and "2,1,3000". The box popup is hidden once the reward popup is shown.
        /// </summary>
        void ShowAward(object data)
        {
            string[] strList = new string[] { "9,1," + (mMain.mData.BoxNum * 100).ToString(), "2,1," + (mMain.mData.BoxNum * 1000).ToString() };
            RewardPopup.Show(strList, "");
            FamilyTempleBoxPopup.Hide();
        }

        /// <summary>
        /// RequestTempleGive(1) is the normal give and 2 the special one. During server hours 12 to
        /// 15 a confirm dialog comes first, and BuyNormal sends the request only on confirm.
        /// </summary>
        void OnClickNormal()
        {
            AudioManager.PlayButtonSound();
            DateTime time = TimeHelper.GetServerTime();
            if (time.Hour >= 12 && time.Hour < 16)
            {
                Alert.Show(XmlModel.GetLanguage("family_templeOutTimeTips"), XmlModel.GetLanguage("family_hint"), 3, null, BuyNormal, "com_confirm", "com_cancel");
            }
            else
            {
                mModel.RequestTempleGive(1);
            }
        }
        /// <summary>
        /// An args value of 1 is the confirm button of the Alert.
        /// </summary>
        void BuyNormal(int args)
        {
            if (args == 1)
            {
                mModel.RequestTempleGive(1);
            }
        }
        /// <summary>
        /// During server hours 12 to 15 the player first confirms a time warning; then, if
        /// SettingConfig.isGoldTemple is set, a GoldAlert asks again. Every path ends in the same
        /// step: with at least 100 gold the special give is requested, otherwise a pay prompt
        /// opens.
        /// </summary>
        void OnClickSpecial()
        {
            AudioManager.PlayButtonSound();
            DateTime time = TimeHelper.GetServerTime();
            if (time.Hour >= 12 && time.Hour < 16)
            {
                Alert.Show(XmlModel.GetLanguage("family_templeOutTimeTips"), XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler((int args) =>
                    {
                        if (args == 1)
                        {
                            if (SettingConfig.isGoldTemple)
                            {
                                GoldAlert.Show(SettingConfig.isGoldTemple, XmlModel.GetLanguage("family_templeSpecialHint"), XmlModel.GetLanguage("family_hint"), 3, null,
                                    new CloseEventHandler((int args2) =>
                                    {
                                        if (args2 == 1)
                                        {

                                            // The 100 gold check happens here, before the request
                                            // is sent. With 99 gold the pay prompt opens instead
                                            // of the request.
                                            if (GlobalModel.GetUser().gold >= 100)
                                            {
                                                mModel.RequestTempleGive(2);
                                            }
                                            else
                                            {
                                                Alert diologAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, new CloseEventHandler((int Detail) =>
                                                {
                                                    // Confirming the pay prompt hides the open modules,
                                                    // opens Pay and closes this popup, so the player
                                                    // leaves the temple screen.
                                                    if (Detail == 1)
                                                    {
                                                        ModuleManager.Hide();
                                                        ModuleManager.Show("Pay", false);
                                                        Close();
                                                    }
                                                }), "com_confirm", "com_cancel");
                                                // The confirm button text is set after Show returns,
                                                // on the Alert it returned.
                                                diologAlert.LabelYes = XmlModel.GetLanguage("under_pay");
                                            }
                                        }
                                    }));
                            }
                            else
                            {
                                if (GlobalModel.GetUser().gold >= 100)
                                {
                                    mModel.RequestTempleGive(2);
                                }
                                else
                                {
                                    Alert diologAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, new CloseEventHandler((int Detail) =>
                                    {
                                        if (Detail == 1)
                                        {
                                            ModuleManager.Hide();
                                            ModuleManager.Show("Pay", false);
                                            Close();
                                        }
                                    }), "com_confirm", "com_cancel");
                                    diologAlert.LabelYes = XmlModel.GetLanguage("under_pay");
                                }
                            }
                        }
                    }), "com_confirm", "com_cancel");
            }
            else
            {
                // Outside the time window the warning is skipped, and the GoldAlert then the gold
                // check follow as above.
                if (SettingConfig.isGoldTemple)
                {
                    GoldAlert.Show(SettingConfig.isGoldTemple, XmlModel.GetLanguage("family_templeSpecialHint"), XmlModel.GetLanguage("family_hint"), 3, null,
                        new CloseEventHandler((int args) =>
                        {
                            if (args == 1)
                            {
                                if (GlobalModel.GetUser().gold >= 100)
                                {
                                    mModel.RequestTempleGive(2);
                                }
                                else
                                {
                                    Alert diologAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, new CloseEventHandler((int Detail) =>
                                    {
                                        if (Detail == 1)
                                        {
                                            ModuleManager.Hide();
                                            ModuleManager.Show("Pay", false);
                                            Close();
                                        }
                                    }), "com_confirm", "com_cancel");
                                    diologAlert.LabelYes = XmlModel.GetLanguage("under_pay");
                                }
                            }
                        }));
                }
                else
                {
                    if (GlobalModel.GetUser().gold >= 100)
                    {
                        mModel.RequestTempleGive(2);
                    }
                    else
                    {
                        Alert diologAlert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, new CloseEventHandler((int Detail) =>
                        {
                            if (Detail == 1)
                            {
                                ModuleManager.Hide();
                                ModuleManager.Show("Pay", false);
                                Close();
                            }
                        }), "com_confirm", "com_cancel");
                        diologAlert.LabelYes = XmlModel.GetLanguage("under_pay");
                    }
                }
            }
        }
        /// <summary>
        /// Confirm handler for a flow with its own extra step: with isGoldTemple set it asks again
        /// and Buy sends the special give; otherwise it sends the request at once, with no gold
        /// check.
        /// </summary>
        void ToBuy(int args)
        {
            if (args == 1)
            {
                if (SettingConfig.isGoldTemple)
                {
                    Alert.Show(XmlModel.GetLanguage("family_templeSpecialHint"), XmlModel.GetLanguage("family_hint"), 3, null, Buy, "com_confirm", "com_cancel");
                }
                else
                {
                    mModel.RequestTempleGive(2);
                }
            }
        }

        void OnClickHelp()
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("family_templeDesc"), XmlModel.GetLanguage("family_hint"));
        }
        void Buy(int args)
        {
            if (args == 1)
            {
                mModel.RequestTempleGive(2);
            }
        }

        /// <summary>
        /// Writes mMain.mData into page 1 and the log lists. Nothing happens while mData is null.
        /// The XmlTemple row for the current level must exist, because xml is used without a null
        /// check.
        /// </summary>
        protected void CommitData()
        {
            if (mMain.mData != null)
            {
                XmlTemple xml = XmlModel.Get("XmlTemple", mMain.mData.Info.Lv) as XmlTemple;
                //基础数据
                mLblLevel.text = "Lv." + mMain.mData.Info.Lv.ToString();
                mLblProNum.text = mMain.mData.Info.Exp.ToString() + "/" + xml.cost_exp.ToString();
                // The left panel shows the table's range as is; the right panel shows it scaled by
                // 1.3, rounded as below.
                mLblNum.text = xml.divine_box_less.ToString() + "-" + xml.divine_box_max.ToString();
                float min = xml.divine_box_less * 1.3f;
                float max = xml.divine_box_max * 1.3f;
                // A bound that is not a multiple of 10 gets 1 added before flooring. Example:
                // divine_box_less 15 gives 19.5, plus 1 is 20.5, floored to 20; 20 gives 26,
                // floored to 26; divine_box_max 35 gives 45.5 plus 1, floored to 46.
                if (xml.divine_box_less % 10 != 0)
                {
                    min += 1;
                }
                if (xml.divine_box_max % 10 != 0)
                {
                    max += 1;
                }
                mLblNum2.text = Mathf.FloorToInt(min).ToString() + "-" + Mathf.FloorToInt(max);
                // Both operands are cast to float so the division is not integer division. For
                // example Exp 50 of cost_exp 200 sets the bar to 0.25.
                mPro.value = ((float)mMain.mData.Info.Exp / (float)xml.cost_exp);
                mLblSelfNum.text = XmlModel.GetLanguage("family_templeOwnBoxNum") + mMain.mData.BoxNum.ToString();
                mLblFamilyNum.text = mMain.mData.FamilyBoxNum.ToString();

                //其他页
                mListReport.DataProvider.Clear();
                mListMessage.DataProvider.Clear();
                mListIcon2.DataProvider.Clear();
                mListIcon3.DataProvider.Clear();

                if (mMain.mData.EventLogList != null && mMain.mData.EventLogList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.EventLogList.Length; i++)
                    {
                        TempleEventLogData data = new TempleEventLogData();
                        data.value = mMain.mData.EventLogList[i];
                        // Type 1 logs go to the page 2 report list, and every other type goes to
                        // the page 4 message list.
                        if (mMain.mData.EventLogList[i].Type == 1)
                        {                  
                            mListReport.DataProvider.Add(data);
                            TempleIconData icon = new TempleIconData();
                            // When the player's family is the sender, the other side's
                            // To_family_name goes into mListIcon2; otherwise the From_family_name
                            // goes into mListIcon3. Both icons take the log's Huid.
                            if (mMain.mData.EventLogList[i].From_family_id == GlobalModel.GetUser().family_id)
                            {
                                icon.name = mMain.mData.EventLogList[i].To_family_name;
                                icon.huid = mMain.mData.EventLogList[i].Huid;
                                mListIcon2.DataProvider.Add(icon);
                            }
                            else
                            {
                                icon.name = mMain.mData.EventLogList[i].From_family_name;
                                icon.huid = mMain.mData.EventLogList[i].Huid;
                                mListIcon3.DataProvider.Add(icon);
                            }  
                        }
                        else
                        {
                            mListMessage.DataProvider.Add(data);
                        }

                        if (mMain.mData.EventLogList[i].Type==1)
                        {
                            if (mMain.mData.EventLogList[i].From_family_id == GlobalModel.GetUser().family_id ||
                                mMain.mData.EventLogList[i].To_family_id == GlobalModel.GetUser().family_id)
                            {
                                isPoint = true;
                            }
                        }
                    }
                }
                DateTime time = TimeHelper.GetServerTime();
                // The page 2 tab flag appears only during server hours 12 and 13, and only once
                // per popup thanks to isEverShowPoint, even though isPoint stays true.
                if (isPoint)
                {
                    if (time.Hour >= 12 && time.Hour < 14)
                    {
                        if (!isEverShowPoint)
                        {
                            CityController.AddFlag(mLblTog2.transform, 90f, 15f, "flag", 0);
                            isEverShowPoint = true;
                        }
                    }                   
                }
                // Each tip is shown exactly when its list is empty.
                if (mListReport.DataProvider.Count > 0)
                {
                    mLblPage2Tips.gameObject.SetActive(false);
                }         
                else
                {
                    mLblPage2Tips.gameObject.SetActive(true);
                }

                if (mListMessage.DataProvider.Count > 0)
                {
                    mLblPage4Tips.gameObject.SetActive(false);
                }              
                else
                {
                    mLblPage4Tips.gameObject.SetActive(true);
                }
              
                
                // Donated 0 enables both give buttons and flags them. Any other value disables
                // them and starts the box countdown.
                if (mMain.mData.Donated == 0)
                {
                    mBtnDiamond.isEnabled = true;
                    mBtnGold.isEnabled = true;
                    mLblTime.text = "[fdfc01]" + XmlModel.GetLanguage("family_templePleaseBaiji") + "[-]";
                    CityController.AddFlag(mBtnGold.transform, 65f, 25f, "flag", 0);
                    CityController.AddFlag(mBtnDiamond.transform, 65f, 25f, "flag", 0);        
                }               
                else
                {
                    mBtnDiamond.isEnabled = false;
                    mBtnGold.isEnabled = false;
                    // The direct call updates the label at once instead of after one second, and
                    // so it also takes one second off mMain.time. The remove before the add keeps
                    // repeated CommitData calls from registering the handler twice.
                    UpdateBoxTime();
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateBoxTime);
                    UpdateManager.GetInstance().AddTimerHandler(UpdateBoxTime, 1.0f, -1);
                    CityController.RemoveFlag(mBtnGold.transform);
                    CityController.RemoveFlag(mBtnDiamond.transform);
                }
            }
        }

        /// <summary>
        /// Takes one second off mMain.time on each tick. At 0 or below the label loses its
        /// countdown part and the handler removes itself; otherwise the remaining time is appended
        /// in red.
        /// </summary>
        void UpdateBoxTime()
        {
            mMain.time--;
            if (mMain.time <= 0)
            {
                mLblTime.text = "[fdfc01]" + XmlModel.GetLanguage("family_templeGetBoxTime") + "[-]";
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateBoxTime);
            }
            else
            {
                mLblTime.text = "[fdfc01]" + XmlModel.GetLanguage("family_templeGetBoxTime") + "[-]";
                mLblTime.text += "[ff0000]" + TimeHelper.GetStringAllHour(mMain.time) + "[-]";
            }
        }

        /// <summary>
        /// Clears the static instance before the popup is removed, so the same popup can be opened
        /// again afterwards.
        /// </summary>
        void Close()
        {
            AudioManager.PlayCloseSound();
            FamilyTemplePopup.mInstance = null;
            PopupManager.RemovePopup(gameObject);
        }

        /// <summary>
        /// Undoes Start's registrations and resets isWaring on the shared model, so a war state
        /// seen here does not block OnClickIcon in the next popup. The timer is removed even when
        /// mModel is null.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("openTempleRank", new NotificationObserver(OpenTempleRank));
                mModel.RemoveObserver("openTempleWar", new NotificationObserver(OpenTempleWar));
                mModel.RemoveObserver("refreshTempleBox", new NotificationObserver(RefreshBox));
                mModel.RemoveObserver("showTempleBoxAward", new NotificationObserver(ShowAward));
                mModel.RemoveObserver("showTempleFamilyRank", new NotificationObserver(OpenTempleFamilyRank));
                mModel.isWaring = false;
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateBoxTime);
        }
    }
}
