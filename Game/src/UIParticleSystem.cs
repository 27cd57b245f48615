/*
 * Moves a particle effect toward a target. Move picks straight, steered-turn or Bezier travel and
 * returns the travel time. Update advances the effect each frame until the timer, or for the
 * steered mode the distance, ends it. SetVisable shows the object; when isAuto is false, it also
 * schedules a timed hide, or parks the object and passes it to AssetManager.RecycleEffect. Child
 * particle systems and mesh renderers are cached lazily so that emit works even before Start.
 */
using UnityEngine;

public class UIParticleSystem : UIAutoDestroy
{
    bool mMove;
    float mMoveTime;
    float mCurMoveTime;
    Vector3 mMoveSpeed;
    Vector3 mMoveTarget;
    float mAngle;
    float mDistance, mCurDist;
    Vector3 mDirection, mCurDire;
    bool mIsParabola;
    float mSpeed;
    bool mIsBezier;
    Bezier mBezier;
    Vector3 mLastPoint, mCurPoint;

    ParticleSystem[] mPartcles;
    MeshRenderer[] mMeshs;
    bool mIsInitialize;

    protected override void Start()
    {
        // The emit setter may already have initialized the caches before Start runs.
        if (!mIsInitialize)
            Initialize();

        base.Start();
    }

    protected virtual void Initialize()
    {
        mPartcles = GetComponentsInChildren<ParticleSystem>(true);
        mMeshs = GetComponentsInChildren<MeshRenderer>(true);

        mIsInitialize = true;
    }

    protected virtual void Update()
    {
        if (mMove)
        {
            mCurMoveTime -= Time.deltaTime;

            if (mCurMoveTime > 0)
            {
                // Bezier progress is elapsed time over total, from 0 to 1, and the facing follows
                // the step from the previous sampled point.
                if (mIsBezier && mBezier != null)
                {
                    mCurPoint = mBezier.GetPointAtTime((mMoveTime - mCurMoveTime) / mMoveTime);
                    transform.localPosition = mCurPoint;
                    transform.localRotation = Quaternion.FromToRotation(Vector3.right, mCurPoint - mLastPoint);
                    mLastPoint = mCurPoint;
                }
                else if (mIsParabola)
                {
                    // This mode steers instead of interpolating. Each frame it aims at the target,
                    // adds a tilt of up to mAngle that shrinks as the remaining distance falls,
                    // and moves forward along its own x axis.
                    mCurDire = mMoveTarget - transform.localPosition;
                    mCurDist = mCurDire.magnitude;
                    // The tilt fraction is min(1, current/initial distance), and the sign is
                    // negative when the path heads toward +x. For example, halfway along a
                    // rightward 30° path the tilt is -15°.
                    transform.localRotation = Quaternion.FromToRotation(Vector3.right, mCurDire) * Quaternion.Euler(0, 0, Mathf.Min(1, mCurDist / mDistance) * (mDirection.x > 0 ? -1 : 1) * mAngle);
                    // Arrival in this mode is decided by a distance under 5 units; the timer
                    // branch below still ends it if time runs out first.
                    if (mCurDist < 5)
                    {
                        mMove = false;
                        SetVisable(false);
                        transform.localPosition = mMoveTarget;
                    }

                    // Space.Self moves along the local right axis that the rotation above just
                    // set.
                    transform.Translate(Vector3.right * Time.deltaTime * mSpeed, Space.Self);
                }
                else
                {
                    Vector3 addPos = mMoveSpeed * Time.deltaTime;
                    transform.localPosition += addPos;
                }
            }
            else
            {
                // Time has expired, so the effect is hidden and placed on the target.
                mMove = false;
                SetVisable(false);
                transform.localPosition = mMoveTarget;
            }
        }
    }

    public void SetVisable(bool visable)
    {
        gameObject.SetActive(visable);

        // Timed hiding and recycling run only when isAuto is false; a lifeTime of 0 or less
        // schedules no hide.
        if (!isAuto)
        {
            if (visable)
            {
                if (lifeTime > 0)
                {
                    UIDelayCall.Begin(gameObject, lifeTime, () => { SetVisable(false); });
                }
            }
            else
            {
                // The hidden object is parked far off-screen at (-2000, -1000) before being
                // returned under its name.
                transform.localPosition = new Vector3(-2000, -1000);
                AssetManager.RecycleEffect(name, gameObject);
            }
        }
    }

    public float Move(float speed, Vector3 target, int moveType = 0, float range = 1.0f)
    {
        // moveType 1 selects steered travel, 2 selects Bezier, and any other value gives straight
        // travel.
        mIsParabola = moveType == 1;
        mIsBezier = moveType == 2;
        mMoveTarget = target;
        mDirection = mMoveTarget - transform.localPosition;
        mDistance = mDirection.magnitude;
        mMoveTime = mDistance / speed;
        mCurMoveTime = mMoveTime;
        mMoveSpeed = mDirection.normalized * speed;
        // The tilt falls from 60° for a flat path to 0° as it steepens, and Lerp clamps the ratio.
        // For example, dx=200 and dy=100 give 30°, while |dy/dx| ≥ 1 or a vertical path gives 0°.
        if (mDirection.x == 0) mAngle = 0f;
        else mAngle = Mathf.Lerp(60f, 0f, Mathf.Abs(mDirection.y / mDirection.x));
        // Steered speed grows with the tilt; for example, speed 600 gives 1.35 at 0° and 2.7 at
        // 60°.
        mSpeed = 1.35f * (1 + mAngle / 60f) * speed / 600f;

        transform.localRotation = Quaternion.FromToRotation(Vector3.right, mMoveSpeed);

        if (mIsBezier)
        {
            // The Bezier receives (dy*rate, -dx*rate), built from half the spans, with rate random
            // in [0, range], so the curve can differ on each call.
            float dx = Mathf.Abs(mMoveTarget.x - transform.localPosition.x) / 2;
            float dy = Mathf.Abs(mMoveTarget.y - transform.localPosition.y) / 2;
            float rate = Random.value * range;
            mBezier = new Bezier(transform.localPosition, new Vector3(dy * rate, -dx * rate), Vector3.zero, target);
        }
        else
        {
            mBezier = null;
        }

        mMove = true;
        // Shows the object (starting the lifeTime timer when isAuto is false) before turning
        // particles and meshes on.
        SetVisable(true);
        emit = true;

        return mMoveTime;
    }

    public void LookAt(Vector3 target)
    {
        // Turns local +x toward the target and shows the object without moving it.
        transform.localRotation = Quaternion.FromToRotation(Vector3.right, target - transform.localPosition);
        SetVisable(true);
    }

    public bool emit
    {
        set
        {
            // Initializes on demand, because Move can set emit before Start has run.
            if (!mIsInitialize)
                Initialize();

            foreach (ParticleSystem p in mPartcles)
                p.enableEmission = value;
            // Meshes are switched by activating or deactivating their GameObjects.
            foreach (MeshRenderer m in mMeshs)
                m.gameObject.SetActive(value);
        }
    }
}
