/*
 * Popup for inspecting another player's hero, with tabs for gear, skill, growth, runes and
 * details. Each tab's page prefab is created on its first selection and reused afterwards. Show
 * instantiates the popup, registers it with PopupManager and calls SetData straight away, before
 * Unity runs Start. Start builds the tab data, subscribes to the model's CheckOtherHero and
 * CheckOtherHeroFail notifications and sends the request; the tabs only reach the list on success,
 * while failure closes the popup. OnClose removes both observers.
 */
using System.Collections.Generic;
using UnityEngine;

// 查看英雄信息界面
public class CheckHeroPopup : Popup
{
    private int heroId; 
    private int userId;

    /// <summary>
    /// Instantiated pages keyed by tab name; mLastViewName is the key of the page currently active.
    /// </summary>
    private Dictionary<string, GameObject> mDicViews;
    private string mLastViewName;

    private UIListContent mViewPageList;
    private ListCollection mViewPageData;

    private GeneralsModel mModel;



    protected override void Start()
    {
        UISprite heroHead = UnityHelper.GetSprite(transform, "background/head");
        // The head sprite is named "h" plus the hero id, so SetData must have set heroId before
        // Start.
        heroHead.spriteName = "h" + heroId;
        heroHead.MakePixelPerfect();

        UIButton btnClose = UnityHelper.GetButton(transform, "background/btnClose");
        EventDelegate.Add(btnClose.onClick, OnClose);

        // A click on the popup's own root object also closes it.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            OnClose();
        };

        mViewPageList = UnityHelper.Get<UIListContent>(transform, "ToggleButton/listContent");
        mViewPageList.ItemRenderer = AssetManager.LoadAtModule("TogglePageRenderer", "Controls");
        mViewPageList.eventHandler = OnSelectPage;

        mViewPageData = new ListCollection();
        // Only the first tab is marked selected; the other four start unselected.
        mViewPageData.Add(SetToggleData("generalsHeroPopu_runes_equip", "CheckGearsView", true));   // 装备查看
        mViewPageData.Add(SetToggleData("generalsHeroPopu_skilltitle", "CheckSkillView"));          // 技能查看
        mViewPageData.Add(SetToggleData("generalsHeroPopu_pei", "CheckGrowthView"));                // 培养
        mViewPageData.Add(SetToggleData("generalsHeroPopu_runes_title", "CheckRunesView"));         // 符文
        mViewPageData.Add(SetToggleData("family_cityDetails", "CheckDetailView"));         // 详情

        mDicViews = new Dictionary<string, GameObject>();

        // 请求数据
        mModel = ModelManager.GetModel<GeneralsModel>();
        // The handlers are registered before the request is sent; OnClose removes them again.
        mModel.AddObserver("CheckOtherHero", DisplayView);
        mModel.AddObserver("CheckOtherHeroFail", DisplayViewFail);
        mModel.RequestHeroGear(userId, heroId);
    }

    public void SetData(int heroId, int lv, string name, int userId)
    {
        this.heroId = heroId;
        this.userId = userId;
    }

    #region PrivateFunction

    private TogglePageValue SetToggleData(string language, string objName, bool isSelect = false, string path = "Controls")
    {
        string name = XmlModel.GetLanguage(language);

        // 获取预设Object
        GameObject obj = AssetManager.LoadAtModule(objName, path);

        return new TogglePageValue(name, isSelect, obj);
    }

    #endregion

    #region EventListener

    private void OnSelectPage(string type, object data)
    {
        if (type == "Select")
        {
            TogglePageValue togglePage = data as TogglePageValue;

            // Hides the previous page before switching; mLastViewName is null only before the
            // first selection.
            if (mLastViewName != null)
            {
                mDicViews[mLastViewName].SetActive(false);
            }

            // The localized tab name is the cache key.
            mLastViewName = togglePage.name;

            if (mDicViews.ContainsKey(togglePage.name))
            {
                mDicViews[togglePage.name].SetActive(true);
            }
            else
            {
                // First visit to a tab: clone its prefab under the popup, reset scale and
                // position, then cache it.
                GameObject obj = Instantiate(togglePage.page) as GameObject;
                obj.transform.parent = transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                mDicViews.Add(togglePage.name, obj);
            }
        }
    }

    private void DisplayView(object data)
    {
        // The tab list only gets its data here, after the hero request succeeds.
        mViewPageList.DataProvider = mViewPageData;
    }

    private void DisplayViewFail(object data)
    {
        OnClose();
    }

    #endregion

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
        mModel.RemoveObserver("CheckOtherHero", DisplayView);
        mModel.RemoveObserver("CheckOtherHeroFail", DisplayViewFail);
    }

    public static void Show(int heroId, int lv, string name, int userId)
    {
        GameObject obj = AssetManager.LoadAtModule("CheckHeroPopup", "Controls");

        if (null == obj)
        {
            return;
        }

        GameObject popup = Instantiate(obj) as GameObject;

        PopupManager.AddPopup(popup, true, true, null);

        popup.GetComponent<CheckHeroPopup>().SetData(heroId, lv, name, userId);
    }
}
