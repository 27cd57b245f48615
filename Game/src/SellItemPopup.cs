/*
 * A popup that collects which item categories (1–4) and which grades (toggles A–D, sent as 4–1) to
 * sell, and passes the handler a string such as "1,3|4,2". Show loads the prefab and sets mType,
 * the handler and the one-click flag before calling Initialize. Initialize reads the one-click
 * flag, so the order matters. Setting type then checks the matching category toggle. In one-click
 * mode the category row is hidden, a tip is shown, and the category comes from mType alone.
 * Confirm always closes the popup.
 */
using UnityEngine;

public class SellItemPopup : MonoBehaviour
{
    public EventHandler eventHandler;
    private UIToggle mEquip;
    private UIToggle mSkill;
    private UIToggle mItem;
    private UIToggle mYaoJi;
    private UIToggle mA;
    private UIToggle mB;
    private UIToggle mC;
    private UIToggle mD;
    private UIButton mBtConfirm;
    private UIButton mBtCancel;
    private GameObject mFirstToggle;
    private bool mIsOnlyOne;
    /// <summary>
    /// Show and the type setter may run Initialize before Unity calls Start; this flag keeps Start
    /// from running it again.
    /// </summary>
    private bool mIsInitialize = false;
    private int mType;
    protected void Start()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }   
    }

    /// <summary>
    /// Depends on mIsOnlyOne already being set, since it chooses the heading text and which of the
    /// tip or the category row is visible.
    /// </summary>
    protected void Initialize()
    {
        if (mIsOnlyOne)
        {
            UnityHelper.GetLabel(transform,"background/Label").text = XmlModel.GetLanguage("bag_yijianmaichu");
        }
        else
        {
            UnityHelper.GetLabel(transform,"background/Label").text = XmlModel.GetLanguage("bag_qingxuanze");
        }
        UnityHelper.GetLabel(transform, "FirstToggleTips").text = XmlModel.GetLanguage("bag_firstToggleTips");
        UnityHelper.GetLabel(transform,"FirstToggleTips").gameObject.SetActive(mIsOnlyOne);
        UnityHelper.GetObject(transform, "FirstToggle").SetActive(!mIsOnlyOne);
        mEquip = UnityHelper.Get<UIToggle>(transform, "FirstToggle/Equip");
        UnityHelper.GetLabel(mEquip.transform, "Label").text = XmlModel.GetLanguage("bag_equip");

        mSkill = UnityHelper.Get<UIToggle>(transform, "FirstToggle/Skill");
        UnityHelper.GetLabel(mSkill.transform, "Label").text = XmlModel.GetLanguage("bag_skill");

        mItem = UnityHelper.Get<UIToggle>(transform, "FirstToggle/Item");
        UnityHelper.GetLabel(mItem.transform, "Label").text = XmlModel.GetLanguage("bag_item");

        mYaoJi = UnityHelper.Get<UIToggle>(transform, "FirstToggle/YaoJi");
        UnityHelper.GetLabel(mYaoJi.transform, "Label").text = XmlModel.GetLanguage("bag_drug");
        
        mA = UnityHelper.Get<UIToggle>(transform, "ScondToggle/A");
        mB = UnityHelper.Get<UIToggle>(transform, "ScondToggle/B");
        mC = UnityHelper.Get<UIToggle>(transform, "ScondToggle/C");
        mD = UnityHelper.Get<UIToggle>(transform, "ScondToggle/D");
        mBtConfirm = UnityHelper.GetButton(transform, "btnConfirm");
        EventDelegate.Add(mBtConfirm.onClick, OnConfirm);
        UnityHelper.GetLabel(mBtConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        mBtCancel = UnityHelper.GetButton(transform, "btnCancel");
        // Cancel closes the popup without calling eventHandler.
        EventDelegate.Add(mBtCancel.onClick, () =>
        {
            AudioManager.PlayCloseSound();
            PopupManager.RemovePopup(gameObject);
        });
        UnityHelper.GetLabel(mBtCancel.transform, "Label").text = XmlModel.GetLanguage("com_cancel");
        mIsInitialize = true;
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            string firstStr = string.Empty;
            // The category comes from the checked category toggles; in one-click mode, or with
            // none checked, it comes from mType, so a value of 0 still gives a non-empty first part.
            if (!mIsOnlyOne)
            {
                if (mEquip.value)
                {
                    firstStr = AddValue(firstStr,1);
                }
                if (mSkill.value)
                {
                    firstStr = AddValue(firstStr,2);
                }
                if (mItem.value)
                {
                    firstStr = AddValue(firstStr,3);
                }
                if (mYaoJi.value)
                {
                    firstStr = AddValue(firstStr,4);
                }
            }
            if (firstStr == string.Empty)
            {
                firstStr = AddValue(firstStr,mType);
            }
            
            // Grades are sent in reverse order: A=4, B=3, C=2, D=1. So checking A and C gives
            // "4,2".
            string secStr = string.Empty;
            if (mA.value)
            {
                secStr = AddValue(secStr,4);
            }
            if (mB.value)
            {
                secStr = AddValue(secStr,3);
            }
            if (mC.value)
            {
                secStr = AddValue(secStr,2);
            }
            if (mD.value)
            {
                secStr = AddValue(secStr,1);
            }
            // For example, Equip and Item checked with grade A give "1,3|4". With no grade
            // checked, an alert is shown instead of calling the handler.
            if (firstStr != string.Empty && secStr != string.Empty)
            {
                eventHandler(firstStr + "|" + secStr);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("bag_pleaseselect"));
            }
        }
        // Runs after every confirm, including when the alert was shown or no handler is set.
        PopupManager.RemovePopup(gameObject);
    }

    public int type
    {
        get
        {
            return mType;
        }
        set
        {
            mType = value;
            // Values of 0 or below leave the toggles unchanged. A value from 1 to 4 checks only
            // its matching toggle, and any larger value unchecks all four.
            if (value > 0)
            {
                if (!mIsInitialize)
                {
                    Initialize();
                }
                mEquip.value = value == 1;
                mSkill.value = value == 2;
                mItem.value = value == 3;
                mYaoJi.value = value == 4;
            }
        }
    }

    /// <summary>
    /// Builds a comma-separated list: empty plus 2 gives "2", then "2" plus 4 gives "2,4".
    /// </summary>
    private string AddValue(string oldStr,int type)
    {
        if (oldStr == string.Empty)
        {
            oldStr += type.ToString();
        }
        else
        {
            oldStr = oldStr + ',' + type;
        }
        return oldStr;
    }
    public static void Show(int type, EventHandler eventHandler, Transform parent = null, bool isOnlyOne = false)
    {
        GameObject prefab = AssetManager.LoadAtModule("SellItemPopup", "Bag");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        SellItemPopup popup = go.GetComponent<SellItemPopup>();
        popup.mType = type;
        popup.eventHandler = eventHandler;
        popup.mIsOnlyOne = isOnlyOne;
        PopupManager.AddPopup(go,true,false,parent);
        // Called here explicitly, so by the time Start runs the flag is already set and Start
        // skips it.
        popup.Initialize();
        popup.type = type;
    }
}
