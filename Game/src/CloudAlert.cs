/*
 * Plays a full-screen cloud transition held by one static instance. Show slides two clouds in over
 * the screen, and they slide back out only once the in-tween has finished and a close has been
 * requested. The static flags isOpened and isClose form that handshake: whichever of the tween end
 * or Hide comes second starts the out-tween, which runs onClosed, destroys the object and clears
 * mInstance. Calling Show while an instance exists reuses it and restarts the in-tween.
 */
using UnityEngine;

public class CloudAlert : MonoBehaviour
{
    private static bool isOpened = false;
    private static bool isClose = false;
    private static CloudAlert mInstance;
    private float mDuration = 0.7f;

    public UILabel label;
    public GameObject leftCloud;
    public GameObject rightCloud;
    public GameObject over;
    private EventDelegate.Callback onClosed;

    private void Open(EventDelegate.Callback onOpened, bool isAuto, EventDelegate.Callback onClosed, float duration)
    {
        isOpened = false;
        isClose = false;
        mDuration = duration;
        over.SetActive(true);
        leftCloud.SetActive(true);
        SetText("");        
        TweenPosition tween1 = TweenPosition.Begin(leftCloud, mDuration, new Vector3(-640, 0));
        tween1.method = UITweener.Method.EaseOut;

        rightCloud.SetActive(true);
        TweenPosition tween2 = TweenPosition.Begin(rightCloud, mDuration, new Vector3(640, 0));
        tween2.method = UITweener.Method.EaseOut;

        // This handler runs once. When the in-tween ends, onOpened runs, then Close either starts
        // the out-tween, if a close was already requested, or just sets isClose and keeps the
        // stored callback.
        EventDelegate.Add(tween2.onFinished, () =>
        {
            isOpened = true;
            if (onOpened != null)
            {
                onOpened();
            }

            Close(this.onClosed);
        }, true);

        // With isAuto, the close is requested at once, so the clouds leave as soon as they finish
        // arriving. Only this path stores the onClosed passed to Show; the tween-end handler reads
        // the field.
        if (isAuto)
        {
            Close(onClosed);
        }
    }

    private void Close(EventDelegate.Callback onClosed = null, float duration = 0f)
    {
        if (isOpened && isClose)
        {
            this.onClosed = onClosed;
            SetText("");            
            TweenPosition tween1 = TweenPosition.Begin(leftCloud, mDuration, new Vector3(-2000, 0));
            tween1.method = UITweener.Method.EaseIn;

            TweenPosition tween2 = TweenPosition.Begin(rightCloud, mDuration, new Vector3(2000, 0));
            tween2.method = UITweener.Method.EaseIn;

            EventDelegate.Add(tween2.onFinished, () =>
            {
                if (this.onClosed != null)
                {
                    this.onClosed();
                }
                Destroy(mInstance.gameObject);
                mInstance = null;
            }, true);
        }
        else
        {
            isClose = true;
            this.onClosed = onClosed;
            // The tween-end call passes 0, which keeps the duration given to Show or Hide.
            if (duration > 0)
            {
                mDuration = duration;
            }
        }
    }

    public static void SetText(string text)
    {
        if (mInstance != null)
        {
            mInstance.label.text = text;
        }
    }

    public static void Show(EventDelegate.Callback onOpened = null, bool isAuto = false, EventDelegate.Callback onClosed = null, float duration = 0.7f)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtCommon("CloudAlert");
            GameObject agent = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(agent, true, false, null);
            mInstance = agent.GetComponent<CloudAlert>();
        }
        mInstance.Open(onOpened, isAuto, onClosed, duration);
    }

    public static void Hide(EventDelegate.Callback onClosed = null, float duration = 0.7f)
    {
        if (mInstance != null)
        {
            mInstance.Close(onClosed, duration);
        }
    }
}
