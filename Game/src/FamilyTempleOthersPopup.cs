/*
 * Shows a two-page temple pop-up that works as a single shared instance. Show picks the page with
 * openType: 3 is the ranking page and 4 is the log page. Page 4 is filled in CommitData from the
 * TempleValue passed to Show. Page 3 is filled by two FamilyModel observers registered in Start.
 * The rank-type drop-down sends one of two model requests, and the observer callbacks rebuild the
 * list and the top entry. Clicking the top player's head or the family emblem opens the people or
 * family detail pop-up with the last stored result. OnDestroy removes both observers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
/// <summary>
/// 主城堂皇府FamilyTempleOthersPopup - P1阶段
/// </summary>
public class FamilyTempleOthersPopup : Popup
{

    private static FamilyTempleOthersPopup mInstance = null;

    private FamilyModel mModel;
    /// <summary>
    /// Set by OnChangeRankType. OpenTempleRank reads it to choose its title, using type 1's title
    /// for 1 and type 3's title for any other value.
    /// </summary>
    int rankType = 1;//1是霸主排行榜2是神兵榜3是新秀榜

    private TempleValue mData = null;//堂皇府信息
    private GameObject mGoPage3;
    private GameObject mGoPage4;
    private UIListContent mListRank;
    private UIListContent mListMessage;
    private UIPopupList mPopupList;
    private UILabel mLblPage3Title;
    private UILabel mLblPage3Flag;
    private UILabel mLblPage3Name;
    private UISprite mSprPage3Head;
    private UILabel mLblPage4Tips;
    /// <summary>
    /// These hold the last result received by each observer callback. The head and emblem click
    /// handlers pass them on to the detail pop-ups.
    /// </summary>
    FamilyRankingValue mFamilyRankingValue;
    ResultTempleRankingValue mResultTempleRankingValue;
    UILabel mLblPage3Tip;
    UIFamilyEM mFamilyEM;

    /// <summary>
    /// Compared in CommitData to decide which of Page3 and Page4 is active. Any other value hides
    /// both pages.
    /// </summary>
    int mOpenType = 0;//3为排行榜 4为日志

    //--------初始化-----------
    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        // These callbacks fill Page3. They are removed in OnDestroy, so the model stops calling
        // back into this pop-up once it is destroyed.
        mModel.AddObserver("openTempleRank", OpenTempleRank);
        mModel.AddObserver("showTempleFamilyRank", OpenTempleFamilyRank);
        mGoPage3 = UnityHelper.GetObject(transform, "Page3");
        mGoPage4 = UnityHelper.GetObject(transform, "Page4");
        mListRank = UnityHelper.Get<UIListContent>(transform, "Page3/ListRank/List");
        mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleRankItemRenderer", "Family");
        mListRank.DataProvider = new ListCollection();
        mListMessage = UnityHelper.Get<UIListContent>(transform, "Page4/ListMessage/List");
        mListMessage.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleMessageItemRenderer", "Family");
        mListMessage.DataProvider = new ListCollection();
        mPopupList = UnityHelper.GetObject(transform, "Page3/Top/popupList").GetComponent<UIPopupList>();
        // The items are the same language strings that OnChangeRankType compares against. Changing
        // one text without the other breaks the matching.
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
        mLblPage4Tips = UnityHelper.GetLabel(transform, "Page4/Label");
        mLblPage4Tips.text = XmlModel.GetLanguage("family_templePage4Tips");
        mLblPage4Tips.gameObject.SetActive(false);
        EventDelegate.Add(UnityHelper.GetButton(transform, "ClosePanel/Close").onClick, Close); 
        base.Start();
    }

    /// <summary>
    /// Finds the rank type by comparing the selected text with the three language strings. For
    /// example, picking the second item sets rankType to 2 and calls RequestGetTempleFamilyRank.
    /// Types 1 and 3 both call RequestOpenTempleRank, with 0 and 1. If no string matches, nothing
    /// changes.
    /// </summary>
    private void OnChangeRankType()
    {
        //1是霸主排行榜2是神兵榜3是新秀榜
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

    private void OnClickHead(GameObject go)
    {
        // Passes the whole FamilyRankingValue on. The people pop-up reads only entry 0, the same
        // entry shown on the head here.
        FamilyTemplePeoplePopup.Show(mFamilyRankingValue);
    }

    private void OnClickFamily(GameObject go)
    {
        FamilyTempleFamilyPopup.Show(mResultTempleRankingValue);
    }

    /// <summary>
    /// Rebuilds the ranking list from a FamilyRankingValue. Only entries whose Num is above zero
    /// are added. Entry 0 decides whether the head and name are shown or the no-data tip is shown
    /// instead. The emblem is always hidden because this view ranks players.
    /// </summary>
    private void OpenTempleRank(object data)
    {
        FamilyRankingValue rankValue = data as FamilyRankingValue;
        mFamilyRankingValue = rankValue;
        mListRank.DataProvider.Clear();
        if (rankValue.RankingList != null && rankValue.RankingList.Length > 0)
        {
            for (int i = 0; i < rankValue.RankingList.Length; i++)
            {
                if (rankValue.RankingList[i].Num > 0)
                {
                    mListRank.DataProvider.Add(rankValue.RankingList[i]);
                }
            }
            // Only entry 0 is checked here, regardless of how many entries were added. If its Num
            // is zero, the head is hidden even when later entries were listed.
            if (rankValue.RankingList[0].Num > 0)
            {
                mSprPage3Head.gameObject.SetActive(true);
                mLblPage3Name.gameObject.SetActive(true);
                mSprPage3Head.spriteName = "h"+rankValue.RankingList[0].AvatarID;
                mLblPage3Name.text = rankValue.RankingList[0].Nickname;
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
        // Any rankType other than 1 gets type 3's title. This callback only runs for types 1 and
        // 3, because type 2 is handled by OpenTempleFamilyRank.
        if (rankType == 1)
        {
            mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType1");
        }
        else
        {
            mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType3");
        }
        mFamilyEM.gameObject.SetActive(false);
    }

    /// <summary>
    /// Family ranking view. It hides the player head and name, lists the Temple_list entries whose
    /// Num is above zero, and shows the emblem for entry 0 when its Num is positive. Otherwise it
    /// shows the no-data tip.
    /// </summary>
    private void OpenTempleFamilyRank(object data)
    {
        mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType2");
        mSprPage3Head.gameObject.SetActive(false);
        mLblPage3Name.gameObject.SetActive(false);
        ResultTempleRankingValue rankValue = data as ResultTempleRankingValue;
        mResultTempleRankingValue = rankValue;
        mListRank.DataProvider.Clear();
        if (rankValue.Temple_list != null && rankValue.Temple_list.Length > 0)
        {
            for (int i = 0; i < rankValue.Temple_list.Length; i++)
            {
                if (rankValue.Temple_list[i].Num > 0)
                {
                    mListRank.DataProvider.Add(rankValue.Temple_list[i]);
                }
            }
            if (rankValue.Temple_list[0].Num > 0)
            {
                mFamilyEM.gameObject.SetActive(true);
                mFamilyEM.SetData(rankValue.Temple_list[0].Huid, rankValue.Temple_list[0].Family_name);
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

    //--------数据呈现--------
    protected override void CommitData()
    {
        // Only page 4 is filled here. Page 3 content comes from the observer callbacks.
        mGoPage3.SetActive(mOpenType == 3);
        mGoPage4.SetActive(mOpenType == 4);
        if (mGoPage4.activeSelf == true)
        {
            mListMessage.DataProvider.Clear();
            if (mData.EventLogList != null && mData.EventLogList.Length > 0)
            {
                for (int i = 0; i < mData.EventLogList.Length; i++)
                {
                    // The wrapper is created before the Type check, but entries of Type 1 are
                    // skipped and never added to the list.
                    TempleEventLogData value = new TempleEventLogData();
                    value.value = mData.EventLogList[i];
                    //手动排除type=1的日志
                    if (mData.EventLogList[i].Type == 1)
                    {
                        continue;
                    }
                    mListMessage.DataProvider.Add(value);
                }
            }
            // The tip is decided by the filtered count. A log list that has only Type 1 entries
            // still shows the empty tip.
            if (mListMessage.DataProvider.Count > 0)
            {
                mLblPage4Tips.gameObject.SetActive(false);
            }
            else
            {
                mLblPage4Tips.gameObject.SetActive(true);
            }
		}
    }

    //--------对外接口--------
    public static void Show(int openType = 3, TempleValue data = null, TypeEventHandler handler = null, Transform parent = null)
    {
        // Only the first Show loads and instantiates the prefab. Later calls reuse the open
        // instance and just replace the page and data.
        if (mInstance == null)
        {
            GameObject goAsset = AssetManager.LoadAtModule("FamilyTempleOthersPopup", "Family");
            GameObject goInstance = GameObject.Instantiate(goAsset) as GameObject;
            mInstance = goInstance.GetComponent<FamilyTempleOthersPopup>();
            mInstance.Open(parent);
        }

        // Both fields are set before InvalidNow, so CommitData sees the new page and log data
        // together.
        mInstance.mData = data;
        mInstance.mOpenType = openType;
        mInstance.InvalidNow();
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // The shared instance is cleared before removal, so the next Show builds a new pop-up.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);

    }

    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("openTempleRank", OpenTempleRank);
            mModel.RemoveObserver("showTempleFamilyRank", OpenTempleFamilyRank);
			// Also sets the model's isWaring flag back to false when the pop-up is destroyed.
			mModel.isWaring = false;
        }
    }
}
