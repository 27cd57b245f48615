/*
 * Flies a resource icon toward a target transform and removes it on arrival. Move must be called
 * before Start, which reads mType for the sprite and mTarget for its Animation. Update moves the
 * coin by a velocity that starts as a random vector between minForce and maxForce and bends toward
 * the target. Within 0.1 units of the target it plays the target's animation, calls the optional
 * callback and destroys itself.
 */
using System;
using UnityEngine;

public class UICoin : MonoBehaviour
{

    public UnityEngine.Vector3 minForce = Vector3.zero;
    public UnityEngine.Vector3 maxForce = Vector3.zero;
    public float speed = 2;
    public UISprite img;

    private Transform mTarget;
    private Animation mAnim;
    private UICoin.Type mType;
    private Vector3 mStartDire;
    private Vector3 mTargetDire;
    private float mDeltaTime;
    private VoidEventHandler mEventHandler;

    void Start()
    {
        img.spriteName = mType == Type.GOLD ? "coin" :
            mType == Type.WHEAT ? "wheat" : mType == Type.BCRYSTAL ? "bCrystal": mType == Type.PCRYSTAL ? "pCrystal": "star1";
        img.transform.localScale = mType == Type.STAR ? new Vector3(1.5f,1.5f) : Vector3.one;

        mStartDire = new Vector3(UnityEngine.Random.Range(minForce.x, maxForce.x), UnityEngine.Random.Range(minForce.y, maxForce.y));
        mDeltaTime = 0;
        mAnim = mTarget.GetComponent<Animation>();
    }

    void Update()
    {
        mTargetDire = mTarget.position - transform.position;
        transform.Translate(mStartDire * Time.deltaTime);
        // The lerp factor is elapsed seconds and Mathf.Lerp clamps it at 1, so after one second
        // the velocity equals the direction to the target times speed.
        mStartDire.Set(Mathf.Lerp(mStartDire.x , mTargetDire.normalized.x * speed, mDeltaTime), Mathf.Lerp(mStartDire.y, mTargetDire.normalized.y * speed, mDeltaTime), 0f);
        mDeltaTime += Time.deltaTime;

        if (mTargetDire.magnitude < 0.1f)
        {
            mAnim.Play();
            if (mEventHandler != null)
            {
                mEventHandler();
            }
            Destroy(gameObject);
        }
    }

    public void Move(Transform target, Type type, VoidEventHandler eventHandler = null)
    {
        mTarget = target;
        mType = type;
        mEventHandler = eventHandler;
    }

    public enum Type : int
    {
        GOLD, WHEAT, BCRYSTAL,  PCRYSTAL, STAR
    }
}
