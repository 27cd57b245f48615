/*
 * Shows the arena ranking popup. Start caches the labels, list and arrow sprites, registers
 * UpdateData for "Open_ranking_view" and asks the model for the ranking. UpdateData fills the list
 * with the returned entries in the order received and writes the player's rank, level and name. It
 * then calls ListArrow to set up the scroll hint arrows, and after each scroll stops,
 * RefreshListPanelCuesArrow toggles them from the scroll panel's position. Closing removes the
 * observer before the popup is destroyed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 竞技场排行
/// </summary>

namespace SLGLibrary
{
    class LArenaRankingPopup : LSharpBehaviour
    {
        #region 公开方法

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        private ArenaModel mModel;
        private UIListContent mListContent;
        private ListCollection mAchievementCollection;     
        private UILabel mLblTitle;
        private UIButton mBtnClose;        
        private UILabel mLblName;
        private UILabel mLblLv;
        private UILabel mLblRanking;
        private UILabel mLblRankingNum;
        private EnterAthleticsValue mValue;
        private UISprite mListUp;
        private UISprite mListDown;
        //上提示符的初始高度（200 - 5）
        private float mTopNum = 195f;
        //列表面板的高度
        private float mListPanelHeight;

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ArenaModel>();
            mModel.AddObserver("Open_ranking_view", UpdateData);            

            mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaRankingItemRender", "Arena");
            
            mLblTitle = UnityHelper.GetLabel(transform, "LblTitle");
            mLblTitle.text = XmlModel.GetLanguage("arena_ranking_title");

            mBtnClose = UnityHelper.GetButton(transform,"BtnClose");
            EventDelegate.Add(mBtnClose.onClick, OnBtnClose);

            mLblRanking = UnityHelper.GetLabel(transform, "PlayerInfo/LblRanking");
            mLblRankingNum = UnityHelper.GetLabel(transform, "PlayerInfo/LblRankingNum"); 

            mLblLv = UnityHelper.GetLabel(transform, "PlayerInfo/LblLv");
            mLblName = UnityHelper.GetLabel(transform, "PlayerInfo/LblName");            

            // The arrow sprites are fetched before the ranking is requested, because ListArrow in
            // UpdateData uses them.
            initPanelCuesArrow();
            mModel.OpenPlayerRanking();
        }
                    
        ///<summary>
        ///更新数据
       ///</summary>          
        private void UpdateData(object data)
        {
            mValue = data as EnterAthleticsValue;
            mAchievementCollection = new ListCollection();
            for (int i = 0; i < mValue.defianter.Length; i++)
            {
                mAchievementCollection.Add(mValue.defianter[i]);
            }
            mListContent.DataProvider = mAchievementCollection;
            mListContent.InvalidAnimateNow(1);
            mLblRanking.text = XmlModel.GetLanguage("arena_my_ranking");
            mLblRankingNum.text = mValue.athleticsData.order_num.ToString();
            mLblLv.text = "Lv." + GlobalModel.GetUser().level;
            mLblName.text = GlobalModel.GetUser().nickname;
            // The name is placed 5 units past the end of the level label's current width, so it
            // moves with the length of the "Lv.N" text.
            mLblName.transform.localPosition = new Vector3(mLblLv.transform.localPosition.x + mLblLv.localSize.x + 5, mLblLv.transform.localPosition.y);

            ListArrow();
        }

        private void OnBtnClose()
        {
            // Unregistering before the popup is removed keeps later ranking notifications away
            // from this popup's labels.
            if (mModel != null)
            {
                mModel.RemoveObserver("Open_ranking_view", UpdateData);                
            }
            AudioManager.PlayCloseSound();
            PopupManager.RemovePopup(this.gameObject);
        }

         /// <summary>
        ///初始化视图
        ///</summary>         
        private void initPanelCuesArrow()
        {
            mListUp = UnityHelper.GetSprite(transform, "Up");
            mListDown = UnityHelper.GetSprite(transform, "Down");
        }

        /// <summary>
        /// 列表提示箭头的出现和消失
        /// </summary>        
        private void ListArrow()
        {
            // DataProvider is cast to ArrayList for its Count; 20 entries with itemSize 80 give
            // 1600. The down arrow shows only when that exceeds the panel's view height, and the
            // up arrow starts hidden because the list opens at the top.
            mListPanelHeight = ((ArrayList)mListContent.DataProvider).Count * mListContent.itemSize;
            mListUp.gameObject.SetActive(false);
            mListDown.gameObject.SetActive(mListPanelHeight > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y ? true : false);
            mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
        }

        /// <summary>
        /// 刷新滑动列表上下箭头
        /// </summary> 
        private void RefreshListPanelCuesArrow()
        {
            // Up shows once the panel has moved above its start height mTopNum. Down shows while
            // mTopNum plus content height minus view height is still above the panel's y. For
            // example, with 1600 of content and a 400 view, down stays visible until y reaches
            // 1395.
            mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.y > mTopNum ? true : false);
            mListDown.gameObject.SetActive(mTopNum + mListPanelHeight - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y ? true : false);
        }
        #endregion
    }
}
