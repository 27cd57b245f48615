/*
 * Lists formations as a horizontal strip of heads and learns or upgrades the selected one with
 * silver. Invalidate registers Update_formation on GeneralsModel and GetInfo on GlobalModel, binds
 * the widgets and builds the list at once from the cached mFormImg array, so the strip is filled
 * before any reply arrives. UpdateViewInfo selects the first formation as mCurValue, and
 * updateLabelData fills the cost, the silver, upCost and the button state. ClickUp checks silver
 * and the level cap of 25 before asking the model to upgrade. UpCallBack raises mCurValue's level,
 * writes it back into the global formation array and recomputes its marker.
 */
using System;


namespace SLGLibrary
{
    class LMeetingFormationController : LSharpBehaviour
    {
        /// <summary>
        /// Invalidate runs from Start only while this stays false.
        /// </summary>
        bool mInvalidate = false;

        private GeneralsModel mModel;
        private GlobalModel mGlobalModel;
        private CityModel mCityModel;
        private UIScrollView mListScrollView;
        private UIListContent mScrollView;
        /// <summary>
        /// Selected formation. Both the upgrade request and its reply act on this entry.
        /// </summary>
        private FormData mCurValue;
        private ListCollection mListCollection;
        private UILabel mLblCost;

        private UILabel mLblGlod;
        private UIButton mBtnUp;

        /// <summary>
        /// Price of the selected formation's next level. updateLabelData parses it and ClickUp
        /// compares it with silver.
        /// </summary>
        private int upCost;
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
            mModel = ModelManager.GetModel<GeneralsModel>();
            mModel.AddObserver("Update_formation", new NotificationObserver(UpCallBack));

            this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
            this.mGlobalModel.AddObserver("GetInfo", new NotificationObserver(UpdateViewInfo));
            this.mCityModel = ModelManager.GetModel<CityModel>();

            this.mSpLeft = UnityHelper.GetSprite(this.transform, "ArrowPanel/left");
            this.mSpRight = UnityHelper.GetSprite(this.transform, "ArrowPanel/right");
            // The left arrow starts hidden because the strip opens at its start.
            mSpLeft.gameObject.SetActive(false);

            this.mListScrollView = UnityHelper.Get<UIScrollView>(this.transform, "ScrollView");
            this.mListScrollView.onStoppedMoving = DragScrollView;
            this.mScrollView = UnityHelper.Get<UIListContent>(this.transform, "ScrollView/ListContent");
            this.mScrollView.ItemRenderer = AssetManager.LoadAtModule("MeetingHeadItemRenderer", "Meeting");
            this.mScrollView.eventHandler = OnClickHead;
            mListCollection = new ListCollection();

            this.mLblCost = UnityHelper.GetLabel(this.transform, "decsShow/cost");
            this.mLblGlod = UnityHelper.GetLabel(this.transform, "Gold");

            this.mBtnUp = UnityHelper.GetButton(this.transform, "Up");
            EventDelegate.Add(this.mBtnUp.onClick, new EventDelegate.Callback(ClickUp));
            // Fills the list from the cached global array right away, and later GetInfo replies
            // rebuild it. This must run before the next line, which reads mCurValue.
            UpdateViewInfo(mGlobalModel.mFormImg);
            // Level 0 shows the learn text; any other level shows the upgrade text.
            UnityHelper.GetLabel(mBtnUp.transform, "Label").text = (mCurValue.formValue.level == 0) ? XmlModel.GetLanguage("generalsHeroPopu_learn") : XmlModel.GetLanguage("camp_up");
        }

        private void OnClickHead(string type, object data)
        {
            FormData item = data as FormData;
            UpdateSelected(item);
            updateLabelData(item);
            // Relabels the button for the newly selected formation.
            UnityHelper.GetLabel(mBtnUp.transform, "Label").text = (mCurValue.formValue.level == 0) ? XmlModel.GetLanguage("generalsHeroPopu_learn") : XmlModel.GetLanguage("camp_up");
        }


        /// <summary>
        /// The left arrow shows once the panel is left of x -365. The right arrow shows while x
        /// stays above -365 minus the total head width plus the view width, so 8 heads of 100 in a
        /// 600 view give a bound of -565.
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
            // The reply is applied to whichever formation is selected when it arrives.
            this.mCurValue.formValue.level = mCurValue.formValue.level + 1;
            // Past 25, the full view is requested from GlobalModel. Otherwise the detail area
            // refreshes, the cached array gets the new level, and SetFormData stores the array
            // back.
            if (this.mCurValue.formValue.level > 25)
            {
                this.mGlobalModel.RequestOpenView();
            }
            else
            {
                updateLabelData(mCurValue);

                for (int i = 0; i < mGlobalModel.mFormImg.Length; i++)
                {
                    if (mGlobalModel.mFormImg[i].form_id == mCurValue.formValue.form_id)
                    {
                        mGlobalModel.mFormImg[i].level = mCurValue.formValue.level;
                        break;
                    }
                }
                mGlobalModel.SetFormData(mGlobalModel.mFormImg);
            }


            // Key of the new level's config row; form 3 at level 4 gives "3_4". If there is no
            // row, isFlag stays unchanged.
            string xmlID = mCurValue.formValue.form_id + "_" + mCurValue.formValue.level;
            XmlUpdateFormation xmlCon = XmlModel.Get("XmlUpdateFormation", xmlID) as XmlUpdateFormation;
            if (xmlCon != null)
            {
                // The marker needs both the building level in upgrade_limit and a level
                // below the cap of 25.
                if ((mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= xmlCon.upgrade_limit) && mCurValue.formValue.level < 25)
                {
                    mCurValue.isFlag = true;
                }
                else
                {
                    mCurValue.isFlag = false;
                }
            }

