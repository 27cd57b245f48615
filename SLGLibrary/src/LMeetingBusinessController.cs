/*
 * Lists the city's businesses as a horizontal strip of heads and upgrades the selected one.
 * Invalidate gets the models, sends the open request, registers the BusinessView and UpdateBusy
 * notifications and binds the widgets. UpdateViewInfo builds one BusinessViewData per model entry,
 * selects the first as mCurValue and fills the cost, the silver and the upgrade button through
 * updateLabelData. ClickUp stores the entry in mUpValue and requests the upgrade. UpCallBack then
 * raises that entry's level, copies it into the model and recomputes its marker. Level 26 acts as
 * the cap in every check.
 */
using System;

namespace SLGLibrary
{
    class LMeetingBusinessController : LSharpBehaviour
    {
        /// <summary>
        /// Start runs Invalidate only while this is false.
        /// </summary>
        bool mInvalidate = false;

        private TrainingModel mModel;
        private CityModel mCityModel;
        private GlobalModel mGloablModel;
        private UIScrollView mListScrollView;
        private UIListContent mScrollView;
        /// <summary>
        /// Entry shown in the detail area and marked isSelect; UpdateSelected swaps it.
        /// </summary>
        private BusinessViewData mCurValue;
        private BusinessViewData mUpValue;//the item whose upgrade request is out
        /// <summary>
        /// Backing data of the head strip. UpdateItem on it redraws a single entry after its flags
        /// change.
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
            if (!this.mInvalidate)
            {
                Invalidate();
            }
        }
        private void Invalidate()
        {
            this.mCityModel = ModelManager.GetModel<CityModel>();
            this.mGloablModel = ModelManager.GetModel<GlobalModel>();
            this.mModel = ModelManager.GetModel<TrainingModel>();
            // The request goes out before the observers are added, so the reply must arrive after
            // this method returns for BusinessView to be handled.
            this.mModel.OpenBusyView();
            this.mModel.AddObserver("BusinessView", new NotificationObserver(UpdateViewInfo));
            this.mModel.AddObserver("UpdateBusy", new NotificationObserver(UpCallBack));

            this.mSpLeft = UnityHelper.GetSprite(this.transform, "ArrowPanel/left");
            this.mSpRight = UnityHelper.GetSprite(this.transform, "ArrowPanel/right");
            // The strip opens at its start, so only the right arrow can be needed at first.
            mSpLeft.gameObject.SetActive(false);

            this.mListScrollView = UnityHelper.Get<UIScrollView>(this.transform, "ScrollView");
            // The arrows are recomputed each time a drag comes to rest.
            this.mListScrollView.onStoppedMoving = DragScrollView;
            this.mScrollView = UnityHelper.Get<UIListContent>(this.transform, "ScrollView/ListContent");
            this.mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
            this.mScrollView.eventHandler = OnClickHead;
            mListCollection = new ListCollection();

            this.mLblCost = UnityHelper.GetLabel(this.transform, "decsShow/cost");
            this.mLblGlod = UnityHelper.GetLabel(this.transform, "Gold");

            this.mBtnUp = UnityHelper.GetButton(this.transform, "Up");
            EventDelegate.Add(this.mBtnUp.onClick, new EventDelegate.Callback(ClickUp));
            UnityHelper.GetLabel(mBtnUp.transform, "Label").text = XmlModel.GetLanguage("camp_up");
        }
        private void OnClickHead(string type, object data)
        {
            BusinessViewData item = data as BusinessViewData;
            UpdateSelected(item);
            updateLabelData(item);
        }
        /// <summary>
        /// The left arrow shows once the panel has moved left of x -365. The right arrow shows
        /// while x is above -365 minus the strip width plus the view width. With 10 items of size
        /// 100 and a view 800 wide, the bound is -565, so the arrow shows at x -400 and hides at
        /// -600.
        /// </summary>
        private void DragScrollView()
        {
            //left
            mSpLeft.gameObject.SetActive(mScrollView.transform.parent.localPosition.x < -365);
            //right
            mSpRight.gameObject.SetActive(mScrollView.transform.parent.localPosition.x > (-365 - (mScrollView.DataProvider.Count * mScrollView.itemSize) + mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x));
        }
        private void UpCallBack(object data)
        {
            // The level is raised on mUpValue, which can differ from the selected entry if another
            // head was clicked before the reply arrived.
            this.mUpValue.busValue.cur_level = this.mUpValue.busValue.cur_level + 1;

            // Above the cap, the whole list is requested again. Otherwise the model's matching
            // entry takes the new level so later rebuilds keep it, and the detail area is
            // refreshed for the selected entry.
            if (this.mUpValue.busValue.cur_level > 26)
            {
                this.mModel.OpenBusyView();
            }
            else
            {
                for (int i = 0; i < this.mModel.BusinessData.Length; i++)
                {
                    if (mModel.BusinessData[i].business_id == mUpValue.busValue.business_id)
                    {
                        mModel.BusinessData[i].cur_level = mUpValue.busValue.cur_level;
                        break;
                    }
                }

                updateLabelData(mCurValue);
            }
            // The marker is recomputed from the config row of the new level. The third colon field
            // of upgrade_limit, such as 12 from "a:b:12", must not exceed the open building's clv,
            // and the level must stay below 26. If there is no row, the flag stays as it was.
            string xmlID = mUpValue.busValue.business_id + "_" + mUpValue.busValue.cur_level;
            XmlConstruction xmlCon = XmlModel.Get("XmlConstruction", xmlID) as XmlConstruction;
            if (xmlCon != null)
            {
                string[] c = xmlCon.upgrade_limit.Split(':');
                if ((mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(c[2])) && mUpValue.busValue.cur_level < 26)
                {
                    mUpValue.isFlag = true;
                }
                else
                {
                    mUpValue.isFlag = false;
                }
            }


            // Redraws the upgraded head so its marker matches isFlag.
            mListCollection.UpdateItem(mUpValue);
            AudioManager.PlaySound("item_up");
            LabelAlert.Show(XmlModel.GetLanguage("3_3"));
        }
        /// <summary>
        /// Fills the detail area for one entry, and turns on the button and its marker only when an
        /// upgrade is possible.
        /// </summary>
        private void updateLabelData(BusinessViewData value)
        {
            string Nowkey = value.busValue.business_id + "_" + value.busValue.cur_level;
            string Nextkey = value.busValue.business_id + "_" + (value.busValue.cur_level + 1);
            
            string[] cost = new string[2];
            string[] opencost ={ "", "", "", "", "", "" };
            XmlConstruction xConstruc = XmlModel.Get("XmlConstruction", Nowkey) as XmlConstruction;
            // The second colon field of cost is the price; at level 26 or above a dash is shown
            // instead.
            cost = ((xConstruc == null) ? "" : xConstruc.cost).Split(':');
            mLblCost.text = value.busValue.cur_level >= 26 ? "-" : cost[1];

            mLblGlod.text = GlobalModel.GetUser().silver.ToString();
            // The button needs a config row, an open building clv of at least the third
            // upgrade_limit field, and a level below 26. Otherwise the button and its marker are
            // turned off.
            if (xConstruc != null)
            {
                opencost = xConstruc.upgrade_limit.Split(':');
                if ((mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(opencost[2])) && value.busValue.cur_level < 26)
                {
                    CheckAddFlag();
                    mBtnUp.isEnabled = true;
                }
                else
                {
                    RemoveCurFlag();
                    mBtnUp.isEnabled = false;
                }
            }
            else
            {
                RemoveCurFlag();
                mBtnUp.isEnabled = false;
            }

        }

