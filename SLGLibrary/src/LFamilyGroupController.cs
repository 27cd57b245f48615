/*
 * Shows a paged list of clans and lets the player search by name, pick a clan, apply to join it,
 * cancel an application or open the create form. Start registers three FamilyModel observers and
 * asks for the next page. The model's replies arrive in OnAddFamilyList (paging),
 * OnAddFamilyListFind (search results) and OnChangeSelecteFamilyState (selection refresh). The
 * model holds the shared state: the current page, the selected clan's ID and row data, and
 * one-shot animation flags. The list ends with a "more" row whose event requests the following
 * page, and DragScrollView toggles the up and down arrows from the scroll position.
 */
using System.Collections.Generic;
using UnityEngine;
namespace SLGLibrary
{
    class LFamilyGroupController : LSharpBehaviour
    {
        private FamilyModel mModel;
        private UIListContent mList;
        private UIButton mBtnCancel;
        private UIButton mBtnSet;
        private UIButton mBtnJoin;
        private UIButton mBtnFind;
        private UILabel mLblSet;
        private UILabel mLblJoin;
        private UILabel mLblTips;
        private UIInput mInput;
        private UIScrollView mScrollView;

        private UISprite mSprTop;//箭头
        private UISprite mSprBottom;//箭头
        /// <summary>
        /// Scroll offset at or below which the top arrow hides; set to 190 in Start.
        /// </summary>
        private float topNum;
        /// <summary>
        /// Scroll offset at or above which the bottom arrow hides; DragScrollView recomputes it
        /// from the content height.
        /// </summary>
        private float bottomNum;
        /// <summary>
        /// Set when the "more" row asks for another page. An empty reply then leaves the list as it
        /// is instead of showing the no-clan tips, and a filled reply shows the top arrow.
        /// </summary>
        private bool isMore;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            base.Start();
            // Observers must be removed in OnDestroy with the same delegates, and all three are
            // removed there.
            mModel = ModelManager.GetModel<FamilyModel>();
            mModel.AddObserver("getFamilyList", OnAddFamilyList);
            mModel.AddObserver("findFamilySucceed", OnAddFamilyListFind);
            mModel.AddObserver("changeSelectedFamilyState", OnChangeSelecteFamilyState);

            mList = UnityHelper.GetObject(transform, "FamilyList/List").GetComponent<UIListContent>();
            mList.DataProvider = new ListCollection();
            mList.ItemRenderer = AssetManager.LoadAtModule("FamilyItemRenderer", "Family");
            // Row events arrive in OnChangeSelected with a type string.
            mList.eventHandler = OnChangeSelected;

            mBtnCancel = UnityHelper.GetButton(transform, "Btn_cancel");
            mBtnSet = UnityHelper.GetButton(transform, "Btn_set");
            mBtnFind = UnityHelper.GetButton(transform, "Btn_find");
            mBtnJoin = UnityHelper.GetButton(transform, "Btn_join");


            mLblSet = UnityHelper.GetLabel(transform, "Btn_set/Label");
            mLblJoin = UnityHelper.GetLabel(transform, "Btn_join/Label");
            mLblTips = UnityHelper.GetLabel(transform, "Tips");

            mInput = UnityHelper.GetObject(transform, "Input").GetComponent<UIInput>();
            mLblSet.text = XmlModel.GetLanguage("family_set");
            mLblTips.text = XmlModel.GetLanguage("family_noFamily");


            EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
            EventDelegate.Add(mBtnSet.onClick, OnClickSet);
            EventDelegate.Add(mBtnJoin.onClick, OnClickJoin);
            EventDelegate.Add(mBtnFind.onClick, OnClickFind);

            topNum = 190f;
            mSprTop= UnityHelper.GetSprite(transform, "ArrowPanel/Top");
            mSprBottom = UnityHelper.GetSprite(transform, "ArrowPanel/Bottom");
            mSprTop.gameObject.SetActive(false);
            // The list starts at the top, so only the "scroll down" arrow is shown.
            mSprBottom.gameObject.SetActive(true);

