/*
 * Positions a guide marker and shows either a ring or a static hand. Show stores the position,
 * radius and mode, activates the object and calls InvalidNow, and CommitData then applies that
 * stored state. Start must find the Ring and Hand children first, because CommitData uses both.
 */
using UnityEngine;

public class GuideArrow : UIAutoCommitBehaviour
{
    private bool mIsRing;

    private GameObject mRing;
    private GameObject mHand;

    private Vector3 mPosition;
    private float mRadius;

    private TweenScale mTween;

    private const float WIDTH = 100;

    protected override void Start()
    {
        mRing = UnityHelper.GetObject(transform, "Ring");
        mHand = UnityHelper.GetObject(transform, "Hand");

        base.Start();
    }

    protected override void CommitData()
    {
        this.transform.localPosition = mPosition;

        if (mIsRing)
        {
            mRing.SetActive(true);
            mHand.SetActive(false);

            // WIDTH is the radius at which the ring's scale is 1, so a radius of 160 gives a scale
            // of 1.6.
            float scale = mRadius / WIDTH;
            Vector3 s = new Vector3(scale, scale, 1f);

            mTween = TweenScale.Begin(mRing, 0.4f, s);
            mTween.from = Vector3.one * 6;
            mTween.style = UITweener.Style.Once;
            mTween.method = UITweener.Method.EaseOut;
            // The ring first shrinks from scale 6 to the target over 0.4s. This callback is added
            // with true as its last argument, and it then starts a 0.5s ping-pong up to 1.3 times
            // the target.
            EventDelegate.Add(mTween.onFinished, 
                delegate ()
                {
                    mTween = TweenScale.Begin(mRing, 0.5f, s * 1.3f);
                    mTween.style = UITweener.Style.PingPong;
                    mTween.method = UITweener.Method.EaseInOut;
                }
                , true);
        }
        else
        {
            mRing.SetActive(false);
            mHand.SetActive(true);

            mHand.transform.localScale = Vector3.one;
        }
    }

    public void Show(Vector3 position, float radius, bool isRing)
    {
        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

        mPosition = position;
        mRadius = radius;
        mIsRing = isRing;

        InvalidNow();
    }

    public void Show(Rect rt, bool isRing = true)
    {
        Vector3 p = new Vector3(rt.x, rt.y);
        // The radius is the rect's shorter side, clamped to the range 100 to 160: an 80x300 rect
        // gives 100, and a 200x250 rect gives 160. The marker is placed at the rect's x and y, not
        // at its centre.
        float r = rt.width > rt.height ? rt.height : rt.width;
        if (r < WIDTH)
            r = WIDTH;
        else if (r > WIDTH + 60)
            r = WIDTH + 60;

        Show(p, r, isRing);
    }

    public void Hide()
    {
        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);

        // InvalidNow is still called after the object is deactivated.
        InvalidNow();
    }
}
