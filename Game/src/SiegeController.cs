/*
 * Runs a tap-the-wall siege mini game. Start reads wall HP and a time limit for the current NPC,
 * sizes the HP bar to the screen and starts a one-second timer. Each finished touch fires a
 * projectile from a random point at the bottom toward the touch. When it arrives, touches in the
 * upper area deal 10 damage and shake the scene, while lower touches only shake it. Zero HP opens
 * the win popup with first rewards, and running out of time opens the lose popup. isFinish then
 * blocks further shots.
 */
using UnityEngine;

public class SiegeController : Controller
{
    ExpeditionModel mModel;
    UIProgressBar mProgress;
    UISprite mSprProBack;
    UISprite mSprProFore;
    UILabel mLblHP;
    UILabel mLblTime;
    UILabel mLblHint;
    UILabel mLblName;
    GameObject TopRight;

    BattleShaker mShaker;
    /// <summary>
    /// Seconds left, counted down by UpdateStartTimer.
    /// </summary>
    int time;
    int hp;
    int maxHp;
    /// <summary>
    /// Set on win or loss; blocks new shots and a second win popup.
    /// </summary>
    bool isFinish;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ExpeditionModel>();
        mProgress = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mSprProBack = UnityHelper.GetSprite(transform, "ProgressBar/Background");
        // Foreground is 4 units narrower than the background; both follow screen width.
        mSprProBack.SetDimensions((int)(Config.RealWidth - 116), 30);
        mSprProFore = UnityHelper.GetSprite(transform, "ProgressBar/Foreground");
        mSprProFore.SetDimensions((int)(Config.RealWidth - 120), 30);
        mLblHP = UnityHelper.GetLabel(transform, "HP");
        mLblTime = UnityHelper.GetLabel(transform, "Time");
        mLblHint = UnityHelper.GetLabel(transform, "Hint");
        mLblName = UnityHelper.GetLabel(transform, "TopRight/Name");

        mLblHint.text = XmlModel.GetLanguage("expedition_siegeHint");
        mLblName.text = XmlModel.GetLanguage("expedition_siegeName");
        TopRight = UnityHelper.GetObject(transform, "TopRight");
        // Keeps the name panel 80 units in from the right edge at any width.
        TopRight.transform.localPosition = new Vector3(Config.RealWidth / 2.0f - 80.0f, 280.0f);

