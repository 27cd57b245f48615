/*
 * Builds short-lived NGUI effect objects on the "Module" layer under a given parent: plain or
 * panel-wrapped frame animations, a name banner that pops in and fades out, and a full-screen
 * input blocker. Each object is placed at the parent's local origin after parenting.
 */
using UnityEngine;
using System;

public class EffectManager
{
    public EffectManager()
    {
    }

    public static UIAnimation Show(string name, string prefix, Transform parent)
    {
        GameObject go = new GameObject();
        go.layer = LayerMask.NameToLayer("Module");
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = "EffectAnimation";

        UIAnimation anim = go.AddComponent<UIAnimation>();
        // The prefix selects the animation frames; the returned component is the caller's handle
        // to it.
        anim.prefix = prefix;

        return anim;
    }

    public static UIAnimation Show(string name, string prefix, int depth, Transform parent)
    {
        GameObject go = new GameObject();
        go.layer = LayerMask.NameToLayer("Module");
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = "EffectAnimation";

        // Its own panel lets depth place the effect above or below other panels.
        UIPanel panel = go.AddComponent<UIPanel>();
        panel.depth = depth;

        UISprite sprite = NGUITools.AddWidget<UISprite>(go);

        // The animation sits on the child sprite, not on the panel object.
        UIAnimation anim = sprite.gameObject.AddComponent<UIAnimation>();
        anim.prefix = prefix;

        return anim;
    }

    public static void ShowName(string name, Transform parent, int depth)
    {
        // Loads the Controls atlas from the Common module; the sprite named by name is taken from
        // it.
        UIAtlas atlas = AssetManager.LoadAtCommon("Controls", typeof(UIAtlas)) as UIAtlas;

        GameObject go = new GameObject();
        go.layer = LayerMask.NameToLayer("Module");
        go.transform.parent = parent;
        // Starts at three times its size and shrinks, giving a stamp-like entrance.
        go.transform.localScale = new Vector3(3, 3, 1);
        go.transform.localPosition = Vector3.zero;
        go.name = "NameEffect";

        UIPanel panel = go.AddComponent<UIPanel>();
        panel.depth = depth;

        UISprite sprite = NGUITools.AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = name;
        sprite.MakePixelPerfect();

        // Chained tweens shrink it to 0.8 over 0.15 s, bounce it back to 1 over 0.1 s, wait 1 s
        // and fade it out over 0.5 s, then destroy it, about 1.75 s in all.
        TweenScale tween = TweenScale.Begin(go, 0.15f, new Vector3(0.8f, 0.8f, 1));

        // true makes the handler one-shot, so it runs only once.
        EventDelegate.Add(tween.onFinished, delegate()
        {
            tween = TweenScale.Begin(go, 0.1f, Vector3.one);
            tween.method = UITweener.Method.BounceIn;

            EventDelegate.Add(tween.onFinished, delegate()
            {
                TweenAlpha alpha = TweenAlpha.Begin(go, 0.5f, 0);
                alpha.delay = 1.0f;
                EventDelegate.Add(alpha.onFinished, () =>
                    {
                        // The banner removes itself, so callers need not keep a reference.
                        UnityEngine.Object.Destroy(go);
                    });
            });
        }, true);
    }

    /// <summary>
    /// 锁屏
    /// </summary>
    /// <returns></returns>
    public static GameObject LockScreen(Transform parent)
    {
        GameObject go = new GameObject();
        go.layer = LayerMask.NameToLayer("Module");
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = "ScreenLocker";

        UIPanel panel = go.AddComponent<UIPanel>();
        // Depth 999 puts the locker above ordinary panels.
        panel.depth = 999;

        BoxCollider box = go.AddComponent<BoxCollider>();
        // The collider covers the whole screen, so clicks land on it instead of the controls
        // beneath.
        box.size = new Vector3(Config.RealWidth, Config.RealHeight, 0);

        NGUITools.AddWidget<UIWidget>(go);

        // Nothing here removes the locker; input stays blocked until the returned object is
        // destroyed or disabled.
        return go;
    }
}
