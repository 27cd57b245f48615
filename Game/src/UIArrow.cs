/*
 * Moves an arrow along a bent path toward target and sends it back to its start near the end, so
 * the motion repeats.
 */
using UnityEngine;

public class UIArrow : MonoBehaviour
{
	
	public float speed = 10f;
	
	public Transform target;
	
	private float mDistance;
	
	private float mCurDist;
	
	private Vector3 mDirection;

	private Vector3 mCurDire;
	
	private float mAngle = 45f;
	
	private Vector3 mStartPosition;
	
	private bool mIsMove = true;
	
	
	/// <summary>
	/// Needs target assigned. The bend is 45 degrees lerped toward 0 by the clamped |dy/dx|: dx 100
	/// and dy 50 give 22.5.
	/// </summary>
	void Start()
	{
		this.mStartPosition = base.transform.localPosition;
		this.mDirection = this.target.localPosition - base.transform.localPosition;
		this.mDistance = this.mDirection.magnitude;
		if (this.mDirection.x == 0f)
		{
			this.mAngle = 0f;
		}
		else
		{
			this.mAngle = Mathf.Lerp(45f, 0f, Mathf.Abs(this.mDirection.y / this.mDirection.x));
		}
	}
	
	void Update()
	{
		if (this.mIsMove)
		{
			this.mCurDire = this.target.localPosition - base.transform.localPosition;
			this.mCurDist = this.mCurDire.magnitude;
			base.transform.localRotation = Quaternion.FromToRotation(Vector3.right, this.mCurDire) * Quaternion.Euler(0f, 0f, Mathf.Min(1f, this.mCurDist / this.mDistance) * ((this.mDirection.x > 0f) ? 1f : -1f) * this.mAngle);
			// Within 10 units of the target, it jumps back to its start.
			if (this.mCurDist < 10f)
			{
				base.transform.localPosition = this.mStartPosition;
			}
			base.transform.Translate(Vector3.right * Mathf.Min(this.speed * Time.deltaTime, this.mCurDist), Space.Self);
		}
	}
}