        mShaker = UnityHelper.Get<BattleShaker>(transform, "BackGround");
        XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mModel.nowNpcValue.npc_id);
        hp = maxHp = xml.wall_hp;
        time = xml.limit_time;

        mShaker.enabled = false;
        // Removed first so the tick is registered only once by this Start.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateStartTimer, 1, -1);
        ChangePro();

        AudioManager.GetInstance().PlayMusic("battle", false, true);
        ModelManager.GetModel<BattleModel>().battleType = "battlenone";

        base.Start();
    }

    protected override void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
        AssetManager.ClearEffectCaches();
        base.OnDestroy();
    }

    void Update()
    {
        // Touches are ignored once HP or time reaches zero.
        if (hp <= 0 || time <= 0)
            return;
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Only the first touch's end counts; a y above 16.7% of the resolution height is a
                // wall hit, e.g. above about 180 on a 1080-pixel-high screen.
                if (Input.mousePosition.y > Screen.currentResolution.height * 0.167f)
                    OnClickMap(null,true);
                else
                    OnClickMap(null,false);
            }
        }
    }

    void OnClickMap(GameObject Go,bool isWall)
    {
        if (isFinish) return;

        // Converts screen pixels to UI coordinates centered on the screen; with a UI width of 1280
        // and a screen width of 1920, a touch at x 960 maps to 0.
        float ScaleX = Config.RealWidth / Screen.currentResolution.width;
        float ScaleY = Config.RealHeight / Screen.currentResolution.height;
        float x = Input.mousePosition.x * ScaleX - Config.RealWidth / 2.0f;
        float y = Input.mousePosition.y * ScaleY - Config.RealHeight / 2.0f;

        GameObject go = AssetManager.LoadSkillEffect("fly_siege");
        UIParticleSystem particle = go.GetComponent<UIParticleSystem>();
        particle.gameObject.SetActive(false);
        go.transform.parent = this.transform;
        go.transform.localScale = Vector3.one * 360;
        // Launch point: random x in [-500, 500], fixed y of -430.
        Vector3 vec3 = new Vector3(Random.Range(-500.0f, 500.0f), -430.0f);
        go.transform.localPosition = vec3;

        particle.gameObject.SetActive(true);
        // Delay, flight and shrink all use distance / 1800; from (0,-430) to (0,470) that is
        // 900/1800 = 0.5 s, so the hit handler runs as the projectile arrives.
        particle.Move(1800, new Vector3(x, y), 0, 1.0f);

        if (isWall)
            UpdateManager.GetInstance().DelayCall(OnFinishAnimate, Vector3.Distance(vec3, new Vector3(x, y)) / 1800.0f, new Vector3(x, y));
        else
            UpdateManager.GetInstance().DelayCall(OnFinishAnimate2, Vector3.Distance(vec3, new Vector3(x, y)) / 1800.0f, new Vector3(x, y));
        TweenScale.Begin(go, Vector3.Distance(vec3, new Vector3(x, y)) / 1800.0f, new Vector3(120, 120));
    }

    void OnFinishAnimate(object data)
    {
        // Each wall hit costs 10, so a wall of 100 HP falls after 10 hits.
        hp -= 10;
        // Projectiles already in flight still land after the win; the isFinish check keeps them
        // from reopening the popup.
        if (hp <= 0 && !isFinish)
        {
            hp = 0;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
            XmlExpeditionMapPos xml = XmlModel.Get<XmlExpeditionMapPos>(mModel.nowNpcValue.npc_id);
            string str = string.Empty;
            str += xml.first_rewards_1;
            // Second reward appended with a "|" separator only when it is not empty.
            if(xml.first_rewards_2 != string.Empty)
                str += "|" + xml.first_rewards_2;
            BattleWinPopup.Show(str, WinClose, transform);
            isFinish = true;
        }
        else
        {
            mShaker.enabled = true;
            mShaker.Shake(0.4f, BattleShaker.Type.Horizontal);
            if (data != null)
            {
                Vector3 vec = (Vector3)data;
                GameObject go = AssetManager.LoadSkillEffect("hit_siege");
                go.transform.parent = this.transform;
                go.transform.localScale = Vector3.one * 360;
                go.transform.localPosition = vec;
                go.GetComponent<UIParticleSystem>().SetVisable(true);
                AudioManager.PlaySound("battle_94");
            }
        }
        ChangePro();
    }

    void OnFinishAnimate2(object data)
    {
        mShaker.enabled = true;
        mShaker.Shake(0.4f, BattleShaker.Type.Horizontal);
        if (data != null)
        {
            Vector3 vec = (Vector3)data;
            GameObject go = AssetManager.LoadSkillEffect("hit_siege");
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one * 360;
            go.transform.localPosition = vec;
            go.GetComponent<UIParticleSystem>().SetVisable(true);
            AudioManager.PlaySound("battle_94");
        }
    }

    void WinClose(object data)
    {
        // The popup returns an int button id; id 0 also requests the city fight, and the view
        // hides either way.
        int id = (int)data;
        if (id == 0)
        {
            mModel.RequestFightCity();
        }
        ModuleManager.Hide(gameObject, true);
    }

    void LoseClose(object data)
    {
        // Only id 0 closes the view after a loss.
        int id = (int)data;
        if (id == 0)
        {
            ModuleManager.Hide(gameObject, true);
        }
    }

    void ChangePro()
    {
        // hp 70 of 100 gives a bar value of 0.7 and the text "70/100".
        mProgress.value = (float)hp / (float)maxHp;
        mLblHP.text = hp.ToString() + "/" + maxHp.ToString();
    }

    void UpdateStartTimer()
    {
        // Checked before decrementing: starting at 3 the label shows 2, 1, 0, and the next tick
        // opens the lose popup.
        if (time <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
            BattleLosePopup.Show(new BattleMapResultValue(), LoseClose, false, transform);
            isFinish = true;
        }
        else
        {
            time--;
            mLblTime.text = TimeHelper.GetString(time);
        }
    }
}