            // Redraws the head and announces success. The button is then relabelled, because a
            // first learn turns level 0 into 1.
            mListCollection.UpdateItem(mCurValue);
            AudioManager.PlaySound("item_up");
            LabelAlert.Show(XmlModel.GetLanguage("3_3"));
            UnityHelper.GetLabel(mBtnUp.transform, "Label").text = (mCurValue.formValue.level == 0) ? XmlModel.GetLanguage("generalsHeroPopu_learn") : XmlModel.GetLanguage("camp_up");
        }
        /// <summary>
        /// Shows the cost and silver for one formation and enables upgrading when it is possible.
        /// </summary>
        private void updateLabelData(FormData value)
        {
            string Nowkey = value.formValue.form_id + "_" + value.formValue.level;
            string Nextkey = value.formValue.form_id + "_" + (value.formValue.level + 1);
            string[] cost = new string[2];
            string[] opencost ={ "", "", "", "", "", "" };
            
            XmlUpdateFormation xConstruc = XmlModel.Get("XmlUpdateFormation", Nowkey) as XmlUpdateFormation;
            cost = ((xConstruc == null) ? "" : xConstruc.cost).Split(':');
            // The price is the second colon field of cost, or a dash from level 25 on. The label
            // component is refreshed after the text changes.
            mLblCost.text = value.formValue.level >= 25 ? "-" : cost[1];
            mLblCost.GetComponent<UIAddSpriteAtLabel>().Refresh();
            mLblGlod.text = mGlobalModel.User.silver.ToString();
            if (xConstruc != null)
            {
                // upCost changes only when a config row exists, so a missing row keeps the
                // previous formation's price.
                upCost = int.Parse(cost[1]);
                // Upgrading is offered when the open building's clv reaches upgrade_limit and the
                // level is below 25. Otherwise the button and its marker are turned off.
                if ((mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= xConstruc.upgrade_limit) && value.formValue.level < 25)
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

        /// <summary>
        /// Accepts either a reply that wraps formList or a bare FormValue array, as Invalidate
        /// passes.
        /// </summary>
        private void UpdateViewInfo(object data)
        {
            UIHomeBuild build = HomeController.GetBuildByName("Meeting");
            if (mGlobalModel.isMeetingFormation && build != null)
            {
                CityController.RemoveFlag(build.transform);
                mGlobalModel.isMeetingFormation = false;
            }

            FormValue[] array = null;
            if (data is ResultFormListValue)
            {
                ResultFormListValue receve = data as ResultFormListValue;
                array = receve.formList;
            }
            else if (data is FormValue[])
            {
                array = data as FormValue[];
            }

            // The list is rebuilt in full. The first formation becomes the selection and the rest
            // are unselected.
            mListCollection.Clear();
            for (int i = 0; i < array.Length; i++)
            {
                FormData v = new FormData();
                v.formValue = array[i];
                if (i == 0)
                {
                    v.isSelect = true;
                    this.mCurValue = v;
                    
                }
                else
                {
                    v.isSelect = false;
                }

                string Nowkey = v.formValue.form_id + "_" + v.formValue.level;
                XmlUpdateFormation xmlCon = XmlModel.Get("XmlUpdateFormation", Nowkey) as XmlUpdateFormation;
                // A formation with no config row for its current level gets no marker.
                if (xmlCon != null && (mCityModel.GetBuildDataById(mCityModel.openBuildID).clv >= xmlCon.upgrade_limit) && v.formValue.level < 25)
                {
                    v.isFlag = true;
                }

                mListCollection.Add(v);
            }
            this.mScrollView.DataProvider = mListCollection;
            // Starts the list animation. The right arrow then shows only if the heads are wider
            // than the view; for example, 6 heads of 100 need a view narrower than 600.
            this.mScrollView.InvalidAnimateNow(1);

            //right
            mSpRight.gameObject.SetActive(mScrollView.DataProvider.Count*mScrollView.itemSize > mScrollView.transform.parent.GetComponent<UIPanel>().GetViewSize().x);

            // Refreshes the cost, the price and the button for the new selection.
            updateLabelData(mCurValue);
        }
        private void ClickUp()
        {
            // Silver is checked before the level cap, so a formation at 25 with too little silver
            // shows the silver message.
            if (upCost > mGlobalModel.User.silver)
            {
                LabelAlert.Show(XmlModel.GetLanguage("16_5"));
                return;
            }
            if(this.mCurValue.formValue.level >=25)
            {
                LabelAlert.Show(XmlModel.GetLanguage("6_10"));
                return;
            }
            // The request carries only the form id; UpCallBack takes the formation from mCurValue.
            this.mModel.UpdateForm(this.mCurValue.formValue.form_id);
        }
        /// <summary>
        /// Compares references, so reselecting the current head does nothing. Otherwise the old
        /// head is cleared and redrawn before the new one is marked.
        /// </summary>
        public void UpdateSelected(FormData value)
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
        /// Both observers are removed here, because they were registered on two different models.
        /// </summary>
        protected override void OnDestroy()
        {
            if (this.mModel != null)
            {
                this.mGlobalModel.RemoveObserver("GetInfo", new NotificationObserver(UpdateViewInfo));
                this.mModel.RemoveObserver("Update_formation", new NotificationObserver(UpCallBack));
            }
        }
        /// <summary>
        /// Clearing first keeps at most one marker on the button.
        /// </summary>
        private void CheckAddFlag()
        {
            RemoveCurFlag();
            CityController.AddFlag(mBtnUp.transform, 87, 30);
        }
        /// <summary>
        /// Removal runs only when a marker is present.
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
