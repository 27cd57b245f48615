/*
 * Shows the battle detail of a big-map mail as two stacks of entries in one scroll view, with
 * attackers above and defenders below a fixed pair of renderers. Show keeps one instance in a
 * static field and passes it the MapEmailValue. CommitData puts both sides' summed hero power on
 * the first entry of each side and feeds those entries to the fixed renderers. Further entries are
 * created in onEventHandler, which every renderer is given. The stack heights accumulated there
 * decide when DragScrollView shows the top and bottom arrows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailKingBigMapBattleDetailPopup : Popup {
    /// <summary>
    /// Shared instance reused by Show. Unity's == treats a destroyed instance as null, so a new
    /// popup is built once the old object is gone.
    /// </summary>
    private static MailKingBigMapBattleDetailPopup mInstance;

    private MapEmailValue mData;

    private UIMailBigMapBattleDetailItemRenderer mAttackInfo;
    private UIMailBigMapBattleDetailItemRenderer mDefenseInfo;

    private UIListScrollView mScrollView;

    private UISprite mSprArrowTop;
    private UISprite mSprArrowBottom;

    BoxCollider mBoxCollider;

    /// <summary>
    /// Renderer objects created for akinfo[1], akinfo[2], ..., and for dkinfo in the same way, so
    /// list position i holds the entry for array index i + 1.
    /// </summary>
    private List<GameObject> mGoAkInfos;
    private List<GameObject> mGoDfInfos;

    /// <summary>
    /// Set once an init event's index reaches the end of the attack or defence array.
    /// </summary>
    private bool mIsAkFinish = false;
    private bool mIsDkFinish = false;

    /// <summary>
    /// Accumulated stack heights, each renderer adding its sprite height plus a 5-unit gap.
    /// DragScrollView uses them as scroll limits.
    /// </summary>
    private int mTop;
    private int mBottom;

    private GameObject mPrefab;

    public TypeEventHandler eventHandler;

    protected override void Start() {
        mGoAkInfos = new List<GameObject>();
        mGoDfInfos = new List<GameObject>();
        mPrefab = AssetManager.LoadAtModule("MailKingBigMapBattleDetailItemRender", "Mail");

        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mScrollView.onDragFinished = DragScrollView;

        UnityHelper.GetLabel(transform, "Bg/Title").text = XmlModel.GetLanguage("mail_zhandouxiangxi");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bg/Close").onClick, Close);

        mAttackInfo = UnityHelper.Get<UIMailBigMapBattleDetailItemRenderer>(transform, "ScrollView/AkInfo");
        mAttackInfo.eventHandler = onEventHandler;
        mDefenseInfo = UnityHelper.Get<UIMailBigMapBattleDetailItemRenderer>(transform, "ScrollView/DfInfo");
        mDefenseInfo.eventHandler = onEventHandler;
        mBoxCollider = UnityHelper.Get<BoxCollider>(transform, "Arrow");
        mSprArrowTop = UnityHelper.GetSprite(transform, "Arrow/ArrowTop");
        mSprArrowBottom = UnityHelper.GetSprite(transform, "Arrow/ArrowBottom");
        mSprArrowBottom.gameObject.SetActive(true);

        CommitData();
        base.Start();
    }

    private void DragScrollView(){
        var vec3 = mScrollView.transform.localPosition;
        // The top arrow shows when y is at least -16 - mTop, and the bottom arrow when y is below
        // mBottom - 593; for example, with mBottom 700 it shows below y 107.
        mSprArrowTop.gameObject.SetActive((vec3.y >= -31 - mTop + 15));
        mSprArrowBottom.gameObject.SetActive((vec3.y < -31 + mBottom - 562));
    }

    private void onEventHandler(string name, object data) {
        // The event data must be a boxed int giving the index of the next entry; any other type
        // makes the cast throw.
        int index = (int)data;
        if (name == "AkInfoInit") {
            if (mGoAkInfos.Count > 0) {
                mTop += mGoAkInfos[index - 2].GetComponent<UISprite>().height + 5;
            } else {
                mBottom += UnityHelper.GetSprite(transform, "ScrollView/AkInfo").height + 5;
            }
            if (mData.akinfo.Length > index) {
                GameObject item = NGUITools.AddChild(mScrollView.gameObject, mPrefab);
                // Attack items stack upward. Index 1 sits above the fixed attack renderer; later
                // ones sit above mGoAkInfos[index - 2], which holds akinfo[index - 1]. For
                // example, index 3 is placed relative to mGoAkInfos[1].
                if (index == 1) {
                    item.transform.localPosition = new Vector3(0, mAttackInfo.transform.localPosition.y + UnityHelper.GetSprite(transform, "ScrollView/AkInfo").height + 5);
                } else {
                    item.transform.localPosition = new Vector3(0, mGoAkInfos[index - 2].transform.localPosition.y + mGoAkInfos[index - 2].GetComponent<UISprite>().height + 5);
                }
                mGoAkInfos.Add(item);
                UIMailKingBigMapBattleDetailItemRenderer itemRender = item.GetComponent<UIMailKingBigMapBattleDetailItemRenderer>();
                itemRender.eventHandler = onEventHandler;
                itemRender.battleSide = BattleSide.Attack;
                // The entry's index is set to one past its array position before the entry becomes
                // the renderer's data.
                mData.akinfo[index].index = index + 1;
                itemRender.Data = mData.akinfo[index];
            } else {
                mIsAkFinish = true;
            }
        } else if (name == "DfInfoInit") {
            if (mGoDfInfos.Count > 0) {
                mBottom += mGoDfInfos[index - 2].GetComponent<UISprite>().height + 5;
            } else {
                mBottom += UnityHelper.GetSprite(transform, "ScrollView/DfInfo").height + 5;
            }
            if (mData.dkinfo.Length > index) {
                GameObject item = NGUITools.AddChild(mScrollView.gameObject, mPrefab);
                if (index == 1) {
                    // Defence items stack downward in the same way, subtracting the height and gap
                    // instead of adding them.
                    item.transform.localPosition = new Vector3(0, mDefenseInfo.transform.localPosition.y - UnityHelper.GetSprite(transform, "ScrollView/DfInfo").height - 5);
                } else {
                    item.transform.localPosition = new Vector3(0, mGoDfInfos[index - 2].transform.localPosition.y - mGoDfInfos[index - 2].GetComponent<UISprite>().height - 5);
                }
                mGoDfInfos.Add(item);
                UIMailKingBigMapBattleDetailItemRenderer itemRender = item.GetComponent<UIMailKingBigMapBattleDetailItemRenderer>();
                itemRender.eventHandler = onEventHandler;
                itemRender.battleSide = BattleSide.Defense;
                mData.dkinfo[index].index = index + 1;
                itemRender.Data = mData.dkinfo[index];
            } else {
                mIsDkFinish = true;
            }
        }
        // The Arrow collider is switched off only once both sides have run out of entries.
        if (mIsAkFinish && mIsDkFinish) {
            mBoxCollider.enabled = false;
        } else {
            mBoxCollider.enabled = true;
        }
        mSprArrowTop.gameObject.SetActive((mGoAkInfos.Count > 0));
    }

    protected override void CommitData() {
        if (mData != null) {
            // Needs at least one entry on each side. The first attacker is always marked as not an
            // NPC.
            mData.akinfo[0].isNpc = false;
            int akHeroPower = 0;
            // Each side's power is the sum of btn over its first entry's heroes, or 0 when it has
            // none. Both totals go onto both first entries before they are assigned, so each fixed
            // renderer sees both.
            if (mData.akinfo[0].herovo != null && mData.akinfo[0].herovo.Length > 0) {
                foreach (var item in mData.akinfo[0].herovo) {
                    akHeroPower += item.btn;
                }
            }
            int dfHeroPower = 0;
            if (mData.dkinfo[0].herovo != null && mData.dkinfo[0].herovo.Length > 0) {
                foreach (var item in mData.dkinfo[0].herovo) {
                    dfHeroPower += item.btn;
                }
            }
            mData.akinfo[0].akHeroPower = akHeroPower;
            mData.akinfo[0].dfHeroPower = dfHeroPower;
            mAttackInfo.Data = mData.akinfo[0];
            mData.dkinfo[0].akHeroPower = akHeroPower;
            mData.dkinfo[0].dfHeroPower = dfHeroPower;
            mDefenseInfo.Data = mData.dkinfo[0];
        }
    }

    private void Close() {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(this.gameObject, true);
    }

    public static void Show(MapEmailValue data, TypeEventHandler handler, Transform parent) {
        if (mInstance == null) {
            GameObject prefab = AssetManager.LoadAtModule("MailKingBigMapBattleDetailPopup", "Mail");
            GameObject mPanel = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(mPanel, true, true, parent);
            mInstance = mPanel.GetComponent<MailKingBigMapBattleDetailPopup>();
        }
        // mData is replaced on every call, including when an existing instance is reused.
        mInstance.mData = data;
        mInstance.InvalidNow();
        mInstance.eventHandler = handler;
    }
}
