using UnityEngine;

/// <summary>
/// Turns itself off on Start, so a subclass's Update and similar calls stop after the first frame.
/// </summary>
public class DisableBehaviour : MonoBehaviour {

	// Use this for initialization
	protected virtual void Start () {
		enabled = false;
	}
}
