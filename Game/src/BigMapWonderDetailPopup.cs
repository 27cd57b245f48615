/*
 * Shows one wonder's guardian hero, occupying family and peace or war state, using the
 * BigMapInfoListValue held in mData. CommitData turns belong_type into a wonder id and hands the
 * wonder's info to Commit, which fills the labels and sets which buttons show. Update then
 * refreshes the countdown through UpdateTime once per second and stops when the remaining time
 * reaches zero. A "PushUpdatePalace" notice from the model recommits the popup when it names this
 * wonder, and a "GetAssemblyListSucceed" notice is acted on only after the Mass button has set
 * check. The Scout and Defense buttons, and the Mass reply, open another window and then destroy
 * this popup.
 */
using UnityEngine;

public class BigMapWonderDetailPopup : UIScriptBehaviour
{
    private UITexture mGuardianTexture;
    private UILabel mGuardianAttribute;
    private UIFamilyEM mOccFamily;
    private GameObject mPeace;
    private UILabel mPeaceTime;
    private GameObject mWar;
    private UILabel mOppTime;
    private UIButton mScout;
    private UIButton mDefense;
    private UIButton mMass;
    private UILabel mLblTitle;

    private GameObject mDescription;

    /// <summary>
    /// Collects frame time so UpdateTime runs once per whole second; subtracting 1 instead of
    /// zeroing keeps the leftover fraction, so ticks do not drift.
    /// </summary>
    private float mDeltaTime;

    /// <summary>
    /// Set only by OnClickMass, so only the assembly-list reply this popup asked for opens a
    /// dialog; replies the model sends for other reasons are ignored.
    /// </summary>
    private bool check;

    private BigMapModel mModel;

    protected override void Start()
    {
        GameObject canvas = UnityHelper.GetObject(transform, "Canvas");

        mGuardianTexture = UnityHelper.Get<UITexture>(canvas, "Guardian/Body");
        mGuardianAttribute = UnityHelper.GetLabel(canvas, "Guardian/Attribute");
        mOccFamily = UnityHelper.Get<UIFamilyEM>(canvas, "Family/FamilyEM");
        mPeace = UnityHelper.GetObject(canvas, "Peace");
        mPeaceTime = UnityHelper.GetLabel(mPeace, "Time");
        mWar = UnityHelper.GetObject(canvas, "War");
        mOppTime = UnityHelper.GetLabel(mWar, "Time/Label");
        mScout = UnityHelper.GetButton(mWar, "Scout");
        mDefense = UnityHelper.GetButton(mWar, "Defense");
        mMass = UnityHelper.GetButton(mWar, "Mass");
        mLblTitle = UnityHelper.GetLabel(canvas, "Title/Label");

        // Placeholder title until data arrives; Commit replaces it with the wonder's own name.
        mLblTitle.text = BigMapHelper.GetGroundName(1);

        UnityHelper.SetLabelText(canvas.transform, "Family/Label", "bigmap_dangqianzhanling");
        UnityHelper.SetLabelText(canvas.transform, "Peace/Label", "bigmap_hepingzhuangtai");
        UnityHelper.SetLabelText(canvas.transform, "War/Scout/Label", "bigmap_zhencha");
        UnityHelper.SetLabelText(canvas.transform, "War/Defense/Label", "bigmap_fangshou");
        UnityHelper.SetLabelText(canvas.transform, "War/Mass/Label", "bigmap_jijiejingong");

        UIButton btnClose = UnityHelper.GetButton(canvas, "btnClose");
        UIButton quest = UnityHelper.GetButton(canvas, "Quest");

        EventDelegate.Add(btnClose.onClick, OnClickClose);
        EventDelegate.Add(mScout.onClick, OnClickScout);
        EventDelegate.Add(mDefense.onClick, OnClickDefense);
        EventDelegate.Add(mMass.onClick, OnClickMass);
        EventDelegate.Add(quest.onClick, OnClickQuest);
        // The family border uses UIEventListener rather than a button, so its handler takes the
        // clicked GameObject.
        UIEventListener.Get(UnityHelper.GetObject(canvas, "Family/Border")).onClick = OnClickFamily;


        mModel = ModelManager.GetModel<BigMapModel>();
        // These observers are removed in OnDestroy; without that the model would keep calling into
        // a destroyed popup.
        mModel.AddObserver("GetAssemblyListSucceed", OnGetAssemblyListSucceed);
        mModel.AddObserver("PushUpdatePalace", OnUpdatePalace);

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapInfoListValue value = mData as BigMapInfoListValue;

        if (value != null)
        {
            Commit(value.wangchengInfo, GetWonderID(value.belong_type));
        }
    }

