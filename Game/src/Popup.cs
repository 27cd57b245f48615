/*
 * Base UI window: Start marks it started and validates, OnClose asks PopupManager to remove its
 * GameObject, and CheckSign returns false unless overridden.
 */
using UnityEngine;

//
// UI窗体对象
//
public class Popup : UIAutoCommitBehaviour
{
    public UID uid;

    public bool isFull;

    protected override void Start()
    {
        mIsStart = true;
        Validate();
    }

    protected virtual void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    public virtual bool CheckSign()
    {
        return false;
    }

}
