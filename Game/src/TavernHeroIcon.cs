/*
 * Cycles an animated portrait through unowned heroes from the XmlHeroShow row for the player's
 * level, grouped into teams. Play tweens an icon in, PlayEnd fades it out after a pause, and
 * PlayNext advances to the next hero or team, looping. The team lists and both indexes live in
 * TavernModel, so a new instance resumes where the last stopped. RefreshHeroList rebuilds them on
 * first show or after the player outgrows the row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TavernHeroIcon : MonoBehaviour
{
    private TavernModel mTavernModel;

    /** 武将头像 */
    private UISprite Icon;
    /** 武将头像背景 */
    private UITexture[] Bg;

    void Start()
    {
        mTavernModel = ModelManager.GetModel<TavernModel>();
        mTavernModel.AddObserver("level_up", PlayerUp);

        /** 初始化武将头像 */
        Icon = UnityHelper.GetSprite(transform, "HeroIcon");
        // Play picks one of these three backgrounds by the entry's type: 3, 4 or anything else.
        Bg = new UITexture[3];
        for (int i = 0; i < 3; i++)
        {
            /** 按顺序 绿圈 紫圈 金圈 */
            Bg[i] = UnityHelper.GetObject(transform, "Bg" + i).GetComponent<UITexture>();
        }
        UIEventListener.Get(Icon.gameObject).onClick = OnIcon;

        /** 检查是否第一次启动动画 */
        if (!mTavernModel.isShowHeroIcon)
        {
            // 第一次 刷新武将头像列表
            mTavernModel.isShowHeroIcon = true;
            RefreshHeroList();
        }
        else
        {
            // An empty saved list is rebuilt rather than indexed.
            if (mTavernModel.mHeroTeamList.Count == 0) { RefreshHeroList(); return; }
            mTavernModel.mHeroIconNumber++;
            if (mTavernModel.mHeroIconNumber >= mTavernModel.mHeroTeamList[mTavernModel.mHeroTeamKeyList[mTavernModel.mHeroTeamNumber]].Count)
            {
                mTavernModel.mHeroIconNumber = 0;
                mTavernModel.mHeroTeamNumber++;
                if (mTavernModel.mHeroTeamNumber >= mTavernModel.mHeroTeamKeyList.Count)
                {
                    mTavernModel.mHeroTeamNumber = 0;
                }
            }
            Play();
        }
    }

    void OnDestroy()
    {
        // Pending delayed calls are cancelled so they do not run after this object is gone.
        UpdateManager.GetInstance().RemoveDelayCall(PlayEnd);
        UpdateManager.GetInstance().RemoveDelayCall(Play);
        if (mTavernModel != null)
        {
            mTavernModel.RemoveObserver("level_up", PlayerUp);
        }
    }

    /** 玩家升级 */
    void PlayerUp(object obj)
    {
        // levelLimitMax holds the lv of the last chosen row, so the list is rebuilt only once the
        // player's level exceeds it.
        if (GlobalModel.GetUser().level > mTavernModel.levelLimitMax)
        {
            RefreshHeroList();
        }
    }


    /// <summary>
    /// 刷新滚动武将头像列表
    /// </summary>
    private void RefreshHeroList()
    {
        UpdateManager.GetInstance().RemoveDelayCall(PlayEnd);
        UpdateManager.GetInstance().RemoveDelayCall(Play);
        // Pending steps are cancelled first, then the shared indexes are reset and the lists
        // replaced.
        mTavernModel.mHeroIconNumber = mTavernModel.mHeroTeamNumber = 0;
        mTavernModel.mHeroTeamKeyList = new List<int>();
        mTavernModel.mHeroTeamList = new Dictionary<int, List<string>>();

        XmlHeroShow xml = new XmlHeroShow();

        ArrayList list = XmlModel.GetAll("XmlHeroShow");
        int i;
        /** 进位当前玩家等级对应的那条表数据 */
        for (i = 0; i < list.Count; i++)
        {
            xml = list[i] as XmlHeroShow;
            mTavernModel.levelLimitMax = xml.lv;
            if (xml.lv >= GlobalModel.GetUser().level)
            { break; }
        }

        // An empty id leaves nothing to show, so the icon removes itself.
        if (xml.id.Equals(string.Empty))
        {
            Destroy(gameObject); return;
        }

        /** 根据武将类型 保存 数据武将图片名字 */
        string[] teamArray = xml.id.Split(',');
        for (i = 0; i < teamArray.Length; i++)
        {
            string[] item = teamArray[i].Split('_');      //[0] 武将类型     [1] 武将ID
            string[] hero = item[1].Split('|');
            List<string> herid = new List<string>();
            for (int j = 0; j < hero.Length; j++)
            {
                if (!IsHasHero(int.Parse(hero[j]))) { herid.Add(item[0] + "_" + hero[j]); }
            }

            // 武将类型 中 有多个武将
            if (herid.Count > 1)
            {
                mTavernModel.mHeroTeamList.Add(i, herid);
                mTavernModel.mHeroTeamKeyList.Add(i);
            }
        }
        if (mTavernModel.mHeroTeamList.Count == 0) { Destroy(gameObject); }
        else
        {
            Play();
        }
    }

    /// <summary>
    /// 单个武将头像滚动渐现动画
    /// </summary>
    private void Play()
    {
        // Fades in over 0.1s, then grows from zero to 0.7 scale while moving from the origin to
        // (-60, 130) over 0.5s, then waits 1.2s before PlayEnd.
        TweenAlpha.Begin(gameObject, 0.1f, 1);

        string item = mTavernModel.mHeroTeamList[mTavernModel.mHeroTeamKeyList[mTavernModel.mHeroTeamNumber]][mTavernModel.mHeroIconNumber];
        Icon.spriteName = "h" + item.Split('_')[1];
        if (int.Parse(item.Split('_')[0]) == 3)
        {
            Bg[0].gameObject.SetActive(true);
            Bg[1].gameObject.SetActive(false);
            Bg[2].gameObject.SetActive(false);
        }
        else if (int.Parse(item.Split('_')[0]) == 4)
        {
            Bg[0].gameObject.SetActive(false);
            Bg[1].gameObject.SetActive(true);
            Bg[2].gameObject.SetActive(false);
        }
        else
        {
            Bg[0].gameObject.SetActive(false);
            Bg[1].gameObject.SetActive(false);
            Bg[2].gameObject.SetActive(true);
        }
        gameObject.transform.localScale = Vector3.zero;
        gameObject.transform.localPosition = Vector3.zero;
        TweenPosition.Begin(gameObject, 0.5F, new Vector3(-60, 130));
        TweenScale tScale = TweenScale.Begin(gameObject, 0.5f, new Vector3(0.7f, 0.7f));
        tScale.method = UITweener.Method.EaseOut;
        // Added as one-shot so repeated Play calls on the same tweener do not stack callbacks.
        EventDelegate.Add(tScale.onFinished, () =>
        {
            UpdateManager.GetInstance().DelayCall(PlayEnd, 1.2f);
        }, true);
    }

    /** 显示下一个武将图片 */
    private void PlayNext()
    {
        mTavernModel.mHeroIconNumber++;
        // After a team's last hero, the next team (wrapping to 0) starts after a delay of 60
        // instead of at once.
        if (mTavernModel.mHeroIconNumber >= mTavernModel.mHeroTeamList[mTavernModel.mHeroTeamKeyList[mTavernModel.mHeroTeamNumber]].Count)
        {
            mTavernModel.mHeroIconNumber = 0;
            mTavernModel.mHeroTeamNumber++;
            if (mTavernModel.mHeroTeamNumber >= mTavernModel.mHeroTeamKeyList.Count)
            {
                mTavernModel.mHeroTeamNumber = 0;
            }
            UpdateManager.GetInstance().DelayCall(Play, 60);
        }
        else
        {
            Play();
        }
    }

    /// <summary>
    /// 单个武将头像滚动渐隐动画
    /// </summary>
    private void PlayEnd()
    {
        TweenAlpha tA = TweenAlpha.Begin(gameObject, 0.5f, 0);
        EventDelegate.Add(tA.onFinished, () =>
        {
            PlayNext();
        }, true);
    }

    /// <summary>
    /// 武将单击事件
    /// </summary>
    private void OnIcon(GameObject obj)
    {
        // Stores the first hero of the current team, not the one on screen, as the start hero,
        // then opens the Tavern window with argument 1.
        string item = mTavernModel.mHeroTeamList[mTavernModel.mHeroTeamKeyList[mTavernModel.mHeroTeamNumber]][0];
        mTavernModel.mHeroStartNumber = int.Parse(item.Split('_')[1]);
        Window.Show("Tavern", 1);
    }

    /// <summary>
    /// 根据武将ID 查找 玩家是否拥有 该武将
    /// </summary>
    private bool IsHasHero(int id)
    {
        // Linear scan of the global hero list by hero_id.
        List<HeroValue> list = ModelManager.GetModel<GlobalModel>().Heros;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].hero_id == id)
            {
                return true;
            }
        }
        return false;
    }
}
