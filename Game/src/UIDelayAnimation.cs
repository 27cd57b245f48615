using System;
using UnityEngine;

/// <summary>
/// Adds a start delay and a pause between loops to UIAnimation by pushing mDelta below zero, with
/// random jitter up to random added each time. The frame logic otherwise repeats the base class. At
/// its end only destroyOnFinish is checked.
/// </summary>
public class UIDelayAnimation : UIAnimation
{
    public float delay;
    public float wait;
    public float random;

    protected override void Start() {
        base.Start();
        // With delay 1 and random 0.5, the first frame change comes after 1 to 1.5s plus one frame
        // interval.
        mDelta -= delay + UnityEngine.Random.Range(0.0f, this.random);
    }

    protected override void Update() {
        if (isPlay && mSpriteNames.Count > 1 && Application.isPlaying && framerate > 0) {
            mDelta += Time.deltaTime;

            float rate = 1f / framerate;

            if (rate < mDelta) {
                mDelta = (rate > 0f) ? mDelta - rate : 0;

                if (++mIndex >= mSpriteNames.Count) {
                    mIndex = 0;
                    isPlay = loop;
                    // At 30 fps with wait 2 and random 0, mDelta lands near -2, so the next frame
                    // shows about 2.03s later.
                    mDelta -= wait + UnityEngine.Random.Range(0.0f, this.random);

                    if (!loop) {
                        if (onFinished != null) {
                            onFinished();
                        }
                        if (destroyOnFinish) {
                            Destroy(gameObject);
                        }
                    }
                }

                if (!loop && mFrameEvent != null && mFrameEvent.ContainsKey(mIndex)) {
                    mFrameEvent[mIndex]();
                }

                if (isPlay) {
                    mSprite.spriteName = mSpriteNames[mIndex];

                    if (pixelSnap) {
                        mSprite.MakePixelPerfect();
                    }
                }
            }
        }
    }
}
