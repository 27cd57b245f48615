/*
 * Edits the family notice text and passes the result out through Handler as a named event. type 1
 * selects the inner notice title, character limit and event names; any other value selects the
 * outer ones. Text given through SetDefaultText before Start is held and applied when Start runs.
 */
using UnityEngine;

public class FamilyInNoticeSetController : Controller
{
    //1 对内
    //2 对外
    public int type = 0;
    
    private TypeEventHandler mHandler;
    private UIInput mInput;
    private UILabel mLblInput;
    /// <summary>
    /// Set at the end of Start, after which mInput exists and SetDefaultText can write to it
    /// directly.
    /// </summary>
    private bool mIsInit = false;
    private string mStrDefault = string.Empty;
    private UILabel mLblTitle;

    protected override void Start()
    {
        mInput = UnityHelper.Get<UIInput>(this.transform, "ScrollView/Input");
        mInput.value = mStrDefault;
        mLblInput = UnityHelper.GetLabel(this.transform, "ScrollView/Input/Label");

        mLblTitle = UnityHelper.GetLabel(this.transform, "Title/Label");

        UnityHelper.GetLabel(this.transform, "Confirm/Label").text = XmlModel.GetLanguage("family_save");

        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Confirm").onClick, OnClickConfirm);
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Close").onClick, OnClickClose);

        if (type == 1)
        {
            mLblTitle.text = XmlModel.GetLanguage("family_xiugaimengneigonggao");
            // The limit comes from a language entry read with int.Parse, which throws if the entry
            // is not an integer.
            mInput.characterLimit = int.Parse(XmlModel.GetLanguage("family_in_notice_word_num"));
        }
        else
        {
            mLblTitle.text = XmlModel.GetLanguage("family_xiugaiduiwaigonggao");
            mInput.characterLimit = int.Parse(XmlModel.GetLanguage("family_out_notice_word_num"));
        }

        mIsInit = true;

        base.Start();
    }

    public void SetDefaultText(string str)
    {
        if (!mIsInit)
        {
            mStrDefault = str;
        }
        else
        {
            mInput.value = str;
        }
    }

    private void OnClickClose()
    {
        mHandler("CloseChangeFamilyInNotice", null);
    }

    private void OnClickConfirm()
    {
        // Confirm does nothing while Handler is null.
        if (mHandler != null)
        {
            string[] arr = mLblInput.text.Split('\n');
            if (arr.Length <= 6)
            {
                if (type == 1)
                {
                    mHandler("ConfirmChangeFamilyInNotice", mLblInput.text);
                }
                else
                {
                    mHandler("ConfirmChangeFamilyOutNotice", mLblInput.text);
                }
            }
            else
            {
                string strNew = string.Empty;
                for (int i = 0; i < 6; i++)
                {
                    strNew += (strNew == string.Empty) ? arr[i] : "\n" + arr[i];
                }

                if (type == 1)
                {
                    mHandler("ConfirmChangeFamilyInNotice", strNew);
                }
                else
                {
                    mHandler("ConfirmChangeFamilyOutNotice", strNew);
                }
            }
        }
    }

    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }
}
