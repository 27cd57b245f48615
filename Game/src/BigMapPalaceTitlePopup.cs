/*
 * Shows the palace title board. Start binds the King panel and the list, loads every XmlTitle row,
 * subscribes to BigMapModel and requests the current holders. OnGetTitleSucceed builds one list
 * row for each title except ids 1 and 15000001, and puts the holder of title 1 in the King panel.
 * OnSetTitleSucceed only patches the rows the server reports. Clicking a row creates one
 * BigMapPalaceTitleSettingPopup child on first use, reuses it afterwards and passes it the current
 * king; OnDestroy removes the observers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 王城称号
/// </summary>
public class BigMapPalaceTitlePopup : UIScriptBehaviour
{
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mEffect;
    private UIListContent mLayout;
    private BigMapPalaceTitleSettingPopup mSettingPopup;
    /// <summary>
    /// Holder of title 1 from the last GetTitleSucceed reply, or null; passed to the setting popup
    /// and used by the head click.
    /// </summary>
    private BigMapWangChengTitleListValue mKing;

    /// <summary>
    /// All title rows, read once in Start; the list is rebuilt from these on every GetTitleSucceed
    /// reply.
    /// </summary>
    private List<XmlTitle> mXmls;

    private BigMapModel mModel;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "King/Icon");
        mName = UnityHelper.GetLabel(transform, "King/Name");
        mEffect = UnityHelper.GetLabel(transform, "King/Effect");
        mLayout = UnityHelper.Get<UIListContent>(transform, "ScrollView/Layout");
        // List items raise ClickItem and ClickHead through this handler, see OnRenderTrigger.
        mLayout.eventHandler = OnRenderTrigger;

        mXmls = XmlModel.GetAll<XmlTitle>();

        UnityHelper.SetLabelText(transform, "Title/Label", "bigmap_chenghao");
        // Title row 1 supplies the King panel heading and, in UpdateKing, the effect text, so it
        // must exist in the title table.
        XmlTitle xml = XmlModel.Get<XmlTitle>(1);
        UnityHelper.GetLabel(transform, "King/Title/Label").text = xml.name;

        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        UIEventListener.Get(mIcon.gameObject).onClick = OnClickHead;

        mModel = ModelManager.GetModel<BigMapModel>();
        mModel.AddObserver("GetTitleSucceed", OnGetTitleSucceed);
        mModel.AddObserver("SetTitleSucceed", OnSetTitleSucceed);
        // Observers are registered before the request, so the reply reaches OnGetTitleSucceed even
        // if it is delivered during the call.
        mModel.DoGetTitle();

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetTitleSucceed", OnGetTitleSucceed);
            mModel.RemoveObserver("SetTitleSucceed", OnSetTitleSucceed);
        }
    }

    /// <summary>
    /// Finds the holder of title 1 in the reply, then builds the rows. isKing is the same on every
    /// row: true only when the local user holds title 1. Example: a reply with entries for titles 1
    /// and 5 gives row 5 that entry as value and every other row a null value.
    /// </summary>
    private void OnGetTitleSucceed(object data)
    {
        BigMapWangChengTitleListValue king = null;
        BigMapWangChengTitleListValue[] lists = data as BigMapWangChengTitleListValue[];
        // A null or wrong-typed reply gives max 0, so king stays null and every row gets a null
        // value.
        for (int i = 0, max = lists != null ? lists.Length : 0; i < max; ++i)
        {
            if (lists[i].titleId == 1)
            {
                king = lists[i];
                break;
            }
        }
        UserValue user = GlobalModel.GetUser();
        ListCollection lc = new ListCollection();
        for (int i = 0; i < mXmls.Count; ++i)
        {
            if (mXmls[i].title_id == 1 || mXmls[i].title_id == 15000001)
            {
                continue;
            }
            BigMapWangChengTitleValue tv = new BigMapWangChengTitleValue();
            tv.xml = mXmls[i];
            tv.value = GetTitleValue(lists, mXmls[i].title_id);
            tv.isKing = king != null && king.userId == user.id;
            lc.Add(tv);
        }
        // The renderer prefab is loaded only on the first fill; later replies just replace the
        // data.
        if (mLayout.DataProvider == null)
        {
            mLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapPalaceTitleRender", "BigMap");
        }
        mLayout.DataProvider = lc;
        UpdateKing(king);
        // The setting popup exists only after a row was clicked; updating its king keeps its
        // member filter current.
        if (mSettingPopup != null)
        {
            mSettingPopup.SetKing(king);
        }
    }

    /// <summary>
    /// Each returned entry replaces the value of the row with the same title id, and a userId of 0
    /// resets the row to unassigned. Titles without a row, such as 1, are skipped, so the King
    /// panel does not change here.
    /// </summary>
    private void OnSetTitleSucceed(object data)
    {
        BigMapWangChengTitleListValue[] lists = data as BigMapWangChengTitleListValue[];
        if (lists != null)
        {
            for (int i = 0; i < lists.Length; ++i)
            {
                BigMapWangChengTitleValue val = GetListDataByID(lists[i].titleId);
                if (val != null)
                {
                    val.value = lists[i].userId != 0 ? lists[i] : null;
                    mLayout.DataProvider.UpdateItem(val);
                }
            }
        }
    }

    /// <summary>
    /// Linear search of the current list by title id; returns null when nothing is loaded or no row
    /// matches.
    /// </summary>
    private BigMapWangChengTitleValue GetListDataByID(int titleID)
    {
        ListCollection lc = mLayout.DataProvider;
        if (lc != null)
        {
            for (int i = 0; i < lc.Count; ++i)
            {
                BigMapWangChengTitleValue val = lc[i] as BigMapWangChengTitleValue;
                if (val.xml.title_id == titleID)
                {
                    return val;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// With a king, avatarID 7 selects sprite h7 and the name shows as [pname] followed by the
    /// nickname, tinted by the NGUI colour tag. The effect text is filled only while empty, so it
    /// is read from title 1 once, with each '|' turned into a line break.
    /// </summary>
    private void UpdateKing(BigMapWangChengTitleListValue king)
    {
        if (king != null)
        {
            mIcon.gameObject.SetActive(true);
            mIcon.spriteName = "h" + king.avatarID;
            mName.text = "[ff7100][" + king.pname + "]" + king.nickname;
        }
        else
        {
            mIcon.gameObject.SetActive(false);
            mName.text = string.Empty;
        }
        if (string.IsNullOrEmpty(mEffect.text))
        {
            XmlTitle xml = XmlModel.Get<XmlTitle>(1);
            mEffect.text = xml.effect_detail.Replace("|", "\n");
        }
        mKing = king;
    }

    private BigMapWangChengTitleListValue GetTitleValue(BigMapWangChengTitleListValue[] list, int id)
    {
        if (list == null)
        {
            return null;
        }
        for (int i = 0; i < list.Length; ++i)
        {
            if (list[i].titleId == id)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ClickItem shows the single setting popup and gives it the clicked row and the current king;
    /// ClickHead opens the player info for the row's holder.
    /// </summary>
    private void OnRenderTrigger(string type, object data)
    {
        AudioManager.PlayButtonSound();
        if (type == "ClickItem")
        {
            if (mSettingPopup == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceTitleSettingPopup", "BigMap");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                mSettingPopup = go.GetComponent<BigMapPalaceTitleSettingPopup>();
            }
            mSettingPopup.gameObject.SetActive(true);
            mSettingPopup.Data = data;
            mSettingPopup.SetKing(mKing);
        }
        else if (type == "ClickHead")
        {
            BigMapWangChengTitleValue value = data as BigMapWangChengTitleValue;
            PlayerInfoPopup.Show(value.value.userId);
        }
    }

    /// <summary>
    /// The icon is only active while a king is set, see UpdateKing.
    /// </summary>
    private void OnClickHead(GameObject go)
    {
        AudioManager.PlayButtonSound();
        PlayerInfoPopup.Show(mKing.userId);
    }

    /// <summary>
    /// Destroying the popup runs OnDestroy, which removes the observers, and takes the setting
    /// popup child with it.
    /// </summary>
    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
