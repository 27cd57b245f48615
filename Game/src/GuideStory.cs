/*
 * Shows a story text with a typewriter label and two buttons: Show stores the text and callback
 * and calls InvalidNow, and CommitData puts the text on the label. Skip stops the typewriter,
 * shows the whole text at once and swaps the skip button for confirm; confirm runs the stored
 * callback.
 */
using UnityEngine;


public class GuideStory : UIAutoCommitBehaviour
{
    private EventDelegate.Callback mEventHandler;
    private UILabel mLabel;
    private UIButton mBtnConfirm;
    private UIButton mBtnSkip;
    private string mDesc;

    protected override void Start()
    {
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);
        mBtnSkip = UnityHelper.GetButton(transform, "btnSkip");
        EventDelegate.Add(mBtnSkip.onClick, OnSkip);
        base.Start();
    }

    protected override void CommitData()
    {
        mLabel.text = mDesc;
    }

    public void ShowConfirm()
    {
        mBtnConfirm.gameObject.SetActive(true);
        mBtnSkip.gameObject.SetActive(false);
    }

    public void OnSkip()
    {
        // Disabling the TypewriterEffect before setting the text makes the full string appear
        // immediately.
        mLabel.GetComponent<TypewriterEffect>().enabled = false;
        mLabel.text = mDesc;
        ShowConfirm();
    }

    private void OnConfirm()
    {
        // With no callback, confirm does nothing.
        if (mEventHandler != null)
            mEventHandler(); 
    }

    public void Show(string desc, EventDelegate.Callback callback)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        mDesc = desc;
        mEventHandler = callback;
        InvalidNow();
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }
}
