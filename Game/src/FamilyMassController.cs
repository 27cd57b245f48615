/*
 * Lists assembly entries from BigMapModel under an attack toggle and a defense toggle. Start
 * requests the list, and the response is kept in mData; when it holds only defense entries (stype
 * 3), the defense toggle is turned on. The active toggle's handler then filters mData into the
 * list: attack shows stype other than 3, defense shows stype 3, and both need a nonzero akUserId.
 * Tapping a row opens the join popup, and queue pushes request the list again and, with the popup
 * open, its army list.
 */
using UnityEngine;

public class FamilyMassController : Controller {
    /// <summary>
    /// A value of 1 makes the next opening start on the defense toggle; it is reset to 0 once used.
    /// </summary>
    public static int index = 0;
    private UIToggle mAttack;
    private UIToggle mDefense;
    private UIListContent mLayout;

    private GameObject mFlag;
    private GameObject mTips;

    private BigMapPalaceJoinMassPopup mJoinMassPopup;
    private BigMapWangChengAssemblyValue[] mData;
    private BigMapModel mBigMapModel;

    protected override void Start()
    {
        mAttack = UnityHelper.Get<UIToggle>(transform, "Menu/Attack");
        mDefense = UnityHelper.Get<UIToggle>(transform, "Menu/Defense");

        mFlag = UnityHelper.GetObject(mDefense, "Flag");
        mTips = UnityHelper.GetObject(transform, "Tips");

        UnityHelper.SetLabelText(mAttack.transform, "Label", "family_jingongwangcheng");
        UnityHelper.SetLabelText(mDefense.transform, "Label", "family_fangshouwangcheng");
        UnityHelper.SetLabelText(mTips.transform, "Label", "family_meiyoujijie");

        mLayout = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mLayout.eventHandler = OnTrigger;
        mLayout.ItemRenderer = AssetManager.LoadAtModule("FamilyMassAttackRender", "Family");
        // The list stays hidden until assembly data arrives.
        mLayout.gameObject.SetActive(false);

        if (FamilyMassController.index == 1)
        {
            FamilyMassController.index = 0;
            mAttack.value = false;
            mDefense.value = true;
        }

		// Adding these after the preset above means the preset does not run the handlers through
		// these delegates.
		EventDelegate.Add(mAttack.onChange, OnChangeAttack);
		EventDelegate.Add(mDefense.onChange, OnChangeDefense);

        mBigMapModel = ModelManager.GetModel<BigMapModel>();

        mBigMapModel.AddObserver("GetAssemblyListSucceed", OnGetAssemblyListSucceed);
        mBigMapModel.AddObserver("GetAssemblyArmyListSucceed", OnGetArmySucceed);
		mBigMapModel.AddObserver("PushUpdatePalaceQueue", OnPushUpdateQueue);

        // The reply arrives in OnGetAssemblyListSucceed, which fills mData and the list.
        mBigMapModel.DoGetAssembly();

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mBigMapModel != null)
        {
            mBigMapModel.RemoveObserver("GetAssemblyListSucceed", OnGetAssemblyListSucceed);
            mBigMapModel.RemoveObserver("GetAssemblyArmyListSucceed", OnGetArmySucceed);
	        mBigMapModel.RemoveObserver("PushUpdatePalaceQueue", OnPushUpdateQueue);
        }
    }

    void OnGetAssemblyListSucceed(object data)
    {
        mData = data as BigMapWangChengAssemblyValue[];

        bool hasAtk = false;
        bool hasDef = false;

        if (mData != null)
        {
            foreach (BigMapWangChengAssemblyValue cell in mData)
            {
                // stype 1 or 2 counts as attack and 3 as defense. For example, types [1, 3] keep
                // the current toggle, while [3, 3] force defense on.
                if (cell.stype == 1 || cell.stype == 2) hasAtk = true;
                if (cell.stype == 3) hasDef = true;
            }
        }
                        
        if (!hasAtk && hasDef) {
            mDefense.value = true;
        }
		
		// The list is refilled for whichever toggle is active, so a refreshed mData is shown even
		// when no toggle changed.
		if(mAttack.value){
			OnChangeAttack();
		}else{
			OnChangeDefense();
		}
    }

    void OnGetArmySucceed(object data)
    {
    }

	void OnPushUpdateQueue(object data){
		mBigMapModel.DoGetAssembly();
        if (mJoinMassPopup != null && mJoinMassPopup.gameObject.activeSelf)
        {
            // Stype was set when the popup was last opened, so the army list is refreshed for that
            // same city type.
            mBigMapModel.DoGetAssemblyArmy(mJoinMassPopup.Stype);
        }
	}

    void OnTrigger(string type, object data)
    {
        BigMapWangChengAssemblyValue value = data as BigMapWangChengAssemblyValue;
        // The first tap creates the popup as a child at (-100, 40) without asking for the army
        // list. Later taps request the army list for the tapped row's city type. Both paths then
        // set Stype and Data and show the popup.
        if (mJoinMassPopup == null)
        {
            GameObject _popup = AssetManager.LoadAtModule("BigMapPalaceJoinMassPopup", "BigMap");
            GameObject _child = NGUITools.AddChild(gameObject, _popup);
            _child.transform.localPosition = new Vector3(-100, 40);
			mJoinMassPopup = _child.GetComponent<BigMapPalaceJoinMassPopup>();
        }
        else
        {
            mBigMapModel.DoGetAssemblyArmy(value.cityType);
        }


        mJoinMassPopup.Stype = value.cityType;
		mJoinMassPopup.Data = data;
		mJoinMassPopup.gameObject.SetActive(true);
    }

    void OnChangeAttack()
    {
        // With no data the list is hidden, and the tips are left as they were.
        if (mData == null || mData.Length == 0)
        {
            mLayout.gameObject.SetActive(false);
            return;
        }

        mLayout.gameObject.SetActive(true);
        var collection = new ListCollection();
		
        for (int i = 0; i < mData.Length; i++)
        {
            // Attack rows are those with a nonzero akUserId and stype other than 3.
            if ( mAttack.value && mData != null && mData[i].akUserId != 0 && mData[i].stype != 3)
            {
                collection.Add(mData[i]);
            }
            
        }
        mLayout.DataProvider = collection;
        // The "no assembly" tip shows only when the filter keeps nothing.
        mTips.SetActive(collection.Count == 0);
    }

    void OnChangeDefense()
    {
        // Opening the defense tab hides the Flag marker on the defense toggle.
        mFlag.SetActive(false);

        if (mData == null || mData.Length == 0)
        {
            mLayout.gameObject.SetActive(false);
            return;
        }

        mLayout.gameObject.SetActive(true);
        var collection = new ListCollection();

        for (int i = 0; i < mData.Length; i++)
        {
            // Defense rows are those with a nonzero akUserId and stype 3.
            if (mDefense.value && mData != null && mData[i].akUserId != 0 && mData[i].stype == 3)
            {
                collection.Add(mData[i]);
            }
        }

        mLayout.DataProvider = collection;
        mTips.SetActive(collection.Count == 0);
    }
}
