/*
 * Dialog for giving a palace title to an alliance member. Start binds the list and the input,
 * subscribes to FamilyModel and BigMapModel and requests the member list, which leaves out the
 * king set through SetKing. Picking a member, or a typed name confirmed through DoCheckName, opens
 * a yes/no alert that sends DoSetTitle for the title row held in Data. SetTitleSucceed closes the
 * dialog by hiding it, so the same instance can be shown again.
 */
using UnityEngine;

/// <summary>
/// 王城称号配置弹框
/// </summary>
public class BigMapPalaceTitleSettingPopup : UIScriptBehaviour
{
    private UIListContent mLayout;
    private UIInput mInput;
    private FamilyMemberInfoValue[] mMembers;
    /// <summary>
    /// Holder of title 1 passed in by the title popup; OnGetMemberSucceed drops that user from the
    /// member list.
    /// </summary>
    private BigMapWangChengTitleListValue mKing;

    private FamilyModel mFamilyModel;
    private BigMapModel mModel;

    protected override void Start()
    {
        mLayout = UnityHelper.Get<UIListContent>(transform, "ScrollView/Layout");
        mLayout.eventHandler = OnTrigger;
        mInput = UnityHelper.Get<UIInput>(transform, "Input/Label");
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("getSelfFamily", OnGetMemberSucceed);
        mFamilyModel.RequestGetAllMember();
        UIButton set = UnityHelper.GetButton(transform, "Setting");
        EventDelegate.Add(set.onClick, OnClickSet);

        UnityHelper.SetLabelText(transform, "Title/Label", "bigmap_chenghaopeizhi");
        UnityHelper.SetLabelText(transform, "Sprite/Label", "bigmap_lianmengchengyuan");
        UnityHelper.SetLabelText(transform, "Input/Label", "bigmap_shurutips");
        UnityHelper.SetLabelText(transform, "Setting/Label", "bigmap_peizhi");

        mModel = ModelManager.GetModel<BigMapModel>();
        mModel.AddObserver("SetTitleSucceed", OnSetTitleSucceed);
        mModel.AddObserver("CheckNameSucceed", OnCheckNameSucceed);

        base.Start();
    }

    void OnDestroy()
    {
        // The observers are added in Start, and mIsStart gates their removal.
        if (mIsStart)
        {
            mFamilyModel.RemoveObserver("getSelfFamily", OnGetMemberSucceed);
            mModel.RemoveObserver("SetTitleSucceed", OnSetTitleSucceed);
            mModel.RemoveObserver("CheckNameSucceed", OnCheckNameSucceed);
        }
    }

    private void OnSetTitleSucceed(object data)
    {
        OnClickClose();
    }

    /// <summary>
    /// Turns the name-check reply into a member value carrying only id and nickname, and sends it
    /// through the same confirm step as a list click.
    /// </summary>
    private void OnCheckNameSucceed(object data)
    {
        ASObject obj = data as ASObject;
        FamilyMemberInfoValue value = new FamilyMemberInfoValue();
        value.User_id = (int)obj["userid"];
        value.Nickname = (string)obj["nickname"];
        OnTrigger(string.Empty, value);
    }

    /// <summary>
    /// type is not used. The alert shows the title name and the member nickname, and only answer 1
    /// sends DoSetTitle with the title id and the user id. mData is the title row set by the title
    /// popup.
    /// </summary>
    private void OnTrigger(string type, object data)
    {
        FamilyMemberInfoValue member = data as FamilyMemberInfoValue;
        BigMapWangChengTitleValue title = mData as BigMapWangChengTitleValue;
        Alert alert = Alert.Show(string.Format(XmlModel.GetLanguage("bigmap_peizhichenghao"), title.xml.name, member.Nickname), 
            string.Empty, Alert.ButtonStyle.YesNo, null, delegate(int detail) 
        {
            if (detail == 1)
            {
                mModel.DoSetTitle(title.xml.title_id, member.User_id);
            }
        });
        alert.text.color = ColorConfig.White;
        alert.text.effectStyle = UILabel.Effect.Both;
    }

    /// <summary>
    /// An empty input shows a prompt and sends nothing; otherwise the server checks the name and
    /// CheckNameSucceed continues the flow.
    /// </summary>
    private void OnClickSet()
    {
        AudioManager.PlayButtonSound();
        if (string.IsNullOrEmpty(mInput.value))
        {
            Alert.Show(XmlModel.GetLanguage("bigmap_qingshurumingzi"));
            return;
        }
        mModel.DoCheckName(mInput.value);
    }

    /// <summary>
    /// The dialog is hidden, not destroyed, because the title popup keeps and reuses this instance.
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The renderer prefab is loaded only on the first fill. When a king is set, the member whose
    /// user id matches the king is removed before the list is shown.
    /// </summary>
    private void OnGetMemberSucceed(object data)
    {
        FamilyListValue list = data as FamilyListValue;
        mMembers = list.listMember;
        if (mLayout.DataProvider == null)
        {
            mLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapPalaceTitleSettingRender", "BigMap");
        }
        ListCollection collection = new ListCollection(mMembers);
        if (mKing != null)
        {
            FamilyMemberInfoValue val = null;
            for (int i = 0; i < mMembers.Length; ++i)
            {
                if (mMembers[i].User_id == mKing.userId)
                {
                    val = mMembers[i];
                    break;
                }
            }
            collection.Remove(val);
        }
        mLayout.DataProvider = collection;
    }

    /// <summary>
    /// Takes effect at the next member reply; the list already shown is not filtered again.
    /// </summary>
    public void SetKing(BigMapWangChengTitleListValue king)
    {
        mKing = king;
    }
}
