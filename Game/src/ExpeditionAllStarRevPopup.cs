/*
 * Offers to swap the current star-collection reward for another at a price. CommitData looks up
 * the XmlCollectStar row by the data's has value, then shows rewards_1 as the old item and
 * rewards_2 as the new one, with names from XmlEquip and the price from cost_num. The give-up
 * button requests the award with 0 and closes. The get button checks the user's gold or silver
 * against the price; if it is enough, it requests with 1 and closes, otherwise it raises an alert.
 * One shared instance is created, filled and redrawn by Show.
 */
using UnityEngine;

public class ExpeditionAllStarRevPopup : UIAutoCommitBehaviour
{
    public static ExpeditionAllStarRevPopup mInstance;

    private ExpeditionModel mModel;
    private CollectionRewardValue mData;                // 服务器返回信息

    private UILabel mLblTitle;                          // 标题
    private UILabel mLblDesc;                           // 描述1
    private UILabel mLblTips;                           // 描述2
    private UILabel mLblGiveup;                         // 放弃
    private UILabel mLblGet;                            // 领取
    private UILabel mLblCost;                           // 金钱消耗
    private UIButton mBtnClose;                         // 关闭按钮
    private UIButton mBtnGiveup;                        // 放弃按钮
    private UIButton mBtnGet;                           // 替换按钮
    private UIItemNameRenderer mItemOld;                // old
    private UIItemNameRenderer mItemNew;                // new

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ExpeditionModel>();

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        mLblTips = UnityHelper.GetLabel(transform, "Tips");
        mLblGiveup = UnityHelper.GetLabel(transform, "Btn_giveup/Label");
        mLblGet = UnityHelper.GetLabel(transform, "Btn_get/Label");
        mLblCost = UnityHelper.GetLabel(transform, "Btn_get/Cost");

        mLblTitle.text = XmlModel.GetLanguage("expedition_allStarRevTitle");
        mLblTips.text = XmlModel.GetLanguage("expedition_allStarChanceDesc");
        mLblGiveup.text = XmlModel.GetLanguage("expedition_allStarChanceFangqi");
        mLblGet.text = XmlModel.GetLanguage("expedition_allStarRevGet");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mBtnGiveup = UnityHelper.GetButton(transform, "Btn_giveup");
        mBtnGet = UnityHelper.GetButton(transform, "Btn_get");

        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnGiveup.onClick, OnClickGiveup);
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);

        mItemOld = UnityHelper.Get<UIItemNameRenderer>(transform, "Old");

        // Both item renderers read field 1 of their comma-separated reward string as an integer
        // item id for the description popup.
        mItemOld.eventHandler = delegate(string type, object data)
        {
            ItemDescPopup.Show(int.Parse(data.ToString().Split(new char[]{','})[1]));
        };

        mItemNew = UnityHelper.Get<UIItemNameRenderer>(transform, "New");

        mItemNew.eventHandler = delegate(string type, object data)
        {
            ItemDescPopup.Show(int.Parse(data.ToString().Split(new char[]{','})[1]));
        };


        base.Start();
    }

    void OnClickGiveup()
    {
        AudioManager.PlayButtonSound();
        // Give-up sends 0 as the second argument, where a paid swap sends 1, and then closes
        // without any currency check.
        mModel.RequestGetCollectionAward(mData.has, 0);
        Close();
    }

    void OnClickGet()
    {
        AudioManager.PlayButtonSound();

        // cost_num is comma-separated: field 0 picks the currency and field 2 is the amount. For
        // "1,0,50" the user's gold must be at least 50, and for "2,0,50" their silver. Any other
        // field 0 does nothing and the popup stays open.
        XmlCollectStar tXml = XmlModel.Get<XmlCollectStar>(mData.has);
        // 金钱消耗
        if (tXml.cost_num.Split(new char[]{','})[0] == "1")
        {
            if (GlobalModel.GetUser().gold < int.Parse(tXml.cost_num.Split(new char[]{','})[2]))
            {
                // When gold is short, the popup stays open and a prompt appears whose answer goes
                // to OnGoToStore.
                Alert.Show(XmlModel.GetLanguage("expedition_allStarRevDiamondTips"), XmlModel.GetLanguage("family_hint"), 3, null, OnGoToStore);
            }
            else
            {
                mModel.RequestGetCollectionAward(mData.has, 1);
                Close();
            }
        }
        else if (tXml.cost_num.Split(new char[]{','})[0] == "2")
        {
            if (GlobalModel.GetUser().silver < int.Parse(tXml.cost_num.Split(new char[]{','})[2]))
            {
                // When silver is short, only a plain notice is shown, with no follow-up action.
                Alert.Show(XmlModel.GetLanguage("expedition_allStarRevGoldTips"), string.Empty, 1);
            }
            else
            {
                mModel.RequestGetCollectionAward(mData.has, 1);
                Close();
            }
        }       
    }

    void OnGoToStore(int args)
    {
        // Only answer 1 opens the Pay module, and any other answer just dismisses the prompt.
        if (args == 1)
        {
            ModuleManager.Show("Pay", false);
        }       
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The whole reward strings go to the item renderers, while the names come from
            // XmlEquip rows keyed by field 1 of each string. So both strings need at least two
            // comma fields.
            XmlCollectStar tXml = XmlModel.Get<XmlCollectStar>(mData.has);
            string old = tXml.rewards_1;
            string news = tXml.rewards_2;
            string oldname = XmlModel.Get<XmlEquip>(tXml.rewards_1.Split(new char[] { ',' })[1]).item_name;
            string newname = XmlModel.Get<XmlEquip>(tXml.rewards_2.Split(new char[] { ',' })[1]).item_name;

            mItemOld.Data=old;
            mItemNew.Data = news;

            // The description is the cost1 text, then the currency token, the amount, and cost2
            // formatted with the old and new names. The cost label repeats the token and the
            // amount. A field 0 other than "1" or "2" leaves both labels as they were.
            if (tXml.cost_num.Split(new char[] { ',' })[0] == "1")
            {
                mLblDesc.text = XmlModel.GetLanguage("expedition_allStarCost1")+"#D#    " + tXml.cost_num.Split(new char[] { ',' })[2] + string.Format(XmlModel.GetLanguage("expedition_allStarCost2"), oldname, newname);
                mLblCost.text = "#D#" + tXml.cost_num.Split(new char[] { ',' })[2];
            }
            else if (tXml.cost_num.Split(new char[] { ',' })[0] == "2")
            {
                mLblDesc.text = XmlModel.GetLanguage("expedition_allStarCost1")+"#G#    " + tXml.cost_num.Split(new char[] { ',' })[2] + string.Format(XmlModel.GetLanguage("expedition_allStarCost2"), oldname, newname);
                mLblCost.text = "#G#" + tXml.cost_num.Split(new char[] { ',' })[2];
            }
        }
    }

    #region open

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // Cleared before removal so that a later Show builds a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(CollectionRewardValue data, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject g = AssetManager.LoadAtModule("ExpeditionAllStarRevPopup", "Expedition");
            GameObject go = GameObject.Instantiate(g) as GameObject;
            mInstance = go.GetComponent<ExpeditionAllStarRevPopup>();
            mInstance.Open(parent);
        }
        // Repeated Show calls reuse the open popup and only swap its data.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }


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
    #endregion
}