            mScrollView = UnityHelper.GetObject(transform, "FamilyList").GetComponent<UIListScrollView>();
            // The arrows are recomputed only when scrolling stops, not on every frame of a drag.
            mScrollView.onStoppedMoving = DragScrollView;
            // Asks for page + 1. OnDestroy resets page to 0, so a fresh open asks for page 1.
            mModel.RequestGetAllFamily(mModel.page + 1);
            mBtnCancel.gameObject.SetActive(false);
        }


        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("getFamilyList", OnAddFamilyList);
                mModel.RemoveObserver("findFamilySucceed", OnAddFamilyListFind);
                mModel.RemoveObserver("changeSelectedFamilyState", OnChangeSelecteFamilyState);
                // Resetting the page lets the next opening of this screen start again from page 1.
                mModel.page = 0;
            }
        }






        private void DragScrollView()
        {
            // Example: a content height of 800 gives bottomNum = 800 - 190 - 22 = 588.
            bottomNum = mScrollView.bounds.size.y - topNum - 22;

            // Strictly between the two limits (190 < y < 588) both arrows show. The tests run in
            // this order, so when the content is short and bottomNum is not above topNum, the ">=
            // bottomNum" case wins: a height of 300 gives bottomNum 88, and y = 150 shows only the
            // top arrow.
            if (mScrollView.transform.localPosition.y< bottomNum&& mScrollView.transform.localPosition.y > topNum)
            {
                mSprTop.gameObject.SetActive(true);
                mSprBottom.gameObject.SetActive(true);
                return;
            }
            if (mScrollView.transform.localPosition.y >= bottomNum)
            {
                mSprTop.gameObject.SetActive(true);
                mSprBottom.gameObject.SetActive(false);
                return;
            }
            if (mScrollView.transform.localPosition.y <= topNum)
            {
                mSprTop.gameObject.SetActive(false);
                mSprBottom.gameObject.SetActive(true);
                return;
            }
        }


        /// <summary>
        /// 得到帮派列表
        /// </summary>
        /// <param name="data"></param>
        private void OnAddFamilyList(object data)
        {
            // Unless it answers a "more" request, both an empty and a non-array payload count as
            // "no clans": the join button hides and the tips label shows.
            AllPerFamilyValue[] list = data as AllPerFamilyValue[];
            if (list == null || list.Length == 0)
            {
                if (isMore)
                {
                    isMore = false;
                    return;
                }
                mBtnJoin.gameObject.SetActive(false);
                mLblTips.gameObject.SetActive(true);
                return;
            }
            mBtnJoin.gameObject.SetActive(true);
            mLblTips.gameObject.SetActive(false);
            // A later page first removes the trailing "more" row from the previous page and then
            // appends. Page 1 rebuilds the list and makes its first clan the selection.
            if (mModel.page > 1)
            {
                mList.DataProvider.RemoveAt(mList.DataProvider.Count - 1);
            }
            else
            {
                mList.DataProvider.Clear();
                mModel.nowFamilySelectedID = list[0].Id;
            }
            int i = 0;
            for (; i < list.Length; i++)
            {
                AllPerFamilyData data1 = new AllPerFamilyData();
                data1.familyValue = list[i];
                data1.isMore = false;
                // Rows are numbered as if each page held ten clans: page 2 with i = 0 gives 11.
                data1.index = (mModel.page - 1) * 10 + i + 1;
                // Only the row whose ID matches the stored selection is marked, and the join label
                // follows that clan's application state.
                if (list[i].Id == mModel.nowFamilySelectedID)
                {
                    data1.isSelected = true;
                    mModel.nowFamilyValue = data1;
                    SetBtnState();
                }
                mList.DataProvider.Add(data1);
            }
            // Trailing "more" row, numbered one past the last clan: a full page 1 of ten clans
            // gives 11.
            AllPerFamilyData data2 = new AllPerFamilyData();
            data2.isMore = true;
            data2.index = (mModel.page - 1) * 10 + i + 1;
            mList.DataProvider.Add(data2);

            if (mModel.page > 1)
            {
                // Example: page 3 gives Pos = 20, which springs the panel to y = 19 * 110 = 2090
                // with strength 5.
                var Pos = (mModel.page - 1) * 10;
                SpringPanel.Begin(mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, (Pos-1) * 110), 5);
            }
            else
            {
                // The entry animation plays once; clearing the model flag stops it from replaying
                // on later page-1 loads.
                if (mModel.isAnimate1)
                {
                    mList.InvalidAnimateNow(2);
                    mModel.isAnimate1 = false;
                }
            }
            // Create is allowed only when the model says so, and join is disabled while the user
            // already has a family ID.
            if (mModel.canCreateFamily == 0)
            {
                mBtnSet.isEnabled = false;
            }
            else
            {
                mBtnSet.isEnabled = true;
            }
            if (GlobalModel.GetUser().family_id > 0)
            {
                mBtnJoin.isEnabled = false;
            }
            else
            {
                mBtnJoin.isEnabled = true;
            }
            // The arrows are recomputed for the new content, and then a "more" load forces the top
            // arrow on because the view is no longer at the start.
            DragScrollView();
            if (isMore)
            {
                mSprTop.gameObject.SetActive(true);
                isMore = false;
            }
            // isMore is already false here, so this test matches a first page of two clans or
            // fewer, which is too short to need the bottom arrow.
            if (list.Length <= 2&& !isMore&&mModel.page==1)
            {
                mSprBottom.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// 状态改变
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        private void OnChangeSelected(string type, object data)
        {
            // "getFamilyMore" comes from the trailing row; the reply goes through OnAddFamilyList
            // with isMore set.
            if (type == "getFamilyMore")
            {
                isMore = true;
                mModel.RequestGetAllFamily(mModel.page + 1);
            }
            else if (type == "changeFamilySelected")
            {
                // The previous row is cleared and redrawn before the new one is marked, so only
                // one row shows as selected.
                mModel.nowFamilyValue.isSelected = false;
                mList.DataProvider.UpdateItem(mModel.nowFamilyValue);

                AllPerFamilyData data1 = data as AllPerFamilyData;
                data1.isSelected = true;
                mList.DataProvider.UpdateItem(data1);
                mModel.nowFamilyValue = data1;
                mModel.nowFamilySelectedID = data1.familyValue.Id;
                SetBtnState();
            }
        }


        /// <summary>
        /// 查找帮派返回
        /// </summary>
        /// <param name="data"></param>
        private void OnAddFamilyListFind(object data)
        {
            // Search results replace the whole list. They get index -1 and no "more" row, so they
            // are not paged, and the first result becomes the selection.
            AllPerFamilyValue[] list = data as AllPerFamilyValue[];
            mList.DataProvider.Clear();
            if (list != null && list.Length > 0)
            {
                mBtnJoin.gameObject.SetActive(true);
                mLblTips.gameObject.SetActive(false);
                for (int i = 0; i < list.Length; i++)
                {
                    AllPerFamilyData data1 = new AllPerFamilyData();
                    data1.familyValue = list[i];
                    data1.isMore = false;
                    data1.index = -1;
                    if (i == 0)
                    {
                        mModel.nowFamilySelectedID = list[i].Id;
                        data1.isSelected = true;
                        mModel.nowFamilyValue = data1;
                        SetBtnState();
                    }

                    mList.DataProvider.Add(data1);
                }
            }
            else
            {
                // With no results the selection becomes ID 0 with an empty row, so OnClickJoin
                // shows the "nothing selected" alert instead of sending a request.
                mModel.nowFamilySelectedID = 0;
                mModel.nowFamilyValue = new AllPerFamilyData();
            }
            mSprTop.gameObject.SetActive(false);
            // The top arrow hides because the list is rebuilt from the start; the bottom arrow
            // shows only for more than three results.
            if (list!=null&&list.Length>3)
            {
                mSprBottom.gameObject.SetActive(true);
            }
            else
            {
                mSprBottom.gameObject.SetActive(false);
            }
        }


        private void OnChangeSelecteFamilyState(object data)
        {
            // Redraws the selected row and the join label from the model's current row data.
            mList.DataProvider.UpdateItem(mModel.nowFamilyValue);
            SetBtnState();
        }


        private void OnClickCancel()
        {
            AudioManager.PlayButtonSound();
            // Acts only after a search. Page 0 makes the request ask for page 1, whose reply
            // clears the search results and rebuilds the full list.
            if (mInput.value != "")
            {
                mModel.page = 0;
                mModel.RequestGetAllFamily(mModel.page + 1);
                mInput.value = "";
                mBtnCancel.gameObject.SetActive(false);
            }
        }
        private void OnClickSet()
        {
            AudioManager.PlayButtonSound();
            // The create form opens with is_check 1 and the level from the language entry
            // "family_join_level", which int.Parse needs to be an integer string. Only the form's
            // second callback argument is passed on.
            FamilyCreateSetPopup.Show(XmlModel.GetLanguage("family_create_name"), new FamilySetWinData { is_check = 1, level = int.Parse(XmlModel.GetLanguage("family_join_level")), desc = "" }, (type, param) => OnCreateFamily(param));
        }

        /// <summary>
        /// 申请和取消申请
        /// </summary>
        private void OnClickJoin()
        {
            AudioManager.PlayButtonSound();
            // ID 0 means no clan is selected. A stored Have_apply of "1" turns the click into a
            // cancel request for that clan.
            if (mModel.nowFamilySelectedID!=0)
            {
                if (mModel.nowFamilyValue.familyValue.Have_apply=="1")
                {
                    mModel.RequestCancelJoin(mModel.nowFamilySelectedID);
                }
                else
                {
                    mModel.RequestJoinFamily(mModel.nowFamilySelectedID);
                }
            }
            else
            {
                Alert.Show(XmlModel.GetLanguage("family_selected_null"));
            }
        }
        private void OnCreateFamily(object data)
        {
            // A payload that is not an ASObject is passed on as null.
            mModel.RequestCreateFamily(data as ASObject);
        }
        private void OnClickFind()
        {
            AudioManager.PlayButtonSound();
            // An empty box does nothing. The cancel button appears so the user can return to the
            // full list.
            if (mInput.value != "")
            {
               
                mModel.RequestFindFamily(mInput.value);
                mBtnCancel.gameObject.SetActive(true);
            }
        }
        private void OnFindFamily(object data)
        {
            // Keeps the searched name on the model before sending the same search request.
            string name = data.ToString();
            mModel.findName = name;
            mModel.RequestFindFamily(name);
        }


        private void SetBtnState()
        {
            // Reads the selected row, so nowFamilyValue and its familyValue must be set before
            // this is called.
            if (mModel.nowFamilyValue.familyValue.Have_apply == "1")
            {
                mLblJoin.text = XmlModel.GetLanguage("family_cancelJoin");
            }
            else
            {
                mLblJoin.text = XmlModel.GetLanguage("family_join");
            }
        }
    }
}
