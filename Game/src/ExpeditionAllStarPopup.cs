/*
 * Shows the expedition star-collection reward popup. One shared instance is created on the first
 * Show, given a CollectionRewardValue and redrawn through CommitData, which looks up the
 * XmlCollectStar row keyed by the data's has value. That row's rewards_1 fills the reward icon
 * list, and its star_num drives the progress bar and enables the get button once enough stars are
 * collected. The get button passes the same data on to ExpeditionAllStarRevPopup, and closing
 * clears the shared instance so the next Show builds a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExpeditionAllStarPopup : UIAutoCommitBehaviour{
    /// <summary>
    /// Shared instance. It is null while no popup is open, and Show uses that to decide whether to
    /// load the prefab.
    /// </summary>
    public static ExpeditionAllStarPopup mInstance;
    
    private CollectionRewardValue mData;                // 服务器返回信息

    private UIListContent mList;
    private UIProgressBar mPro;                         // 进度条
    private UILabel mLblTitle;                          // 标题
    private UILabel mLblDesc;                           // 描述1
    private UILabel mLblProNum;                         // 进度数量
    private UILabel mLblGet;                            // 领取奖励
    private UIButton mBtnClose;                         // 关闭按钮
    private UIButton mBtnGet;                           // 获得奖励按钮

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        mLblProNum = UnityHelper.GetLabel(transform, "ProgressNum");
        mLblGet = UnityHelper.GetLabel(transform, "Btn_get/Label");

        mLblTitle.text = XmlModel.GetLanguage("expedition_boxStarTitle");
        mLblGet.text = XmlModel.GetLanguage("expedition_boxGetReward");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mBtnGet = UnityHelper.GetButton(transform, "Btn_get");

        EventDelegate.Add(mBtnClose.onClick,Close);
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);

        mList = UnityHelper.Get<UIListContent>(transform, "ListAward/List");
        mList.DataProvider = new ListCollection();
        mList.ItemRenderer = AssetManager.LoadAtControls("ItemNameRender");
        // Each list entry is one reward string, and field 1 after splitting on commas is parsed as
        // the item id. For an entry "1,1001,2" a click shows item 1001, so field 1 must be an
        // integer.
        mList.eventHandler = delegate(string type,object data){
            ItemDescPopup.Show(int.Parse(data.ToString().Split(new char[]{','})[1]));
        };

        mPro=UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");

        // base.Start runs after every lookup above, so anything it sets off finds the widgets
        // already assigned.
        base.Start();
    }

    void OnClickGet()
    {
        // This popup stays open, and the swap popup is shown on top with the same data.
        AudioManager.PlayButtonSound();
        // 处理跳转界面
        ExpeditionAllStarRevPopup.Show(mData);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlCollectStar tXml = XmlModel.Get<XmlCollectStar>(mData.has);
            mLblDesc.text = string.Format(XmlModel.GetLanguage("expedition_allStarDesc"), tXml.star_num);

            string[] item;
            // rewards_1 holds '|'-separated entries. The list is cleared and refilled on each
            // commit, so repeated commits do not pile up entries.
            item = tXml.rewards_1.Split(new char[] { '|' });

            //  图标
            mList.DataProvider.Clear();
            for (int i = 0; i < item.Length; i++)
            {
                mList.DataProvider.Add(item[i]);
            }

            // 进度条
            mPro.value = (float)mData.num / (float)tXml.star_num;
            // Progress is num over star_num computed in float, so 12 of 30 stars gives 0.4 rather
            // than the integer result 0. The label then reads "12/30".
            mLblProNum.text = mData.num.ToString() + "/" + tXml.star_num.ToString();

            // The get button is enabled only once num reaches star_num, so with 12 of 30 it stays
            // disabled.
            if (mData.num >= tXml.star_num)
            {
                mBtnGet.isEnabled = true;
            }
            else
            {
                mBtnGet.isEnabled = false;
            }
        }
    }

    #region open
    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // Clearing the instance before removal makes the next Show create a fresh popup instead of
        // touching this one.
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    
    public static void Show(CollectionRewardValue data, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject g = AssetManager.LoadAtModule("ExpeditionAllStarPopup", "Expedition");
            GameObject go = GameObject.Instantiate(g) as GameObject;
            mInstance = go.GetComponent<ExpeditionAllStarPopup>();
            mInstance.Open(parent);
        }
        // Data is set and a redraw requested on every call, so Show on an open popup just replaces
        // its data. The parent argument only matters on the first call.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }


    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {

    }
    #endregion

}