    /// <summary>
    /// Maps belong_type to a wonder id by subtracting 6, e.g. belong_type 7 gives id 1. City types
    /// from the server are compared as id + 1, so that wonder matches cityType 2.
    /// </summary>
    private int GetWonderID(int type)
    {
        return type - 6;
    }

    private void Commit(BigMapWangChengInfoValue value, int wonderID)
    {
        XmlLittleWonder xmlLittleWonder = XmlModel.Get<XmlLittleWonder>(wonderID);
        mLblTitle.text = xmlLittleWonder.lwonder_name;

        // A familyId of 0 means no family holds the wonder, so the occupier widget is hidden.
        mOccFamily.gameObject.SetActive(value.familyId != 0);

        if (value.familyId != 0)
        {
            mOccFamily.SetData(value.huid, "[" + value.pname + "]" + value.familyName);
        }

        mGuardianTexture.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(xmlLittleWonder.sprite2));
        mGuardianAttribute.text = xmlLittleWonder.hero_explaination + "\n[00ff00]" + xmlLittleWonder.buff_explaination;

        // Status 1 shows the war panel; every other status shows the peace panel.
        if (value.cityStatus == 1)
        {
            mPeace.SetActive(false);
            mWar.SetActive(true);

            // If the occupier is the player's own family, only Defense shows. Otherwise Mass
            // shows, and Scout shows as well when some family holds the wonder.
            bool same = value.familyId == GlobalModel.GetUser().family_id;
            mScout.gameObject.SetActive(!same && value.familyId != 0);
            mDefense.gameObject.SetActive(same);
            mMass.gameObject.SetActive(!same);
        }
        else
        {
            mPeace.SetActive(true);
            mWar.SetActive(false);
        }

