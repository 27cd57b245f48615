/*
 * Animates the UISprite on the same object by stepping through every sprite in its atlas whose
 * name starts with prefix, in sorted name order. RebuildSpriteList fills the frame list, and Start
 * calls it unless mIsBuild is already set. Update adds up frame time and moves at most one frame
 * per call. When the last frame is passed, the animation either wraps and keeps going or stops and
 * runs onFinished, then destroys or disables the object if asked. Play, Pause and ResetToBeginning
 * toggle isPlay, and AddEvent attaches callbacks to frame indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple sprite animation.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class UIAnimation : MonoBehaviour {
	/// <summary>
	/// Animation framerate.
	/// </summary>
	public int framerate = 30;

	/// <summary>
	/// Prefix that the animated sprites' names start with.
	/// </summary>
	public String prefix = String.Empty;
   
	/// <summary>
	/// Whether the animation will loop.
	/// </summary>
	public bool loop = true;
   
    /// <summary>
    /// The callback invoked when the animation ended.
    /// </summary>
    public EventDelegate.Callback onFinished;

    /// <summary>
    /// When set, each newly shown frame calls MakePixelPerfect, so the sprite takes that frame's
    /// own pixel size.
    /// </summary>
    public bool pixelSnap = false;

    /// <summary>
    /// Checked only when a non-looping animation ends, after onFinished has run, and it takes
    /// precedence over disableOnFinish.
    /// </summary>
    public bool destroyOnFinish = false;

    public bool disableOnFinish = false;

    /// <summary>
    /// Starts false, so nothing animates until Play or ResetToBeginning is called or the flag is
    /// set in the inspector.
    /// </summary>
    public bool isPlay = false;

    /// <summary>
    /// Sprite that is animated.
    /// </summary>
    protected UISprite mSprite;

    /// <summary>
    /// Time built up since the last frame change; whatever is left over after an advance carries
    /// into the next interval.
    /// </summary>
    protected float mDelta;

    /// <summary>
	/// Current frame's index.
	/// </summary>
	protected int mIndex;

	/// <summary>
	/// Whether the animation has been set up properly.
	/// </summary>
	protected bool mIsBuild;

    /// <summary>
    /// 帧事件
    /// </summary>
    protected Dictionary<int, EventDelegate.Callback> mFrameEvent;


    /// <summary>
	/// Frames collection' snapshot.
	/// </summary>
    protected List<String> mSpriteNames = new List<String>();

    public bool isPlaying {
        get {
            return isPlay;
        }
    }

	protected virtual void Start() {
		if (!mIsBuild) {
			RebuildSpriteList();
		}
	}

	protected virtual void Update() {
        // Needs at least two frames and a positive framerate, and runs only in play mode.
        if (isPlay && mSpriteNames.Count > 1 && Application.isPlaying && framerate > 0) {
            mDelta += Time.deltaTime;

            float rate = 1f / framerate;

            // The check is strict and only one frame moves per call. At framerate 30 the interval
            // is about 0.0333s, so a 0.05s tick advances once and leaves 0.0167s for the next
            // call.
            if (rate < mDelta) {
                mDelta = (rate > 0f) ? mDelta - rate : 0;

                // Passing the last frame wraps to index 0. isPlay then follows loop, so a one-shot
                // animation stops here and keeps its last frame on screen.
                if (++mIndex >= mSpriteNames.Count) {
                    mIndex = 0;
                    isPlay = loop;

                    if (!loop) {
                        if (onFinished != null) {
                            onFinished();
                        }
                        if(destroyOnFinish) {
                            Destroy(gameObject);
                        }
                        else if(disableOnFinish) {
                            gameObject.SetActive(false);
                        }
                    }
                }

                // Frame callbacks fire only for non-looping animations, keyed by the index just
                // reached. A callback on frame 0 therefore fires when the animation wraps at the
                // end.
                if(!loop && mFrameEvent != null && mFrameEvent.ContainsKey(mIndex)) {
                    mFrameEvent[mIndex]();
                }

                // Skipped on the final wrap of a one-shot animation, so frame 0 is not shown
                // again.
                if (isPlay) {
                    mSprite.spriteName = mSpriteNames[mIndex];

                    if (pixelSnap) {
                        mSprite.MakePixelPerfect();
                    }
                }
            }
        }
	}

    /// <summary>
    /// Fetches the UISprite on first use and rebuilds the frame list from scratch. If the sprite or
    /// its atlas is missing, the list is left empty.
    /// </summary>
    public void RebuildSpriteList() {
        if (mSprite == null) {
            mSprite = GetComponent<UISprite>();
        }
        mSpriteNames.Clear();

        if (mSprite != null && mSprite.atlas != null) {
            List<UISpriteData> sprites = mSprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i) {
                UISpriteData sprite = sprites[i];

                // An empty prefix takes every sprite in the atlas.
                if (string.IsNullOrEmpty(prefix) || sprite.name.StartsWith(prefix)) {
                    mSpriteNames.Add(sprite.name);
                }
            }
            // Default string sort, so names such as run1, run10 and run2 come out in that order.
            // Frame numbers need the same number of digits to play in numeric order.
            mSpriteNames.Sort();

            // Shows the first frame at once, so the sprite matches the rebuilt list even before
            // playback starts.
            if (mSpriteNames.Count > 0) {
                mSprite.spriteName = mSpriteNames[0];
            }
        }
    }

    /// <summary>
    /// Reads the atlas directly rather than the frame list, so the prefix plays no part. Before the
    /// sprite is cached, this also rebuilds the frame list as a side effect.
    /// </summary>
    public bool HaveSprite(string name) {
        if (mSprite == null) {
            RebuildSpriteList();
        }

        if (mSprite.atlas != null) {
            List<UISpriteData> sprites = mSprite.atlas.spriteList;

            for (int i = 0, imax = sprites.Count; i < imax; ++i) {
                // Matches the name anywhere inside an atlas sprite's name, not only at the start.
                // A null or empty name always gives false.
                if (!string.IsNullOrEmpty(name) && sprites[i].name.IndexOf(name) > -1) {
                    return true;
                }
            }
        }

        return false;
    }

    public void Play() {
        isPlay = true;
    }

    public void Pause() {
        isPlay = false;
    }

    /// <summary>
    /// Shows frame 0 right away and resumes playback. mDelta is left as it was, so the next advance
    /// can come earlier than a full interval.
    /// </summary>
    public void ResetToBeginning() {
        isPlay = true;
        mIndex = 0;

        if (mSprite != null && mSpriteNames.Count > 0) {
            mSprite.spriteName = mSpriteNames[mIndex];

            if (isPlay && pixelSnap) {
                mSprite.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// A frame beyond the current list length is logged but still registered. Before Start the list
    /// is usually empty, so any frame above 0 logs.
    /// </summary>
    public void AddEvent(int frame,EventDelegate.Callback callback) {
        if (frame > mSpriteNames.Count) {
            Logger.Log("Error: " + name + " Wrong event callback!");
        }

        if (mFrameEvent == null) {
            mFrameEvent = new Dictionary<int, EventDelegate.Callback>();
        }
        // The first callback registered for a frame wins, and later ones for the same frame are
        // ignored.
        if (!mFrameEvent.ContainsKey(frame)) {
            mFrameEvent.Add(frame, callback);
        }
    }

    /// <summary>
    /// Setting the dictionary to null lets the next AddEvent start a fresh one.
    /// </summary>
    public void ClearFrameEvent() {
        if (mFrameEvent != null) {
            mFrameEvent.Clear();
        }
        mFrameEvent = null;
    }

    /// <summary>
    /// height, width and depth look up the UISprite lazily and pass the value straight through to
    /// it.
    /// </summary>
    public int height {
        set {
            if (mSprite == null) {
                mSprite = GetComponent<UISprite>();
            }
            mSprite.height = value;
        }
        get {
            if (mSprite == null) {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite.height;
        }
    }

    public int width {
        set {
            if (mSprite == null) {
                mSprite = GetComponent<UISprite>();
            }
            mSprite.width = value;
        }
        get {
            if (mSprite == null) {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite.width;
        }
    }

    public int depth {
        set {
            if (mSprite == null) {
                mSprite = GetComponent<UISprite>();
            }
            mSprite.depth = value;
        }
        get {
            if (mSprite == null) {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite.depth;
        }
    }

    /// <summary>
    /// Only sets the index, without changing the shown sprite. Update increments before it
    /// displays, so after setting 3 the next tick shows frame 4, and a value at or past the last
    /// index wraps to 0.
    /// </summary>
    public int CurrentFrame {
        set {
            mIndex = value;
        }
    }
}