        private void UpdateViewInfo(object data)
        {
            // Opening the view clears the pending marker on the Meeting building once and resets
            // the global flag.
            UIHomeBuild build = HomeController.GetBuildByName("Meeting");
            if (mGloablModel.isMeetingBussine && build != null)
            {
                CityController.RemoveFlag(build.transform);
                mGloablModel.isMeetingBussine = false;
            }

            // The list is rebuilt from scratch on each BusinessView reply. The first entry becomes
            // the selection, so an earlier choice is not kept.
            mListCollection.Clear();
            for (int i = 0; i < this.mModel.BusinessData.Length; i++)
            {
                BusinessViewData v = new BusinessViewData();
                v.busValue = this.mModel.BusinessData[i];
                if (i == 0)
                {
                    v.isSelect = true;
                    this.mCurValue = v;
                }
                else
                {
                    v.isSelect = false;
                }

                string Nowkey = v.busValue.business_id + "_" + v.busValue.cur_level;
                XmlConstruction xmlCon = XmlModel.Get("XmlConstruction", Nowkey) as XmlConstruction;
                // As in updateLabelData, a business with no config row for its current level gets
                // no marker.
                string[] c = xmlCon != null ? xmlCon.upgrade_limit.Split(':') : null;
                if (c != null && (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= int.Parse(c[2])) && v.busValue.cur_level < 26)
                {
                    v.isFlag = true;
                }

                mListCollection.Add(v);
            }

            this.mScrollView.DataProvider = mListCollection;
            // Starts the list animation. The right arrow below shows only if the heads are wider
            // than the view; for example, 5 heads of 120 make 600 and show no arrow in a 700 view.
            this.mScrollView.InvalidAnimateNow(1);

            //right
            mSpRight.gameObject.SetActive(mScrollView.DataProvider.Count * mScrollView.itemSize > mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x);

            // With the selection reset, the detail area shows the first entry.
            updateLabelData(mCurValue);
        }
        
