/*
 * Floating combat text. Show instantiates the NewBattleLabel prefab under a parent, or under the
 * first UIRoot when none is given, then sets text, colour and size and calls StartTween.
 * StartTween waits 1.5 seconds, fades to zero alpha over life seconds, calls the handler with 2
 * and destroys the object. A static count, raised in Start and lowered in OnDestroy, caps live
 * labels at Max_Num and also sets each label's depth.
 */
using UnityEngine;

public class UINewBattleLabel : MonoBehaviour
{
    private  const int Max_Num = 3;

    private static int count = 0;

    public UILabel label;

    private EventHandler handler;


    protected virtual void Start()
    {
        // The depth is read before the increment, so the first label gets depth 0 and each later
        // one draws above it.
        label.depth = count;
        count++;
    }

    protected virtual void OnDestroy()
    {
        count--;
    }

    public  virtual void StartTween( float timeScale = 1.0f, float life=1.0f)
    {

        transform.localScale = Vector3.one;

        // The handler gets 2 just before destruction, which UINewGreenLabel treats as the finished
        // signal.
        UIDelayCall.Begin(gameObject, 1.5f, () =>
        {
            TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, life, 0);
            EventDelegate.Add(tweenAlpha.onFinished, () =>
            {
                if (handler != null)
                {
                    handler(2);
                }
                Object.Destroy(gameObject);
            });
        });

    }

    /// <summary>
    /// Every duration is divided by timeScale. For example, timeScale 2 moves the label 100 units
    /// up in 0.5 s after a 0.05 s delay, and fades it over 0.25 s starting at 0.25 s. The end of
    /// the fade destroys the object.
    /// </summary>
    public void StartTweenNor(float timeScale)
    {
        Vector3 targetPos = transform.localPosition + new Vector3(0, 100f, 0);
        TweenPosition tweenPosition = TweenPosition.Begin(gameObject, 1.0f / timeScale, targetPos);
        tweenPosition.delay = 0.1f/ timeScale;

       
        TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.5f / timeScale, 0);
        tweenAlpha.from = 1.0f;
        tweenAlpha.delay = 0.5f / timeScale;

        EventDelegate.Add(tweenAlpha.onFinished, () =>
        {
            Object.Destroy(gameObject);
        }, true);
    }

    public static void Show(string text, Color color,Transform parent, Vector3 pos, int fontSize = 45,float life=2.5f,EventHandler handler = null)
    {
        // Nothing is created when Max_Num labels are already counted or the prefab fails to load.
        // A null parent stays null when no UIRoot exists.
        if (count >= Max_Num)
        {
            return;
        }
        GameObject prefab = AssetManager.LoadAtCommon("NewBattleLabel");
        if (prefab == null)
        {
            return;
        }
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }
        
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = pos;
        UINewBattleLabel newBattleLabel = go.GetComponent<UINewBattleLabel>();

        newBattleLabel.label.color = color;
        newBattleLabel.label.text = text;
        newBattleLabel.label.fontSize = fontSize;
        newBattleLabel.handler = handler;
        newBattleLabel.StartTween(1.0f,life);

    }

    public EventHandler Handler
    {
        get
        {
            return handler;
        }
        set
        {
            handler = value;
        }
    }
    public int Height
    {
        get
        {
            return label.height;
        }
    }

}
