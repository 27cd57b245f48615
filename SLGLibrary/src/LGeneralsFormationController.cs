/*
 * Drives a formation screen made of a scrolling strip of hero heads, a formation grid with
 * numbered open cells, a total power label, and a counsellor panel with two fate rows for the
 * chosen hero. Start finds every widget by path, registers observers on GlobalModel and
 * GeneralsModel, and does a first fill, after which model events and clicks route into the refresh
 * methods. UpdateOnHerosData rebuilds mCurFormAllHero (formation hero ids plus junShiList) and
 * sets isOn on each collection item, and ZuheSkill, HasLight and SetJunFate read those results, so
 * it has to run before them. A formation switch goes OnOpenFormList, then the chooser, then
 * OnClickChoose and OnSaveFormList, which either applies the switch or asks first, with OnDownHero
 * finishing it. OnDestroy removes each observer that Start added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// Overrides InitLSharp, Start and OnDestroy of LSharpBehaviour; all state lives in the fields
    /// below and in the two models.
    /// </summary>
    class LGeneralsFormationController : LSharpBehaviour
    {
        /// <summary>
        /// Supplies mCurHeroItem for every detail popup and receives UpdateSelected, DoChangeForm
        /// and RequestCounsellor calls.
        /// </summary>
        private GeneralsModel mModel;
        /// <summary>
        /// Holds the hero collection, the placed hero list, formation layouts, the current
        /// formation id and the power total that this screen reads and writes.
        /// </summary>
        private GlobalModel mGlobalModel;
        private UIListScrollView mScrollView;
        private UIListContent mListContent;
        /// <summary>
        /// List in the counsellor panel, filled from SetJunShiZuhe each time that panel opens, a
        /// head is clicked or the counsellors change.
        /// </summary>
        private UIListContent mZuHeListContent;
        private UIButton mBtnCounsellor;
        private UIButton mBtnOpenFormList;
        /// <summary>
        /// Number sprites under allNums, indexed in step with the drag surfaces in
        /// onFinishCallBack, so cell i and number i belong together.
        /// </summary>
        private UISprite[] mAllNums;
        private UILabel mLblHave;
        private UILabel mLblJIHUO;
        private UILabel lblAllPower;   //阵法总战力
        private UILabel mLblZhan;
        private UILabel mLblFateName1;
        private UILabel mLblFateName2;
        private UILabel mLblFateDesc1;
        private UILabel mLblFateDesc2;
        private UILabel mLblJunTitle;
        private UILabel mLblJunShiTitle;
        private UIButton mBtnClose;
        private GameObject mZhenFaGrid;
        private GameObject mHeroDecs;
        private GameObject mCounsellorDecs;
        private GameObject mHeadsPanel;
        private GameObject mGrid;
        /// <summary>
        /// Ids of heroes with is_counsellor above 0; filled in Start from mGlobalModel.JunshiList
        /// and rebuilt in JuShiFormData.
        /// </summary>
        private List<int> junShiList;
        /// <summary>
        /// Counsellor ids that also sit in the target formation, gathered by OnSaveFormList and
        /// read by OnDownHero after the prompt.
        /// </summary>
        private List<int> isOnJunShiHero;
        /// <summary>
        /// Fate ids as strings, two per hero in mCurFormAllHero, refilled by each ZuheSkill call
        /// whether or not the fate is complete; two heroes sharing a fate add it twice.
        /// </summary>
        private List<string> allZuHe;
        /// <summary>
        /// Partner ids shown in the first fate row for the hero passed to SetJunFate; fateId2 does
        /// the same for the second row.
        /// </summary>
        private List<int> fateId1;
        private List<int> fateId2;
        /// <summary>
        /// Holds the formation's hero ids followed by the junShiList ids, which is the set
        /// ZuheSkill checks fate conditions against.
        /// </summary>
        private List<int> mCurFormAllHero;     //当前阵法的所有
        /// <summary>
        /// Last power total the label was set to; OnGetInfo compares it with setAllPower to decide
        /// whether to animate.
        /// </summary>
        private int form;
        private UIGrid mJunGrid;
        private UIGrid mFate1;
        private UIGrid mFate2;
        /// <summary>
        /// Toggle i goes with mAllJun[i] and with entry i of SetAllOnJunData, which is how
        /// SeleteJunHeroData maps a toggle to a hero.
        /// </summary>
        private UIToggle[] mAllToggle;
        private UIGeneralsFormationItemRenderer formationItem;
        /// <summary>
        /// Five-slot row under tabMenu; each Data is a hero id, with 0 for an empty slot.
        /// </summary>
        private UIHeroItemRenderer[] mAllJun;
        /// <summary>
        /// Renderers of the two fate rows; each Data is a string in the "lit|heroId" form built in
        /// SetJunFate.
        /// </summary>
        private UIGeneralsJunHeroItemRenderer[] mFateHeros1;
        private UIGeneralsJunHeroItemRenderer[] mFateHeros2;
        private UISprite mSpLeft;      //左图标
        private UISprite mSpRight;     //右图标
        /// <summary>
        /// Set once in Start; rightNum is recomputed from the content width each time scrolling
        /// stops.
        /// </summary>
        private float leftNum; //左侧临界值
        private float rightNum;    //右侧临界值
     
        /// <summary>
        /// Only defers to the base class.
        /// </summary>
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        /// <summary>
        /// The order of steps matters here: widgets are found before any method that uses them,
        /// junShiList is filled before UpdateOnHerosData appends it, and allZuHe is created just
        /// before SetZuHe fills it.
        /// </summary>
        protected override void Start()
        {
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            // GetInfo, NotCurForm and updateHeroJunShi map to the full refresh, the grid refresh
            // and the hero flag refresh.
            mGlobalModel.AddObserver("GetInfo", OnGetInfo);
            mGlobalModel.AddObserver("NotCurForm", UpdateFormData);
            mGlobalModel.AddObserver("updateHeroJunShi", UpdateOnHerosData);

            mModel = ModelManager.GetModel<GeneralsModel>();
            // JunshiOn, UpdateFrame, ChangeFormCallBack and OpenHeroDetail route to the counsellor
            // refresh, formation refresh, change-back refresh and the detail popup.
            mModel.AddObserver("JunshiOn", JuShiFormData);
            mModel.AddObserver("UpdateFrame", UpdateFormCallBack);
            mModel.AddObserver("ChangeFormCallBack", ChangeFormBack);
            mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);

            // formationItem starts on mGlobalModel.formationSelect; its Data is later cast back to
            // FormationData in OnSaveFormList and OnDownHero.
            formationItem = UnityHelper.Get<UIGeneralsFormationItemRenderer>(this.transform, "heroDecs/ZhenFaView/FormationBox/GeneralsFormationItemRenderer");
            formationItem.Data = mGlobalModel.formationSelect;
            mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
            
            // DragScrollView toggles the left and right arrow sprites once the strip settles.
            mScrollView.onStoppedMoving = DragScrollView;
            // Left threshold compared with the scroll view's local x position in DragScrollView.
            leftNum = -365f;

            mListContent = UnityHelper.Get<UIListContent>(transform, "HeadPanel/ScrollView/ListContent");
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
            mListContent.eventHandler = OnClickHead;


            // Clears isTraning on every collection item before the list is bound to it.
            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                GeneralsItemValue item = mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
                item.isTraning = false;
            }
            mListContent.DataProvider = mGlobalModel.mHeroCollection;
            mListContent.InvalidAnimateNow(1);


            mGrid = UnityHelper.GetObject(transform, "heroDecs/ZhenFaView/allNums");
            // Collected once here; without the includeInactive flag, only number sprites that are
            // active at this moment are found.
            mAllNums = mGrid.gameObject.GetComponentsInChildren<UISprite>();

            mZuHeListContent = UnityHelper.Get<UIListContent>(transform, "counsellorDecs/right/ZuHeScrollView/ListContent");
            mZuHeListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsJunShiZuHeItemRender", "Generals");

            junShiList = new List<int>();
            isOnJunShiHero = new List<int>();
            mZhenFaGrid = UnityHelper.GetObject(transform, "heroDecs/ZhenFaView/Grid" );


            mJunGrid = UnityHelper.Get<UIGrid>(transform, "counsellorDecs/right/tabMenu");
            // Passing true also collects inactive renderers and toggles, so hidden slots still get
            // an index.
            mAllJun = mJunGrid.gameObject.GetComponentsInChildren<UIHeroItemRenderer>(true);
            mAllToggle = mJunGrid.gameObject.GetComponentsInChildren<UIToggle>(true);


            mFate1 = UnityHelper.Get<UIGrid>(transform, "counsellorDecs/buttom/Fate1");
            mFateHeros1 = mFate1.gameObject.GetComponentsInChildren<UIGeneralsJunHeroItemRenderer>(true);

            mFate2 = UnityHelper.Get<UIGrid>(transform, "counsellorDecs/buttom/Fate2");
            mFateHeros2 = mFate2.gameObject.GetComponentsInChildren<UIGeneralsJunHeroItemRenderer>(true);
            for (int i = 0; i < mAllToggle.Length; i++)
            {
                // The handler fires on every toggle change, including a toggle being turned off,
                // and SeleteJunHeroData works out which one is on.
                EventDelegate.Add(mAllToggle[i].onChange, SeleteJunHeroData);
            }

            // Both rows are wired in one loop over the first row's length, so the second row is
            // expected to have at least as many renderers.
            for (int i = 0; i < mFateHeros1.Length; i++)
            {
                mFateHeros1[i].eventHandler = OnClickHeadData;
                mFateHeros2[i].eventHandler = OnClickHeadData;
            }

            mLblFateName1 = UnityHelper.GetLabel(transform, "counsellorDecs/buttom/zuhe1");
            mLblFateName2 = UnityHelper.GetLabel(transform, "counsellorDecs/buttom/zuhe2");

            mLblFateDesc1 = UnityHelper.GetLabel(transform, "counsellorDecs/buttom/desc1");
            mLblFateDesc2 = UnityHelper.GetLabel(transform, "counsellorDecs/buttom/desc2");



            mLblHave = UnityHelper.GetLabel(transform, "heroDecs/ZhenFaView/YiJiHuo");
            mLblJIHUO = UnityHelper.GetLabel(transform, "heroDecs/ZhenFaView/YiJiHuoBg");
            // Turns the literal backslash-n sequences in the language text into real line breaks.
            string jihuo = XmlModel.GetLanguage("generalsHeroPopu_jihuos").Replace("\\n", "\n");
            mLblJIHUO.text = jihuo;
            mLblZhan = UnityHelper.GetLabel(transform, "heroDecs/ZhenFaView/FormationBox/AllPowerLbel");
            mLblZhan.text = XmlModel.GetLanguage("generalsHeroPopu_allMax");
            lblAllPower = UnityHelper.GetLabel(transform, "heroDecs/ZhenFaView/FormationBox/AllPower");
            // The label text is later parsed with int.Parse in OnGetInfo, so it has to hold a
            // plain integer.
            lblAllPower.text = mGlobalModel.setAllPower().ToString();
            // Seeding form with the same total as the label means the first OnGetInfo(true)
            // animates only if the power has changed since.
            form = mGlobalModel.setAllPower();

            mLblJunTitle = UnityHelper.GetLabel(transform, "counsellorDecs/Title/Label");
            mLblJunShiTitle= UnityHelper.GetLabel(transform, "counsellorDecs/left/title/Label");
            mLblJunTitle.text = mLblJunShiTitle.text = XmlModel.GetLanguage("generalsHeroPopu_junshi");

            mHeroDecs = UnityHelper.GetObject(transform, "heroDecs");
            mCounsellorDecs = UnityHelper.GetObject(transform, "counsellorDecs");
            mHeadsPanel = UnityHelper.GetObject(transform, "HeadPanel");

            // The close button sits inside the counsellor panel and leads back to the hero view.
            mBtnClose = UnityHelper.GetButton(mCounsellorDecs, "close");
            EventDelegate.Add(mBtnClose.onClick, OnClickClose);

            mBtnCounsellor = UnityHelper.GetButton(this.transform, "heroDecs/ZhenFaView/FormationBox/JuShi");
            EventDelegate.Add(mBtnCounsellor.onClick, OnClickCounsellor);
            UnityHelper.GetLabel(mBtnCounsellor, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_junshi");

            // Locks and numbers the formation cells before any model event arrives.
            onFinishCallBack();

            mBtnOpenFormList = UnityHelper.GetButton(this.transform, "heroDecs/ZhenFaView/FormationBox/BtnOpen");
            UIEventListener.Get(mBtnOpenFormList.gameObject).onClick = OnOpenFormList;

            // Replaces the empty list created above with the counsellor ids held by the global
            // model.
            junShiList = getIntArray(mGlobalModel.JunshiList);
            UpdateOnHerosData(null);
            allZuHe = new List<string>();
            SetZuHe();

            // A leftover selection is cleared and selectHero set to null, so later fallbacks use
            // mHeroCollection[0]. Without one, only the first item's highlight is cleared.
            if (mGlobalModel.selectHero != null)
            {
                mGlobalModel.selectHero.isSelected = false;
                mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.selectHero);
                mGlobalModel.selectHero = null;
            }
            else
            {
                if ((mGlobalModel.mHeroCollection[0] as GeneralsItemValue).isSelected)
                {
                    (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).isSelected = false;
                    mGlobalModel.mHeroCollection.UpdateItem(mGlobalModel.mHeroCollection[0]);
                }
            }
            // The fate rows start on the first collection hero, which expects the collection to
            // hold at least one item.
            SetJunFate((mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id);

            mSpLeft =UnityHelper.GetSprite(this.transform, "HeadPanel/left");
            mSpRight = UnityHelper.GetSprite(this.transform, "HeadPanel/right");

            mSpLeft.gameObject.SetActive(false);
            // The right arrow shows when the item count reaches the list's child count; the left
            // arrow stays hidden until DragScrollView runs.
            mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);
             //引导相关
            if (GlobalModel.GetInstance().isInGuide)
            {
                // During the guide, GuideModel is told that this screen has opened.
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenFrame", null);
            }
        }
        #region 更新
        //武将状态更新
        private void UpdateOnHerosData(object data)
        {
            //更新下方武将状态
            mCurFormAllHero = mGlobalModel.CurFormAllHero(mGlobalModel.isOnFormValue.form_id);//得到当前阵法的所有武将

            // Advisor ids are appended so combo checks treat advisors as present; this list is
            // rebuilt on every call, so the appends do not pile up.
            for (int j = 0; j < junShiList.Count; j++)
            {
                mCurFormAllHero.Add(junShiList[j]);
            }
                    
            // Each item is first reset to isOn false and then set true on a match; isDrag ends up
            // true either way, and UpdateItem pushes each change to the list.
            for (int i = 0; i <mGlobalModel.mHeroCollection.Count; i++)
            {
                GeneralsItemValue value = mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
                value.isOn = false;
                value.isDrag = true;
                mGlobalModel.mHeroCollection.UpdateItem(value);
                for (int j = 0; j < mCurFormAllHero.Count; j++)
                {
                    // Counsellor ids were appended above, but this check keeps counsellors
                    // themselves from being marked as placed.
                    if (value.hero.hero_id==mCurFormAllHero[j]&&value.hero.is_counsellor<=0)
                    {
                        value.isOn = true;
                        value.isDrag = true;
                        mGlobalModel.mHeroCollection.UpdateItem(value);
                        break;
                    }
                }
            }
     
            // Heroes no longer placed are collected first and removed afterwards, because removing
            // from mAllIsOnHeroList while indexing it would skip entries.
            var removeList = new List<GeneralsItemValue>();
            // Only removes entries here; heroes are added to mAllIsOnHeroList elsewhere.
            for (int i = 0; i < mGlobalModel.mAllIsOnHeroList.Count; i++)
            {
                if (!mGlobalModel.mAllIsOnHeroList[i].isOn)
                {
                    removeList.Add(mGlobalModel.mAllIsOnHeroList[i]);
                }
            }

            foreach (GeneralsItemValue value in removeList)
            {
                mGlobalModel.mAllIsOnHeroList.Remove(value);
            }

            //下方列表
            List<HeroValue> Heros = SetAllOnJunData();
            // Heros is padded to at least five, so each of the slot renderers gets either a hero
            // id or 0, in mAllIsOnHeroList order.
            for (int i = 0; i < mAllJun.Length; i++)
            {
                mAllJun[i].Data = Heros[i].hero_id;
            }
        }

        #endregion
        #region 将领者
        //滚动武将事件
        private void DragScrollView()
        {
            // The right limit mirrors the left one across the content width. For example, a width
            // of 1000 with leftNum -365 gives rightNum -635, so positions between -635 and -365
            // show both arrows.
            rightNum = -(mScrollView.bounds.size.x + leftNum);
            // When x is at or above leftNum only the right arrow shows, and at or below rightNum
            // only the left arrow shows.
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


        //打开head详细
        void OnClickHeadData(string type, object data)
        {
            // A null data makes this call throw rather than skip, so callers must always pass a
            // hero id.
            if (!data.Equals(null))
            {
                // ShowHeroDetail ignores an id of 0, so clicking an empty fate slot opens nothing.
                ShowHeroDetail((int)data);
            }
        }

      
        //展示武将详细
        private void ShowHeroDetail(int id)
        {
            if (id != 0)
            {
                // The popup item is built from the XmlHero record rather than the player's owned
                // hero, at level 1 and skill level 1 with isOn false, so the detail shows the
                // hero's base template.
                GeneralsItemValue fakeValue = new GeneralsItemValue();
                fakeValue.isOn = false;
                HeroValue heroValue = new HeroValue();
                XmlHero xmlHero = XmlModel.Get("XmlHero", id) as XmlHero;
                heroValue.star = xmlHero.star;
                heroValue.hero_id = xmlHero.id;
                heroValue.skill_id = xmlHero.init_skill_id;
                heroValue.level = 1;
                heroValue.status = 2;
                heroValue.skill_lv = 1;
                fakeValue.hero = heroValue;
                GeneralsHeroPopup.Show(mModel.mCurHeroItem, fakeValue, null);
            }
        }

        //下方选中武将
        void SeleteJunHeroData()
        {
            // The first toggle found on wins; if none is on, the fate rows stay as they were. An
            // empty slot yields hero id 0, and SetJunFate then clears the rows.
            if (mAllToggle[0].value == true)
            {
                SetJunFate(SetAllOnJunData()[0].hero_id);
            }
            else if (mAllToggle[1].value == true)
            {
                SetJunFate(SetAllOnJunData()[1].hero_id);
            }
            else if (mAllToggle[2].value == true)
            {
                SetJunFate(SetAllOnJunData()[2].hero_id);
            }
            else if (mAllToggle[3].value == true)
            {
                SetJunFate(SetAllOnJunData()[3].hero_id);
            }
            else if (mAllToggle[4].value == true)
            {
                SetJunFate(SetAllOnJunData()[4].hero_id);
            }
        }

        //选中上方武将//
        void ClickOnHero(GameObject go)
        {
            // Child names Hero1 to Hero5 map to slots 0 to 4; each slot's Data is cast to int, so
            // it has to be a boxed hero id.
            if (go != null)
            {
                switch (go.name)
                {
                    case "Hero1":
                        // Only the first slot also requires its toggle to be on before the detail
                        // view opens; the other slots open on any hero id above 0.
                        if ((int)mAllJun[0].Data > 0 && mAllToggle[0].value == true)
                        {
                            OpenViewDetail(0);
                        }
                        break;
                    case "Hero2":
                        if ((int)mAllJun[1].Data > 0)
                        {
                            OpenViewDetail(1);
                        }
                        break;
                    case "Hero3":
                        if ((int)mAllJun[2].Data > 0)
                        {
                            OpenViewDetail(2);
                        }
                        break;
                    case "Hero4":
                        if ((int)mAllJun[3].Data > 0)
                        {
                            OpenViewDetail(3);
                        }
                        break;
                    case "Hero5":
                        if ((int)mAllJun[4].Data > 0)
                        {
                            OpenViewDetail(4);
                        }
                        break;
                }
            }
        }

        //查看详细
        private void OpenViewDetail(int pos)
        {
            // Opens the popup on the owned collection item whose id matches slot pos; with no
            // match, nothing opens.
            for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
            {
                if ((mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id == SetAllOnJunData()[pos].hero_id)
                {
                    GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.mHeroCollection[i] as GeneralsItemValue, null);
                    break;
                }
            }
        }

        //拥有的将领组合技
        private List<string> ZuheSkill()
        {
            // For each id in mCurFormAllHero, reads that hero's two fate groups and keeps a group
            // when all its condition ids are in mCurFormAllHero. For example, condition "3|7"
            // against {3, 7, 9} counts 2 of 2 and is kept. Shared fates can appear twice in the
            // result.
            List<string> zuhe = new List<string>();
            // Cleared first so allZuHe reflects only the current hero set; with an empty set it
            // stays empty and the result is empty.
            allZuHe.Clear();
            if (mCurFormAllHero.Count >= 1)
            {
                for (int i = 0; i < mCurFormAllHero.Count; i++)
                {
                    XmlHero xmlHero = XmlModel.Get("XmlHero", mCurFormAllHero[i]) as XmlHero;
                    XmlFate xmlFate1 = XmlModel.Get("XmlFate", xmlHero.group_1_id) as XmlFate;
                    XmlFate xmlFate2 = XmlModel.Get("XmlFate", xmlHero.group_2_id) as XmlFate;
                    // A condition is a '|' separated list of hero ids, and every id must parse as
                    // an int or int.Parse throws.
                    string[] Heros1 = xmlFate1.condition.Split('|');
                    string[] Heros2 = xmlFate2.condition.Split('|');
                    // Both fate ids are recorded for the counsellor panel whether or not the fate
                    // turns out complete.
                    allZuHe.Add(xmlHero.group_1_id.ToString());
                    allZuHe.Add(xmlHero.group_2_id.ToString());
                    int num = 0;
                    for (int j = 0; j < Heros1.Length; j++)
                    {
                        for (int k = 0; k < mCurFormAllHero.Count; k++)
                        {
                            if (int.Parse(Heros1[j]) == mCurFormAllHero[k])
                            {
                                num = num + 1;
                                break;
                            }
                        }
                    }
                    // The inner break counts each condition id at most once, so num equals the
                    // length only when all of them are present.
                    if (num == Heros1.Length)
                    {
                        zuhe.Add(xmlHero.group_1_id.ToString());
                    }
                    num = 0;
                    for (int j = 0; j < Heros2.Length; j++)
                    {
                        for (int k = 0; k < mCurFormAllHero.Count; k++)
                        {
                            if (int.Parse(Heros2[j]) == mCurFormAllHero[k])
                            {
                                num = num + 1;
                                break;
                            }
                        }
                    }
                    if (num == Heros2.Length)
                    {
                        zuhe.Add(xmlHero.group_2_id.ToString());
                    }
                }
            }
            return zuhe;
        }

        //设置将领组合
        void SetJunFate(int heroId)
        {
            // A hero id of 0 or below takes the else branch, which blanks the labels and sets
            // every slot to "0|0".
            if (heroId > 0)
            {
                XmlHero xmlHero = XmlModel.Get("XmlHero", heroId) as XmlHero;
                XmlFate xmlFate1 = XmlModel.Get("XmlFate", xmlHero.group_1_id) as XmlFate;
                XmlFate xmlFate2 = XmlModel.Get("XmlFate", xmlHero.group_2_id) as XmlFate;

                // New lists on every call, so partners from the previous hero do not carry over.
                fateId1 = new List<int>();
                fateId2 = new List<int>();
                // For example, a condition "5|12|30" gives partners {12, 30}, while a condition
                // "12" gives {12}.
                string[] Heros1 = xmlFate1.condition.Split('|');
                string[] Heros2 = xmlFate2.condition.Split('|');
                // With more than one id, index 0 is skipped, so the rows list the other partners.
                // With a single id, that id is shown itself.
                if (Heros1.Length > 1)
                {
                    for (int i = 1; i < Heros1.Length; i++)
                    {
                        fateId1.Add(int.Parse(Heros1[i]));
                    }
                }
                else
                {
                    fateId1.Add(int.Parse(Heros1[0]));
                }
                if (Heros2.Length > 1)
                {
                    for (int i = 1; i < Heros2.Length; i++)
                    {
                        fateId2.Add(int.Parse(Heros2[i]));
                    }
                }
                else
                {
                    fateId2.Add(int.Parse(Heros2[0]));
                }
                mLblFateName1.text = xmlFate1.name;
                mLblFateName2.text = xmlFate2.name;
                mLblFateDesc1.text = xmlFate1.details;
                mLblFateDesc2.text = xmlFate2.details;

                // Combos whose heroes are all placed or are advisors show at full alpha, and any
                // others show at half.
                mLblFateName1.alpha = HasLight(Heros1) == true ? 1f : 0.5f; 
                mLblFateName2.alpha = HasLight(Heros2) == true ? 1f : 0.5f; 
                mLblFateDesc1.alpha = HasLight(Heros1) == true ? 1f : 0.5f; 
                mLblFateDesc2.alpha = HasLight(Heros2) == true ? 1f : 0.5f; 

                // Slots beyond the partner count get "0|0"; a partner that is neither a counsellor
                // nor placed, or is not in the collection, keeps the "0|" prefix.
                for (int i = 0; i < mFateHeros1.Length; i++)
                {
                    // Slot data is "lit|heroId", where lit is 1 when that partner is an advisor or
                    // placed. For example, "1|25" is a lit slot and "0|0" is an empty one.
                    string data = "0|";
                    if (i < fateId1.Count)
                    {
                        for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
                        {
                            GeneralsItemValue item = mGlobalModel.mHeroCollection[j] as GeneralsItemValue;
                            if (item.hero.hero_id == fateId1[i])
                            {
                                if (item.hero.is_counsellor > 0 || item.isOn == true)
                                {
                                    data = "1|";
                                    break;
                                }
                            }
                        }
                        data += fateId1[i];
                        mFateHeros1[i].Data = data;
                    }
                    else
                    {
                        mFateHeros1[i].Data = "0|" + 0;
                    }
                }
                for (int i = 0; i < mFateHeros2.Length; i++)
                {
                    string data = "0|";
                    if (i < fateId2.Count)
                    {
                        for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
                        {
                            GeneralsItemValue item = mGlobalModel.mHeroCollection[j] as GeneralsItemValue;
                            if (item.hero.hero_id == fateId2[i])
                            {
                                if (item.hero.is_counsellor > 0 || item.isOn == true)
                                {
                                    data = "1|";
                                    break;
                                }
                            }
                        }
                        data += fateId2[i];
                        mFateHeros2[i].Data = data;
                    }
                    else
                    {
                        mFateHeros2[i].Data = "0|" + 0;
                    }
                }
            }
            else
            {
                mLblFateName1.text = "";
                mLblFateName2.text = "";
                mLblFateDesc1.text = "";
                mLblFateDesc2.text = "";

                for (int i = 0; i < mFateHeros1.Length; i++)
                {
                    mFateHeros1[i].Data = "0|" + 0;
                }
                for (int i = 0; i < mFateHeros2.Length; i++)
                {
                    mFateHeros2[i].Data = "0|" + 0;
                }
            }
        }

        //将领组合是否已激活
        private bool HasLight(string[] data)
        {
            // Counts condition ids whose collection item is a counsellor or is placed, at most
            // once each. For example, "5|12" with 5 placed and 12 not owned counts 1 of 2 and
            // returns false. Unlike the fate rows, index 0 is checked here too.
            int count = 0;
            for (int j = 0; j < data.Length; j++)
            {
                for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
                {
                    GeneralsItemValue item = mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
                    if (int.Parse(data[j]) == item.hero.hero_id)
                    {
                        if (item.hero.is_counsellor > 0 || item.isOn == true)
                        {
                            count++;
                            break;
                        }
                    }
                }
            }
            if (count == (data.Length))
            {
                return true;
            }
            return false;
        }

        //下方提供上阵武将
        List<HeroValue> SetAllOnJunData()
        {
            // Copies the placed heroes in list order and pads with hero_id 0 up to five; three
            // placed heroes give three entries and two blanks. More than five are all kept.
            List<HeroValue> h = new List<HeroValue>();
            for (int i = 0; i < mGlobalModel.mAllIsOnHeroList.Count; i++)
            {
                h.Add(mGlobalModel.mAllIsOnHeroList[i].hero);
            }
            int num = h.Count;
            if (h.Count < 5)
            {
                for (int i = 0; i < 5 - num; i++)
                {
                    HeroValue hero = new HeroValue();
                    hero.hero_id = 0;
                    h.Add(hero);
                }
            }
            return h;
        }


        //军师上阵响应
        private void JuShiFormData(object data)
        {
            // A positive value plays the army sound and zero or below the button sound; null, as
            // sent by FireHeroBack, plays none.
            if (data != null)
            {
                int type = (int)data;
                if (type > 0)
                {
                    AudioManager.PlaySound("get_army");
                }
                else
                {
                    AudioManager.PlayButtonSound();
                }
            }
            List<HeroValue> isOnJuns = new List<HeroValue>();

            // Rebuilds the advisor id list from every hero flagged is_counsellor, and only then
            // refreshes the formation and combos.
            for (int i = 0; i < mGlobalModel.Heros.Count; i++)
            {
                if (mGlobalModel.Heros[i].is_counsellor > 0)
                {
                    isOnJuns.Add(mGlobalModel.Heros[i]);
                }
            }
            // junShiList is then replaced by a new list built from the counsellors found.
            junShiList.Clear();
            junShiList = getIntArray(isOnJuns);
            UpdateOnHerosData(null);
            // Passing true lets OnGetInfo play the power change animation.
            OnGetInfo(true);
            // Runs after OnGetInfo because OnGetInfo reaches ZuheSkill through SetZuHe and refills
            // allZuHe first.
            mZuHeListContent.DataProvider = SetJunShiZuhe(allZuHe);
            // Refreshes the fate rows for whichever bottom slot is toggled on, now that the lit
            // states have changed.
            SeleteJunHeroData();
        }

        //将领：用来上阵和下阵已经判断是否有军师
        List<int> getIntArray(List<HeroValue> value)
        {
            // Maps heroes to their ids in the same order; an empty list gives an empty list.
            List<int> id = new List<int>();
            for (int i = 0; i < value.Count; i++)
            {
                id.Add(value[i].hero_id);
            }
            return id;
        }
        //武将组合
        private void SetZuHe()
        {
            // The label is cleared first, so with no complete fate it stays empty and mLblJIHUO is
            // hidden.
            mLblHave.text = "";
            List<string> zuhe = new List<string>();
            zuhe = ZuheSkill();
            if (zuhe.Count > 0)
            {
                mLblJIHUO.gameObject.SetActive(true);
                mLblHave.text = deleteSame(zuhe);
            }
            else
            {
                mLblJIHUO.gameObject.SetActive(false);
            }
        }

        //删除相同的组合技名字
        private string deleteSame(List<string> list)
        {
            // Deduplicates by fate name rather than by id, so two ids sharing a name show once;
            // each name is followed by a space, giving for example "A B " for names A, B, A.
            string names = "";
            Dictionary<string, int> dic = new Dictionary<string, int>();
            for (int i = 0; i < list.Count; i++)
            {
                XmlFate fate= XmlModel.Get("XmlFate", list[i]) as XmlFate;
                if (dic.ContainsKey(fate.name) == false)
                {
                    dic.Add(fate.name,1);
                }
            }
            foreach (string fateName in dic.Keys)
            {
                names =names+ fateName+" ";
            }
            return names;
        }

        //提供选择
        private ListCollection SetJunShiZuhe(List<string> fateIds)
        {
            // Entries whose condition contains the selected hero's id (or the first hero's when
            // there is no selection) go first, in input order, followed by the rest. Repeated ids
            // in fateIds give repeated entries.
            ListCollection zuhe = new ListCollection();
            List<GeneralsJunShiZuheData> tempList = new List<GeneralsJunShiZuheData>();
            for (int i = 0; i < fateIds.Count; i++)
            {
                GeneralsJunShiZuheData value = new GeneralsJunShiZuheData();
                XmlFate fate = XmlModel.Get("XmlFate", fateIds[i]) as XmlFate;
                string[] strZuHe = fate.condition.Split('|');
                List<string> strs = new List<string>(strZuHe);
                HeroValue herov =new HeroValue();
                // The shown partner follows the same rule as SetJunFate: index 1 when there are
                // several ids, otherwise the only one.
                if (strZuHe.Length == 1)
                {
                    herov.hero_id = int.Parse(strZuHe[0]);
                }
                else
                {
                    herov.hero_id = int.Parse(strZuHe[1]);
                }
                GeneralsItemValue itemV = new GeneralsItemValue();
                itemV.hero = herov;
                value.heroValue = itemV;
                value.zuhe = fate.name;
                // The test compares strings, so it matches only when a condition token equals the
                // id's ToString text exactly.
                value.isLight = strs.Contains(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id.ToString() : mGlobalModel.selectHero.hero.hero_id.ToString());
                if (value.isLight == true)
                {
                    zuhe.Add(value);
                }
                else
                {
                    tempList.Add(value);
                }
            }
            for (int i = 0; i < tempList.Count; i++)
            {
                zuhe.Add(tempList[i]);
            }
            return zuhe;
        }

        //关闭
        void OnClickClose()
        {
            // Reverses OnClickCounsellor: the head strip and hero view come back and the
            // counsellor panel hides.
            mHeadsPanel.gameObject.SetActive(true);
            mHeroDecs.gameObject.SetActive(true);
            mCounsellorDecs.gameObject.SetActive(false);
        }

        //军师
        private void OnClickCounsellor()
        {
            AudioManager.PlayButtonSound();
            // The advisor panel opens only from player level 70; below that, a notice is shown.
            if (mGlobalModel.User.level >= 70)
            {
                mHeadsPanel.gameObject.SetActive(false);
                // The counsellor list is rebuilt each time the panel opens, so it reflects the
                // current allZuHe and selection.
                mZuHeListContent.DataProvider = SetJunShiZuhe(allZuHe);
                mHeroDecs.gameObject.SetActive(false);
                mCounsellorDecs.gameObject.SetActive(true);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_junshiopen"), null);
            }
        }


        //阵法位置//
        private void onFinishCallBack()
        {
            // An mPos value of -1 locks cell i: the collider is disabled, the sprite becomes
            // "cannot" and its number hides; other values open the cell. Index i is shared by
            // mPos, the surfaces and mAllNums.
            UIGeneralsDragDropSurface[] surface = mZhenFaGrid.GetComponentsInChildren<UIGeneralsDragDropSurface>();
            if (surface.Length > 0)
            {
                for (int i = 0; i < mGlobalModel.mPos.Count; i++)
                {
                    if (mGlobalModel.mPos[i] == -1)
                    {
                        surface[i].gameObject.GetComponent<BoxCollider>().enabled = false;
                        surface[i].gameObject.GetComponent<UISprite>().spriteName = "cannot";
                        mAllNums[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        surface[i].gameObject.GetComponent<BoxCollider>().enabled = true;
                        surface[i].gameObject.GetComponent<UISprite>().spriteName = "can";
                        mAllNums[i].gameObject.SetActive(true);
                    }
                }
            }
            // Open cells are numbered 1, 2, 3 and so on in grid order, skipping locked ones. This
            // assumes nine number sprites.
            int number = 1;
            // For example, with cells 0 and 4 locked, the other seven cells read 1 to 7 in grid
            // order.
            for (int i = 0; i < 9; i++)
            {
                if (mAllNums[i].gameObject.activeSelf)
                {
                    mAllNums[i].spriteName = number.ToString();
                    number++;
                }
            }
        }

        //阵法选择列表
        private void OnOpenFormList(GameObject go)
        {
            // The chooser reports its pick through OnClickChoose, which starts the save.
            AudioManager.PlayButtonSound();
            GeneralsChooseFormPopup.Show(OnClickChoose);
        }
        /// <summary>
        /// 保存阵法
        /// </summary>
        private void OnSaveFormList()
        {
            // Cleared on each attempt so conflicts from an earlier choice are not reused.
            isOnJunShiHero.Clear(); 
            // OnClickChoose stores the chosen formation in formationItem just before this call.
            FormationData form = (FormationData)formationItem.Data;
            List<int> AllHeroId = new List<int>();
            // Choosing the formation already in use only shows a notice.
            if (mGlobalModel.isOnFormValue.form_id != form.formation.id)
            {
                // SetFormPos returns the hero ids placed in the matching layout; if no layout
                // matches, the list stays empty and no conflict is found.
                for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
                {
                    if (form.formation.id == mGlobalModel.mFormImg[i].form_id)
                    {
                        AllHeroId = mGlobalModel.SetFormPos(mGlobalModel.mFormImg[i]);
                    }
                }

                // Advisors whose ids are placed in the target formation must come down first, so
                // the switch is held back behind a confirm prompt.
                for (int i = 0; i < AllHeroId.Count; i++)
                {
                    for (int j = 0; j < junShiList.Count; j++)
                    {
                        if (AllHeroId[i] == junShiList[j])
                        {
                            isOnJunShiHero.Add(junShiList[j]);
                        }
                    }
                }
                if (isOnJunShiHero.Count <= 0)
                {
                    form.is0n = true;
                    form.isSelecte = false;
                    formationItem.Data = form;
                    mGlobalModel.currentFormId = form.formation.id;
                    mCurFormAllHero = mGlobalModel.CurFormAllHero(form.formation.id);//得到当前阵法的所有武将
                    // Advisor ids are appended again because CurFormAllHero returns only formation
                    // heroes.
                    for (int j = 0; j < junShiList.Count; j++)
                    {
                        mCurFormAllHero.Add(junShiList[j]);
                    }

                    // The model is updated first, then the grid and the fate label are refreshed,
                    // and DoChangeForm is sent last.
                    this.mGlobalModel.UpdateFormSelected(form);
                    mBtnCounsellor.isEnabled = true;

                    UpdateGridData(form.formation.id);//更新
                    SetZuHe();
                    this.mModel.DoChangeForm(form.formation.id);
                }
                else
                {
                    // OnDownHero receives the button result of this prompt.
                    Alert.Show(XmlModel.GetLanguage("generalsHeroPopu_junTip"), null, 15, null, OnDownHero, "com_confirm", "com_cancel");
                }

            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("6_8"), null);
            }
        }

        private void OnDownHero(int type)
        {
            // 1 is the confirm button: each advisor is sent down and the switch goes ahead. Any
            // other result reopens the formation chooser.
            if (type == 1)
            {
                // RequestCounsellor with 0 is sent for each conflicting counsellor before the
                // switch is applied; unlike the direct path, UpdateGridData and SetZuHe are not
                // called here.
                for (int i = 0; i < isOnJunShiHero.Count; i++)
                {
                    mModel.RequestCounsellor(isOnJunShiHero[i], 0);
                }

                FormationData form = (FormationData)formationItem.Data;
                form.is0n = true;
                form.isSelecte = false;
                formationItem.Data = form;
                mGlobalModel.currentFormId = form.formation.id;
                this.mModel.DoChangeForm(form.formation.id);
            }
            else
            {
                GeneralsChooseFormPopup.Show(OnClickChoose);//选择弹出框
            }
        }


        //点击head,，将领者指派响应//
        void OnClickHead(string type, object data)
        {
            // Only the "clickHead" event type is handled; any other type is ignored.
            if (type == "clickHead")
            {
                AudioManager.PlaySound("switch_interface");
                GeneralsItemValue value = (GeneralsItemValue)data;
                // The counsellor list is rebuilt after UpdateSelected, and its lit test reads
                // mGlobalModel.selectHero.
                mModel.UpdateSelected(value);
                mZuHeListContent.DataProvider = SetJunShiZuhe(allZuHe);
                SetJunFate(value.hero.hero_id);
            }
        }

        //从选择中选中
        private void OnClickChoose(object data)
        {
            FormationData form = (FormationData)data;
            formationItem.Data = form;
            OnSaveFormList();
        }

        //更新阵法
        private void UpdateFormData(object data)
        {
            // The notification data has to be a boxed formation id.
            int formId = (int)data;
            UpdateGridData(formId);
        }

        /// <summary>
        /// 更新返回
        /// </summary>
        /// <param name="data"></param>
        private void OnGetInfo(object data)
        {
            // Refreshes hero flags, grid cells, cell locks and numbers, and the fate label, in
            // that order, before the optional power animation.
            UpdateOnHerosData(null);

            // The grid controller is looked up on each call; if none is found, the cells are not
            // updated.
            GeneralsGridController gridController = gameObject.GetComponentInChildren<GeneralsGridController>();
            if (gridController != null)
            {
                gridController.UpdateCell(mGlobalModel.mXmlHeroValue);
            }
            onFinishCallBack();
            SetZuHe();

            //战力刷新动画
            if (data != null && form != mGlobalModel.setAllPower())
            {
                if (mGlobalModel.setAllPower() != int.Parse(lblAllPower.text))
                {
                    string battleNum = XmlModel.GetLanguage("town_zhanBg") + " ";
                    // The delta is taken against the label text, so the label must hold a plain
                    // integer; for example, 1200 to 1350 shows "+150".
                    UIBattleLabel.Show(battleNum + ((mGlobalModel.setAllPower() - int.Parse(lblAllPower.text)) > 0 ? "+" : "") + (mGlobalModel.setAllPower() - int.Parse(lblAllPower.text)), Color.green, mHeadsPanel.transform, new Vector3(mHeadsPanel.transform.InverseTransformPoint(this.transform.position).x, mHeadsPanel.transform.InverseTransformPoint(this.transform.position).y - 100, 0));
                    // Pops the label to twice its size, then eases back over 0.7 seconds while the
                    // number counts up.
                    TweenScale tweenScale = TweenScale.Begin(lblAllPower.gameObject, 0.3f, new Vector3(2f, 2f, 2f));
                    EventDelegate.Add(tweenScale.onFinished, () =>
                    {
                        TweenScale.Begin(lblAllPower.gameObject, 0.7f, Vector3.one);
                    });
                    UITweenNumber.Begin(lblAllPower, form, mGlobalModel.setAllPower(), 1, "");
                }
                // Updated even when the label already matched, so the next change is measured from
                // the current power.
                form = mGlobalModel.setAllPower();
            }
        }


        //更新阵法
        private void UpdateGridData(int id)
        {
            // Uses the first layout with that id: it stores the positions, sets currentFormId and
            // refreshes. An unknown id changes nothing.
            for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
            {
                if (mGlobalModel.mFormImg[i].form_id == id)
                {
                    mGlobalModel.setPosData(mGlobalModel.mFormImg[i]);
                    mGlobalModel.currentFormId = mGlobalModel.mFormImg[i].form_id;
                    // OnGetInfo(null) refreshes the view without the power animation.
                    OnGetInfo(null);
                    break;
                }
            }
        }

        //打开详细//
        private void OpenHeroDetail(object data)
        {
            // Suppressed while the guide runs; otherwise opens on the selected hero or the first
            // one, with FireHeroBack as the callback.
            if (!GlobalModel.GetInstance().isInGuide)
            {
                GeneralsHeroPopup.Show(mModel.mCurHeroItem, mGlobalModel.selectHero == null ? mGlobalModel.mHeroCollection[0] as GeneralsItemValue : mGlobalModel.selectHero, null, true, FireHeroBack);
            }
        }


        //阵法界面修改
        private void UpdateFormCallBack(object data)
        {
            if (data != null)
            {
                // A value of 1 plays the army sound, and any other value plays the button sound.
                int form = (int)data;
                // This local form shadows the field of the same name, so the stored power total is
                // not touched here.
                if (form == 1)
                {
                    AudioManager.PlaySound("get_army");
                }
                else
                {
                    AudioManager.PlayButtonSound();
                }
            }
            // UpdateGridData refreshes without animation, and the OnGetInfo(true) that follows is
            // the call that animates a power change.
            UpdateGridData(mGlobalModel.currentFormId);
            OnGetInfo(true);
            // Points the fate rows at the selected hero, or at the first collection hero when
            // nothing is selected.
            SetJunFate(mGlobalModel.selectHero == null ? (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id : mGlobalModel.selectHero.hero.hero_id);
        }

        //alert取消回调
        private void ChangeFormBack(object data)
        {

            // Refreshes the hero flags and then the whole view with the power animation allowed.
            UpdateOnHerosData(null);
            OnGetInfo(true);
        }

        //武将详细回调显示isOn武将和军师
        private void FireHeroBack(object data)
        {
            // Passes null to both calls, so no sound plays; the formation is refreshed first, then
            // the counsellor list and fate rows.
            UpdateFormCallBack(null);
            JuShiFormData(null);
        }
        #endregion
        /// <summary>
        /// Every observer added in Start is removed here, so a destroyed screen gets no more model
        /// callbacks.
        /// </summary>
        protected override void OnDestroy()
        {

            // If Start never ran, both models are still null and nothing is removed.
            if (mGlobalModel != null)
            {
                mGlobalModel.RemoveObserver("GetInfo", OnGetInfo);
                mGlobalModel.RemoveObserver("NotCurForm", UpdateFormData);
                mGlobalModel.RemoveObserver("updateHeroJunShi", UpdateOnHerosData);
            }
            if (mModel != null)
            {
                mModel.RemoveObserver("JunshiOn", JuShiFormData);
                mModel.RemoveObserver("UpdateFrame", UpdateFormCallBack);
                mModel.RemoveObserver("ChangeFormCallBack", ChangeFormBack);
                mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
            }
        }
    }
}
