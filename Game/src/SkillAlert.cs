/*
 * Shows a stacking alert that a hero's skill level went up. Show places each alert under the first
 * UIRoot at depth 888 plus the count of open alerts. Open slides it up from -50 to 0 while fading
 * in over 0.5, then after a delay of 1 it moves to 100 and fades out. Close destroys it and lowers
 * the count.
 */
using UnityEngine;

/// <summary>
/// 兵法升级提示
/// </summary>
public class SkillAlert : DisableBehaviour
{
    public UILabel label;
    public UIHeroItemRenderer hero;

    /// <summary>
    /// Count of alerts started and not yet closed; it raises each new alert's depth so the newest
    /// is drawn on top.
    /// </summary>
    private static int mCount = 0;

    public void Open(object data)
    {
        // Only HeroValue data is shown and animated.
        if (data is HeroValue)
        {
            var hero_vo = data as HeroValue;
            hero.Data = hero_vo;
            var xml = XmlModel.Get<XmlHero>(hero_vo.hero_id);
            label.text = string.Format(XmlModel.GetLanguage("battle_upskill"), xml.name, hero_vo.skill_lv);
            transform.localPosition = new Vector3(0, -50f, 0);
            var t = TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, 0));
            t.method = UITweener.Method.EaseOut;
            var a = TweenAlpha.Begin(gameObject,0.5f,1);
            a.from = 0;
            // The true argument makes the callback run once, starting the exit phase as soon as
            // the entry slide ends.
            EventDelegate.Add(t.onFinished, delegate()
            {
                t = TweenPosition.Begin(gameObject, 1f, new Vector3(0f, 100.0f, 0f));
                t.delay = 1f;
                t.method = UITweener.Method.EaseIn;
                t.from = new Vector3(0f, 0f, 0f);
                // The alert closes when the exit slide ends; the fade-out is already over by then.
                EventDelegate.Add(t.onFinished, new EventDelegate.Callback(Close));
                a = TweenAlpha.Begin(gameObject, 0.5f, 0);
                a.delay = 1;
            }, true);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
        mCount--;
    }

    public static void Show(object data, Transform parent = null)
    {
        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }
        GameObject prefab = AssetManager.LoadAtCommon("SkillAlert");
        if (prefab == null) return;
        var  instance = GameObject.Instantiate(prefab) as GameObject;
        instance.transform.parent = parent;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = Vector3.zero;
        var panel = instance.GetComponent<UIPanel>();
        // Depth is taken before mCount is raised, so two open alerts get 888 and 889.
        panel.depth = 888 + mCount;
        mCount++;
        var alert = instance.GetComponent<SkillAlert>();
        alert.Open(data);
    }
}
