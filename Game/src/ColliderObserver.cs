using UnityEngine;

/// <summary>
/// Passes Unity trigger events on to whichever handlers are assigned; each one may be null.
/// </summary>
[RequireComponent(typeof(Collider))]
public class ColliderObserver : MonoBehaviour {
    
    /// <summary>
    /// Register Enter trigger observer.
    /// </summary>
    public ColliderEventHandler onEnterTrigger;

    /// <summary>
    /// Register state trigger observer.
    /// </summary>
    public ColliderEventHandler onStayTrigger;

    /// <summary>
    /// Register Exit trigger observer.
    /// </summary>
    public ColliderEventHandler onExitTrigger;

	protected virtual void OnTriggerEnter(Collider other) {
		if (onEnterTrigger != null) {
			onEnterTrigger(other);
		}
	}

	protected virtual void OnTriggerStay(Collider other) {
		if (onStayTrigger != null) {
			onStayTrigger(other);
		}
	}

	protected virtual void OnTriggerExit(Collider other) {
		if (onExitTrigger != null) {
			onExitTrigger(other);
		}
	}
}
