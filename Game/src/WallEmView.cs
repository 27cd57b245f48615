/*
 * Runs the wall garrison screen, where the player sets up each of three defence groups as a mix of
 * troop-type shares plus a set of heroes, and sends that setup to WallModel. Start finds the NGUI
 * widgets, subscribes to the model's list and save success messages, builds one slider render per
 * soldier-type entry and requests the wall data. When that data arrives, CommitData refreshes the
 * group markers, the cap labels, the hero heads and the sliders. Each slider's share is kept
 * twice, in render.Value and in its WallSoliderData.useNum, and the two must stay equal because
 * OnChangeSoldier uses their difference to detect how far a slider moved. The selected heroes
 * raise mAdditionSoldier, which sets the troop cap mMaxSoldier that GetPreviewInfo uses to turn
 * shares into troop counts.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 城墙驻防视图
/// </summary>
public class WallEmView : Controller
{
    #region 视图控制组件

    /// <summary>
    /// Root of the group tabs, troop totals and action buttons; InitView looks up every widget
    /// below it by a path relative to this object.
    /// </summary>
    private GameObject mGroupSelectView;

    /// <summary>
    /// 军队上限
    /// </summary>
    private UILabel mSoldierDen;
    private UILabel mSoldierNum;

    /// <summary>
    /// 切换组标签
    /// </summary>
    private UIToggle mGroup1;
    private UILabel mGroupLabel1;

    private UIToggle mGroup2;
    private UILabel mGroupLabel2;

    private UIToggle mGroup3;
    private UILabel mGroupLabel3;

    /// <summary>
    /// 快速用兵
    /// </summary>
    private UIButton mFastSelect;
    private UILabel mFastSelectLabel;

    /// <summary>
    /// 遣散
    /// </summary>
    private UIButton mFastClear;
    private UILabel mFastClearLabel;

    /// <summary>
    /// 确认
    /// </summary>
    private UIButton mConfirm;
    private UILabel mConfirmLabel;

    private UILabel mAllSoldierLabel;
    private UILabel mAllSoldierNum;
    private UIButton mDesc;

    private GameObject mHeroSelectView;
    /// <summary>
    /// 自定义选择武将按钮
    /// </summary>
    private UIButton mCustomSelect;
    private UILabel mCustomSelectLabel;
    /// <summary>
    /// 一键选择武将
    /// </summary>
    private UIButton mFastSelectHero;
    private UILabel mFastSelectHeroLabel;

    private GameObject mHeroSelect;
    /// <summary>
    /// Button around the hero head slots; clicking it opens the same hero picker as mCustomSelect.
    /// </summary>
    private UIButton mBtnHeads;
    /// <summary>
    /// 出征武将头像
    /// </summary>
    private UIBigMapHeroHeadRender[] mHeads;
    private UIButton mClearHero;
    private UILabel mClearHeroLabel;

    private GameObject mScrollView;    
    private UIListContent mListContent;
    #endregion

    #region 模型

    /// <summary>
    /// 大地图模型
    /// </summary>
    private BigMapModel mBigMapModel;
    /// <summary>
    /// 城墙模型
    /// </summary>
    private WallModel mWallModel;    

    #endregion

    #region 控制参数
    /// <summary>
    /// 城内兵力
    /// </summary>
    private int mCitySoldier;
    /// <summary>
    /// 军队上限
    /// </summary>
    private int mMaxSoldier;
    /// <summary>
    /// 武将附加军队数
    /// </summary>
    private int mAdditionSoldier;
    /// <summary>
    /// 当前兵力
    /// </summary>
    private int mCurrentSolider;
    /// <summary>
    /// 武将个数
    /// </summary>
    private int mMaxHeroCount;

    /// <summary>
    /// 列表项渲染器集合
    /// </summary>
    private List<UIWallExpeditionRender> mListRender;
    /// <summary>
    /// 当前选择武将集合
    /// </summary>
    private List<BigMapHeroValue> mListSelectHeroes;

    /// <summary>
    /// Hero picker popup, created on first use by OnClickSelectHero and reused afterwards; its list
    /// is kept in step with mListSelectHeroes.
    /// </summary>
    private UIWallExpeditionSelectHero mSelectHero;

    /// <summary>
    /// 驻防详情预览窗口
    /// </summary>
    private WallFriendDetailPopup mDetailPopup;

    /// <summary>
    /// Set once the slider change handlers are attached, so UpdateSoliderInfo attaches them only on
    /// its first full pass.
    /// </summary>
    private bool isOnChangeInit;

    #endregion

    #region 事件

    /// <summary>
    /// The order matters: the model must be fetched before InitEvent and InitData use it, and
    /// InitView must find the widgets before handlers are attached to them.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        mWallModel = ModelManager.GetModel<WallModel>();

        InitView();
        InitEvent();
        InitData();
        
    }

    private void InitView()
    {
        // Every lookup below depends on these child paths in the prefab; a renamed child gives a
        // missing widget that only fails when it is first used.
        mGroupSelectView = UnityHelper.GetObject(transform, "GroupSelectView");
        mSoldierDen = UnityHelper.GetLabel(mGroupSelectView, "Solider/SoldierDen");
        mSoldierNum = UnityHelper.GetLabel(mGroupSelectView, "Solider/SoldierNum");
        mGroup1 = UnityHelper.Get<UIToggle>(mGroupSelectView, "Group1");
        mGroupLabel1 = UnityHelper.GetLabel(mGroupSelectView, "Group1/Label");
        mGroup2 = UnityHelper.Get<UIToggle>(mGroupSelectView, "Group2");
        mGroupLabel2 = UnityHelper.GetLabel(mGroupSelectView, "Group2/Label");
        mGroup3 = UnityHelper.Get<UIToggle>(mGroupSelectView, "Group3");
        mGroupLabel3 = UnityHelper.GetLabel(mGroupSelectView, "Group3/Label");
        mFastSelect = UnityHelper.GetButton(mGroupSelectView, "FastSelect");
        mFastSelectLabel = UnityHelper.GetLabel(mGroupSelectView, "FastSelect/Label");
        mFastClear = UnityHelper.GetButton(mGroupSelectView, "FastClear");
        mFastClearLabel = UnityHelper.GetLabel(mGroupSelectView, "FastClear/Label");
        mConfirm = UnityHelper.GetButton(mGroupSelectView, "Confirm");
        mConfirmLabel = UnityHelper.GetLabel(mGroupSelectView, "Confirm/Label");
        mAllSoldierLabel = UnityHelper.GetLabel(mGroupSelectView, "AllSoldierLabel");
        mAllSoldierNum = UnityHelper.GetLabel(mGroupSelectView, "AllSoldierLabel/AllSoldierNum");
        mDesc = UnityHelper.GetButton(mGroupSelectView, "Desc");

        mHeroSelectView = UnityHelper.GetObject(transform, "HeroSelectView");
        mCustomSelect = UnityHelper.GetButton(mHeroSelectView, "CustomSelect");
        mCustomSelectLabel = UnityHelper.GetLabel(mHeroSelectView, "CustomSelect/Label");
        mFastSelectHero = UnityHelper.GetButton(mHeroSelectView, "CustomSelect/FastSelectHero");
        mFastSelectHeroLabel = UnityHelper.GetLabel(mHeroSelectView, "CustomSelect/FastSelectHero/Label");
        mHeroSelect = UnityHelper.GetObject(mHeroSelectView, "HeroSelect");
        mBtnHeads = UnityHelper.GetButton(mHeroSelectView, "HeroSelect/Heads");
        // Passing true also collects inactive head renders, so slots hidden by SetSelectHeroes
        // stay in the array and can be shown again.
        mHeads = mHeroSelect.GetComponentsInChildren<UIBigMapHeroHeadRender>(true);
        mClearHero = UnityHelper.GetButton(mHeroSelectView, "HeroSelect/ClearHero");
        mClearHeroLabel = UnityHelper.GetLabel(mHeroSelectView, "HeroSelect/ClearHero/Label");

        
    }

    private void InitEvent()
    {
        if (mWallModel != null)
        {
            // Both the initial list reply and a save reply go through the same handler, so a
            // successful confirm redraws the view from the model's data.
            mWallModel.AddObserver("Get_Wall_Defend_List_Succ", OnInitWallDefendListData);
            mWallModel.AddObserver("Set_Wall_Defend_Soldier_Succ", OnInitWallDefendListData);
        }
        EventDelegate.Add(mGroup1.onChange, OnTabGroup1);
        EventDelegate.Add(mGroup2.onChange, OnTabGroup2);
        EventDelegate.Add(mGroup3.onChange, OnTabGroup3);
        EventDelegate.Add(mFastSelect.onClick, OnFastSelect);
        EventDelegate.Add(mFastClear.onClick, OnFastClear);
        // The custom-select button and the head slots both open the hero picker.
        EventDelegate.Add(mCustomSelect.onClick, OnClickSelectHero);
        EventDelegate.Add(mBtnHeads.onClick, OnClickSelectHero);
        EventDelegate.Add(mFastSelectHero.onClick, OnClickSelectHeroQuick);
        EventDelegate.Add(mClearHero.onClick, OnClearHeroQuick);
        EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
        EventDelegate.Add(mDesc.onClick, OnDesc);
    }

    private void InitData() {
        mGroupLabel1.text = XmlModel.GetLanguage("wall_group1");
        mGroupLabel2.text = XmlModel.GetLanguage("wall_group2");
        mGroupLabel3.text = XmlModel.GetLanguage("wall_group3");
        mFastSelectLabel.text = XmlModel.GetLanguage("wall_fastselect");
        mFastClearLabel.text = XmlModel.GetLanguage("wall_fastclear");
        mConfirmLabel.text = XmlModel.GetLanguage("com_confirm");
        mCustomSelectLabel.text = XmlModel.GetLanguage("wall_customselecthero");
        mFastSelectHeroLabel.text = XmlModel.GetLanguage("wall_fastselecthero");
        mClearHeroLabel.text = XmlModel.GetLanguage("wall_clearhero");
        mAllSoldierLabel.text = XmlModel.GetLanguage("wall_allsolider");
        mSoldierDen.text = XmlModel.GetLanguage("wall_curdefendnum");

        
        // Builds one slider render per soldier data entry, and the list order follows
        // mSoliderDatas; every later loop over mListRender relies on this list.
        mListRender = new List<UIWallExpeditionRender>();
        UIGrid mGrid = UnityHelper.Get<UIGrid>(transform, "SoldierSelectView/ScrollView/Grid");

        GameObject go = AssetManager.LoadAtModule("WallExpeditionRender", "Wall");
        // Must run before the loop, which reads mSoliderDatas.
        mWallModel.InitSoliderData();
        for (int i = 0; i < mWallModel.mSoliderDatas.Length; i++)
        {
            GameObject wallSoldier = NGUITools.AddChild(mGrid.gameObject, go);
            UIWallExpeditionRender render = wallSoldier.GetComponent<UIWallExpeditionRender>();
            render.Data = mWallModel.mSoliderDatas[i];
            mListRender.Add(render);
        }
        mListSelectHeroes = new List<BigMapHeroValue>();
        mBigMapModel = ModelManager.GetModel<BigMapModel>();
        mBigMapModel.DoGetGoOutHero();

        // Requests the wall info; the answer comes back through OnInitWallDefendListData.
        mWallModel.ResquetGetWallInfo(0);

        mMaxHeroCount = BigMapHelper.MaxExpeditionHeroCount;

        // Head slots are named Head1 to Head5; slots above the hero limit show a lock, the rest an
        // add icon. For example, with a limit of 3, slots 4 and 5 are locked and slots 1 to 3 can
        // be added.
        for (int i = 1; i <= 5; i++)
        {
            GameObject lockObj = UnityHelper.GetObject(mBtnHeads, "Head" + i + "/Lock");
            GameObject addObj = UnityHelper.GetObject(mBtnHeads, "Head" + i + "/Add");

            lockObj.SetActive(i > mMaxHeroCount);
            addObj.SetActive(i <= mMaxHeroCount);
        }
    }

    private void OnInitWallDefendListData(object data = null)
    {
        // If the reply left the wall data empty, the request is sent again; otherwise InvalidNow
        // is called with the data in place.
        if (mWallModel.mWallDataInfoVO == null)
        {
            mWallModel.ResquetGetWallInfo(0);
        }
        else
        {
            InvalidNow();
        }
    }



    private void OnTabGroup1()
    {
        // onChange also fires for the toggle that is switched off, so only the toggle that becomes
        // active selects its group.
        if (mGroup1.value)
        {
            SelectGroup(1);
        }
    }

    private void OnTabGroup2()
    {
        if (mGroup2.value)
        {
            SelectGroup(2);
        }
    }

    private void OnTabGroup3()
    {
        if (mGroup3.value)
        {
            SelectGroup(3);
        }
    }

    /// <summary>
    /// 快速选择兵种
    /// </summary>
    private void OnFastSelect()
    {
        AudioManager.PlayButtonSound();

        // Gives every soldier type the same share, mWallSoliderPer divided by 4. For example, if
        // mWallSoliderPer were 100, each of four types would get 25. useNum is set to the same
        // value so that the next slider change measures from this new point.
        for (int i = 0; i < mListRender.Count; i++)
        {
            WallSoliderData render = mListRender[i].Data as WallSoliderData;
            mListRender[i].Value = mWallModel.mWallSoliderPer / 4f;
            render.useNum = mListRender[i].Value;
        }
        UpdateInfo();
    }

    /// <summary>
    /// 显示驻防详情预览
    /// </summary>
    private void OnFastClear()
    {
        AudioManager.PlayButtonSound();

        // The preview is built from the current sliders and heroes before the popup opens, so it
        // shows the state at the moment of the click.
        WallFriendSupTeamVO teamVO = GetPreviewInfo();
        if (mDetailPopup == null) {
            GameObject mDetailObj = AssetManager.LoadAtModule("WallFriendDetailPopup", "Wall");
            // The popup is added under this view's parent rather than under the view itself, and
            // is created only once and then shown again on later clicks.
            GameObject mDetailPopupGo = NGUITools.AddChild(gameObject.transform.parent.gameObject, mDetailObj);
            mDetailPopup = mDetailPopupGo.GetComponent<WallFriendDetailPopup>();
        }
        mDetailPopup.gameObject.SetActive(true);
        mDetailPopup.Data = teamVO;
    }

    /// <summary>
    /// 自定义武将配置
    /// </summary>
    private void OnClickSelectHero()
    {
        AudioManager.PlayButtonSound();

        if (mSelectHero == null)
        {
            GameObject selectHeroPrefab = AssetManager.LoadAtModule("WallExpeditionSelectHero", "Wall");
            GameObject selectHeroObj = NGUITools.AddChild(this.gameObject, selectHeroPrefab);
            mSelectHero = selectHeroObj.GetComponent<UIWallExpeditionSelectHero>();
            // The picker reports its chosen heroes back through OnSelectHero.
            mSelectHero.onTrigger = OnSelectHero;
        }
        // Passes the current selection in so the picker opens with it already marked.
        mSelectHero.SetSelectHeroes(this.mListSelectHeroes);
        mSelectHero.gameObject.SetActive(true);
    }

    /// <summary>
    /// 一键武将配置
    /// </summary>
    private void OnClickSelectHeroQuick()
    {
        AudioManager.PlayButtonSound();

        List<BigMapHeroValue> list = new List<BigMapHeroValue>();

        // Loads all heroes, then narrows them to those ScreeningHeroes returns for the current
        // group.
        mWallModel.GetAllHeroes();
        ListCollection normalHeroes = mWallModel.ScreeningHeroes(mWallModel.mCurrentGroupId);

        for (int i = 0; i < normalHeroes.Count; i++)
        {
            BigMapHeroValue hero = normalHeroes[i] as BigMapHeroValue;
            
            // Heroes for which IsDefendHero is true are skipped.
            if (mWallModel.IsDefendHero(hero.hero.hero_id)) continue;

            // Each picked hero is flagged and written back into the collection, then added until
            // the list reaches mMaxHeroCount. For example, with a limit of 3 the first three
            // heroes that pass the check are taken.
            hero.isSelected = true;
            normalHeroes.UpdateItem(hero);
            list.Add(hero);
            if (list.Count >= mMaxHeroCount) break;
        }
        SetSelectHeroes(list);
    }

    /// <summary>
    /// 清除武将
    /// </summary>
    private void OnClearHeroQuick()
    {
        if (mListSelectHeroes != null)
        {
            // The same list object is emptied and then handed to SetSelectHeroes, which copies it;
            // the empty list shows the custom-select button again and sets the hero troop bonus to
            // 0.
            mListSelectHeroes.Clear();
        }
        SetSelectHeroes(mListSelectHeroes);
        if (mSelectHero != null)
        {
            // Keeps an already created picker in step so it does not still show the cleared
            // heroes.
            mSelectHero.SetSelectHeroes(mListSelectHeroes);
        }
        //重置兵力
        OnFastSelect();
    }

    /// <summary>
    /// 确认
    /// </summary>
    private void OnClickConfirm()
    {
        string soliderStr = string.Empty;
        string herostr = string.Empty;

        // Builds the troop string as "id:share" pairs joined by "|", for types with a share above
        // 0 only. Shares are rounded with ties away from zero, so 33.5 becomes 34 and a setting of
        // 40 and 60 for ids 1 and 2 gives "1:40|2:60".
        for (int i = 0; i < mListRender.Count; i++)
        {
            if (mListRender[i].Value > 0)
            {
                WallSoliderData data = mListRender[i].Data as WallSoliderData;
                if (soliderStr != string.Empty)
                {
                    soliderStr += "|";
                }
                soliderStr += data.id + ":" + System.Math.Round(mListRender[i].Value, MidpointRounding.AwayFromZero);
            }
        }

        // Hero ids are joined the same way, for example "12|15", and both strings are sent for the
        // current group.
        for (int j = 0; j < mListSelectHeroes.Count; j++)
        {
            if (herostr != string.Empty)
            {
                herostr += "|";
            }
            herostr += mListSelectHeroes[j].hero.hero_id;
        }
        mWallModel.ResquetSetDefendWallSoldier(mWallModel.mCurrentGroupId, herostr, soliderStr);
    }

    /// <summary>
    /// 说明
    /// </summary>
    void OnDesc()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("wall_walldefenddesclabel"), XmlModel.GetLanguage("com_shuoming"), null, true);
    }

    protected override void CommitData()
    {
        // Nothing is redrawn until the wall data exists.
        if (mWallModel.mWallDataInfoVO != null)
        {
            int count = mWallModel.mWallDataInfoVO.team.Length;
            foreach (WallTeamVO team in mWallModel.mWallDataInfoVO.team)
            {
                if (team != null)
                {
                    // Each team's red marker is found by path from its teamid, so a teamid without
                    // a matching "Group" child has no widget to use.
                    UISprite red = UnityHelper.GetSprite(mGroupSelectView, "Group" + team.teamid + "/Red");
                    // The marker is hidden only when the team has both soldier data and hero data;
                    // if either is missing, it is shown.
                    if (team.soldier != null && team.herovo != null)
                    {
                        red.gameObject.SetActive(false);
                    }
                    else
                    {
                        red.gameObject.SetActive(true);
                    }
                }
            }
            // The cap labels are refreshed first, then the heroes, which recompute the hero bonus
            // and refresh the cap again, and then the sliders.
            UpdateInfo();
            UpdateHeroInfo();
            UpdateSoliderInfo();
        }
    }
    #endregion

    #region Utils

    private void SelectGroup(int groupid)
    {
        // Clicking the group that is already active does nothing, so its unsaved edits are kept.
        if (mWallModel.mCurrentGroupId != groupid)
        {
            Logger.Log("选择了第" + groupid + "组");
            mWallModel.mCurrentGroupId = groupid;
            // Clearing first resets the heroes and the equal shares; the update calls then load
            // any saved setup of the new group over them.
            OnClearHeroQuick();
            UpdateInfo();
            UpdateHeroInfo();
            UpdateSoliderInfo();
        }
    }

    private void UpdateInfo()
    {
        if (mWallModel.mWallDataInfoVO == null)
        {
            return;
        }
        // The saved troop count is read only to check that it is not negative; the values shown
        // come from the hero bonus and from the city army.
        int mSoldierNums = mWallModel.GetDefendSoilderNumByGroup(mWallModel.mCurrentGroupId);
        if (mSoldierNums >= 0)
        {
            // The cap comes from the bonus that SetSelectHeroes worked out, so it changes whenever
            // the hero selection changes.
            mMaxSoldier = BigMapHelper.CalculateSoldierNum(mAdditionSoldier);
            // "N0" formats the number with thousands separators and no decimals, for example 12500
            // shows as "12,500" in a culture that uses commas.
            mSoldierNum.text = mMaxSoldier.ToString("N0");

            int mSoldierTempNums = GlobalModel.GetInstance().ArmyValue.cityArmy;
            mAllSoldierNum.text = mSoldierTempNums.ToString("N0");
        }
    }

    

    /// <summary>
    /// 更新武将信息
    /// </summary>
    private void UpdateHeroInfo()
    {
        if (mWallModel.mWallDataInfoVO == null)
        {
            return;
        }
        // Only the team whose teamid matches the current group is used; with heroes saved, the
        // head slots are shown and filled, and with none, the custom-select button is shown
        // instead.
        foreach (var item in mWallModel.mWallDataInfoVO.team)
        {
            if (item != null && item.teamid == mWallModel.mCurrentGroupId)
            {
                if (item.herovo != null && item.herovo.Length > 0)
                {
                    mHeroSelect.SetActive(true);
                    mCustomSelect.gameObject.SetActive(false);
                    // The saved heroes are pushed through SetSelectHeroes, so the hero bonus and
                    // the cap are recomputed from them.
                    List<BigMapHeroValue> heros = mWallModel.GetDefendData(mWallModel.mCurrentGroupId);
                    SetSelectHeroes(heros);

                    if (mSelectHero != null)
                    {
                        mSelectHero.SetSelectHeroes(heros);
                    }
                }
                else
                {
                    mHeroSelect.SetActive(false);
                    mCustomSelect.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 更新兵种信息
    /// </summary>
    private void UpdateSoliderInfo()
    {
        // Group 0 is the value before any tab has been chosen, so there is no team to load sliders
        // from.
        if (mWallModel.mWallDataInfoVO == null || mWallModel.mCurrentGroupId == 0)
        {
            return;
        }

        // The saved shares of the current team share a 100 budget here. Once it is used up, remaining
        // types get 0.
        int scale = 100;//总比例

        // Each slider is filled from the current team's saved entries by matching the type id to
        // the soldier sid.
        for (int i = 0; i < mListRender.Count; i++)
        {
            
            WallSoliderData render = mListRender[i].Data as WallSoliderData;
            for (int j = 0; j < mWallModel.mWallDataInfoVO.team.Length; j++)
            {
                if (mWallModel.mWallDataInfoVO.team[j].teamid != mWallModel.mCurrentGroupId) continue;
                if (mWallModel.mWallDataInfoVO.team != null)
                {
                    if (mWallModel.mWallDataInfoVO.team.Length > 0)
                    {
                        if (mWallModel.mWallDataInfoVO.team[j].soldier != null)
                        {
                            if (scale > 0)
                            {
                                int k = 0;
                                for (; k < mWallModel.mWallDataInfoVO.team[j].soldier.Length;k++ )
                                {
                                    if (render.id == mWallModel.mWallDataInfoVO.team[j].soldier[k].sid)
                                    {
                                        // The saved number is taken as the share and subtracted
                                        // from the budget; for example, with saved entries of 60
                                        // and 40, the budget reaches 0 after these two types.
                                        mListRender[i].Value = mWallModel.mWallDataInfoVO.team[j].soldier[k].num;
                                        render.useNum = mWallModel.mWallDataInfoVO.team[j].soldier[k].num;
                                        scale -= mWallModel.mWallDataInfoVO.team[j].soldier[k].num;
                                        break;
                                    }
                                }
                                // A full pass over the entries without a match leaves k at the array
                                // length, and the type's share is reset to zero.
                                if (k == mWallModel.mWallDataInfoVO.team[j].soldier.Length)
                                {
                                    mListRender[i].Value = 0;
                                    render.useNum = 0;
                                }
                            }
                            else
                            {
                                mListRender[i].Value = 0;
                                render.useNum = 0;
                            }
                        }
                        else
                        {
                            // A team with no saved soldier data gets the same equal quarter split
                            // as OnFastSelect.
                            mListRender[i].Value = mWallModel.mWallSoliderPer / 4f;
                            render.useNum = mListRender[i].Value;
                        }
                    }
                }
            }            
        }

        //为了控制值的初始化不触发OnChange事件
        if (!isOnChangeInit)
        {
            isOnChangeInit = true;
            for (int j = 0; j < mListRender.Count; j++)
            {
                mListRender[j].eventHandler = OnChangeSoldier;
            }
        }
    }

    /// <summary>
    /// 士兵变化
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnChangeSoldier(string type, object data)
    {
        if (mWallModel.mWallDataInfoVO == null)
        {
            return;
        }

        // Only "Change" events are handled. The difference between the new slider value and the
        // stored useNum is the amount this slider moved, and it is balanced out on the next type.
        if (type.Equals("Change"))
        {
            UIWallExpeditionRender render = data as UIWallExpeditionRender;
            WallSoliderData item = render.Data as WallSoliderData;

            // useNum is updated only after the balancing, so that it holds the old value while the
            // difference is worked out. For example, a slider going from 25 to 35 gives a
            // difference of 10, which is taken from the next type.
            float oldvalue = item.useNum;
            float value = render.Value;

            ChangeSoliderNum(item.id, value - oldvalue);

            item.useNum = render.Value;
        }
    }

    /// <summary>
    /// 四种部队百分比计算
    /// </summary>
    /// <param name="id">兵种</param>
    /// <param name="diff">总兵力比值改变</param>
    private void ChangeSoliderNum(int id, float diff)
    {
        // The type that pays for the change is the next id, wrapping from 4 back to 1, so types 1
        // to 4 form a cycle. This assumes type ids run from 1 to 4.
        int soliderId = id + 1;
        if (soliderId > 4)
        {
            soliderId = 1;
        }
        if (diff > 0)
        {
            for (int i = 0; i < mListRender.Count; i++)
            {
                WallSoliderData item = mListRender[i].Data as WallSoliderData;

                if (item.id == soliderId)
                {
                    // If the next type has less than the difference, it drops to 0 and the rest is
                    // taken from the type after it by recursion. For example, if type 2 rises by
                    // 10 while type 3 holds 6, type 3 goes to 0 and type 4 loses the other 4.
                    if (diff > mListRender[i].Value)
                    {
                        diff -= mListRender[i].Value;
                        mListRender[i].Value = 0;
                        item.useNum = mListRender[i].Value;

                        ChangeSoliderNum(item.id, diff);
                    }
                    else
                    {
                        // Otherwise the whole difference comes out of the next type, and the
                        // search stops.
                        mListRender[i].Value -= diff;
                        item.useNum = mListRender[i].Value;
                        diff = 0;
                        break;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < mListRender.Count; i++)
            {
                WallSoliderData item = mListRender[i].Data as WallSoliderData;

                if (item.id == soliderId)
                {
                    // A negative difference means a slider went down, so subtracting it adds the
                    // freed share to the next type. For example, lowering type 2 by 5 raises type
                    // 3 by 5.
                    mListRender[i].Value -= diff;
                    item.useNum = mListRender[i].Value;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 快速选择兵种
    /// </summary>
    private void FastSelectSoliders(int soliderLevel = 4)
    {
        if (mWallModel.mWallDataInfoVO == null || mWallModel.mCurrentGroupId == 0)
        {
            return;
        }
    }

    /// <summary>
    /// 清空兵种选择
    /// </summary>
    private void FastClearSoliders()
    {
        for (int i = 0; i < mListRender.Count; i++)
        {
            WallSoldierValue render = mListRender[i].Data as WallSoldierValue;
            // Only the slider values are reset here; useNum is left unchanged.
            mListRender[i].Value = 0;
        }
    }

    /// <summary>
    /// 检查防守是否已满
    /// </summary>
    /// <returns>true:已满</returns>
    private bool CheckDefendFull()
    {
        bool full = false;
        int free = mMaxSoldier - mCurrentSolider;
        // && binds tighter than ||, so this is full when there is no free room, or when the city
        // has no troops while some are already assigned. For example, a cap of 1000 with 1000
        // assigned leaves 0 free and counts as full.
        if (mCitySoldier <= 0 && mCurrentSolider > 0 || free <= 0)
        {
            full = true;
        }
        return full;
    }

    /// <summary>
    /// 武将选择渲染器回调
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnSelectHero(string type, object data)
    {
        // The picker's result is copied by SetSelectHeroes, so later changes inside the picker do
        // not change this view's list.
        SetSelectHeroes(data as List<BigMapHeroValue>);
    }

    private void SetSelectHeroes(List<BigMapHeroValue> list)
    {
        // A fresh copy is stored each time, so callers that later clear or reuse their list do not
        // change the selection.
        mListSelectHeroes = new List<BigMapHeroValue>(list);
        if (list == null || list.Count == 0)
        {
            mCustomSelect.gameObject.SetActive(true);
            mHeroSelect.gameObject.SetActive(false);
            mAdditionSoldier = 0;
        }
        else
        {
            mCustomSelect.gameObject.SetActive(false);
            mHeroSelect.gameObject.SetActive(true);
            // Head renders beyond the number of heroes are hidden, and the rest show the heroes in
            // list order.
            for (int i = 0; i < mHeads.Length; i++)
            {
                if (i < list.Count)
                {
                    mHeads[i].gameObject.SetActive(true);
                    mHeads[i].Data = list[i].hero;
                }
                else
                {
                    mHeads[i].gameObject.SetActive(false);
                }
            }

            // The multiplier is the third comma-separated field of this language entry; a shorter
            // entry or a field that is not a number makes this throw.
            string[] mPararm = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');

            int parse = int.Parse(mPararm[2]);
            mAdditionSoldier = 0;
            for (int i = 0; i < list.Count; i++)
            {
                // The bonus is the sum of quality_id times the multiplier. For example, heroes of
                // quality 3 and 4 with a multiplier of 100 give 700, which UpdateInfo passes to
                // CalculateSoldierNum.
                mAdditionSoldier += list[i].hero.quality_id * parse;
            }
        }        
        UpdateInfo();
    }

    /// <summary>
    /// 驻防详情预览
    /// </summary>
    private WallFriendSupTeamVO GetPreviewInfo() {
        WallFriendSupTeamVO tempVO = new WallFriendSupTeamVO();
        int nextNeedSoliderNum = 0;//下一种士兵所需人数
        // When the city holds more troops than the cap, the troops are picked type by type from
        // the slider shares. Otherwise every owned soldier entry with a positive count is listed
        // in full.
        if (GlobalModel.GetInstance().ArmyValue.cityArmy > mMaxSoldier)
        {
            List<WallSoldierVO> soldierVO = new List<WallSoldierVO>();
            int soliderId = 1;
            // First pass: types 1 to 4 in order, where each type's unfilled need carries over to
            // the next type. For example, if type 1 needs 2500 but only 2000 can be supplied, type
            // 2 must also cover the missing 500.
            for (int i = 0; i < 4; i++)
            {
                int hasSoliderNum = CalCulationSolider(soliderId, soldierVO, nextNeedSoliderNum);
                if (hasSoliderNum > 0)
                {
                    nextNeedSoliderNum = hasSoliderNum;
                }else{
                    nextNeedSoliderNum = 0;
                }
                soliderId ++;
            }
            // If some need is still unfilled after type 4, a second pass in top-up mode uses what
            // remains of each type, starting again from type 1.
            if (nextNeedSoliderNum > 0)
            {
                soliderId = 1;
                for (int i = 0; i < 4; i++)
                {
                    int hasSoliderNum = CalCulationSolider(soliderId, soldierVO, nextNeedSoliderNum, 1);
                    if (hasSoliderNum > 0)
                    {
                        nextNeedSoliderNum = hasSoliderNum;
                    }
                    else
                    {
                        nextNeedSoliderNum = 0;
                    }
                    soliderId++;
                }
            }
            if (soldierVO.Count > 0)
            {
                tempVO.soldiervo = soldierVO.ToArray();
            }
        }
        else
        {
            List<WallSoldierVO> soldierVO = new List<WallSoldierVO>();
            for (int i = 0; i < GlobalModel.GetInstance().ArmyValue.soldierList.Length;i++)
            {
                if (GlobalModel.GetInstance().ArmyValue.soldierList[i].num > 0)
                {
                    WallSoldierVO soldier = new WallSoldierVO();
                    soldier.sid = GlobalModel.GetInstance().ArmyValue.soldierList[i].id;
                    soldier.num = GlobalModel.GetInstance().ArmyValue.soldierList[i].num;
                    soldierVO.Add(soldier);
                }
            }
            if (soldierVO.Count > 0)
            {
                tempVO.soldiervo = soldierVO.ToArray();
            }
        }
        // Heroes are copied into the preview with their id, level, quality and star.
        if (mListSelectHeroes.Count>0)
        {
            tempVO.herovo = new WallTeamHeroVO[mListSelectHeroes.Count];
            for (int i = 0; i < mListSelectHeroes.Count;i++){
                tempVO.herovo[i] = new WallTeamHeroVO();
                tempVO.herovo[i].hero_id = mListSelectHeroes[i].hero.hero_id;
                tempVO.herovo[i].lv = mListSelectHeroes[i].hero.level;
                tempVO.herovo[i].qua = mListSelectHeroes[i].hero.quality_id;
                tempVO.herovo[i].star = mListSelectHeroes[i].hero.star;
            }
        }
        return tempVO;
    }

    /// <summary>
    /// 计算用兵
    /// </summary>
    /// <param name="soliderId">兵种</param>
    /// <param name="listSolider">兵种集合</param>
    /// <param name="nextNeedSoliderNum"></param>
    /// <returns></returns>
    private int CalCulationSolider(int soliderId, List<WallSoldierVO> listSolider, int nextNeedSoliderNum, int type = 0)
    {
        if (soliderId > 4)
        {
            return 0;
        }
        // The need is either only the carried amount in top-up mode, or this type's share of the
        // cap plus the carried amount. For example, a cap of 10000 and a share of 25 give
        // (int)(10000 * 0.25) = 2500.
        int needSoliderNum = 0;//需要兵力

        //从当前兵种获取需要的兵力
        if (type > 0){
            needSoliderNum = nextNeedSoliderNum;
        }else{
            for (int i = 0; i < mListRender.Count; i++)
            {
                WallSoliderData item = mListRender[i].Data as WallSoliderData;
                if (item.id == soliderId)
                {
                    needSoliderNum = (int)(mMaxSoldier * (mListRender[i].Value / 100));
                    break;
                }
            }
            needSoliderNum += nextNeedSoliderNum;//当前兵种需要的兵力加上不足下一种部队补充的兵力
        }
        // A need of zero or less is returned unchanged, so the caller treats it as nothing to
        // carry over.
        if (needSoliderNum <= 0)
        {
            return needSoliderNum;
        }
        List<XmlSTrain> mXmlSTrain = XmlModel.GetAll<XmlSTrain>();
        // Levels are tried from 4 down to 1. At each level, the training table entry for this type
        // and level gives the soldier id, whose owned count is then used.
        int lvl = 4;//先取最高的
        for (int i = 0; i < 4;i++){
            foreach (var item in mXmlSTrain)
            {
                if (item.s_type == soliderId && item.s_lv == lvl)
                {
                    foreach (var soldier in GlobalModel.GetInstance().ArmyValue.soldierList)
                    {
                        if (soldier.id == item.s_id)
                        {
                            //兵为0就跳过
                            if (soldier.num <= 0)
                            {
                                break;
                            }
                            //已经选择了当前士兵
                            if (type > 0)
                            {
                                // count starts at the list size and drops once for each entry with
                                // a different sid, so it reaches 0 only when this soldier has no
                                // entry in the list yet.
                                int count = listSolider.Count;
                                foreach (var temp in listSolider)
                                {
                                    if (temp.sid == soldier.id)
                                    {
                                        // An existing entry is topped up by whatever of this
                                        // soldier is still unused. For example, with 800 owned and
                                        // 500 already taken, up to 300 more is added.
                                        if (needSoliderNum > soldier.num - temp.num)
                                        {
                                            if (soldier.num - temp.num > 0)
                                            {
                                                int restNum = soldier.num - temp.num;
                                                temp.num += restNum;
                                                needSoliderNum -= restNum;
                                            }else{
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            temp.num += needSoliderNum;
                                            needSoliderNum = 0;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        count--;
                                    }
                                }
                                // A soldier with no entry yet gets a new one, holding either all
                                // of its count or just the remaining need.
                                if (count == 0)
                                {
                                    if (needSoliderNum > soldier.num)
                                    {
                                        WallSoldierVO temp = new WallSoldierVO();
                                        temp.sid = soldier.id;
                                        temp.num = soldier.num;
                                        listSolider.Add(temp);
                                        needSoliderNum -= soldier.num;
                                        break;
                                    }else{
                                        WallSoldierVO temp = new WallSoldierVO();
                                        temp.sid = soldier.id;
                                        temp.num = needSoliderNum;
                                        listSolider.Add(temp);
                                        needSoliderNum = 0;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // In the first pass, each level adds a new entry holding the
                                // smaller of the owned count and the remaining need.
                                if (needSoliderNum > soldier.num)
                                {
                                    WallSoldierVO temp = new WallSoldierVO();
                                    temp.sid = soldier.id;
                                    temp.num = soldier.num;
                                    listSolider.Add(temp);
                                    needSoliderNum -= soldier.num;
                                    break;
                                }else{
                                    WallSoldierVO temp = new WallSoldierVO();
                                    temp.sid = soldier.id;
                                    temp.num = needSoliderNum;
                                    listSolider.Add(temp);
                                    needSoliderNum = 0;
                                    break;
                                }
                            }
                        }
                    }
                    // Once the need is met, the method returns; otherwise it moves on to the next
                    // lower level.
                    if (needSoliderNum <= 0)
                    {
                        return needSoliderNum;
                    }
                    break;
                }
            }
            lvl--;
        }
        // Whatever need is left after all levels is returned so the caller can carry it to the
        // next type.
        return needSoliderNum;
    }
    protected override void OnDestroy()
    {
        if (mWallModel != null)
        {
            // The model is cleared before the observers are removed, so the next time the screen
            // opens it starts from a fresh request.
            mWallModel.Clear();
            mWallModel.RemoveObserver("Get_Wall_Defend_List_Succ", OnInitWallDefendListData);
            mWallModel.RemoveObserver("Set_Wall_Defend_Soldier_Succ", OnInitWallDefendListData);
        }
    }
   
    #endregion
}
