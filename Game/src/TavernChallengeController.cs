/*
 * Runs the tavern challenge screen. On start it binds the orders label, progress bar and buttons,
 * subscribes to the tavern and global models, and asks the tavern model for the challenge list.
 * Replies come back through observer callbacks: the hero list fills a tiled list, a won fight
 * updates counts and unlocks the next entry, and a sweep lowers an entry's count. Clicking a list
 * entry opens a hero popup, and finished fights open a result popup. Each popup is created on
 * first use and then reused. All observers are removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TavernChallengeController : Controller {
    /// <summary>
    /// Compared with the list panel's local y in RefreshListPanelCuesArrow to decide whether the up
    /// and down scroll cues show.
    /// </summary>
    float mTopNum = 300f;
    private GlobalModel mGlobalModel;
    private TavernModel mModel;
    private UIListLayoutTiled mListContent;
    private UIProgressBar mOrdersProgress;
    private UILabel mLbOrders;
    private UISprite mListUp;
    private UISprite mListDown;
    private float mListPanelHeight;
    private TavernChallengeHeroPopup mChallengePopup;
    private TavernChallengeResultPopup mChallengeResultPopup;

    public TavernChallengeController() {
    }

    protected override void Start() {
        mListUp = UnityHelper.GetSprite(this.transform, "Up");
        mListDown = UnityHelper.GetSprite(this.transform, "Down");
        mListContent = UnityHelper.Get<UIListLayoutTiled> (transform, "ScrollView/ListContent");
        // Clicks on list entries go to OnClickHeadHandler, which also serves the default-piece
        // path below.
        mListContent.EventHandler = new TypeEventHandler(OnClickHeadHandler);
        mLbOrders = UnityHelper.GetLabel(transform, "Orders/Label");
        mOrdersProgress = UnityHelper.Get<UIProgressBar>(transform, "Orders/OrdersBar");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Orders/Add").onClick, new EventDelegate.Callback(OnGotoOrder));
        UIButton btnQuest = UnityHelper.GetButton(transform, "Quest");
        EventDelegate.Add(btnQuest.onClick, new EventDelegate.Callback(OnClickQuest));
        
        UserValue user = GlobalModel.GetUser();
        mLbOrders.text = user.orders.ToString();
		// The fill ratio is orders over the maximum, so 30 of 60 orders gives 0.5.
		mOrdersProgress.value = (float) user.orders / (float) user.orders_max;
        UnityHelper.SetLabelText(transform, "Label", "tavern_challenge_tips");
		
        mModel = ModelManager.GetModel<TavernModel>();
        mModel.AddObserver("OpenChallenge", OnGetChallengeHeroSucceed);
        mModel.AddObserver("ChallengeSucceed", OnChallengeSucceed);
        mModel.AddObserver("ChallengeSweepSucceed", OnChallengeSweepSucceed);
        // The reply arrives later through the "OpenChallenge" observer, so the list is empty until
        // OnGetChallengeHeroSucceed runs.
        mModel.DoGetChallengeHero();
        
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", OnUpdateOrder);
        
        base.Start();
    }

    protected override void OnDestroy() {
        if(mModel != null) {
            mModel.RemoveObserver("OpenChallenge", OnGetChallengeHeroSucceed);
            mModel.RemoveObserver("ChallengeSucceed", OnChallengeSucceed);
            mModel.RemoveObserver("ChallengeSweepSucceed", OnChallengeSweepSucceed);
            mModel = null;
            mGlobalModel.RemoveObserver("UpdateResource", OnUpdateOrder);
        }
        
        base.OnDestroy ();
    }

    private void OnGetChallengeHeroSucceed(object data) {
        // The item renderer is loaded only while no data provider exists yet, so a refreshed list
        // reuses the first renderer.
        if(mListContent.DataProvider == null) {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("TavernChallengeHeadRender", "Tavern");
        }
        mListContent.DataProvider = new ListCollection(data as System.Collections.ICollection);

        // A nonzero DefaultPiece names a hero to jump to. The matching entry is found through its
        // XmlHeroChallenge hero_id, not its own id. An entry with is_fight 0 shows the lock
        // message instead of opening.
        if (mModel.DefaultPiece != 0) {
            TavernChallengeHeroValue[] valueArray = data as TavernChallengeHeroValue[];
            for (int i = 0; i < valueArray.Length; i++) {
                XmlHeroChallenge xmlHeroChallenge = XmlModel.Get<XmlHeroChallenge>(valueArray[i].id);
                if (xmlHeroChallenge.hero_id == mModel.DefaultPiece) {
                    if (valueArray[i].is_fight == 0) {
                        LabelAlert.Show(XmlModel.GetLanguage("tavern_challenge_lock"));
                    } else {
                        this.OnClickHeadHandler(string.Empty, valueArray[i]);
                    }
                    break;
                }
            }
            // Reset after one attempt, so later list refreshes do not reopen the popup.
            mModel.DefaultPiece = 0;
        }
    }

    private void OnChallengeSucceed(object data) {
        // The result popup is created once at a fixed local offset and then shown again for later
        // fights.
        if(mChallengeResultPopup == null) {
            GameObject obj = AssetManager.LoadAtModule("TavernChallengeResultPopup", "Tavern");
            GameObject box = NGUITools.AddChild(this.gameObject, obj) as GameObject;
            box.transform.localPosition = new Vector3(-100f, 40f);
            mChallengeResultPopup = box.GetComponent<TavernChallengeResultPopup>();
        }
        
        // A fight spends orders, so the label and bar are refreshed from the global user.
        UserValue user = mGlobalModel.User;
        mLbOrders.text = user.orders.ToString();
        mOrdersProgress.value = (float) user.orders / (float) user.orders_max;

        ASObject dataObject = data as ASObject;
        MapEmailValue value = dataObject["data"] as MapEmailValue;
        int challengeId = (int)dataObject["id"];
        mChallengeResultPopup.gameObject.SetActive(true);
        mChallengeResultPopup.Data = value;
        // Only on winSide 1 does the list change. For a list [A, B] with B at is_fight 0, a win on
        // A lowers A.num by one, sets A to 2 and raises B to 1. UpdateItem pushes each change to
        // the list view.
        if(value.winSide == 1) {
            ListCollection target = mListContent.DataProvider;
            for (int i = 0; i < target.Count; i++)
            {
                TavernChallengeHeroValue heroValue = target[i] as TavernChallengeHeroValue;
                if (heroValue.id == challengeId)
                {
                    heroValue.num--;
                    heroValue.is_fight = 2;
                    target.UpdateItem(heroValue);
                    // The entry after the won one is raised from 0 to 1 only when it exists and is
                    // still at 0.
                    if (i + 1 < target.Count) {
                        heroValue = target[i + 1] as TavernChallengeHeroValue;
                        if (heroValue.is_fight == 0) {
                            heroValue.is_fight = 1;
                            target.UpdateItem(heroValue);
                        }
                    }
                    break;
                }
            }
        }
    }

    private void OnChallengeSweepSucceed(object data) {
        ASObject dataObject = data as ASObject;
        int challengeId = (int)dataObject["id"];
        int num = (int)dataObject["num"];
        
        ListCollection target = mListContent.DataProvider;
        for (int i = 0; i < target.Count; i++)
        {
            TavernChallengeHeroValue heroValue = target[i] as TavernChallengeHeroValue;
            if (heroValue.id == challengeId)
            {
                // The count is clamped at zero, so sweeping 5 on an entry with 3 leaves 0, not -2.
                heroValue.num = Math.Max(0, heroValue.num - num);
                target.UpdateItem(heroValue);
                break;
            }
        }
    }

    private void OnUpdateOrder (object data)
    {
		UserValue user = mGlobalModel.User;
		mLbOrders.text = user.orders.ToString();
		mOrdersProgress.value = (float) user.orders / (float) user.orders_max;
	}

    private void OnClickHeadHandler(string type, object data) {
        // Created lazily at the same offset as the result popup. Each click only swaps its Data
        // and shows it again.
        if(mChallengePopup == null) {
            GameObject obj = AssetManager.LoadAtModule("TavernChallengeHeroPopup", "Tavern");
            GameObject box = NGUITools.AddChild(this.gameObject, obj) as GameObject;
            box.transform.localPosition = new Vector3(-100f, 40f);
            mChallengePopup = box.GetComponent<TavernChallengeHeroPopup>();
        }
        mChallengePopup.gameObject.SetActive(true);
        mChallengePopup.Data = data;
    }

    private void OnGotoOrder ()
    {
        // The next order tier is capped at 12, so an orderCount of 15 still looks up entry 12. A
        // missing entry falls through to the orders-exhausted message.
        int next_order = Mathf.Min(ModelManager.GetModel<GlobalModel>().orderCount + 1, 12);
        
        XmlOrder xmlOrder = XmlModel.Get<XmlOrder>(next_order);
        if(xmlOrder != null) {
            if (SettingConfig.isGoldOrder) {
                // With gold orders on, the purchase is sent only when the alert callback reports
                // detail 1. Otherwise it is requested at once.
                Alert.Show(string.Format(XmlModel.GetLanguage("city_buyorder"), xmlOrder.Gold, xmlOrder.give_manual), XmlModel.GetLanguage("com_tips"), 3, null, (int detail)=>{
                    if(detail == 1) {
                        ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
                    }
                }, null, null, false);
            } else {
                ModelManager.GetModel<GlobalModel>().RequestBuyOrder();
            }
        } else {
            LabelAlert.Show(XmlModel.GetLanguage("city_orderover"));
        }
    }

    private void OnClickQuest() {
        LabelScrollPopup.Show(XmlModel.GetLanguage("tavern_challenge_desc"), XmlModel.GetLanguage("com_shuoming"));
    }

    private void RefreshListPanelCuesArrow() {
        // The up cue shows once the panel has moved above mTopNum. The down cue shows while its y
        // stays below mTopNum plus mListPanelHeight minus the panel's view height.
        mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.y > mTopNum);
        mListDown.gameObject.SetActive(mTopNum + mListPanelHeight - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y);
    }

    protected override void CommitData() {}
}
