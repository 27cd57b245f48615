/*
 * Shows the arena daily credit reward popup: the player's last ranking, the reward that ranking
 * earns, a countdown and a receive button. Show keeps one instance in a static field and hands it
 * optional reward data. Start binds the widgets, registers two ArenaModel observers, and then
 * either renders the given data or asks the model for it; the reply arrives through the
 * open_arean_point_view observer into UpdateData. UpdateData fills the reward table list, finds
 * the reward row that matches the ranking and starts a one-second countdown in UpdateTime, which
 * asks for fresh data when it reaches zero. The receive button calls the model, and the
 * receive_arena_point notification disables the button and shows a short alert.
 */
using UnityEngine;
using System.Collections;
using System;

public class ArenaCreditPopup : Popup
{
    /// <summary>
    /// Holds the single live popup, and Show reuses it rather than creating a second one. A
    /// destroyed Unity object compares equal to null, so once the popup is removed the next Show
    /// loads a fresh one.
    /// </summary>
    private static ArenaCreditPopup mInstance;

    private ArenaModel mModel;

    private ListCollection mListCollection;

    private UIListContent mUIListContent;

    private UILabel mLblLastTimeRankingNum;

    private UILabel mLblLastTimeRanking;

    private UILabel mLblReward1;

    private UISprite mSprReward;

    private UILabel mLblReward2;

    private UIButton mBtnReceive;

    private UILabel mLblButton;

    private UILabel mLblTime;

    private UIButton mBtnClose;

    private UISprite mSprRewardInfo1;

    private UILabel mLblDesc;

    private AthleticsDailyRewardValue mData;

    /// <summary>
    /// Holds the seconds left on the countdown. It is loaded from the server value and lowered by
    /// UpdateTime on each tick.
    /// </summary>
    private int mTime;