        private void ClickUp()
        {
            // At level 26 a message is shown and no request goes out. Otherwise the entry is held
            // in mUpValue so the reply updates that entry.
            if (this.mCurValue.busValue.cur_level >= 26)
            {
                LabelAlert.Show(XmlModel.GetLanguage("8_4"));
                return;
            }
            mUpValue = mCurValue;
            mModel.UpdateBusy(this.mCurValue.busValue.business_id);
        }
        /// <summary>
        /// Compares references, so picking the entry that is already selected does nothing.
        /// Otherwise the old entry is deselected and redrawn before the new one is marked.
        /// </summary>
        public void UpdateSelected(BusinessViewData value)
        {

            if (!(this.mCurValue).Equals(value))
            {
                AudioManager.PlaySound("switch_interface");
                if (!(this.mCurValue).Equals(null))
                {
                    this.mCurValue.isSelect = false;
                    this.mListCollection.UpdateItem(this.mCurValue);
                }
                this.mCurValue = value;
                this.mCurValue.isSelect = true;
                this.mListCollection.UpdateItem(this.mCurValue);
            }
        }
        /// <summary>
        /// Removes both observers with equal delegates so a destroyed view receives no more
        /// replies.
        /// </summary>
        protected override void OnDestroy()
        {
            if (this.mModel != null)
            {
                this.mModel.RemoveObserver("BusinessView", new NotificationObserver(UpdateViewInfo));
                this.mModel.RemoveObserver("UpdateBusy", new NotificationObserver(UpCallBack));
            }
        }
        /// <summary>
        /// Removing first leaves at most one marker on the button when the check passes repeatedly.
        /// </summary>
        private void CheckAddFlag()
        {
            RemoveCurFlag();
            CityController.AddFlag(mBtnUp.transform, 87, 30);
        }
        /// <summary>
        /// Removal runs only when a marker exists.
        /// </summary>
        private void RemoveCurFlag()
        {
            if (CityController.HasFlag(mBtnUp.transform))
            {
                CityController.RemoveFlag(mBtnUp.transform);
            }
        }
    }
}
