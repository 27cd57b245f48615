/*
 * Wanders randomly. Every finished move or 3-second stand, and every entry into the zoom trigger,
 * calls NextState, which at even odds either walks at speed 40 to a random point or stands again.
 */
using UnityEngine;

public class UIPeople : UIAnimal {

	public const float DEFAULT_SPEED = 40;

	public ColliderObserver zoom;

	public ColliderObserver range;

	protected override void Start() {
		base.Start();
		zoom.onEnterTrigger = OnEnterTrigger;
		NextState();
	}

	public void NextState() {
		if (Random.Range(0, 2) == 0) {
			Vector3 target = new Vector3(Random.Range(-500f, 500f), Random.Range(-320f, 320f));
			Move(DEFAULT_SPEED, target, NextState);
		} else {
			Stand(3, UIActionAnimation.Dire.NULL, NextState);
		}
	}

	protected void OnEnterTrigger(Collider other) {
		NextState();
	}
}
