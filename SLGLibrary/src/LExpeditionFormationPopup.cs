/*
 * Drives a popup that shows the player's nine-slot formation on the left beside an expedition
 * stage's enemy formation on the right, and lets the player rearrange generals by clicking heads.
 * Start caches the UI objects, subscribes to the generals model's "close" and "UpdateFrame"
 * notifications and builds the left grid from the global model's current formation value. A first
 * click on a head selects it, lights the other heads and previews its skill's attack range on the
 * enemy grid. A second click on another slot sends a position-change request to the generals
 * model. Each notification, cancel or close rebuilds the left grid from scratch through
 * OnOpenFormation, using lastPos to re-mark the slot a general was last moved to.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
    internal class LExpeditionFormationPopup : LSharpBehaviour
    {
        /// <summary>
        /// Search orders over the 3x3 grid, numbered 1 to 9 in rows of three, for attack-range
        /// lookup. Positions sharing the selected general's pos % 3 come first, then the other two
        /// groups. For example, arrPos2 checks 2, 5, 8 before 1, 4, 7 and 3, 6, 9.
        /// </summary>
        public readonly int[] arrPos1 = { 1, 4, 7, 2, 5, 8, 3, 6, 9 };
        public readonly int[] arrPos2 = { 2, 5, 8, 1, 4, 7, 3, 6, 9 };
        public readonly int[] arrPos3 = { 3, 6, 9, 1, 4, 7, 2, 5, 8 };

        private ExpeditionFormationPopup mMain;
        /// <summary>
        /// Stage key copied from the script in InitLSharp; FindAttackRange and CommitData look up
        /// XmlExpeditionMapPos with it, and CommitData does nothing while it is 0.
        /// </summary>
        private int id;

        private GeneralsModel mGeneralsModel;
        private ExpeditionModel mModel;
        private GlobalModel mGlobalModel;
        /// <summary>
        /// Head picked by the first click, or null when nothing is selected; OnOpenFormation resets
        /// it to null on every rebuild.
        /// </summary>
        private FormationHeadData selectedData;
        /// <summary>
        /// 上一次点击的武将
        /// </summary>
        private int lastPos = 0;

        private UILabel mLblTitle;
        private UILabel mLblPowerLeft;
        private UILabel mLblPowerRight;
        private UILabel mLblTitleLeft;
        private UILabel mLblTitleRight;
        private UILabel mLblChangeFormation;

        private UISprite mSprFormationLeft;
        private UISprite mSprFormationRight;

        private GameObject[] mFormationsLeft;
        private GameObject[] mFormationsRight;

        private UIButton mBtnChangeFormation;
        private UIButton mBtnClose;

        private GameObject mGoRange;
        private List<GameObject> mListGo;
        private GameObject mGoBottom;
        private UILabel mLbLBottom;

        /// <summary>
        /// Runs before Start, so the stage id is already set when Start calls OnOpenFormation.
        /// </summary>
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = mScript as ExpeditionFormationPopup;
            id = mMain.id;
        }
        protected override void Start()
        {
            mGeneralsModel = ModelManager.GetModel<GeneralsModel>();
            mModel = ModelManager.GetModel<ExpeditionModel>();
            mGlobalModel = ModelManager.GetModel<GlobalModel>();

            // Slot i of each array holds the FormationItem(i + 1) object, so grid position p is
            // always at index p - 1.
            mFormationsLeft = new GameObject[9];
            for (int i = 0; i < 9; i++)
            {
                // Only left-grid heads get a click handler; the enemy grid on the right is
                // display-only.
                mFormationsLeft[i] = UnityHelper.GetObject(this.transform, "Left/Formationgroup/FormationItem" + (i + 1));
                ((UIExpeditionFormationItemRenderer)mFormationsLeft[i].GetComponent<UIExpeditionFormationItemRenderer>()).eventHandler = OnClickHead;
            }
            mFormationsRight = new GameObject[9];
            for (int i = 0; i < 9; i++)
            {
                mFormationsRight[i] = UnityHelper.GetObject(this.transform, "Right/Formationgroup/FormationItem" + (i + 1));
            }

            mLblTitle = UnityHelper.GetLabel(this.transform, "Top/Lbl_Title");
            mLblPowerLeft = UnityHelper.GetLabel(this.transform, "Left/Lbl_power");
            mLblPowerRight = UnityHelper.GetLabel(this.transform, "Right/Lbl_power");
            mLblTitleLeft = UnityHelper.GetLabel(this.transform, "Left/title");
            mLblTitleRight = UnityHelper.GetLabel(this.transform, "Right/title");
            mLblChangeFormation = UnityHelper.GetLabel(this.transform, "Btn_change/Label");

            mLblTitle.text = XmlModel.GetLanguage("expedition_formationTitle");
            mLblTitleLeft.text = XmlModel.GetLanguage("expedition_formationTitlePower1");
            mLblTitleRight.text = XmlModel.GetLanguage("expedition_formationTitlePower2");
            mLblChangeFormation.text = XmlModel.GetLanguage("expedition_formationChange");

            mSprFormationLeft = UnityHelper.GetSprite(this.transform, "Left/Formation");
            mSprFormationRight = UnityHelper.GetSprite(this.transform, "Right/Formation");

            mBtnChangeFormation = UnityHelper.GetButton(this.transform, "Btn_change");
            EventDelegate.Add(mBtnChangeFormation.onClick, OnClickChangeFormation);
            mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
            EventDelegate.Add(mBtnClose.onClick, OnClickClose);

            mGoRange = UnityHelper.GetObject(this.transform, "Range");
            mListGo = new List<GameObject>();
            // Range cell "range(i + 1)" lands at list index i, which SetAttackRange matches
            // against position numbers.
            for (int i = 1; i < 10; i++)
            {
                mListGo.Add(UnityHelper.GetObject(this.transform, "Range/range" + i));
            }
            mGoRange.SetActive(false);

            mGoBottom = UnityHelper.GetObject(this.transform, "Bottom");
            mLbLBottom = UnityHelper.GetLabel(this.transform, "Bottom/Label");
            mLbLBottom.text = XmlModel.GetLanguage("expedition_formationBottom");

            // Both notifications rebuild the left grid; "close" also clears lastPos so no slot is
            // re-marked.
            mGeneralsModel.AddObserver("close", OnCloseFormation);
            mGeneralsModel.AddObserver("UpdateFrame", OnChangeFormation);

            OnOpenFormation(mGlobalModel.isOnFormValue);

            // A click on the popup background cancels any current selection.
            UIEventListener.Get(this.gameObject).onClick = OnCancelSelected;
            base.Start();
        }

        /// <summary>
        /// Handles clicks from left heads. An empty-slot click counts only when a general is
        /// already selected. A click on an occupied head selects it, cancels when it is the
        /// selected general again, and otherwise moves the selected general there.
        /// </summary>
        private void OnClickHead(string type, object data)
        {
            FormationHeadData headdata = data as FormationHeadData;

            //如果点击的是空位，且已经选中武将
            if (type == "clickItemEmpty")
            {
                if (selectedData == null)
                    return;
                // Recorded before the request so the next OnOpenFormation rebuild calls OnSelected
                // on that destination slot and keeps the bottom hint shown.
                lastPos = headdata.pos;
                mGeneralsModel.DoChangePosition(selectedData.id, headdata.pos, 1, mGlobalModel.isOnFormValue.form_id);
            }
            else
            {
                if (selectedData == null)
                {
                    selectedData = headdata;
                    selectedData.isSelected = true;
                    // Data is reassigned to the renderer so it redraws with isSelected set.
                    var tempGo = FindHeadObject(headdata.pos);
                    tempGo.GetComponent<UIExpeditionFormationItemRenderer>().Data = selectedData;
                    SetAllLight(headdata.id);
                    SetAttackRange(headdata.id, headdata.pos);
                    mGoBottom.SetActive(true);
                }
                else
                {
                    if (headdata.id == selectedData.id) //如果取消已选武将
                    {
                        OnCancelSelected(null);
                        return;
                    }
                    lastPos = headdata.pos;
                    mGeneralsModel.DoChangePosition(selectedData.id, headdata.pos, 1, mGlobalModel.isOnFormValue.form_id);
                }
            }
        }

        /// <summary>
        /// Range defaults to 1 when the general is not in mAllIsOnHeroList; if several entries
        /// match, the last one's skill wins.
        /// </summary>
        private void SetAttackRange(int id, int pos)
        {
            int range = 1;
            for (int j = 0; j < mGlobalModel.mAllIsOnHeroList.Count; j++)
            {
                if (mGlobalModel.mAllIsOnHeroList[j].hero.hero_id == id)
                {
                    XmlSkill skill = XmlModel.Get("XmlSkill", mGlobalModel.mAllIsOnHeroList[j].hero.skill_id) as XmlSkill;
                    range = skill.attack_range;
                }
            }
            int[] arrInt = new int[9];
            // Picks the search order by column group. For pos 5, 5 % 3 == 2 selects arrPos2; for
            // pos 9, 9 % 3 == 0 falls to arrPos3.
            if (pos % 3 == 1)
                arrInt = arrPos1;
            else if (pos % 3 == 2)
                arrInt = arrPos2;
            else
                arrInt = arrPos3;

            string attackRangeStr = FindAttackRange(arrInt, range);
            mGoRange.SetActive(true);
            // An empty result shows the range panel at x -308 with all nine cells lit. This covers
            // a range outside 1 to 4, or an enemy layout with no position in the search order.
            if (attackRangeStr == "")
            {
                mGoRange.transform.localPosition = new Vector3(-308, -40);
                for (int i = 0; i < mListGo.Count; i++)
                {
                    mListGo[i].SetActive(true);
                }
                return;
            }

            // Otherwise the panel moves to x 308, every cell is cleared, and only the cells named
            // in the comma-separated result are lit again.
            mGoRange.transform.localPosition = new Vector3(308, -40);
            for (int i = 0; i < mListGo.Count; i++)
            {
                mListGo[i].SetActive(false);
            }
            string[] arrstr = attackRangeStr.Split(',');
            for (int i = 0; i < mListGo.Count; i++)
            {
                for (int j = 0; j < arrstr.Length; j++)
                {
                    if (int.Parse(arrstr[j]) == (i + 1))
                    {
                        mListGo[i].SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a comma-separated list of enemy grid positions hit. For ranges 1 to 3 it scans
        /// arrPos in order and, for each entry, every position in the stage's pipe-separated place
        /// string. It acts on the first occupied position found; range 4 always returns all nine,
        /// and anything else returns an empty string.
        /// </summary>
        private string FindAttackRange(int[] arrPos, int range)
        {
            XmlExpeditionMapPos xmlMapPos = XmlModel.Get("XmlExpeditionMapPos", id) as XmlExpeditionMapPos;
            string[] allPos = xmlMapPos.place.Split('|');
            // Range 1 hits only that first occupied position. For example, with arrPos2 and place
            // "4|9", the scan checks 2, 5, 8 and 1, then finds 4 and returns "4".
            if (range == 1)
            {
                for (int i = 0; i < arrPos.Length; i++)
                {
                    for (int j = 0; j < allPos.Length; j++)
                    {
                        if (int.Parse(allPos[j]) == arrPos[i])
                        {
                            return allPos[j];
                        }
                    }
                }
            }
            else if (range == 2)
            {
                for (int i = 0; i < arrPos.Length; i++)
                {
                    for (int j = 0; j < allPos.Length; j++)
                    {
                        if (int.Parse(allPos[j]) == arrPos[i])
                        {
                            // Range 2 hits the whole group sharing the found position's pos % 3;
                            // found position 4 gives 4 % 3 == 1 and returns "1,4,7".
                            if (arrPos[i] % 3 == 1)
                                return "1,4,7";
                            else if (arrPos[i] % 3 == 2)
                                return "2,5,8";
                            else
                                return "3,6,9";
                        }
                    }
                }
            }
            else if (range == 3)
            {
                for (int i = 0; i < arrPos.Length; i++)
                {
                    for (int j = 0; j < allPos.Length; j++)
                    {
                        if (int.Parse(allPos[j]) == arrPos[i])
                        {
                            // Range 3 hits the row of three holding the found position: (p - 1) /
                            // 3 gives 0, 1 or 2. Found position 4 gives (4 - 1) / 3 == 1 and
                            // returns "4,5,6".
                            if ((arrPos[i] - 1) / 3 == 0)
                                return "1,2,3";
                            else if ((arrPos[i] - 1) / 3 == 1)
                                return "4,5,6";
                            else
                                return "7,8,9";
                        }
                    }
                }
            }
            else if (range == 4)
            {
                return "1,2,3,4,5,6,7,8,9";
            }
            return "";
        }

        /// <summary>
        /// Pos is 1-based; a value outside 1 to 9 is out of range for the nine-element array.
        /// </summary>
        private GameObject FindHeadObject(int pos)
        {
            return mFormationsLeft[pos - 1];
        }

        /// <summary>
        /// Sets isLight on every left head whose id is non-negative and differs from the given id.
        /// It reassigns Data so the renderer refreshes. The selected general's own head is left
        /// unlit.
        /// </summary>
        private void SetAllLight(int id)
        {
            for (int i = 1; i < 10; i++)
            {
                var headgo = FindHeadObject(i);
                var hdata = headgo.GetComponent<UIExpeditionFormationItemRenderer>().Data as FormationHeadData;
                if (hdata.id >= 0)
                {
                    if (hdata.id != id)
                    {
                        hdata.isLight = true;
                        headgo.GetComponent<UIExpeditionFormationItemRenderer>().Data = hdata;
                    }
                }
            }
        }

        /// <summary>
        /// Setting this changes the stage that FindAttackRange and CommitData read from
        /// XmlExpeditionMapPos.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Fills the right panel from the stage's map data: power text, the enemy type for each
        /// occupied position, the formation sprite and the open-slot borders.
        /// </summary>
        protected void CommitData()
        {
            if (id == 0)
                return;

            XmlExpeditionMapPos mapPos = XmlModel.Get("XmlExpeditionMapPos", id) as XmlExpeditionMapPos;
            string[] arrpower = mapPos.power_easy.Split('|');
            // Difficulty is used as a 1-based index into the pipe-separated power list, so
            // difficulty 1 reads the first entry.
            mLblPowerRight.text = arrpower[mModel.Difficulty - 1];
            string[] arrplace = mapPos.place.Split('|');
            string[] arrType = mapPos.formationGroupType.Split('|');
            // place and formationGroupType are parallel pipe lists. Entry i puts type i on grid
            // position place[i], for example place "3|7" with types "2|5" gives slot 3 type 2 and
            // slot 7 type 5.
            for (int i = 0; i < arrplace.Length; i++)
            {
                mFormationsRight[int.Parse(arrplace[i]) - 1].GetComponent<UIExpeditionFormationItemRenderer>().Data = int.Parse(arrType[i]);
            }
            mSprFormationRight.spriteName = mapPos.formation;
            CreateRightBord(mapPos.formation);
        }
        /// <summary>
        /// Calls SetBord on each right slot listed in the formation's comma-separated open_position
        /// string.
        /// </summary>
        private void CreateRightBord(string formationID)
        {
            XmlFormation xmlFormation = XmlModel.Get("XmlFormation", formationID) as XmlFormation;
            string[] arrbord = xmlFormation.open_position.Split(',');
            for (int i = 0; i < arrbord.Length; i++)
            {
                mFormationsRight[int.Parse(arrbord[i]) - 1].GetComponent<UIExpeditionFormationItemRenderer>().SetBord();
            }
        }

        /// <summary>
        /// Rebuilds all nine left heads as fresh unselected, unlit data from the formation value
        /// and clears any selection. It also updates the formation sprite and total power and hides
        /// the range preview.
        /// </summary>
        private void OnOpenFormation(object data)
        {
            FormValue obj = data as FormValue;
            selectedData = null;
           
            // Slot index i receives the general id stored in pos(i + 1) and position i + 1,
            // matching the layout that FindHeadObject expects.
            mFormationsLeft[0].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos1, 1);
            mFormationsLeft[1].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos2, 2);
            mFormationsLeft[2].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos3, 3);
            mFormationsLeft[3].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos4, 4);
            mFormationsLeft[4].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos5, 5);
            mFormationsLeft[5].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos6, 6);
            mFormationsLeft[6].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos7, 7);
            mFormationsLeft[7].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos8, 8);
            mFormationsLeft[8].GetComponent<UIExpeditionFormationItemRenderer>().Data = GetHeadData(obj.pos9, 9);

            mSprFormationLeft.spriteName = obj.form_id.ToString();
            mLblPowerLeft.text = mGlobalModel.setAllPower().ToString();

            mGoRange.SetActive(false);
            // A nonzero lastPos means a move was just made. That head is re-marked through
            // OnSelected and the bottom hint stays visible, but selectedData remains null, so the
            // next head click starts a new selection.
            if (lastPos != 0)
            {
                for (int i = 0; i < mFormationsLeft.Length; i++)
                {
                    var healdata = mFormationsLeft[i].GetComponent<UIExpeditionFormationItemRenderer>().Data as FormationHeadData;
                    if (healdata.pos == lastPos)
                    {
                        mFormationsLeft[i].GetComponent<UIExpeditionFormationItemRenderer>().OnSelected();
                    }
                }
                mGoBottom.SetActive(true);
            }
            else
                mGoBottom.SetActive(false);
        }
        private FormationHeadData GetHeadData(int id, int pos)
        {
            FormationHeadData fd = new FormationHeadData();
            fd.isSelected = false;
            fd.isLight = false;
            fd.id = id;
            fd.pos = pos;
            return fd;
        }
        /// <summary>
        /// Clears lastPos before rebuilding so no slot stays marked.
        /// </summary>
        private void OnCloseFormation(object data)
        {
            lastPos = 0;
            OnOpenFormation(mGlobalModel.isOnFormValue);
        }
        /// <summary>
        /// Keeps lastPos, so the moved-to slot is re-marked after the rebuild.
        /// </summary>
        private void OnChangeFormation(object data)
        {
            OnOpenFormation(mGlobalModel.isOnFormValue);
        }

        /// <summary>
        /// Does nothing when no general is selected. Otherwise it clears lastPos and rebuilds,
        /// dropping the selection, the lighting and the range preview.
        /// </summary>
        private void OnCancelSelected(GameObject go)
        {
            if (selectedData != null)
            {
                lastPos = 0;
                OnOpenFormation(mGlobalModel.isOnFormValue);
            }
        }

        private void OnClickChangeFormation()
        {
            AudioManager.PlayButtonSound();
            Window.Show("Generals", 2);
        }

        private void OnClickClose()
        {
            AudioManager.PlayCloseSound();
            ExpeditionFormationPopup.Hide();
        }

        /// <summary>
        /// The null check covers a popup destroyed before Start obtained the model.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mGeneralsModel != null)
            {
                mGeneralsModel.RemoveObserver("close", OnCloseFormation);
                mGeneralsModel.RemoveObserver("UpdateFrame", OnChangeFormation);
            }
        }
    }
}
