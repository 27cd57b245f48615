/*
 * Shows a single player's temple ranking details as a single shared pop-up, using a
 * FamilyRankingValue passed to Show. Start looks up the labels and fills the fixed column titles
 * from the language table. CommitData fills the values from entry 0 of RankingList and from
 * actionResult. It also fills an office looked up in the XmlOffice table. Show, Hide and Close
 * manage the shared instance the same way as the other temple pop-ups, and clicking the pop-up
 * closes it.
 */
using ProtoBuf;
using UnityEngine;
/// <summary>
/// 主城堂皇府FamilyTemplePeoplePopup - P1阶段
/// </summary>
public class FamilyTemplePeoplePopup : Popup
{

    private static FamilyTemplePeoplePopup mInstance = null;

    private object mData = null;
    private UILabel mLblTitle;
    private UILabel mLblLevel;
    private UILabel mLblName;
    private UILabel mLblTitlePlace;
    private UILabel mLblTitleWeiwang;
    private UILabel mLblTitleBingli;
    private UILabel mLblTitleGongfang;
    private UILabel mLblTitleFenglu;
    private UILabel mLblTitleFanrongdu;
    private UILabel mLblTitleZhanli;

    private UILabel mLblPlace;
    private UILabel mLblWeiwang;
    private UILabel mLblBingli;
    private UILabel mLblGongfang;
    private UILabel mLblFenglu;
    private UILabel mLblBuild;
    private UILabel mLblFanrongdu;
    private UILabel mLblZhanli;

    private UISprite mSprHead;
    private UIFamilyEM mFamilyEM;

    //--------初始化-----------
    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Back/TitleLabel");
        mLblLevel = UnityHelper.GetLabel(transform, "Left/Level");
        mLblName = UnityHelper.GetLabel(transform, "Left/Name");
        mLblTitlePlace = UnityHelper.GetLabel(transform, "Right/Title/Place");
        mLblTitleWeiwang = UnityHelper.GetLabel(transform, "Right/Title/Weiwang");
        mLblTitleBingli = UnityHelper.GetLabel(transform, "Right/Title/Bingli");
        mLblTitleGongfang = UnityHelper.GetLabel(transform, "Right/Title/Gongfang");
        mLblTitleFenglu = UnityHelper.GetLabel(transform, "Right/Title/Fenglu");
        mLblTitleFanrongdu = UnityHelper.GetLabel(transform, "Right/Title/Fanrongdu");
        mLblTitleZhanli = UnityHelper.GetLabel(transform, "Right/Title/Zhanli");
        mLblTitle.text = XmlModel.GetLanguage("family_templeRankBnagzhu");
        mLblTitlePlace.text = XmlModel.GetLanguage("town_office");
        mLblTitleWeiwang.text = XmlModel.GetLanguage("town_wei");
        mLblTitleBingli.text = XmlModel.GetLanguage("town_bing");
        mLblTitleGongfang.text = XmlModel.GetLanguage("town_hit");
        mLblTitleFenglu.text = XmlModel.GetLanguage("town_get");
        mLblTitleFanrongdu.text = XmlModel.GetLanguage("town_boom");
        mLblTitleZhanli.text = XmlModel.GetLanguage("town_zhanBg");

        mLblPlace = UnityHelper.GetLabel(transform, "Right/Message/Place");
        mLblWeiwang = UnityHelper.GetLabel(transform, "Right/Message/Weiwang");
        mLblBingli = UnityHelper.GetLabel(transform, "Right/Message/Bingli");
        mLblGongfang = UnityHelper.GetLabel(transform, "Right/Message/Gongfang");
        mLblFenglu = UnityHelper.GetLabel(transform, "Right/Message/Fenglu");
        mLblBuild = UnityHelper.GetLabel(transform, "Right/Message/Build");
        mLblFanrongdu = UnityHelper.GetLabel(transform, "Right/Message/Fanrongdu");
        mLblZhanli = UnityHelper.GetLabel(transform, "Right/Message/Zhanli");

        mSprHead = UnityHelper.GetSprite(transform, "Left/Head");
        mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "Left/FamilyEM");
        // Clicking anywhere on the root object closes the pop-up.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            OnClose();
        };
        base.Start();
    }

    //--------数据呈现--------
    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyRankingValue rankValue = mData as FamilyRankingValue;
            // Only the first RankingList entry is displayed, so the list must not be empty.
            mLblLevel.text = "Lv." + rankValue.RankingList[0].Level;
            mSprHead.spriteName = "h"+rankValue.RankingList[0].AvatarID;
            mLblName.text = rankValue.RankingList[0].Nickname;
            mFamilyEM.SetData(rankValue.RankingList[0].Huid,rankValue.RankingList[0].Family_name);
            var xmlOffice = XmlModel.GetAll<XmlOffice>();
            // If no office id matches, this default XmlOffice is left in place, and its fields are
            // used for the place, percentage and salary labels.
            XmlOffice officeTmp = new XmlOffice();//记录当前官职
            for (int i=0;i < xmlOffice.Count;i++)
            {
                // The office is chosen by comparing actionResult.exp with each XmlOffice id. With
                // duplicate ids, the last match wins because the loop does not stop.
                if (rankValue.actionResult.exp == xmlOffice[i].id)
                {
                    officeTmp = xmlOffice[i];
                }
            }
            mLblPlace.text = officeTmp.name;    //职位

            mLblWeiwang.text = rankValue.actionResult.orders.ToString();

            // Both the Bingli and Gongfang labels show the same office value divided by 10 with a
            // percent sign. For example, a value of 150 is shown as "15%".
            mLblBingli.text = officeTmp.value / 10 + "%";

            mLblGongfang.text = officeTmp.value / 10 + "%";

            mLblFenglu.text = officeTmp.salary.ToString();

            // actionResult.max_exp is used as the XmlBuild id. The build name is followed by
            // actionResult.level and the localized "place_qu" text.
            mLblBuild.text = XmlModel.Get<XmlBuild>(rankValue.actionResult.max_exp).name + rankValue.actionResult.level + XmlModel.GetLanguage("place_qu");
            mLblFanrongdu.text = rankValue.actionResult.silver.ToString();
            mLblZhanli.text = rankValue.actionResult.gold.ToString();
        }
    }

    //--------对外接口--------
    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject,true,true,parent);
    }

    private void Close()
    {
        // Clearing the shared instance first makes the next Show load a new pop-up.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);

    }

    public static void Show(object data, TypeEventHandler handler = null, Transform parent = null)
    {
        // The prefab is loaded and opened only when no instance exists. Otherwise only the data is
        // replaced.
        if (mInstance == null)
        {
            GameObject goAsset = AssetManager.LoadAtModule("FamilyTemplePeoplePopup", "Family");
            GameObject goInstance = GameObject.Instantiate(goAsset) as GameObject;
            mInstance = goInstance.GetComponent<FamilyTemplePeoplePopup>();
            mInstance.Open(parent);
        }
        
        // The data is stored before InvalidNow, so CommitData reads the new FamilyRankingValue.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        // Does nothing when no pop-up is open.
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {
    }

}
