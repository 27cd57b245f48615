/*
 * A window that lists the palaces. InitView wires the widgets, subscribes to model notifications
 * and requests the list, and GetViewInfoCallBack then builds rows padded to four. Item clicks
 * reach OnClickEnter, which opens the battle popup behind a cloud transition. Closing the popup
 * refreshes one row, and finishing a battle reloads the whole list. OnDestroy removes both
 * subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnderPalaceController : Window 
{
    private UnderPalaceModel mModel;
    private UIButton mBtnShow;

    //滚动列表相关
    private UIListContent mScrollList;
    private ListCollection mListData;
    private GlobalModel mGlobalModel;
    protected override void InitView ()
    {
        HideTab();
        mModel = ModelManager.GetModel<UnderPalaceModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mBtnShow = UnityHelper.GetButton(transform,"view/Show");
        EventDelegate.Add(mBtnShow.onClick, ClickShow);

        mScrollList = UnityHelper.Get<UIListContent>(transform,"view/ScrollView/ListContent");
        mScrollList.ItemRenderer = AssetManager.LoadAtModule("UnderPalaceItemRenderer", "UnderPalace");
        mScrollList.eventHandler = OnClickEnter;

        mLbTitle.text = ModelManager.GetModel<CityModel>().GetXmlByName("UnderPalace").name;
        mModel.AddObserver("Get_palace_list_succee", GetViewInfoCallBack);
        mModel.AddObserver("FinishThisBattle", FinishBattleCallBack);
        // Observers are registered first, so the reply reaches GetViewInfoCallBack.
        mModel.RequestOpenPalaceView();

        
    }

    protected override void OnDestroy()
	{
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_palace_list_succee", GetViewInfoCallBack);
            mModel.RemoveObserver("FinishThisBattle", FinishBattleCallBack);
        }
		base.OnDestroy ();
		
	}

    private void GetViewInfoCallBack(object data)
    {
        // Each reply builds a fresh collection. A reply that is not a PalaceMapValue list leaves
        // the rows already shown.
        mListData = new ListCollection();
        List<PalaceMapValue> value = data as List<PalaceMapValue>;
        if(value != null)
        {
            for(int i= 0;i<value.Count;i++)
            {
                mListData.Add(value[i]);
            }
            int listCount = mListData.Count;
            // The list is padded to four rows with locked placeholders. For example, 2 entries
            // gain ids 16020003 and 16020004 with lay_id 0, and these render with the "null"
            // panel.
            if (listCount < 4)
            {
                for (int i = 0; i < 4 - listCount; i++)
                {
                    PalaceMapValue values = new PalaceMapValue();
                    values.mausoleum_id = 16020001 + listCount + i;
                    values.lay_id = 0;
                    mListData.Add(values);
                }
            }
            mScrollList.DataProvider = mListData;
        }

    }

    private void FinishBattleCallBack(object data)
    {
        // The cached maps are cleared before the request, so the next reply rebuilds the list from
        // scratch.
        mModel.AllPalaceMap.Clear();
        mModel.RequestOpenPalaceView();
    }

    // 点击显示按钮
    private void ClickShow()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("under_show"), XmlModel.GetLanguage("under_title"), null, true);
    }

    private void OnClickEnter(string type, object data)
    {
        PalaceMapValue value = data as PalaceMapValue;
        // After a purchase, the matching cached map is marked in progress (is_broken 1) before its
        // row refreshes. Every click type then opens the battle popup after the cloud transition.
        if (type == "BuyEnterPlace")
        {
            for (int i = 0; i < mModel.AllPalaceMap.Count; i++)
            {
                if (mModel.AllPalaceMap[i].mausoleum_id == value.mausoleum_id)
                {
                    mModel.AllPalaceMap[i].is_broken = 1;
                    break;
                }
            }
            UpdateList(value.mausoleum_id);
        }
        CloudAlert.Show(() =>
        {
            UnderBattlePopup.Show(value, CloseBattleBack);
		}, false, null, 0.7f);
    }

    private void CloseBattleBack(object data)
    {
        PalaceNpcValue data_value = data as PalaceNpcValue;
        //自动挑战清空地图状态问题
        if (data_value.free_time >= 0 && data_value.buy_proc == 0)
        {
            for (int i = 0; i < mModel.AllPalaceMap.Count; i++)
            {
                if (mModel.AllPalaceMap[i].mausoleum_id == data_value.mausoleum_id)
                {
                    mModel.AllPalaceMap[i].is_broken = 1;
                    break;
                }
            }
        }
        UpdateList(data_value.mausoleum_id);
    }

    private void UpdateList(int id)
    {
        // Only the first row with the id is refreshed. mListData is set by GetViewInfoCallBack, so
        // a list reply must arrive before this runs.
        for (int i = 0; i < mListData.Count; i++)
        {
            if ((mListData[i] as PalaceMapValue).mausoleum_id == id)
            {
                mListData.UpdateItem(mListData[i]);
                break;
            }
        }
    }
}
