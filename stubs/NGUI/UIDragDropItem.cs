// Stand-in for the NGUI toolkit: UIDragDropItem, an object that can be dragged and dropped; subclasses react to start and release.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans;
    /// <summary>The parent the item was dragged from.</summary>
    protected Transform mParent;
    protected Collider mCollider;

    protected virtual void Start()
    {
        mTrans = transform;
        mCollider = NGUITools.Existing<Collider>(gameObject);
    }

    /// <summary>Sent when a drag on the object begins.</summary>
    protected virtual void OnDragStart()
    {
        if (!enabled) return;
        OnDragDropStart();
    }

    /// <summary>Sent when the drag ends. No touch position is tracked, so there is no surface under it.</summary>
    protected virtual void OnDragEnd()
    {
        if (!enabled) return;
        OnDragDropRelease(null);
    }

    /// <summary>The item is lifted: its parent is remembered and its collider stops taking touches.</summary>
    protected virtual void OnDragDropStart()
    {
        if (mTrans == null) mTrans = transform;
        mParent = mTrans.parent;
        if (mCollider != null) mCollider.enabled = false;
    }

    /// <summary>The item is dropped on surface (may be null): its collider takes touches again.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (mCollider != null) mCollider.enabled = true;
    }
}
