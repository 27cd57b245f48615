/*
 * Lists the bonuses that formation heroes give in a big-map battle. Show builds the popup once,
 * reuses it while the static instance is set, stores the hero array and requests a refresh.
 * CommitData copies each hero's id, level, quality and star fields into a new entry and passes the
 * list to BigMapHelper.CalculateHeroAddition. The list control shows the result of that call. A
 * click on the popup's own object clears the instance and removes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大地图战斗魂武者加成展示
/// </summary>
public class MailBigMapBattleHeroAddPopup : Popup
{
    /// <summary>
    /// 实例
    /// </summary>
    private static MailBigMapBattleHeroAddPopup mInstance;
    /// <summary>
    /// 数据
    /// </summary>
    private HeroOnFormListValue[] mData;
    private UIListContent mListContent;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Title/Label").text = XmlModel.GetLanguage("mail_yingxiongjiacheng");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        // Each row of the list is built from this prefab.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("MailBigMapBattleHeroAdditionRender", "Mail");
        UIEventListener.Get(gameObject).onClick = OnClickClose;
        base.Start();
    }

    private void OnClickClose(GameObject go = null)
    {
        // Clearing the static reference makes the next Show build a fresh popup instead of reusing
        // the removed one.
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // One entry is built per hero, in array order, and only the hero part of each entry is
            // filled.
            List<BigMapHeroValue> infos = new System.Collections.Generic.List<BigMapHeroValue>();
            foreach (var item in mData)
            {
                BigMapHeroValue info = new BigMapHeroValue();
                HeroValue hero = new HeroValue();
                hero.hero_id = item.hero_id;

                hero.level = item.hero_lv;
                hero.quality_id = item.qua;
                hero.new_star = item.new_star;
                hero.star = item.star;
                info.hero = hero;
                infos.Add(info);
            }
           // The rows show what CalculateHeroAddition returns for these entries, not the heroes
           // themselves.
           mListContent.DataProvider = new ListCollection(BigMapHelper.CalculateHeroAddition(infos));
        }
    }

    /// <summary>
    /// 展示界面
    /// </summary>
    /// <param name="heros">魂武者数据</param>
    public static void Show(HeroOnFormListValue[] heros)
    {
        if (mInstance == null)
        {
            var popupPrefab = AssetManager.LoadAtModule("MailBigMapBattleHeroAddPopup", "Mail");
            var popup = GameObject.Instantiate(popupPrefab) as GameObject;
            PopupManager.AddPopup(popup, true, true, null);
            mInstance = popup.GetComponent<MailBigMapBattleHeroAddPopup>();
        }
        mInstance.mData = heros;
        mInstance.InvalidNow();
    }
}
