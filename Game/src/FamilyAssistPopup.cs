/*
 * Shows the family assist list. On start it wires the list, buttons and progress bar, then asks
 * the family model for the members and the assist list; the model answers through two observers.
 * The list reply fills a collection sorted so unhelped entries (isu 0) come first, sets the daily
 * contribution bar from votevo, and tells the global model how many entries are unhelped. A single
 * or bulk help click goes to the model, and its success callback updates the bar and drops helped
 * rows locally without refetching. A static instance keeps one popup open; closing clears it and
 * the observers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyAssistPopup : Popup
{
    /// <summary>
    /// The single open instance. Show reuses it while it is set, and OnClickClose clears it so the
    /// next Show builds a fresh popup.
    /// </summary>
    private static FamilyAssistPopup mInstance;

    public FamilyModel mFamilyModel;
    private CityModel mCityModel;
    private GlobalModel mGlobalModel;

    private UIListContent mListContent;

    private UIProgressBar mProgressBar;
    private UILabel mLblProgressBar;

    /// <summary>
    /// The last assist list received. The help callback changes votevo on it in place, so a list
    /// reply must arrive before any help succeeds.
    /// </summary>
    private FamilyAssistOtherValue mFamilyAssistOtherValue;
    /// <summary>
    /// mListCollection holds the full sorted list; mListTempCollection holds the rows kept after a
    /// bulk help.
    /// </summary>
    private ListCollection mListCollection;
    private ListCollection mListTempCollection;
    private UILabel mLblTips;

    protected override void Start()
    {
        this.mFamilyModel = ModelManager.GetModel<FamilyModel>();
        // Both observers are removed in OnDestroy. These two handlers drive every list and bar
        // update.
        this.mFamilyModel.AddObserver("GET_FAMILY_ASSIST_OTHER_SUCCEED", GetFamilyAssistOtherSucceed);
        this.mFamilyModel.AddObserver("GET_FAMILY_HELP_ASSIST_SUCCEED", GetFamilyHelpAssistSucceed);

        this.mCityModel = ModelManager.GetModel<CityModel>();
        this.mGlobalModel = ModelManager.GetModel<GlobalModel>();

        UnityHelper.GetLabel(this.transform, "Title/Label").text = XmlModel.GetLanguage("family_memberlist_title_5");

        this.mListContent = UnityHelper.Get<UIListContent>(this.transform, "Center/ScrollView/ListContent");
        // The item renderer raises "OnClickHelpOther" through eventHandler, which OnEventHandler
        // handles.
        this.mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyAssistItemRenderer", "Family");
        this.mListContent.eventHandler = this.OnEventHandler;

        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Bottom/Help").onClick, this.OnClickAllHelp);
        UnityHelper.GetLabel(this.transform, "Bottom/Help/Label").text = XmlModel.GetLanguage("family_assist_quanmianbangzhu");

        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Bottom/Question").onClick, this.OnClickQuestion);

        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Close").onClick, this.OnClickClose);

        this.mProgressBar = UnityHelper.Get<UIProgressBar>(this.transform, "Top/ProgressBar");
        this.mLblProgressBar = UnityHelper.GetLabel(this.mProgressBar, "Label");

        this.mLblTips = UnityHelper.GetLabel(this.transform, "Center/Tips");

        this.mListCollection = new ListCollection();
        this.mListTempCollection = new ListCollection();

        // The requests go out only after the list, labels and collections exist, because the reply
        // handlers write to all of them.
        this.mFamilyModel.RequestGetAllMember();
        this.mFamilyModel.DoGetAssistOther();

        base.Start();
    }

    protected void OnDestroy()
    {
        // Nulling the model makes a second call do nothing. This matters because OnClickClose
        // calls this method before the object is destroyed.
        if (this.mFamilyModel != null)
        {
            this.mFamilyModel.RemoveObserver("GET_FAMILY_ASSIST_OTHER_SUCCEED", GetFamilyAssistOtherSucceed);
            this.mFamilyModel.RemoveObserver("GET_FAMILY_HELP_ASSIST_SUCCEED", GetFamilyHelpAssistSucceed);
            this.mFamilyModel = null;
        }

        if (this.mCityModel != null)
        {
            this.mCityModel = null;
        }

        if (this.mGlobalModel != null)
        {
            this.mGlobalModel = null;
        }
    }

    /// <summary>
    /// Public refresh that refetches the assist list; the reply arrives through
    /// GetFamilyAssistOtherSucceed.
    /// </summary>
    public void UpdateData()
    {
        if (this.mFamilyModel != null)
        {
            this.mFamilyModel.DoGetAssistOther();
        }
    }

    private void GetFamilyAssistOtherSucceed(object data)
    {
        if (data != null)
        {
            // Cleared first so a repeated reply replaces the rows instead of appending to them.
            this.mListCollection.Clear();

            this.mFamilyAssistOtherValue = data as FamilyAssistOtherValue;

            // Counts entries with isu 0, the ones that bulk help and the sort order treat as still
            // open. For example, isu values 0, 1, 0 give 2.
            int NumOfNoAssiste = 0;

            if (this.mFamilyAssistOtherValue != null && this.mFamilyAssistOtherValue.listvo != null)
            {
                for (int i = 0; i < this.mFamilyAssistOtherValue.listvo.Length; i++)
                {
                    if (this.mFamilyAssistOtherValue.listvo[i].isu == 0)
                    {
                        NumOfNoAssiste++;
                    }
                }

                foreach (FamilyAssistValue item in this.mFamilyAssistOtherValue.listvo)
                {
                    this.mListCollection.Add(item);
                }
            }

            // Sent even when listvo is null, in which case the count is 0.
            this.mGlobalModel.NotifyAnObserver("REFRESH_CITY_FAMILY_HELP_BUTTON", NumOfNoAssiste);

            // FamilyAssistComparer orders by ascending isu, so rows with isu 0 come before rows
            // with isu 1.
            this.mListCollection.Sort(FamilyAssistComparer.Instance);

            this.mListContent.DataProvider = this.mListCollection;

            // votevo[0] is the current value and votevo[1] the maximum. For example, 300 and 1000
            // give a bar at 0.3 and a label ending in 300/1,000, since N0 adds group separators.
            this.mProgressBar.value = (float)this.mFamilyAssistOtherValue.votevo[0] / (float)this.mFamilyAssistOtherValue.votevo[1];
            this.mLblProgressBar.text = XmlModel.GetLanguage("family_assist_meirizuidagongxian") + this.mFamilyAssistOtherValue.votevo[0].ToString("N0") + "/" + this.mFamilyAssistOtherValue.votevo[1].ToString("N0");

            // The tip shows only when the list is empty.
            this.mLblTips.gameObject.SetActive(this.mListCollection.Count == 0);
            this.mLblTips.text = XmlModel.GetLanguage("family_meiyoubangzhuxinxi");
        }
    }

    private void GetFamilyHelpAssistSucceed(object data)
    {
        // data is the id returned for the help. A positive id means one row; anything else means a
        // bulk help, since OnClickAllHelp sends id 0.
        int id = (int)data;

        // Uses the model's own count rather than recounting the rows here.
        this.mGlobalModel.NotifyAnObserver("REFRESH_CITY_FAMILY_HELP_BUTTON", this.mFamilyModel.FamilyHelpNum);

        if (id > 0)
        {
            //单个帮助

            this.mFamilyAssistOtherValue.votevo[0] += int.Parse(XmlModel.GetLanguage("family_assist_dange_gongxian"));

            // Removes only the first row with a matching id. The break also ends the loop right
            // after the collection changes.
            foreach (FamilyAssistValue item in this.mListContent.DataProvider)
            {
                if (item.id == id)
                {
                    this.mListContent.DataProvider.Remove(item);
                    break;
                }
            }
        }
        else
        {
            //全部帮助
            int NumOfNoAssiste = 0;
            // The count runs over listvo from the last fetch, which still includes rows that
            // single helps removed from the shown list.
            foreach (FamilyAssistValue item in this.mFamilyAssistOtherValue.listvo)
            {
                if (item.isu == 0)
                {
                    NumOfNoAssiste++;
                }
            }

            // For example, a per-help amount of 20 with 3 open entries adds 60.
            this.mFamilyAssistOtherValue.votevo[0] += int.Parse(XmlModel.GetLanguage("family_assist_dange_gongxian")) * NumOfNoAssiste;

            // Keeps only rows with isu 1, then swaps the shown list to this collection.
            this.mListTempCollection.Clear();
            foreach (FamilyAssistValue item in this.mListContent.DataProvider)
            {
                if (item.isu == 1)
                {
                    this.mListTempCollection.Add(item);
                }
            }

            this.mListContent.DataProvider = this.mListTempCollection;
        }

        // Clamps to the maximum so the bar never passes 1. For example, 980 + 60 against 1000
        // becomes 1000.
        if (this.mFamilyAssistOtherValue.votevo[0] >= this.mFamilyAssistOtherValue.votevo[1])
        {
            this.mFamilyAssistOtherValue.votevo[0] = this.mFamilyAssistOtherValue.votevo[1];
        }

        this.mProgressBar.value = (float)this.mFamilyAssistOtherValue.votevo[0] / (float)this.mFamilyAssistOtherValue.votevo[1];
        this.mLblProgressBar.text = XmlModel.GetLanguage("family_assist_meirizuidagongxian") + this.mFamilyAssistOtherValue.votevo[0].ToString("N0") + "/" + this.mFamilyAssistOtherValue.votevo[1].ToString("N0");
    }

    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            // Single help sends the clicked row's id with 0 as the second argument; OnClickAllHelp
            // sends 0 and 1.
            case "OnClickHelpOther":
                AudioManager.PlayButtonSound();
                FamilyAssistValue value = data as FamilyAssistValue;

                this.mFamilyModel.DoFamilyHelpAssist(value.id, 0);
                break;
        }
    }

    private void OnClickAllHelp()
    {
        // Nothing to check before the first list reply arrives.
        if (this.mListContent.DataProvider == null)
        {
            return;
        }

        AudioManager.PlayButtonSound();

        bool b = false;
        // Asks the server only if at least one shown row has isu 0; otherwise it shows a notice.
        foreach (FamilyAssistValue item in this.mListContent.DataProvider)
        {
            if (item.isu == 0)
            {
                b = true;
                break;
            }
        }

        if (b)
        {
            this.mFamilyModel.DoFamilyHelpAssist(0, 1);
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_muqianmeiyoukebangzhu"));
        }
    }

    private void OnClickQuestion()
    {
        AudioManager.PlayButtonSound();

        LabelScrollPopup.Show(XmlModel.GetLanguage("family_bangzhutishi"), XmlModel.GetLanguage("com_tips"));
    }

    private void OnClickClose()
    {
        // Cleared before removal so Show creates a new popup next time.
        mInstance = null;

        // Removes the observers now instead of waiting for destruction.
        OnDestroy();
        PopupManager.RemovePopup(this.gameObject, true);
    }

    public static void Show(TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyAssistPopup", "Family");
            GameObject gameObject = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(gameObject, true, true, parent);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            mInstance = gameObject.GetComponent<FamilyAssistPopup>();
        }

        // Runs for new and reused instances alike.
        mInstance.InvalidNow();
    }
}

/// <summary>
/// Orders by isu descending. It returns 1 when A's isu is smaller, so A sorts after B; equal isu
/// gives 0.
/// </summary>
public class FamilyAssistValueComparer : IComparer<FamilyAssistValue>
{
    private static FamilyAssistValueComparer mInstance;

    public int Compare(FamilyAssistValue valueA, FamilyAssistValue valueB)
    {
        int v = 0;
        if (valueA.isu < valueB.isu)
        {
            v = 1;
        }
        else if (valueA.isu > valueB.isu)
        {
            v = -1;
        }
        return v;
    }

    /// <summary>
    /// A lazily created shared instance; the comparer holds no state.
    /// </summary>
    public static FamilyAssistValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new FamilyAssistValueComparer();
            }
            return mInstance;
        }
    }
}

/// <summary>
/// Non-generic adapter used by ListCollection.Sort. It swaps the arguments, turning
/// FamilyAssistValueComparer's order into ascending isu. For example, isu 0 against isu 1 gives -1,
/// so the 0 row comes first.
/// </summary>
public class FamilyAssistComparer : System.Collections.IComparer
{
    private static FamilyAssistComparer mInstance;

    public int Compare(object objA, object objB)
    {
        FamilyAssistValue valueA = objA as FamilyAssistValue;
        FamilyAssistValue valueB = objB as FamilyAssistValue;

        return FamilyAssistValueComparer.Instance.Compare(valueB, valueA);
    }

    public static FamilyAssistComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new FamilyAssistComparer();
            }
            return mInstance;
        }
    }
}
