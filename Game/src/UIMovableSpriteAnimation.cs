/*
 * Adds straight-line travel to a sprite animation. Move fixes a velocity and duration toward a
 * target and turns the sprite to face along it. Update steps the position each frame and, when the
 * time runs out, snaps onto the target, fires onMoveFinished and destroys the object if
 * destroyOnFinish is set.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UIMovableSpriteAnimation: UIAnimation
{
    public EventDelegate.Callback onMoveFinished;

    bool mMove;
    float mMoveTime;
    Vector3 mMoveSpeed;
    Vector3 mMoveTarget;

    protected override void Update()
    {
        base.Update();

        if (mMove)
        {
            mMoveTime -= Time.deltaTime;

            // The frame where time runs out does not step; it jumps to mMoveTarget, so the sprite
            // lands exactly even though time overshoots.
            if (mMoveTime > 0)
            {
                Vector3 addPos = mMoveSpeed * Time.deltaTime;
                transform.localPosition += addPos;
            }
            else
            {
                mMove = false;
                transform.localPosition = mMoveTarget;
                if (onMoveFinished != null)
                {
                    onMoveFinished();
                }
                if (destroyOnFinish)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Move(float speed, Vector3 target)
    {
        Vector3 dir = target - transform.localPosition;
        mMoveTarget = target;
        // Duration is distance over speed; for example, 300 units at 600 per second takes 0.5 s.
        mMoveTime = dir.magnitude / speed;
        mMoveSpeed = dir.normalized * speed;
        // Points the sprite's local +x axis along the travel direction.
        transform.localRotation = Quaternion.FromToRotation(Vector3.right, mMoveSpeed);

        mMove = true;
    }

    public void Invert(bool vertical = true)
    {
        var scale = transform.localScale;
        // Mirrors by negating one scale axis, so calling it twice with the same argument restores
        // the original scale.
        if (vertical) scale.y = -scale.y;
        else scale.x = -scale.x;
        transform.localScale = scale;
    }
}
