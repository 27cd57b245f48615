/*
 * Shows a countdown popup where the player can sign up for, or withdraw from, either of two battle
 * lists for the current family city. Start looks up the labels, buttons and two member lists and
 * wires the click handlers to FamilyModel requests. Show keeps one shared instance, stores the
 * latest data and calls InvalidNow. CommitData rebuilds both lists from that data and picks which
 * button each side shows. It then starts a repeating timer that counts DownTime down. When the
 * count reaches zero, the timer requests the war report and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyCityRedyPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Set by Show and cleared by Close, so repeated Show calls reuse one popup until it is closed.
    /// </summary>
    public static FamilyCityRedyPopup mInstance;

    /// <summary>
    /// Holds the two battle lists and the remaining DownTime. The timer decrements DownTime in
    /// place, so the count is kept in this object.
    /// </summary>
    public BattleCityApplyInfoListValue mData;
    private FamilyModel mModel;

    private UILabel mLblTitle;
    private UILabel mLblTime;
    private UIButton mBtnClose;
    private UILabel mLblLeftTitle;
    private UILabel mLblLeftJoin;
    private UIButton mBtnLeftJoin;
    private UILabel mLblLeftOut;
    private UIButton mBtnLeftOut;
    private UIListContent mListLeft;

    private UILabel mLblRightTitle;
    private UILabel mLblRightJoin;
    private UIButton mBtnRightJoin;
    private UILabel mLblRightOut;
    private UIButton mBtnRightOut;
    private UIListContent mListRight;

    /// <summary>
    /// Set by CommitData when the current user's id appears in the first or second battle list.
    /// This decides which of each side's two buttons is shown.
    /// </summary>
    private bool isJoinLeft, isJoinRight;

    /// <summary>
    /// The lists are given fresh collections in CreateLeft and CreateRight, before base.Start runs,
    /// because CommitData clears and fills them.
    /// </summary>
    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle.text = XmlModel.GetLanguage("family_cityRedyTitle");
        mLblTime = UnityHelper.GetLabel(transform, "Time");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        CreateLeft();
        CreateRight();
        base.Start();
    }

    private void CreateLeft()
    {
        mLblLeftTitle = UnityHelper.GetLabel(transform, "Left/Title");
        mLblLeftJoin = UnityHelper.GetLabel(transform, "Left/Btn_join/Label");
        mLblLeftOut = UnityHelper.GetLabel(transform, "Left/Btn_out/Label");
        mLblLeftTitle.text = XmlModel.GetLanguage("family_cityRedyMainTitle");
        mLblLeftJoin.text = XmlModel.GetLanguage("family_cityRedyJoinBattle");
        mLblLeftOut.text = XmlModel.GetLanguage("family_cityRedyOutBattle");
        mBtnLeftJoin = UnityHelper.GetButton(transform, "Left/Btn_join");
        mBtnLeftOut = UnityHelper.GetButton(transform, "Left/Btn_out");
        EventDelegate.Add(mBtnLeftJoin.onClick, OnClickLeftJoin);
        EventDelegate.Add(mBtnLeftOut.onClick, OnClickLeftOut);
        mListLeft = UnityHelper.Get<UIListContent>(transform, "Left/ListMember/List");
        mListLeft.ItemRenderer = AssetManager.LoadAtModule("familyCityRedyItemRenderer", "Family");
        mListLeft.DataProvider = new ListCollection();
    }

    private void CreateRight()
    {
        mLblRightTitle = UnityHelper.GetLabel(transform, "Right/Title");
        mLblRightJoin = UnityHelper.GetLabel(transform, "Right/Btn_join/Label");
        mLblRightOut = UnityHelper.GetLabel(transform, "Right/Btn_out/Label");
        mLblRightTitle.text = XmlModel.GetLanguage("family_cityRedyGranaryTitle");
        mLblRightJoin.text = XmlModel.GetLanguage("family_cityRedyJoinBattle");
        mLblRightOut.text = XmlModel.GetLanguage("family_cityRedyOutBattle");
        mBtnRightJoin = UnityHelper.GetButton(transform, "Right/Btn_join");
        mBtnRightOut = UnityHelper.GetButton(transform, "Right/Btn_out");
        EventDelegate.Add(mBtnRightJoin.onClick, OnClickRightJoin);
        EventDelegate.Add(mBtnRightOut.onClick, OnClickRightOut);
        mListRight = UnityHelper.Get<UIListContent>(transform, "Right/ListMember/List");
        mListRight.ItemRenderer = AssetManager.LoadAtModule("familyCityRedyItemRenderer", "Family");
        mListRight.DataProvider = new ListCollection();
    }

    /// <summary>
    /// Closing also asks the model to reopen the city war view for the same city, so the player
    /// goes back to that screen.
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        mModel.RequestOpenCityWar(mModel.nowCityID);
        Close();
    }
    /// <summary>
    /// The left side joins with argument 1 and the right side with 2. Both withdraw buttons send
    /// the same cancel request with no side argument.
    /// </summary>
    private void OnClickLeftJoin()
    {
        AudioManager.PlayButtonSound();
        mModel.RequestJoinCityWar(mModel.nowCityID, 1);
    }
    private void OnClickLeftOut()
    {
        AudioManager.PlayButtonSound();
        mModel.RequestCancelJoinCityWar(mModel.nowCityID);
    }
    private void OnClickRightJoin()
    {
        AudioManager.PlayButtonSound();
        mModel.RequestJoinCityWar(mModel.nowCityID, 2);
    }
    private void OnClickRightOut()
    {
        AudioManager.PlayButtonSound();
        mModel.RequestCancelJoinCityWar(mModel.nowCityID);
    }

    /// <summary>
    /// Does nothing when mData is null, so no lists are built and no timer starts.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            // Removes any running handler before adding a new one at the end. Without this, each
            // Show would stack another handler, and DownTime would drop faster than once per tick.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            isJoinLeft = false;
            isJoinRight = false;
            mListLeft.DataProvider.Clear();
            mListRight.DataProvider.Clear();
            if (mData.FirstBattleList != null && mData.FirstBattleList.Length > 0)
            {
                for (int i = 0; i < mData.FirstBattleList.Length; i++)
                {
                    // Each entry is compared with the logged-in user's id, so the matching side
                    // shows its withdraw button instead of its join button.
                    if (mData.FirstBattleList[i].Userid == GlobalModel.GetUser().id)
                    {
                        isJoinLeft = true;
                    }
                    var baseData = new BattleCityApplyInfoBaseData();
                    // Rows are numbered from 1 in list order. A list of 3 entries gets indices 1,
                    // 2 and 3.
                    baseData.index = i + 1;
                    baseData.value = mData.FirstBattleList[i];
                    mListLeft.DataProvider.Add(baseData);
                }
            }
            if (mData.TwoBattleList != null && mData.TwoBattleList.Length > 0)
            {
                for (int i = 0; i < mData.TwoBattleList.Length; i++)
                {
                    if (mData.TwoBattleList[i].Userid == GlobalModel.GetUser().id)
                    {
                        isJoinRight = true;
                    }
                    var baseData = new BattleCityApplyInfoBaseData();
                    baseData.index = i + 1;
                    baseData.value = mData.TwoBattleList[i];
                    mListRight.DataProvider.Add(baseData);
                }
            }
            if (isJoinLeft)
            {
                mBtnLeftJoin.gameObject.SetActive(false);
                mBtnLeftOut.gameObject.SetActive(true);
            }
            else
            {
                mBtnLeftJoin.gameObject.SetActive(true);
                mBtnLeftOut.gameObject.SetActive(false);
            }

            if (isJoinRight)
            {
                mBtnRightJoin.gameObject.SetActive(false);
                mBtnRightOut.gameObject.SetActive(true);
            }
            else
            {
                mBtnRightJoin.gameObject.SetActive(true);
                mBtnRightOut.gameObject.SetActive(false);
            }

            // With more than 5 entries, the joined side's scroll view springs to y = count * 65 -
            // 260. For example, 8 entries give 8 * 65 - 260 = 260, and 6 entries give 130.
            if (isJoinLeft && mData.FirstBattleList.Length > 5)
            {
                SpringPanel.Begin(mListLeft.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, mData.FirstBattleList.Length * 65 - 260), 10f);
            }
            if (isJoinRight && mData.TwoBattleList.Length > 5)
            {
                SpringPanel.Begin(mListRight.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, mData.TwoBattleList.Length * 65 - 260), 10f);
            }
            // Calls UpdateEndTimer with interval argument 1 and repeat argument -1 until it is
            // removed.
            UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1, -1);
        }
    }
    /// <summary>
    /// A tick that sees DownTime above zero subtracts 1 and shows the new value. For example,
    /// DownTime 3 shows 2, 1 and then 0, and the tick after that finds 0. At 0 the timer stops, the
    /// war report is requested and the popup closes. A negative value only stops the timer and
    /// blanks the label.
    /// </summary>
    void UpdateEndTimer()
    {
        if (mData.DownTime == 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            mLblTime.text = string.Empty;
            mModel.RequestOpenCityWarReport(mModel.nowCityID);
            Close();
        }
        else if (mData.DownTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer); 
            mLblTime.text = string.Empty;
        }
        else
        {
            mData.DownTime -= 1;
            mLblTime.text = TimeHelper.GetStringWithoutHour(mData.DownTime);
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }
    /// <summary>
    /// Removes the timer first so UpdateEndTimer does not fire again. It also clears mInstance so
    /// the next Show builds a new popup.
    /// </summary>
    private void Close()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }
    /// <summary>
    /// 展示界面
    /// </summary>
    public static void Show(BattleCityApplyInfoListValue data, TypeEventHandler handler = null, Transform parent = null)
    {
        // Only the first call loads the prefab, creates the object and opens it. Later calls only
        // swap the data.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyCityRedyPopup", "Family");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<FamilyCityRedyPopup>();
            mInstance.Open(parent);
        }
        mInstance.mData = data;
        mInstance.InvalidNow();
    }
    /// <summary>
    /// 隐藏界面
    /// </summary>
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
}
