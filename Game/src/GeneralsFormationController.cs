/*
 * Drives a formation-editing screen. Start wires the view, registers observers on two shared
 * models, binds a scrolling head list to the global hero collection and marks which heroes sit in
 * the current formation. Model notifications for form changes, counsellor changes and info
 * refreshes lead back into UpdateOnHerosData and OnGetInfo. Those recompute each hero's
 * on-formation flags, the enabled grid cells and the total-power label. Choosing a formation from
 * the popup refreshes the grid, then OnSaveFormList either requests the switch or first asks to
 * remove counsellors whose ids sit in the new layout's positions. OnDestroy removes every observer
 * added in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneralsFormationController : Script
{
    /// <summary>
    /// Screen model: supplies the preselected hero id and value, the current hero item for popups,
    /// and the form-change and counsellor requests.
    /// </summary>
    private GeneralsModel mModel;
    /// <summary>
    /// Shared model holding the hero collection, the on-formation list, position data and power
    /// totals that every refresh reads and mutates.
    /// </summary>
    private GlobalModel mGlobalModel;

    private UIListScrollView mScrollView;

    private UIListContent mListContent;

    private UIListContent mZuHeListContent;

    private UIButton mBtnCounsellor;

    private UIButton mBtnOpenFormList;

    /// <summary>
    /// Number sprites under the grid. onFinishCallBack indexes them in parallel with the drag
    /// surfaces and the model's position list, and assumes at least nine.
    /// </summary>
    private UISprite[] mAllNums;

    private UILabel mLblHave;

    private UILabel mLblJIHUO;

    private UILabel lblAllPower;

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
    /// Ids of heroes whose is_counsellor is above zero; they are appended onto mCurFormAllHero so
    /// counsellors count as present in fate checks.
    /// </summary>
    private List<int> junShiList;

    /// <summary>
    /// Counsellor ids found among the positions of the formation being switched to; filled by
    /// OnSaveFormList and read by OnDownHero after the alert.
    /// </summary>
    private List<int> isOnJunShiHero;

    /// <summary>
    /// Fate group ids as strings, two per hero, added only by ZuheSkill and passed to SetJunShiZuhe
    /// for the counsellor panel list.
    /// </summary>
    private List <string> allZuHe;

    /// <summary>
    /// Hero ids taken from the fate conditions of the hero shown by SetJunFate, without the first
    /// entry when a condition has several.
    /// </summary>
    private List<int> fateId1;
    private List<int> fateId2;


    /// <summary>
    /// Hero ids placed in the current formation plus every counsellor id; rebuilt by
    /// UpdateOnHerosData and OnClickChoose.
    /// </summary>
    private List<int> mCurFormAllHero;

    /// <summary>
    /// Total power last shown; ChangePowerLabel compares against it to decide whether to animate,
    /// then overwrites it.
    /// </summary>
    private int form;

    private UIGrid mJunGrid;

    private UIGrid mFate1;

    private UIGrid mFate2;

    private UIToggle[] mAllToggle;

    private UIGeneralsFormationItemRenderer formationItem;

    /// <summary>
    /// Counsellor panel slots; each gets a hero id from SetAllOnJunData, 0 for an empty slot.
    /// </summary>
    private UIHeroItemRenderer[] mAllJun;

    private UIGeneralsJunHeroItemRenderer[] mFateHeros1;
    private UIGeneralsJunHeroItemRenderer[] mFateHeros2;

    private UISprite mSpLeft;

    private UISprite mSpRight;

    /// <summary>
    /// Scroll thresholds for the arrow sprites: leftNum is fixed in Start, rightNum is derived from
    /// the scroll bounds each time scrolling stops.
    /// </summary>
    private float leftNum;

    private float rightNum;

    protected override void Start()
    {
        base.Start();
        // Observers are added before any lookup so notifications reach this screen; each pair is
        // removed again in OnDestroy.
        mGlobalModel = ModelManager.GetModel <GlobalModel> ();
        mGlobalModel.AddObserver("GetInfo", OnGetInfo);
        mGlobalModel.AddObserver("NotCurForm", UpdateFormData);

        mGlobalModel.AddObserver("updateHeroJunShi", UpdateOnHerosData);

        mModel = ModelManager.GetModel<GeneralsModel> ();
        mModel.AddObserver("JunshiOn", JuShiFormData);
        mModel.AddObserver("UpdateFrame", UpdateFormCallBack);
        mModel.AddObserver("ChangeFormCallBack", ChangeFormBack);
        mModel.AddObserver("OpenHeroDetail", OpenHeroDetail);

        // The formation box is seeded with the currently selected formation; OnSaveFormList and
        // OnDownHero later cast its Data back to FormationData.
        formationItem = UnityHelper.Get<UIGeneralsFormationItemRenderer>(transform, "heroDecs/ZhenFaView/FormationBox/GeneralsFormationItemRenderer");
        formationItem.Data = mGlobalModel.formationSelect;
        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "HeadPanel/ScrollView");
        // Arrow visibility is recalculated only when scrolling stops, not on every drag frame.
        mScrollView.onStoppedMoving = DragScrollView;
        leftNum = -365;
        mListContent = UnityHelper.Get<UIListContent>(mScrollView, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
        mListContent.eventHandler = OnClickHead;
        // One pass resolves the preselected hero id to its collection entry and clears isTraning
        // on every entry before the list binds. If the id is 0 or not found,
        // formationSelectedHeroValue keeps its previous value.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            if (mModel.formationSelectedHeroId > 0 &&
                mModel.formationSelectedHeroId == (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id)
            {
                mModel.formationSelectedHeroValue = mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
            }
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isTraning = false;
        }
        mListContent.DataProvider = mGlobalModel.mHeroCollection;
        mListContent.InvalidAnimateNow();
        mGrid = UnityHelper.GetObject(transform, "heroDecs/ZhenFaView/allNums");
        // GetComponentsInChildren returns children in hierarchy order, so sprite i lines up with
        // drag surface i and mPos[i] in onFinishCallBack.
        mAllNums = mGrid.gameObject.GetComponentsInChildren<UISprite>();
        mZuHeListContent = UnityHelper.Get<UIListContent>(transform, "counsellorDecs/right/ZuHeScrollView/ListContent");
        mZuHeListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralsJunShiZuHeItemRender", "Generals");
        junShiList = new List<int>();
        isOnJunShiHero = new List<int>();
        mZhenFaGrid = UnityHelper.GetObject(transform, "heroDecs/ZhenFaView/Grid");
        mJunGrid = UnityHelper.Get<UIGrid>(transform, "counsellorDecs/right/tabMenu");
        mAllJun = mJunGrid.gameObject.GetComponentsInChildren<UIHeroItemRenderer>(true);
        mAllToggle = mJunGrid.gameObject.GetComponentsInChildren<UIToggle>(true);
        mFate1 = UnityHelper.Get<UIGrid>(transform, "counsellorDecs/buttom/Fate1");
        mFateHeros1 = mFate1.gameObject.GetComponentsInChildren<UIGeneralsJunHeroItemRenderer>(true);
        mFate2 = UnityHelper.Get<UIGrid>(transform, "counsellorDecs/buttom/Fate2");
        mFateHeros2 = mFate2.gameObject.GetComponentsInChildren<UIGeneralsJunHeroItemRenderer>(true);
        for (int i = 0; i < mAllToggle.Length; i++)
        {
            EventDelegate.Add(mAllToggle[i].onChange, SeleteJunHeroData);
        }
        // Both fate rows are walked using the first row's length, so the second row needs at least
        // as many renderers.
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
        mLblJIHUO.text =XmlModel.GetLanguage("generalsHeroPopu_jihuos").Replace("\\n", "\n");

        mLblZhan = UnityHelper.GetLabel(transform, "heroDecs/ZhenFaView/FormationBox/AllPowerLbel");
        mLblZhan.text = XmlModel.GetLanguage("generalsHeroPopu_allMax");
        lblAllPower = UnityHelper.GetLabel(transform, "heroDecs/ZhenFaView/FormationBox/AllPower");
        // form records the starting total, so the first ChangePowerLabel animates only if the
        // total has changed since the screen opened.
        lblAllPower.text = mGlobalModel.setAllPower().ToString();
        form = mGlobalModel.setAllPower();
        mLblJunTitle = UnityHelper.GetLabel(transform, "counsellorDecs/Title/Label");
        mLblJunShiTitle = UnityHelper.GetLabel(transform, "counsellorDecs/left/title/Label");
        mLblJunShiTitle.text = mLblJunTitle.text = XmlModel.GetLanguage("generalsHeroPopu_junshi"); 
        mHeroDecs = UnityHelper.GetObject(transform, "heroDecs");
        mCounsellorDecs = UnityHelper.GetObject(transform, "counsellorDecs");
        mHeadsPanel = UnityHelper.GetObject(transform, "HeadPanel");
        mBtnClose = UnityHelper.GetButton(mCounsellorDecs, "close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mBtnCounsellor = UnityHelper.GetButton(transform, "heroDecs/ZhenFaView/FormationBox/JuShi");
        EventDelegate.Add(mBtnCounsellor.onClick, OnClickCounsellor);
        UnityHelper.GetLabel(mBtnCounsellor, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_junshi");
        // Disables grid cells whose position is -1 and numbers the rest before any hero data is
        // applied.
        onFinishCallBack();
        mBtnOpenFormList = UnityHelper.GetButton(transform, "heroDecs/ZhenFaView/FormationBox/BtnOpen");
        UIEventListener.Get(mBtnOpenFormList.gameObject).onClick = OnOpenFormList;
        // junShiList must be filled before UpdateOnHerosData, which appends it to mCurFormAllHero;
        // it replaces the empty list created above.
        junShiList = getIntArray(mGlobalModel.JunshiList);
        UpdateOnHerosData(null);
        // Starts empty; only ZuheSkill adds to it, while the counsellor handlers pass it to
        // SetJunShiZuhe.
        allZuHe = new List<string>();
        SetZuHe();
        // A selection carried over from elsewhere is cleared and written back so no head starts
        // highlighted; otherwise the first entry loses its selected flag. The else branch reads
        // entry 0, so the collection must not be empty.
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
                mGlobalModel.mHeroCollection.UpdateItem((mGlobalModel.mHeroCollection[0] as GeneralsItemValue));
            }
        }

        mSpLeft = UnityHelper.GetSprite(transform, "HeadPanel/left");
        mSpRight = UnityHelper.GetSprite(transform, "HeadPanel/right");
        mSpLeft.gameObject.SetActive(false);
        // The right arrow starts visible when data items are at least as many as child renderers;
        // the left arrow starts hidden at the initial position.
        mSpRight.gameObject.SetActive(mListContent.DataProvider.Count >= mListContent.childrenCount);


        //Guide
        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenFrame", null);
        }
        // Replays a head click for the preselected hero so the model selection and counsellor fate
        // list match it.
        if(mModel.formationSelectedHeroId>0)
        {
            OnClickHead("clickHead", mModel.formationSelectedHeroValue);
        }
    }
    

    /// <summary>
    /// Recomputes which heroes are on the current formation and refreshes the counsellor slots;
    /// called from Start, observers and OnGetInfo.
    /// </summary>
    private void UpdateOnHerosData(object data)
    {
        // Starts from the ids the global model lists for the active form, then appends the
        // counsellor ids.
        mCurFormAllHero = mGlobalModel.CurFormAllHero(mGlobalModel.isOnFormValue.form_id);

        for (int i = 0; i < junShiList.Count; i++)
        {
            mCurFormAllHero.Add(junShiList[i]);
        }
        // Each entry is reset to off, then set on only if its id is in mCurFormAllHero and it is
        // not a counsellor, so counsellors never get isOn here. UpdateItem runs on every entry,
        // changed or not.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
        {
            GeneralsItemValue value = mGlobalModel.mHeroCollection[i] as GeneralsItemValue;
            value.isOn = false;
            value.isDrag = true;
            mGlobalModel.mHeroCollection.UpdateItem(value);
            for (int j = 0; j < mCurFormAllHero.Count; j++)
            {
                if (value.hero.hero_id == mCurFormAllHero[j] && value.hero.is_counsellor <= 0)
                {
                    value.isOn = true;
                    value.isDrag = true;
                    mGlobalModel.mHeroCollection.UpdateItem(value);
                    break;
                }
            }
        }

        // Walks backwards so a removal does not shift entries not yet visited; entries whose isOn
        // is false are dropped from the shared list.
        for (int i = mGlobalModel.mAllIsOnHeroList.Count - 1; i >= 0; i--)
        {
            if (!mGlobalModel.mAllIsOnHeroList[i].isOn)
            {
                mGlobalModel.mAllIsOnHeroList.Remove(mGlobalModel.mAllIsOnHeroList[i]);
            }
        }
        // SetAllOnJunData pads to at least five heroes, so slots 0 to 4 are in range; heroes
        // beyond the slot count get no slot.
        List<HeroValue> allOnJun = SetAllOnJunData();
        for (int i = 0; i < mAllJun.Length; i++)
        {
            mAllJun[i].Data = allOnJun[i].hero_id;
        }
    }

    /// <summary>
    /// Compares the scroll view's x with both thresholds. Example: bounds width 1000 gives rightNum
    /// = -(1000 + -365) = -635. An x of -500 shows both arrows, -700 shows only the left one, and
    /// -300 shows only the right one.
    /// </summary>
    private void DragScrollView()
    {
        
        rightNum = -(mScrollView.bounds.size.x + leftNum);
        if (mScrollView.transform.localPosition.x > rightNum &&
            mScrollView.transform.localPosition.x < leftNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(true);
        }
        else if (mScrollView.transform.localPosition.x <= rightNum)
        {
            mSpLeft.gameObject.SetActive(true);
            mSpRight.gameObject.SetActive(false);
        }
        else if (mScrollView.transform.localPosition.x >=leftNum)
        {
            mSpLeft.gameObject.SetActive(false);
            mSpRight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Handler for the fate row renderers; a non-null payload is unboxed as an int hero id, so any
    /// other payload type throws.
    /// </summary>
    private void OnClickHeadData(string type,object data)
    {
        if(data!=null)
        {
            ShowHeroDetail((int) data);
        }
    }

    /// <summary>
    /// 显示武将详细
    /// </summary>
    /// <param name="id"></param>
    private void ShowHeroDetail(int id)
    {
        // Builds a display-only entry from static hero data: level 1, skill level 1, NOTSTART
        // status, not on formation and not selected. Id 0, used by empty slots, shows nothing.
        if (id != 0)
        {
            GeneralsItemValue value = new GeneralsItemValue();
            value.isOn = false;
            value.isSelected = false;
            HeroValue item = new HeroValue();
            XmlHero xmlHero = XmlModel.Get<XmlHero>(id);
            item.star = xmlHero.star;
            item.hero_id = xmlHero.id;
            item.skill_id = xmlHero.init_skill_id;
            item.level = 1;
            item.status = (int)HeroEnum.HEROSTATE.NOTSTART;
            item.skill_lv = 1;
            value.hero = item;
            GeneralsHeroPopup.Show(mModel.mCurHeroItem, value, null, false, null, false);
        }
    }

    private void SeleteJunHeroData()
    {
    }

    /// <summary>
    /// Maps slot objects Hero1 to Hero5 onto indices 0 to 4 and opens details only when the slot
    /// holds an id above 0; Hero1 also needs its toggle on. Other names are ignored.
    /// </summary>
    private void ClickOnHero(GameObject go)
    {
        if(go!=null)
        {
            switch (go.name)
            {
                case "Hero1":
                    if ((int)mAllJun[0].Data > 0 && mAllToggle[0].value)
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
                    if ((int)mAllJun[4].Data >0 )
                    {
                        OpenViewDetail(4);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Finds the collection entry for the counsellor at slot pos and opens its popup.
    /// SetAllOnJunData is rebuilt on every comparison, and nothing opens if no entry matches.
    /// </summary>
    private void OpenViewDetail(int pos)
    {
        for (int i=0;i<mGlobalModel.mHeroCollection.Count;i++)
        {
            if((mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.hero_id== SetAllOnJunData()[pos].hero_id)
            {
                GeneralsHeroPopup.Show(mModel.mCurHeroItem, (mGlobalModel.mHeroCollection[i] as GeneralsItemValue), null, false, null, false);
                break;
            }
        }
    }

    /// <summary>
    /// 计算当前阵法已上阵武将的羁绊
    /// </summary>
    /// <returns></returns>
    private List<string> ZuheSkill()
    {
        // For each hero in mCurFormAllHero, both fate group ids go into allZuHe, and an id is
        // returned when every hero in its condition is present. Example: condition "101|205" with
        // both ids present gives num 2 = length 2 and is returned; with only 101 present num is 1
        // and it is skipped.
        List<string> zuhe = new List<string>();
        // Cleared first so allZuHe reflects only this call; groups shared by several heroes appear
        // once per hero.
        allZuHe.Clear();
        // An empty mCurFormAllHero yields an empty result and leaves allZuHe empty.
        if (mCurFormAllHero.Count >= 1)
        {
            for (int i = 0; i < mCurFormAllHero.Count; i++)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(mCurFormAllHero[i]);
                XmlFate xmlFate1 = XmlModel.Get<XmlFate>(xmlHero.group_1_id);
                XmlFate xmlFate2 = XmlModel.Get<XmlFate>(xmlHero.group_2_id);
                string[] Heros1 = xmlFate1.condition.Split('|');
                string[] Heros2 = xmlFate2.condition.Split('|');
                allZuHe.Add(xmlHero.group_1_id.ToString());
                allZuHe.Add(xmlHero.group_2_id.ToString());

                int num = 0;
                for (int j = 0; j < Heros1.Length; j++)
                {
                    for (int k = 0; k < mCurFormAllHero.Count; k++)
                    {

                        // Each condition entry must parse as an int; a non-numeric entry makes
                        // int.Parse throw FormatException.
                        if (int.Parse(Heros1[j]) == mCurFormAllHero[k])
                        {
                            num++;
                            break;
                        }

                    }
                }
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
                            num++;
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

    /// <summary>
    /// 设置相关羁绊
    /// </summary>
    private void SetJunFate(int heroId)
    {
        // A positive id fills both fate rows for that hero; 0 or below blanks the names and
        // descriptions and sets every renderer to "0|0".
        if (heroId > 0)
        {
            XmlHero xmlValue = XmlModel.Get<XmlHero>(heroId);
            XmlFate xmlFate1 = XmlModel.Get<XmlFate>(xmlValue.group_1_id);
            XmlFate xmlFate2 = XmlModel.Get<XmlFate>(xmlValue.group_2_id);
            fateId1 = new List<int>();
            fateId2 = new List<int>();
            string[] Heros1 = xmlFate1.condition.Split('|');
            string[] Heros2 = xmlFate2.condition.Split('|');
            // A condition with several entries skips the first and lists the rest; a single entry
            // is listed as is. Example: "101|205|330" yields 205 and 330.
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
            // Full alpha when HasLight finds every condition hero lit, 0.8 otherwise; a fate's
            // name and description share the value.
            mLblFateName1.alpha = !HasLight(Heros1) ? 0.8f : 1f;
            mLblFateName2.alpha = !HasLight(Heros2) ? 0.8f : 1f;
            mLblFateDesc1.alpha = !HasLight(Heros1) ? 0.8f : 1f;
            mLblFateDesc2.alpha = !HasLight(Heros2) ? 0.8f : 1f;
            for (int i = 0; i < mFateHeros1.Length; i++)
            {
                // Each renderer gets "flag|id": flag 1 when a collection entry with that id is a
                // counsellor or on formation, else 0, e.g. "1|205". Renderers past the list length
                // get "0|0".
                string data = "0|";
                if (i < fateId1.Count)
                {
                    for (int j =0;j<mGlobalModel.mHeroCollection.Count;j++)
                    {
                       
                        GeneralsItemValue value = mGlobalModel.mHeroCollection[j] as GeneralsItemValue;
                        if(value.hero.hero_id== fateId1[i])
                        {
                            if (value.hero.is_counsellor > 0 || value.isOn)
                            {
                                data = "1|";
                                break;
                            }
                        }
                    }
                    data = data + fateId1[i];
                    mFateHeros1[i].Data = data;
                }
                else
                {
                    mFateHeros1[i].Data = "0|0";
                }
            }

            for (int i = 0; i < mFateHeros2.Length; i++)
            {
                string data = "0|";
                if (i < fateId2.Count)
                {
                    for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
                    {

                        GeneralsItemValue value = mGlobalModel.mHeroCollection[j] as GeneralsItemValue;
                        if (value.hero.hero_id == fateId2[i])
                        {
                            if (value.hero.is_counsellor > 0 || value.isOn)
                            {
                                data = "1|";
                                break;
                            }
                        }
                    }
                    data = data + fateId2[i];
                    mFateHeros2[i].Data = data;
                }
                else
                {
                    mFateHeros2[i].Data = "0|0";
                }
            }
        }
        else
        {
            
                 mLblFateName1.text = string.Empty;
                 mLblFateName2.text = string.Empty;
                 mLblFateDesc1.text = string.Empty;
                 mLblFateDesc2.text = string.Empty;
                 for (int i = 0; i < mFateHeros1.Length; i++)
                 {
                     mFateHeros1[i].Data = "0|0";
                 }
                 for (int i = 0; i < mFateHeros2.Length; i++)
                 {
                     mFateHeros2[i].Data = "0|0";
                 }
        }
        
        
    }

    //检查是否有亮着的武将
    private   bool  HasLight(string [] data)
    {
        // Counts condition ids that match a collection entry which is a counsellor or isOn, and
        // returns true only when every id counted. An id absent from the collection makes the
        // result false.
        int count = 0;
        for (int i = 0;i<data.Length;i++)
        {
            for (int j = 0; j < mGlobalModel.mHeroCollection.Count; j++)
            {

                GeneralsItemValue value = mGlobalModel.mHeroCollection[j] as GeneralsItemValue;
                if (int.Parse(data[i]) == value.hero.hero_id)
                {
                    if (value.hero.is_counsellor > 0 || value.isOn)
                    {
                        count++;
                        break;
                    }
                }
            }
        }
        if(count==data.Length)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 获取所有上阵军师
    /// </summary>
    /// <returns></returns>
    private List<HeroValue> SetAllOnJunData()
    {
        // Copies heroes from mAllIsOnHeroList and pads with id-0 placeholders up to five. Example:
        // two entries give two heroes plus three zeros; six entries give six with no padding.
        List<HeroValue> data = new List<HeroValue>();
        for (int i = 0; i < mGlobalModel.mAllIsOnHeroList.Count; i++)
        {
            data.Add(mGlobalModel.mAllIsOnHeroList[i].hero);
        }
        // The count is captured before padding because data.Count grows inside the loop.
        int count = data.Count;
        if (data.Count < 5)
        {
            for (int i = 0; i < 5 - count; i++)
            {
                HeroValue value = new HeroValue();
                value.hero_id = 0;
                data.Add(value);
            }
        }
        
        return data;
    }

    /// <summary>
    /// A positive int payload plays the army sound, zero or below the button sound, and null none.
    /// It then rebuilds junShiList from every hero with is_counsellor above zero and refreshes
    /// flags, grid, power and fate list.
    /// </summary>
    private void JuShiFormData(object data)  //加入阵型
    {
        if (data != null)
        {
            int result = (int)data;
            if (result > 0)
            {
                AudioManager.PlaySound("get_army");
            }
            else
            {
                AudioManager.PlayButtonSound();
            }
        }
        
        List<HeroValue> shiList = new List<HeroValue>();
        for (int i = 0; i < mGlobalModel.Heros.Count; i++)
        {
            if (mGlobalModel.Heros[i].is_counsellor > 0 )
            {
                shiList.Add(mGlobalModel.Heros[i]);
            }
        }
        junShiList.Clear();
        junShiList = getIntArray(shiList);
        UpdateOnHerosData(null);
        // OnGetInfo runs UpdateOnHerosData again, so hero flags are recomputed twice per call.
        OnGetInfo(true);
        mZuHeListContent.DataProvider = SetJunShiZuhe(allZuHe);
    }

    /// <summary>
    /// Maps heroes to their ids in the same order; an empty input gives an empty list.
    /// </summary>
    private List<int> getIntArray(List<HeroValue> value)
    {
        List<int> allId = new List<int>();
        for (int i = 0; i < value.Count; i++)
        {
            allId.Add(value[i].hero_id);
        }
        return allId;
    }
    /// <summary>
    /// Blanks the activated label and hides its background label.
    /// </summary>
    private  void SetZuHe()
    {

       mLblHave.text = string.Empty;
       mLblJIHUO.gameObject.SetActive(false);
    }
    /// <summary>
    /// 去除重复羁绊
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private string deleteSame(List<string> list)
    {
        // Looks up each fate id, keeps the first occurrence of each fate name and joins the names,
        // each followed by a space. Example: ids named A, B, A give "A B ". Dictionary enumeration
        // decides the order.
        string names = string.Empty;
        Dictionary<string, int> result = new Dictionary<string, int>();
        for (int i = 0; i < list.Count; i++)
        {
            XmlFate xmlFate = XmlModel.Get<XmlFate>(list[i]);
            if(result.ContainsKey(xmlFate.name))
            {
                continue;
            }
            result.Add(xmlFate.name, 1);
        }

        foreach (string fateName in result.Keys)
        {
            names = names + fateName + " ";
        }
        return names;
    }

    /// <summary>
    /// 显示军师组合
    /// </summary>
    private ListCollection SetJunShiZuhe(List<string> fateIds)
    {
        // One row per fate id shows the condition's second hero, or its only hero, and the fate
        // name. Rows whose condition includes the selected hero, or the first entry when none is
        // selected, are lit and come first; the rest follow in input order.
        ListCollection result = new ListCollection();
        List<GeneralsJunShiZuheData> list = new List<GeneralsJunShiZuheData>();
        for (int i = 0; i < fateIds.Count; i++)
        {
            GeneralsJunShiZuheData data = new GeneralsJunShiZuheData();
            XmlFate xmlFate = XmlModel.Get<XmlFate>(fateIds[i]);
            string[] Heros = xmlFate.condition.Split('|');
            List<string> strs = new List<string>(Heros);
            HeroValue value = new HeroValue();
            if (Heros.Length == 1)
            {
                value.hero_id = int.Parse(Heros[0]);
            }
            else
            {
                value.hero_id = int.Parse(Heros[1]);
            }
            GeneralsItemValue item = new GeneralsItemValue();
            item.hero = value;
            data.heroValue = item;
            data.zuhe = xmlFate.name;
            // The match compares the hero id's string form with the split condition entries.
            data.isLight = strs.Contains((mGlobalModel.selectHero!=null? mGlobalModel.selectHero: mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id.ToString());
           
            if(data.isLight)
            {
                result.Add(data);
            }
            else
            {
                list.Add(data);
            }
            
        }

        for (int i = 0; i < list.Count; i++)
        {
            result.Add(list[i]);
        }

        return result;
    }
    /// <summary>
    /// Returns from the counsellor panel to the head list and formation view, then plays any power
    /// change that OnGetInfo held back while the panel was open.
    /// </summary>
    private void OnClickClose()
    {
        mHeadsPanel.gameObject.SetActive(true);
        mHeroDecs.gameObject.SetActive(true);
        mCounsellorDecs.gameObject.SetActive(false);
        ChangePowerLabel();
    }
    private  void OnClickCounsellor()
    {
        AudioManager.PlayButtonSound();
        // Below level 70 an alert is shown instead; otherwise the fate list is rebuilt on every
        // open.
        if (mGlobalModel.User.level >= 70)
        {
            mHeadsPanel.gameObject.SetActive(false);
            mZuHeListContent.DataProvider = SetJunShiZuhe(allZuHe);
            mHeroDecs.gameObject.SetActive(false);
            mCounsellorDecs.gameObject.SetActive(true);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("generalsHeroPopu_junshiopen"));
        }
    }

    /// <summary>
    /// Cells whose mPos value is -1 lose their collider, get the "cannot" sprite and hide their
    /// number; other cells are re-enabled with the "can" sprite.
    /// </summary>
    private void onFinishCallBack()
    {
        UIGeneralsDragDropSurface[] drageSurfaces = mZhenFaGrid.GetComponentsInChildren<UIGeneralsDragDropSurface>();
        if (drageSurfaces.Length > 0)
        {
            // Surfaces and number sprites are indexed by mPos index, so both need at least
            // mPos.Count entries.
            for (int i = 0; i < mGlobalModel.mPos.Count; i++)
            {
                if (mGlobalModel.mPos[i] == -1)
                {
                    drageSurfaces[i].gameObject.GetComponent<BoxCollider>().enabled = false;
                    drageSurfaces[i].gameObject.GetComponent<UISprite>().spriteName = "cannot";
                    mAllNums[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    drageSurfaces[i].gameObject.GetComponent<BoxCollider>().enabled = true;
                    drageSurfaces[i].gameObject.GetComponent<UISprite>().spriteName = "can";
                    mAllNums[i].gameObject.SetActive(true);
                }
            }
        }
        int number = 1;
        // Visible numbers are renumbered in grid order. Example: mPos -1 at indices 0 and 4 gives
        // cells 1, 2, 3, 5, 6, 7, 8 the numbers 1 to 7. If no surfaces were found, the previous
        // active states are kept.
        for(int i=0;i<9;i++)
        {
            if(mAllNums[i].gameObject.activeSelf)
            {
                mAllNums[i].spriteName = number.ToString();
                number++;
            }
        }
    }

    /// <summary>
    /// 打开阵法列表
    /// </summary>
    /// <param name="go"></param>
    private void OnOpenFormList(GameObject go)
    {
        AudioManager.PlayButtonSound();
        GeneralsChooseFormPopup.Show(OnClickChoose);
    }

    /// <summary>
    /// 发送阵法数据
    /// </summary>
    private void OnSaveFormList()
    {
        // Tries to switch to the formation in the formation box; choosing the active formation
        // shows a message instead.
        isOnJunShiHero.Clear();
        FormationData data = (FormationData)formationItem.Data;
        List<int> allFormPos = new List<int>();
        if (mGlobalModel.isOnFormValue.form_id != data.formation.id)
        {
            // Positions come from the last mFormImg entry with a matching id; no match leaves
            // allFormPos empty, so nothing conflicts.
            for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
            {
                if (data.formation.id == mGlobalModel.mFormImg[i].form_id)
                {
                    allFormPos = mGlobalModel.SetFormPos(mGlobalModel.mFormImg[i]);
                }
            }

            // Any counsellor id that appears in the new layout's positions is a conflict.
            for (int i = 0; i < allFormPos.Count; i++)
            {
                for (int j = 0; j < junShiList.Count; j++)
                {
                    if (allFormPos[i] == junShiList[j])
                    {
                        isOnJunShiHero.Add(junShiList[j]);

                    }
                }
            }


            // With no conflict the item is marked on and unselected, currentFormId is set and the
            // change requested. Otherwise an alert runs OnDownHero, which does the same after
            // removing the counsellors.
            if (isOnJunShiHero.Count <= 0)
            {
                data.is0n = true;
                data.isSelecte = false;
                formationItem.Data = data;
                mGlobalModel.currentFormId = data.formation.id;
                mModel.DoChangeForm(data.formation.id);
            }
            else
            {
                Alert.Show(XmlModel.GetLanguage("generalsHeroPopu_junTip"),null, 15,null,OnDownHero);
            }
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("6_8"));
        }
    }

    /// <summary>
    /// Only type 1 from the alert proceeds: each conflicting counsellor gets RequestCounsellor with
    /// 0 before DoChangeForm.
    /// </summary>
    private void OnDownHero(int type)
    {
        if (type == 1)
        {
            for (int i = 0; i < isOnJunShiHero.Count; i++)
            {
                mModel.RequestCounsellor(isOnJunShiHero[i], 0);
            }
            FormationData data = (FormationData)formationItem.Data;
            data.is0n = true;
            data.isSelecte = false;
            formationItem.Data = data;
            mGlobalModel.currentFormId = data.formation.id;
            mModel.DoChangeForm(data.formation.id);
        }
    }
    /// <summary>
    /// Only "clickHead" events are handled; the payload is cast straight to GeneralsItemValue, and
    /// the fate list is rebuilt after the selection update.
    /// </summary>
    private void OnClickHead(string type,object data)
    {
        if (type == "clickHead")
        {
            AudioManager.PlaySound("switch_interface");
            GeneralsItemValue value = (GeneralsItemValue)data;
            mModel.UpdateSelected(value);
            mZuHeListContent.DataProvider = SetJunShiZuhe(allZuHe);
        }
    }

    /// <summary>
    /// Popup callback: shows the chosen formation, refreshes the grid, rebuilds mCurFormAllHero for
    /// it with the counsellors, then attempts the switch in OnSaveFormList.
    /// </summary>
    private void OnClickChoose(object data)
    {
        FormationData fdata = (FormationData)data;
        formationItem.Data = fdata;
        mGlobalModel.UpdateFormSelected(fdata);
        mBtnCounsellor.isEnabled = true;
        UpdateGridData(fdata.formation.id);
        mCurFormAllHero = mGlobalModel.CurFormAllHero(fdata.formation.id);
        for (int i = 0; i < junShiList.Count; i++)
        {
            mCurFormAllHero.Add(junShiList[i]);
        }
        OnSaveFormList();
    }
    /// <summary>            
    /// 界面数据显示
    /// </summary>
    private void UpdateFormData(object data)
    {
        // The payload must be a boxed int form id.
        int id = (int)data;
        UpdateGridData(id);
    }

    
    /// <summary>
    /// Central refresh: hero flags, grid cells from mXmlHeroValue, cell enabling and, while the
    /// counsellor panel is hidden, the power label.
    /// </summary>
    private void OnGetInfo(object data)
    {
        ResultFormListValue result = data as ResultFormListValue;
        UpdateOnHerosData(null);
        GeneralsGridController gridController = GetComponentInChildren<GeneralsGridController>();
        if (gridController != null)
        {
            gridController.UpdateCell(mGlobalModel.mXmlHeroValue);
        }
        onFinishCallBack();
        // While the counsellor panel is open the power animation waits; OnClickClose runs it on
        // return.
        if(!mCounsellorDecs.activeSelf)
        {
            ChangePowerLabel();
        }
    }

    /// <summary>
    /// Acts only when the total differs from form. Example: form and label 1200, new total 1350
    /// shows floating "+150" 100 units below this object's position in head panel space. The label
    /// scales to 2 over 0.3s and back over 0.7s while counting 1200 to 1350; a drop to 1100 shows
    /// "-100".
    /// </summary>
    private void ChangePowerLabel()
    {
        if (form != mGlobalModel.setAllPower())
        {
            // The label text must hold a plain integer for int.Parse. If it already equals the
            // total, only form is updated.
            if (mGlobalModel.setAllPower() != int.Parse(lblAllPower.text))
            {
                UINewBattleLabel.Show(XmlModel.GetLanguage("town_zhanBg") + " " + (mGlobalModel.setAllPower() - int.Parse(lblAllPower.text)<=0? (mGlobalModel.setAllPower() - int.Parse(lblAllPower.text)).ToString(): "+" + (mGlobalModel.setAllPower() - int.Parse(lblAllPower.text))), Color.green,
                        mHeadsPanel.transform, new Vector3(mHeadsPanel.transform.InverseTransformPoint(transform.position).x, mHeadsPanel.transform.InverseTransformPoint(transform.position).y - 100, 0), 45, 2.5f, null);
                TweenScale tscale = TweenScale.Begin(lblAllPower.gameObject, 0.3f, new Vector3(2, 2, 2));
                EventDelegate.Add(tscale.onFinished,delegate() 
                {
                    TweenScale.Begin(lblAllPower.gameObject, 0.7f, Vector3.one);
                });
                UITweenNumber.Begin(lblAllPower, form, mGlobalModel.setAllPower());
            }
            form = mGlobalModel.setAllPower();
        }
    }

    /// <summary>
    /// Finds the layout with this form id, loads its positions, records currentFormId and
    /// refreshes; an unknown id does nothing.
    /// </summary>
    private void UpdateGridData(int id)
    {
        for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
        {
            if (mGlobalModel.mFormImg[i].form_id == id)
            {
                mGlobalModel.setPosData(mGlobalModel.mFormImg[i]);
                mGlobalModel.currentFormId = mGlobalModel.mFormImg[i].form_id;
                OnGetInfo(null);
                break;
            }
        }
    }
    /// <summary>
    /// Opens the popup only outside the guide and while isInEquipment is set, for selectHero or
    /// else the first entry, with FireHeroBack as its handler.
    /// </summary>
    private void OpenHeroDetail(object data)
    {
        if (!mGlobalModel.isInGuide && mGlobalModel.isInEquipment)
        {
            GeneralsHeroPopup.Show(mModel.mCurHeroItem, (mGlobalModel.selectHero != null ? mGlobalModel.selectHero : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue)), null, true, new EventHandler(FireHeroBack), false);
        }
    }
    /// <summary>
    /// Payload 1 plays the army sound, any other int the button sound, and null none.
    /// </summary>
    private void UpdateFormCallBack(object data)
    {
        if (data != null)
        {
            int result = (int)data;
            if (result ==1)
            {
                AudioManager.PlaySound("get_army");
            }
            else
            {
                AudioManager.PlayButtonSound();
            }
        }
        // The list is unbound during the refresh and bound again to the collection afterwards.
        mListContent.DataProvider = null;
        UpdateGridData(mGlobalModel.currentFormId);
        OnGetInfo(true);
        mListContent.DataProvider = mGlobalModel.mHeroCollection;
    }
    private void ChangeFormBack(object data)
    {
        UpdateOnHerosData(null);
        OnGetInfo(true);
    }
    /// <summary>
    /// Both refreshes get null payloads, so no sound plays.
    /// </summary>
    private void FireHeroBack(object data)
    {
        UpdateFormCallBack(null);
        JuShiFormData(null);
    }
    /// <summary>
    /// The null checks cover destruction before Start assigned the models.
    /// </summary>
    protected void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("GetInfo", OnGetInfo);
            mGlobalModel.RemoveObserver("NotCurForm", UpdateFormData);

            mGlobalModel.RemoveObserver("updateHeroJunShi", UpdateOnHerosData);
        }
        if(mModel!=null)
        {
            mModel.RemoveObserver("JunshiOn", JuShiFormData);
            mModel.RemoveObserver("UpdateFrame", UpdateFormCallBack);
            mModel.RemoveObserver("ChangeFormCallBack", ChangeFormBack);
            mModel.RemoveObserver("OpenHeroDetail", OpenHeroDetail);
            // Reset so the next open does not auto-click a preselected hero.
            mModel.formationSelectedHeroId = 0;
        }
    }
}
