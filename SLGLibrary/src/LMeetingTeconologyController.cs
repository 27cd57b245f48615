/*
 * Drives a meeting-hall technology panel. It asks TrainingModel for the tech list, shows each tech
 * as a head item in a horizontal list, and shows the cost, the user's silver and an upgrade button
 * for the selected tech. UpdateViewInfo rebuilds the list from mModel.MilitaryData when the view
 * reply arrives, and OnClickHead and UpdateSelected move the selection. ClickUp sends an upgrade
 * for the selected tech, and UpCallBack applies the confirmed upgrade to the row saved in
 * mUpValue. The button is enabled, and a marker shown, when the table row's upgrade limit is met
 * by the open building's level and the tech is below level 41.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SLGLibrary
{
    class LMeetingTeconologyController : LSharpBehaviour
    {
        private bool mInvalidate = false;
        private TrainingModel mModel;
        private CityModel mCityModel;
        private GlobalModel mGlobalModel;
        private UIScrollView mListScrollView;
        private UIListContent mScrollView;
        /// <summary>
        /// The selected row. It is set to the first row on each rebuild and by UpdateSelected, and
        /// it is read by ClickUp and updateLabelData.
        /// </summary>
        private MilitaryViewData mCurValue;
        private MilitaryViewData mUpValue;//the item whose upgrade request is out
        /// <summary>
        /// Backing list for the head items, holding one MilitaryViewData per entry of
        /// mModel.MilitaryData in the same order.
        /// </summary>
        private ListCollection mListCollection;

        private UILabel mLblCost;
        private UILabel mLblGlod;
        private UIButton mBtnUp;

        private UISprite mSpLeft;
        private UISprite mSpRight;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            // Setup runs through Invalidate only while mInvalidate is false.
            if (!mInvalidate)
            {
                this.Invalidate();
            }
        }

        void Invalidate()
        {
            mModel = ModelManager.GetModel<TrainingModel>();
            // The "UpdateMilitary" observer is registered before the open-view request, so the upgrade
            // reply has a handler whenever it comes back.
            mModel.AddObserver("UpdateMilitary", UpCallBack);
            mModel.OpenMilitaryView();
            // Registered after the request is sent; this works only if the "TeconologyView" reply
            // arrives after this call returns.
            mModel.AddObserver("TeconologyView", UpdateViewInfo);
            mCityModel = ModelManager.GetModel<CityModel>();
            mGlobalModel = ModelManager.GetModel<GlobalModel>();

            mSpLeft = UnityHelper.GetSprite(this.transform, "ArrowPanel/left");
            mSpRight = UnityHelper.GetSprite(this.transform, "ArrowPanel/right");

            // The left arrow starts hidden because the list starts at its leftmost position;
            // DragScrollView shows it once the list is dragged.
            mSpLeft.gameObject.SetActive(false);

            mListScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
            mListScrollView.onStoppedMoving = DragScrollView;
            mScrollView = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
            mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
            mScrollView.eventHandler = OnClickHead;
            mListCollection = new ListCollection();


            mLblCost = UnityHelper.GetLabel(this.transform, "decsShow/cost");
            mLblGlod = UnityHelper.GetLabel(this.transform, "Gold");
            mBtnUp = UnityHelper.GetButton(this.transform, "Up");

            EventDelegate.Add(mBtnUp.onClick, ClickUp);

            UnityHelper.GetLabel(mBtnUp.transform, "Label").text = XmlModel.GetLanguage("camp_up");
        }

        void OnClickHead(string type, object data)
        {
            MilitaryViewData value = data as MilitaryViewData;
            UpdateSelected(value);

            // Cost, silver and button state are refreshed for the clicked item even when it was
            // already selected.
            updateLabelData(value);
        }


        private void DragScrollView()
        {
            // The list's parent panel rests at x = -365. The left arrow shows once it has scrolled
            // left of that, and the right arrow shows while unseen items remain. With 10 items of
            // size 100 in a 600-wide view, the right threshold is -365 - 1000 + 600 = -765, so the
            // right arrow hides once x reaches -765.
            mSpLeft.gameObject.SetActive(mScrollView.transform.parent.localPosition.x < (-365));
            mSpRight.gameObject.SetActive(mScrollView.transform.parent.localPosition.x > (-365 - ((ArrayList)mScrollView.DataProvider).Count * mScrollView.itemSize + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x));
        }

        /// <summary>
        /// Applies a confirmed upgrade to the item it was sent for locally instead of reloading the
        /// whole list, unless the new level passes 41.
        /// </summary>
        void UpCallBack(object data)
        {
            
            // mUpValue is updated, not mCurValue, so the reply lands on the item the request was
            // sent for even if the selection changed meanwhile.
            mUpValue.militaryValue.cur_level++;
            if (mUpValue.militaryValue.cur_level > 41)
            {
                mModel.OpenBusyView();
            }
            else
            {
                // Labels are redrawn for the current selection before the upgraded row's flag is
                // recomputed below.
                this.updateLabelData(mCurValue);

                // The new level is copied into the model entry with the same tech_id so that a
                // later rebuild from mModel.MilitaryData shows it.
                for (int i = 0; i < mModel.MilitaryData.Length; i++)
                {
                    if (mModel.MilitaryData[i].tech_id == mUpValue.militaryValue.tech_id)
                    {
                        mModel.MilitaryData[i].cur_level = mUpValue.militaryValue.cur_level;
                        break;
                    }
                }
            }

            // The table row for the new level decides whether the item still shows its marker;
            // with no row, the old isFlag value is kept.
            string key = mUpValue.militaryValue.tech_id + "_" + mUpValue.militaryValue.cur_level;
            XmlTechnology xmlTech = XmlModel.Get("XmlTechnology", key) as XmlTechnology;

            if (xmlTech != null)
            {
                string[] str = xmlTech.upgrade_limit.Split(':');
                if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(str[2]) && mUpValue.militaryValue.cur_level < 41)
                {
                    mUpValue.isFlag = true;
                }
                else
                {
                    mUpValue.isFlag = false;
                }
            }


            // Only this one row is redrawn, then the success sound and message play.
            mListCollection.UpdateItem(mUpValue);

            AudioManager.PlaySound("item_up");
            LabelAlert.Show(XmlModel.GetLanguage("3_3"));
        }



        void updateLabelData(MilitaryViewData value)
        {
            // Table rows are keyed as "tech_id_level", so tech 3 at level 7 reads row "3_7".
            string key = value.militaryValue.tech_id + "_" + value.militaryValue.cur_level;
            string key2 = value.militaryValue.tech_id + "_" + (value.militaryValue.cur_level + 1);
            string[] strCost = new string[2];
            string[] strlevel = new string[6];

            XmlTechnology xmlTech = XmlModel.Get("XmlTechnology", key) as XmlTechnology;

            strCost = xmlTech != null ? xmlTech.cost.Split(':') : "".Split(':');

            // At level 41 or above, a dash is shown instead of a cost.
            mLblCost.text = value.militaryValue.cur_level >= 41 ? "-" : strCost[1];
            mLblGlod.text = mGlobalModel.User.silver.ToString();


            if (xmlTech != null)
            {
                strlevel = xmlTech.upgrade_limit.Split(':');
                // The third colon-separated field of upgrade_limit is compared with the open
                // building's clv. For example, if that field is "10", clv is 12 and the level is
                // 5, the button is enabled and the marker added; with clv 8, both are removed.
                if (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(strlevel[2]) && value.militaryValue.cur_level < 41)
                {
                    this.CheckAddFlag();
                    mBtnUp.isEnabled = true;
                }
                else
                {
                    this.RemoveCurFlag();
                    mBtnUp.isEnabled = false;
                }
            }
            else
            {
                // A level with no table row leaves the button disabled and removes the marker.
                this.RemoveCurFlag();
                mBtnUp.isEnabled = false;
            }
        }



        void UpdateViewInfo(object data)
        {
            UIHomeBuild build = HomeController.GetBuildByName("Meeting"); 
            // The hall building's marker is cleared once, and the global flag is reset so it is
            // not cleared again.
            if (mGlobalModel.isMeetingTeconology &&  build != null)
	        {
                CityController.RemoveFlag(build.transform);
                mGlobalModel.isMeetingTeconology = false;
	        }

            mListCollection.Clear();
            for (int i = 0; i < mModel.MilitaryData.Length; i++)
            {
                MilitaryViewData item = new MilitaryViewData();
                item.militaryValue = mModel.MilitaryData[i];
                // The first entry becomes the selection on every rebuild, whatever was selected
                // before.
                if (i == 0)
                {
                    item.isSelect = true;
                    mCurValue = item;
                }
                else { item.isSelect = false; }

                string key = item.militaryValue.tech_id + "_" + item.militaryValue.cur_level;

                XmlTechnology xmlTech = XmlModel.Get("XmlTechnology", key) as XmlTechnology;
                // As in updateLabelData, a tech with no table row for its current level gets no
                // marker.
                string[] str = xmlTech != null ? xmlTech.upgrade_limit.Split(':') : null;

                if (str != null && mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(str[2]) && item.militaryValue.cur_level < 41)
                {
                    item.isFlag = true;
                }
                else
                {
                    item.isFlag = false;
                }
                
                mListCollection.Add(item);
            }
                mScrollView.DataProvider = mListCollection;
                mScrollView.InvalidAnimateNow(1);

                // The right arrow starts visible only when the items together are wider than the
                // panel's view.
                mSpRight.gameObject.SetActive(((ArrayList)mScrollView.DataProvider).Count * mScrollView.itemSize > mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x);
                updateLabelData(mCurValue);
            
        }

        void ClickUp()
        {
            // The level cap is checked here as well, so a request is never sent for a tech at
            // level 41 or above.
            if (mCurValue.militaryValue.cur_level >= 41)
            {
                LabelAlert.Show(XmlModel.GetLanguage("8_8"));
            }
            else
            {
                // The target is saved before the request so that UpCallBack knows which row to
                // update.
                mUpValue = mCurValue;
                mModel.UpdateMilitary(mCurValue.militaryValue.tech_id);
            }
        }


        public void UpdateSelected(MilitaryViewData value)
        {

            // Choosing the already selected item changes nothing and plays no sound.
            if (mCurValue != value)
            {
                AudioManager.PlaySound("switch_interface");
                if (mCurValue != null)
                {
                    mCurValue.isSelect = false;
                    // Both the old and the new rows are redrawn so that only one shows as
                    // selected.
                    mListCollection.UpdateItem(mCurValue);
                }
                mCurValue = value;
                mCurValue.isSelect = true;
                mListCollection.UpdateItem(mCurValue);
            }
        }



        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                // Both observers added in Invalidate are removed; the null check covers a view
                // destroyed before Invalidate ran.
                mModel.RemoveObserver("TeconologyView", UpdateViewInfo);
                mModel.RemoveObserver("UpdateMilitary", UpCallBack);
            }
        }

        private void CheckAddFlag()
        {
            // Removing first keeps at most one marker on the button.
            this.RemoveCurFlag();
            CityController.AddFlag(mBtnUp.transform, 87, 30, "flag");
        }

        private void RemoveCurFlag()
        {
            if (CityController.HasFlag(mBtnUp.transform))
            {
                CityController.RemoveFlag(mBtnUp.transform);
            }
        }

    }
}
