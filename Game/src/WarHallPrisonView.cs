/*
 * Shows the war hall prison: a buff summary, the prisoner count against the hall's capacity, and a
 * sortable list of held heroes. Start registers DisplayView for the model's "OpenPrisonView"
 * notice, sends the request, maps buff labels by their numeric names, and sets up the sort and
 * tips buttons and the list. DisplayView fills buff values and the count, then SetPrisonHeroList
 * rebuilds the list from the model's cached prison data in the current sort order. The list
 * renderer's own "OpenPrisonView" event sends a new request, and OnDestroy removes the observer
 * added in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarHallPrisonView : MonoBehaviour
{
    [Tooltip("排序按钮标签")]
    [SerializeField] private UILabel mLbBtnSort;
    [Tooltip("监狱容量标签")]
    [SerializeField] private UILabel mLbPrisonLimit;
    [Tooltip("英雄列表")]
    [SerializeField] private UIListLayoutTiled mHeroList;

    private Dictionary<int, UILabel> mDicBuff;
    private WarHallModel mModel;
    private CityModel mCityModel;
    private EPrisonSortType mSortType = EPrisonSortType.Quality;

    void Start()
    {
        mModel = ModelManager.GetModel<WarHallModel>();
        // The observer is registered before the request so the reply can reach DisplayView.
        mModel.AddObserver("OpenPrisonView", DisplayView);
        //请求数据
        mModel.OpenPrisonView();

        mCityModel = ModelManager.GetModel<CityModel>();

        //动态生成buff显示列表
        UILabel lbBuffTitle = UnityHelper.GetLabel(transform, "HeroBuffInfo/lbTitle");
        lbBuffTitle.text = XmlModel.GetLanguage("warhall_hero_info_title");
        mDicBuff = new Dictionary<int, UILabel>();
        UILabel[] labels = UnityHelper.GetObject(transform, "HeroBuffInfo/buffLabelList").GetComponentsInChildren<UILabel>();
        int buffId = 0;
        // Only children whose names parse to a nonzero integer become buff labels, keyed by that
        // number; two labels with the same name would make Add throw.
        foreach (UILabel lb in labels)
        {
            buffId = 0;
            int.TryParse(lb.name, out buffId);
            if (buffId != 0)
            {
                mDicBuff.Add(buffId, lb);
            }
        }

        //按钮事件处理
        UIButton btnSort = UnityHelper.GetButton(transform, "HeroListTitle/btnSort");
        EventDelegate.Add(btnSort.onClick, () =>
        {
            PrisonSortPopup.Show(btnSort.transform.position, SortTypeChangeEvent);
        });

        UIButton btnTip = UnityHelper.GetButton(transform, "HeroListTitle/btnTips");
        EventDelegate.Add(btnTip.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("warhall_prison_tips"), XmlModel.GetLanguage("warhall_prison_tips_title"));
        });

        XmlWarhall warhallXml = XmlModel.Get<XmlWarhall>(mCityModel.warHallLevel);
        //设置英雄列表容量
        if (warhallXml != null)
            mHeroList.childrenCount = ((warhallXml.prison / mHeroList.columnLimit) + 1) * mHeroList.columnLimit;

        //监狱布局，初始化
        mHeroList.DataProvider = new ListCollection();
        mHeroList.ItemRenderer = AssetManager.LoadAtModule("Item/HeroCatchItemRender", "WarHall");
        mHeroList.EventHandler = OnPrisonHeroEvent;
    }

    /// <summary>
    /// 显示监狱界面
    /// </summary>
    private void DisplayView(object obj)
    {
        PrisonListValue baseData = obj as PrisonListValue;

        //记录监狱所有buff信息
        Dictionary<int, float> dicBuff = new Dictionary<int, float>();
        if (baseData != null && baseData.bufflist != null)
        {
            foreach (PrisonBuffValue buff in baseData.bufflist)
            {
                dicBuff.Add(buff.buffid, buff.FormatValue);
            }
        }

        //设置监狱buff的值
        foreach (var kv in mDicBuff)
        {
            // Each label's text comes from the language key warhall_hero_buff{id}, filled with
            // that buff's value, or with 0 when the reply lacks it.
            kv.Value.text = string.Format(XmlModel.GetLanguage(string.Format(BuffTitleXml, kv.Key)), dicBuff.ContainsKey(kv.Key) ? dicBuff[kv.Key] : 0);
        }


        //格式化编辑监狱关押人数
        XmlWarhall warhallXml = XmlModel.Get<XmlWarhall>(mCityModel.warHallLevel);
        int count = (baseData != null && baseData.data != null) ? baseData.data.Length : 0;
        string cur;
        string max;
        // Below capacity the count shows in red, e.g. 3 of 5 as a red 3 and a plain 5; at or above
        // capacity both parts show the capacity in green, so 6 held of 5 reads 5 and 5.
        if (count < warhallXml.prison)
        {
            cur = string.Format("{0}{1}[-]", "[ff0000]", count);
            max = warhallXml.prison.ToString();
        }
        else
        {
            cur = string.Format("{0}{1}", "[00ff00]", warhallXml.prison);
            max = string.Format("{0}[-]", warhallXml.prison);
        }
        mLbPrisonLimit.text = string.Format(XmlModel.GetLanguage("warhall_prison_limit"), cur, max);

        //设置监狱英雄
        SetPrisonHeroList();
    }

    /// <summary>
    /// 排序类型发生改变
    /// </summary>
    /// <param name="obj"></param>
    public void SortTypeChangeEvent(object obj)
    {
        // obj arrives as a boxed int and is cast to the sort type; picking the current type does
        // nothing.
        EPrisonSortType sortType = (EPrisonSortType)(int)obj;
        if (sortType == mSortType) return;

        mSortType = sortType;

        SetPrisonHeroList();
    }

    /// <summary>
    /// 设置关押的英雄列表
    /// </summary>
    private void SetPrisonHeroList()
    {
        mLbBtnSort.text = CFormatPrisonSort.GetName(mSortType);

        mHeroList.DataProvider.Clear();

        if (mModel.PrisonHeroDataCache != null && mModel.PrisonHeroDataCache.data != null)
        {
            // The list is read from the model's cache, not from DisplayView's argument, so a new
            // sort needs no new request.
            foreach (PrisonValue value in mModel.PrisonHeroDataCache.SortAndGetPrisonHero(mSortType))
            {
                mHeroList.DataProvider.Add(value);
            }
        }

        mHeroList.InvalidAnimateNow(1);  //带动画刷新列表
    }

    /// <summary>
    /// 监狱英雄列表，事件监听
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    public void OnPrisonHeroEvent(string type, object data)
    {
        switch (type)
        {
            case "OpenPrisonView":   //刷新监狱英雄列表
                mModel.OpenPrisonView();
                break;
        }
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenPrisonView", DisplayView);
        }
    }

    private const string BuffTitleXml = "warhall_hero_buff{0}";
}
