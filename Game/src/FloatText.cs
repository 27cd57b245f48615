/*
 * Floats a short text label on screen. show instantiates the FloatText prefab under the given
 * parent or the first UI root, stores the text, size, color and positions, and schedules
 * InvalidNow. After that, CommitData writes the values to the label and starts the animation named
 * by type. The normal type fades in while moving from Begin to After, then fades out and destroys
 * itself. The scale type pops in size, waits, then fades. The static mCount raises the panel depth
 * and staggers texts shown together unless IsCorss is set.
 */
using UnityEngine;

public class FloatText : UIAutoCommitBehaviour
{
    public static string NORMAL  = "normal";
    public static string SCALE = "scale";
    private UILabel mLblText;
    private string mText;
    private string mColor;
    private Vector3 mBegin;
    private Vector3 mAfter;
    /// <summary>
    /// This field is static, so each instance starts its tween with the duration from the latest
    /// show call.
    /// </summary>
    private static float mDuration;
    private int mFontSize;
    private string mType;
    private static int mCount = 0;
    private static FloatText mInstance;

    protected override void Start()
    {
        mLblText = UnityHelper.GetLabel(transform, "Label");
        mLblText.text = string.Empty;
        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();
        mLblText.fontSize = mFontSize;
        // mColor is a color tag placed before the text, such as the default [ffffff].
        mLblText.text = mColor + mText;
        mLblText.MakePixelPerfect();
        mLblText.transform.localPosition = mBegin;
        // A type other than normal or scale starts no tween, so Close never runs for that text.
        if (mType == NORMAL)
        {
            StartTween();
        }
        if (mType == SCALE)
        {
            StartScaleTween();
        }

    }

    public void StartTween()
    {
        TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
        tween.from = 0f;
        tween.to = 1f;
        tween.duration = mDuration;
        // The first handler runs once. The second is added while the tween plays in reverse and
        // closes the text when the fade-out ends.
        EventDelegate.Add(tween.onFinished, () =>
        {
            tween.delay = 0.5f;
            tween.PlayReverse();
            EventDelegate.Add(tween.onFinished, () =>
            {
                Close();
            });
        }, true);

        TweenPosition pos = TweenPosition.Begin(mLblText.transform.gameObject, tween.duration, mAfter);
        pos.method = UITweener.Method.EaseIn;
    }


    public void StartScaleTween()
    {
        gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        // Scales from 0.9 to 1.2 in 0.1 s and back to 1. After 1 s it fades out over 0.3 s and
        // closes.
        TweenScale tween=TweenScale.Begin(gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        EventDelegate.Add(tween.onFinished, () =>
        {
            TweenScale.Begin(gameObject, 0.1f, Vector3.one);
        });

        UIDelayCall.Begin(gameObject, 1f, OnCreatTweenAlpa);
    }
    private void OnCreatTweenAlpa()
    {
        TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.3f, 0f);

        EventDelegate.Add(tween.onFinished, () =>
        {
            Close();
        });
    }


    public static void show(string str, int fontSize = 40, string color = "[ffffff]", int beginX = 0, int beginY = 0, int afterX = 0, int afterY = 100, float duration = 0.3f, int depth = 888, bool IsCorss = false,string type="normal" , Transform parent = null)
    {
        mDuration = duration;
        mCount++;
        GameObject prefab = AssetManager.LoadAtControls("FloatText");
        GameObject agent = Instantiate(prefab) as GameObject;
        if (parent == null)
        {
            agent.transform.parent = UIRoot.list[0].transform;
        }
        else
        {
            agent.transform.parent = parent;
        }

        agent.transform.localPosition = Vector3.zero;
        agent.transform.localRotation = Quaternion.identity;
        agent.transform.localScale = Vector3.one;

        UIPanel panel = agent.GetComponent<UIPanel>();
        panel.depth = depth + mCount;

        // mInstance refers only to the latest text shown.
        mInstance = agent.GetComponent<FloatText>();
        mInstance.Text = str;
        mInstance.FontSize = fontSize;
        mInstance.Color = color;
        mInstance.Begin = new Vector3(beginX, beginY);
        mInstance.After = new Vector3(afterX, afterY);
        mInstance.mType = type;

        if (!IsCorss)
        {
            // Each text already counted adds half a second of delay, so the third open text starts
            // 1.0 s later.
            UpdateManager.GetInstance().DelayCall(mInstance.InvalidNow, (mCount - 1) * 0.5f);
        }
        else
        {
            mInstance.InvalidNow();
        }
    }

    public string Text
    {
        set
        {
            mText = value;
        }
        get
        {
            return mText;
        }
    }

    public int FontSize
    {
        set
        {
            mFontSize = value;
        }
        get
        {
            return mFontSize;
        }
    }

    public string Color
    {
        set
        {
            mColor = value;
        }
    }

    public Vector3 Begin
    {
        set
        {
            mBegin = value;
        }
        get
        {
            return mBegin;
        }
    }

    public Vector3 After
    {
        set
        {
            mAfter = value;
        }
        get
        {
            return mAfter;
        }
    }

    public void Close()
    {
        Destroy(gameObject);
        mCount--;
    }
}