        // UpdateTime may switch the component off when the time has run out. Setting enabled
        // afterwards restarts the per-second Update, and the next tick that finds no time left
        // switches it off again.
        UpdateTime();
        enabled = true;
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetAssemblyListSucceed", OnGetAssemblyListSucceed);
            mModel.RemoveObserver("PushUpdatePalace", OnUpdatePalace);
        }
    }

    private void Update()
    {
        mDeltaTime += Time.deltaTime;

        if (mDeltaTime >= 1f)
        {
            mDeltaTime -= 1f;

            UpdateTime();
        }
    }

    private void UpdateTime()
    {
        BigMapInfoListValue value = mData as BigMapInfoListValue;
        // Remaining time is timeEnd minus the current ticks, floored at 0; e.g. timeEnd 1000 and
        // ticks 940 give 60.
        int time = Mathf.Max(0, value.wangchengInfo.timeEnd - (int)TimeHelper.ticks);

        // In war, the label waits for an occupier when none exists and otherwise shows the
        // hour-format time. Status 3 shows a fixed protection text, and any other status shows a
        // day-format countdown.
        if (value.wangchengInfo.cityStatus == 1)
        {
            if (value.wangchengInfo.familyId == 0)
            {
                mOppTime.text = XmlModel.GetLanguage("bigmap_dengdaizhanling");
            }
            else
            {
                mOppTime.text = XmlModel.GetLanguage("bigmap_suoxushijian") + TimeHelper.GetStringAllHour(time);
            }
        }
        else if (value.wangchengInfo.cityStatus == 3)
        {
            mPeaceTime.text = XmlModel.GetLanguage("bigmap_baohuzhong");
        }
        else
        {
            mPeaceTime.text = XmlModel.GetLanguage("bigmap_daojishi") + TimeHelper.GetStringAllDay2(time);
        }

        // Stops Update once time has expired, leaving the last text on screen.
        if (time <= 0)
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Linear search for the entry whose cityType minus 1 equals this wonder's id; returns null
    /// when none matches.
    /// </summary>
    private BigMapWangChengAssemblyValue GetAssemblyValue(BigMapWangChengAssemblyValue[] list)
    {
        BigMapInfoListValue value = mData as BigMapInfoListValue;
        int ID = GetWonderID(value.belong_type);

        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].cityType - 1 == ID)
            {
                return list[i];
            }
        }

        return null;
    }

    private void OnGetAssemblyListSucceed(object data)
    {
        if (!check)
        {
            return;
        }

        // Cleared before handling, so a repeated reply cannot open a second dialog.
        check = false;

        BigMapWangChengAssemblyValue value = GetAssemblyValue(data as BigMapWangChengAssemblyValue[]);

        // With no matching entry, or one whose akUserId is 0, the launch-mass dialog opens with
        // Stype set to the cityType form (id + 1). Otherwise the Family window opens on page 3.
        if (value == null || value.akUserId == 0)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapPalaceLaunchMassExpedition", "BigMap");
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);

            UIBigMapPalaceLaunchMassExpedition dialog = go.GetComponent<UIBigMapPalaceLaunchMassExpedition>();
            dialog.Stype = GetWonderID((mData as BigMapInfoListValue).belong_type) + 1;
            dialog.Data = mData;
        }
        else
        {
            Window.Show("Family", 3, null);
        }

        // The popup closes in both branches.
        OnClickClose();
    }

    private void OnUpdatePalace(object data)
    {
        BigMapWangChengInfoValue value = data as BigMapWangChengInfoValue;
        BigMapInfoListValue info = mData as BigMapInfoListValue;

        // A push is applied only when its cityType equals this wonder's id + 1. It is stored in
        // mData so that later UpdateTime ticks read its new timeEnd and status.
        if (info != null && value.cityType == GetWonderID(info.belong_type) + 1)
        {
            info.wangchengInfo = value;
            Commit(value, GetWonderID(info.belong_type));
        }
    }
	
    //侦查
    private void OnClickScout()
    {
        AudioManager.PlayButtonSound();

        GameObject prefab = AssetManager.LoadAtModule("BigMapScoutPopup", "BigMap");
        GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);

        BigMapScoutPopup dialog = go.GetComponent<BigMapScoutPopup>();
        dialog.Data = mData;

        // The scout popup is a sibling under the same parent, so it survives this popup being
        // destroyed.
        OnClickClose();
    }

    private void OnClickDefense()
    {
        AudioManager.PlayButtonSound();

        FamilyMassController.index = 1;

        Window.Show("Family", 3, null);
        OnClickClose();
    }

    private void OnClickMass()
    {
        AudioManager.PlayButtonSound();

        check = true;

        // Only sends the request; the reply is handled in OnGetAssemblyListSucceed while check is
        // true.
        mModel.DoGetAssembly();
    }

    private void OnClickQuest()
    {
        AudioManager.PlayButtonSound();

        // The description popup is built once as a child of this popup and is only re-activated on
        // later clicks.
        if (mDescription == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapWonderDescriptionPopup", "BigMap");
            mDescription = NGUITools.AddChild(gameObject, prefab);
        }

        mDescription.SetActive(true);
    }

    private void OnClickFamily(GameObject go)
    {
        AudioManager.PlayButtonSound();

        BigMapInfoListValue value = mData as BigMapInfoListValue;

        // Does nothing when the wonder has no occupier.
        if (value.wangchengInfo.familyId != 0)
        {
            // Hides this popup while the family info is open; the callback shows it again when
            // that popup reports "ClosePopup".
            gameObject.SetActive(false);

            FamilyPublicInformationPopup.Show(null, delegate (string t, object d)
            {
                if (t == "ClosePopup")
                {
                    gameObject.SetActive(true);
                }
            }, 2, value.wangchengInfo.familyId);
        }
    }

    
	//关闭窗口
	private void OnClickClose()
	{
        AudioManager.PlayCloseSound();

        // Destroying the popup triggers OnDestroy, which detaches the model observers.
        Destroy(gameObject);
    }
}