    public static void Show(AthleticsDailyRewardValue data = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtModule("ArenaCreditPopup", "Arena");
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            PopupManager.AddPopup(go, parent: parent);
            mInstance = go.GetComponent<ArenaCreditPopup>();
        }
        // Data is assigned after AddPopup but before Start runs, so Start sees it. A null value
        // makes Start ask the model for the data instead.
        mInstance.mData = data;
        mInstance.InvalidNow();

    }
	// Use this for initialization
    protected override void Start()
	{  
        mModel = ModelManager.GetModel<ArenaModel>();
          // Both observers are removed again in OnDestroy, with the same names and handlers.
          mModel.AddObserver("open_arean_point_view", UpdateData);
          mModel.AddObserver("receive_arena_point", ReceiveReward);

        mUIListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
        mUIListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaCreditItemRenderer", "Arena");
        
        this.mLblLastTimeRanking = UnityHelper.GetLabel(transform, "LabelLastTimeRanking");
        this.mLblLastTimeRankingNum = UnityHelper.GetLabel(transform, "LabelLastTimeRankingNum");
        this.mLblReward1 = UnityHelper.GetLabel(transform, "LabelReward1");
        this.mSprRewardInfo1 = UnityHelper.GetSprite(this.mLblReward1, "Sprite");
        this.mLblReward2 = UnityHelper.GetLabel(transform,"LabelReward2");
        this.mBtnReceive = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(mBtnReceive.onClick,OnButtonReceive);
        // Stays disabled until UpdateData sees that value.get is 0.
        this.mBtnReceive.isEnabled = false;
        this.mLblButton = UnityHelper.GetLabel(mBtnReceive, "Label");
        this.mLblButton.text = XmlModel.GetLanguage("arena_credit_button_info");
        mLblTime = UnityHelper.GetLabel(transform,"LabelTime");
        mBtnClose = UnityHelper.GetButton(transform, "ButtonClose");
        EventDelegate.Add(mBtnClose.onClick, OnBtnClose);
        this.mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
        this.mLblDesc.text = XmlModel.GetLanguage("arena_jianglitishi");

        if (mData == null)
        {
            mModel.OpenArenaPoint();
        }
        else
        {
            UpdateData(mData);
        }
	} 

    private void OnDestroy()
    {
        // Stops the countdown so that UpdateTime is no longer called on a destroyed popup.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        if (mModel != null)
        {
            mModel.RemoveObserver("open_arean_point_view", UpdateData);
            mModel.RemoveObserver("receive_arena_point", ReceiveReward);
        }
    }

    private void UpdateData(object data)
    {
        // The payload must be an AthleticsDailyRewardValue; null or any other type makes the next
        // line throw.
        AthleticsDailyRewardValue value = data as AthleticsDailyRewardValue;
        this.mTime = value.mtime;
        // Runs once right away so the label is filled before the first timer tick. This also uses
        // up one second of mTime.
        this.UpdateTime();
        // Each call adds another one-second timer; Close, OnDestroy and reaching zero remove it.
        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
        this.mLblLastTimeRankingNum.text = "" + value.count;
        this.mLblLastTimeRanking.text = XmlModel.GetLanguage("arena_credit_last_time_ranking");
        this.mListCollection = new ListCollection();
        // The whole reward table is listed whatever the player's rank is. The same list is
        // searched again below for the matching row.
        ArrayList list = XmlModel.GetAll("XmlFighterReward");

        foreach (XmlFighterReward item in list)
        {
            mListCollection.Add(item);
        }
        mUIListContent.DataProvider = mListCollection;

        // A count of 0 hides both reward labels. The button still follows value.get at the end.
        if (value.count == 0)
        {
            mLblReward1.gameObject.SetActive(false);
            mLblReward2.gameObject.SetActive(false);
        }
        else
        {
            // When get is 1, the reward labels are hidden and the countdown and description are
            // shown. Returning here skips the final button update, so the button keeps the state
            // it had before.
            if (value.get == 1)
            {
                mLblReward1.gameObject.SetActive(false);
                mLblReward2.gameObject.SetActive(false);
                mLblTime.gameObject.SetActive(true);
                mLblDesc.gameObject.SetActive(true);
                return;
            }
            else
            {
                mLblReward1.gameObject.SetActive(true);
                mLblReward2.gameObject.SetActive(true);
                mLblTime.gameObject.SetActive(false);
                mLblDesc.gameObject.SetActive(false);

                foreach (XmlFighterReward item in list)
                {
                    // ranking holds either a single rank, such as "5", or a range, such as
                    // "11~20".
                    string[] ranking = item.ranking.Split('~');

                    if (ranking.Length == 1)
                    {
                        // A row with a single rank matches only that exact count.
                        if (int.Parse(ranking[0]) == value.count)
                        {
                            // award holds '|'-separated entries, and the third '_'-separated field
                            // of each is the amount shown. For "1_x_300|2_y_50", mLblReward1 shows
                            // 300 with the diamond sprite and mLblReward2 shows 50. With a single
                            // entry, mLblReward2 keeps its old text.
                            string[] award = item.award.Split('|');

                            for (int i = 0; i < award.Length; i++)
                            {
                                if (i == 0)
                                {
                                    this.mLblReward1.text = award[i].Split('_')[2];
                                    // The first field of the first entry picks the icon: 1 gives
                                    // diamond and any other value gives gold.
                                    this.mSprRewardInfo1.spriteName = int.Parse(item.award.Split('|')[0].Split('_')[0]) != 1 ?
                                        "gold" : "diamond";
                                }
                                else
                                {
                                    this.mLblReward2.text = award[i].Split('_')[2];
                                }
                                
                            }

                            break;
                        }
                    }
                    else
                    {
                        // For a range, only the upper bound is compared, so the first row in list
                        // order whose upper bound reaches the count is used. For a count of 15, a
                        // row "11~20" matches unless an earlier range row already ends at 15 or
                        // above.
                        if (int.Parse(ranking[1]) >= value.count)
                        {
                            string[] award = item.award.Split('|');

                            for (int i = 0; i < award.Length; i++)
                            {
                                if (i == 0)
                                {
                                    this.mLblReward1.text = award[i].Split('_')[2];
                                    this.mSprRewardInfo1.spriteName = int.Parse(item.award.Split('|')[0].Split('_')[0]) != 1 ?
                                        "gold" : "diamond";
                                }
                                else
                                {
                                    this.mLblReward2.text = award[i].Split('_')[2];
                                }

                            }

                            break;
                        }
                    }
                }
            }
            

        }

        // The button is enabled only when get is 0.
        this.mBtnReceive.isEnabled = value.get == 0 ? true : false;
    }


    private void ReceiveReward(object data)
    {
        // Disabling the button at once stops this popup from requesting the same reward again.
        this.mBtnReceive.isEnabled = false;
        LabelAlert.Show(XmlModel.GetLanguage("arena_credit_receive_success"), null, 1.5f, 888);
    }


    private void OnButtonReceive()
    {
        // The result comes back through the receive_arena_point observer into ReceiveReward.
        mModel.ReceiveArenaPoint();
    }

    private void OnBtnClose()
    {
        AudioManager.PlayCloseSound();
        Close();
    }

    public void UpdateTime()
    {
        // Decrements first, then shows hours, minutes and seconds with full-width colons and no
        // zero padding. An mTime of 3725 becomes 3724 and shows 1：2：4.
        this.mTime--;
        this.mLblTime.text = (mTime / 3600) + "：" + ((mTime / 60) % 60);
        this.mLblTime.text = this.mLblTime.text + "：" + mTime % 60;
        // At zero the timer is removed and fresh data is requested. The reply runs UpdateData,
        // which sets a new mTime and adds the timer again.
        if (mTime == 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            mModel.OpenArenaPoint();
        }
    }

    private void Close()
    {
        // The timer is removed before the popup, so no tick reaches a popup that is gone.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        PopupManager.RemovePopup(gameObject, true);
    }
}
