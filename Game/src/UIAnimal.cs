/*
 * Moves or parks a UI character over time and keeps its UIActionAnimation in step. Move computes a
 * constant velocity, a travel time and an eight-way facing; Update then advances the position each
 * frame and snaps to the target when time runs out. Stand only counts down a timer. The two modes
 * are exclusive flags, and each fires its callback once when it ends.
 */
using UnityEngine;

public class UIAnimal : MonoBehaviour {

	/// <summary>
	/// Degree thresholds for the angle from Vector3.up: below 0.5 is UP, up to 89.5 a diagonal up,
	/// up to 90.5 horizontal, up to 179.5 a diagonal down, and anything beyond is DOWN.
	/// </summary>
	public const float ANGLE1 = 0.5f;
	public const float ANGLE2 = 89.5f;
	public const float ANGLE3 = 90.5f;
	public const float ANGLE4 = 179.5f;

	public UIActionAnimation.Dire dire;

	public UIActionAnimation anim;

	public VoidEventHandler onMoveFinished;

	public VoidEventHandler onStandFinished;

	protected bool mIsMove = false;

	protected bool mIsStand = false;

	protected float mMoveTime = 0;

	protected float mStandTime = 0;

	protected Vector3 mMoveSpeed;

	protected Vector3 mMoveTarget;

	protected virtual void Start() {}

	protected virtual void Update() {
		if (mIsMove) {
			mMoveTime -= Time.deltaTime;
			if (mMoveTime > 0) {
				Vector3 offset = mMoveSpeed * Time.deltaTime;
				transform.localPosition += offset;
			} else {
				// The flag is cleared before the callback, so a callback that calls Move again
				// starts a fresh trip instead of being cancelled. The snap lands exactly on the
				// target whatever the last frame's step was.
				mIsMove = false;
				transform.localPosition = mMoveTarget;
				if (onMoveFinished != null) {
					onMoveFinished();
				} else {
					// Without a callback, the character stands facing its last direction.
					anim.PlayStandAction(dire);
				}
			}
		} else if (mIsStand) {
			mStandTime -= Time.deltaTime;
			if (mStandTime <= 0) {
				mIsStand = false;
				if (onStandFinished != null) {
					onStandFinished();
				}
			}
		}
	}

	public void Move(float speed, Vector3 target, VoidEventHandler onFinished = null) {
		Vector3 offset = target - transform.localPosition;
		mMoveTarget = target;
		// Travel time is distance over speed, so 200 units at speed 40 takes 5 seconds. A target
		// equal to the current position gives 0 and finishes on the next frame.
		mMoveTime = offset.magnitude / speed;
		mMoveSpeed = offset.normalized * speed;

		// Example: offset (100, 100) is 45 degrees from up with x > 0, so RIGHTUP. An x of zero or
		// less takes the left branch, where straight up or down still give UP or DOWN.
		float angle = Vector3.Angle(offset, Vector3.up);
		if (offset.x > 0) {
			if (angle >= ANGLE4) {
				dire = UIActionAnimation.Dire.DOWN;
			} else if (angle >= ANGLE3) {
				dire = UIActionAnimation.Dire.RIGHTDOWN;
			} else if (angle >= ANGLE2) {
				dire = UIActionAnimation.Dire.RIGHT;
			} else if (angle >= ANGLE1) {
				dire = UIActionAnimation.Dire.RIGHTUP;
			} else {
				dire = UIActionAnimation.Dire.UP;
			}
		} else {
			if (angle >= ANGLE4) {
				dire = UIActionAnimation.Dire.DOWN;
			} else if (angle >= ANGLE3) {
				dire = UIActionAnimation.Dire.LEFTDOWN;
			} else if (angle >= ANGLE2) {
				dire = UIActionAnimation.Dire.LEFT;
			} else if (angle >= ANGLE1) {
				dire = UIActionAnimation.Dire.LEFTUP;
			} else {
				dire = UIActionAnimation.Dire.UP;
			}
		}

		anim.PlayMoveAction(dire);

		onMoveFinished = onFinished;

		mIsMove = true;
		mIsStand = false;
	}

	public void Stand(float time, UIActionAnimation.Dire dire = UIActionAnimation.Dire.NULL, VoidEventHandler onFinished = null) {
		if (dire != UIActionAnimation.Dire.NULL) {
			this.dire = dire;
		}
		mStandTime = time;

		anim.PlayStandAction(this.dire);

		this.onStandFinished = onFinished;
		mIsStand = true;
		mIsMove = false;
	}

	/// <summary>
	/// Rotates so the local +x axis points at the target.
	/// </summary>
	public void LookAt(Vector3 target) {
		transform.localRotation = Quaternion.FromToRotation(Vector3.right, target - transform.localPosition);
	}
}
