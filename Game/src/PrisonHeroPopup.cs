/*
 * Shows a detail card for one imprisoned hero and lets the player release it. Show instantiates
 * the prefab and assigns Data, and Unity runs Start only afterwards, so every label Start fills
 * comes from that PrisonValue. Start also starts a one-second timer that drives Counter and
 * subscribes to the model's "OpenPrisonView" notification. The release button sends
 * DeletePrisonHero, and the model answers that request with an "OpenPrisonView" notification,
 * which OnReleaseSuccess turns into a success alert and a close. OnClose undoes both the timer and
 * the subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrisonHeroPopup : Popup
{
    #region 字段参数
    #region - 常量 -

    //BUFF名称格式化 - {0}取值1至8
    private const string BuffTitleXml = "warhall_prison_hero_buff{0}";
    //预制件名称
    private const string BuffTipPrefabName = "lbTip";
    #endregion

    #region - 组件 -

    [Tooltip("英雄Item")]
    [SerializeField]
    private UIHeroBodyItemRenderer mHeroItem;
    [Tooltip("英雄战斗力标签")]
    [SerializeField]
    private UILabel mLbPower;
    [Tooltip("英雄领主标签")]
    [SerializeField]
    private UILabel mLbOwner;
    [Tooltip("英雄联盟标签")]
    [SerializeField]
    private UILabel mLbGuild;
    [Tooltip("英雄倒计时标签")]
    [SerializeField]
    private UILabel mLbTime;
    #endregion

    #region - 属性 -

    //监狱武将数据
    private PrisonValue Data;
    //倒计时
    private TimeValue mCountTime;
    //武将模型
    private WarHallModel mModel;
    #endregion

    #endregion
    #region 数据绑定显示
    protected override void Start()
    {
        mModel = ModelManager.GetModel<WarHallModel>();
        // The popup closes on any "OpenPrisonView" notification, including the one that follows
        // the release request sent below.
        mModel.AddObserver("OpenPrisonView", OnReleaseSuccess);

        //点击背景关闭界面
        UIEventListener.Get(base.gameObject).onClick = (go) =>
        {
            OnClose();
        };

        //关闭界面按钮
        UIButton btnClose = UnityHelper.GetButton(this.transform, "btnCloce");
        EventDelegate.Add(btnClose.onClick, OnClose);

        //设置武将等级，品阶
        mHeroItem.Data = Data.GeneralData;
        UILabel lbQuality = UnityHelper.GetLabel(this.transform, "HeroBodyItemRender/Quality");
        lbQuality.text = XmlHero.QUALITY[Data.quality];

        //设置武将战斗力
        mLbPower.text = Data.power.ToString();
        UILabel lbPowTip = UnityHelper.GetLabel(mLbPower, "lbPowerTip");
        lbPowTip.text = XmlModel.GetLanguage("warhall_prison_hero_power_nodata");

        //设置领主姓名
        mLbOwner.text = Data.nickname;
        UILabel lbOwnerTip = UnityHelper.GetLabel(mLbOwner, "lbOwnerTip");
        lbOwnerTip.text = XmlModel.GetLanguage("warhall_prison_hero_owner_nodata");
 
        //设置武将所属联盟
        if (string.Empty != Data.familysortname)
        {
            mLbGuild.text = string.Format(
                XmlModel.GetLanguage("warhall_prison_hero_guild_full_name"), Data.familysortname, Data.familyname);
        }
        else
        {
            //没有联盟
            mLbGuild.text = string.Empty;
        }
        UILabel lbGuildTip = UnityHelper.GetLabel(mLbGuild, "lbGuildTip");
        lbGuildTip.text = XmlModel.GetLanguage("warhall_prison_hero_guild");

        //设置倒计时
        mCountTime = new TimeValue(Data.count_time);
        // Only a nonzero countdown registers Counter each second; at zero the popup closes instead
        // of starting a timer.
        if (!mCountTime.IsEqualZero())
        {
            //每秒减少倒计时
            UpdateManager.GetInstance().AddTimerHandler(Counter, 1.0f, -1);
        }
        else
        {
            OnClose();
        }
        mLbTime.text = mCountTime.ToString();
        UILabel lbTimerTip = UnityHelper.GetLabel(mLbTime, "lbTimeTip");
        lbTimerTip.text = XmlModel.GetLanguage("warhall_prison_hero_return_nodata");

        //BUFF标签
        //BUFF天赋标题
        UILabel lbBuffInfo = UnityHelper.GetLabel(this.transform, "lbBuffInfo");
        lbBuffInfo.text = XmlModel.GetLanguage("warhall_prison_hero_buff_title");
        //BUFF天赋数据
        XmlHero hero = XmlModel.Get<XmlHero>(Data.hero_id);
        int skillType;
        // Maps each skill type that PrisonBuffValue recognises, as a string key, to its scaled
        // value. For example, an Armyskill_values entry "30" with a star multiplier of 2 gives 30
        // * 2 / 10 = 6. String keys let the loop below match them against label names.
        Dictionary<string, float> cacheSKill = new Dictionary<string, float>();

        if (hero != null)
        {
            for (int i = 0; i < hero.Army_skills.Length; i++)
            {
                skillType = 0;
                int.TryParse(hero.Army_skills[i], out skillType);
                // Dictionary.Add throws on a repeated key, so each recognised skill type must
                // appear once in Army_skills.
                if (PrisonBuffValue.ContainBuff(skillType))
                    cacheSKill.Add(skillType.ToString(), float.Parse(hero.Armyskill_values[i]) * hero.Armyskill_star_values(Data.star_num) / 10f);
            }
        }
        // Each UILabel under buffInfo is one of two kinds. A label named lbTip is a section title,
        // and its key comes from its parent's name. Any other label is a value label named after a
        // skill type.
        UILabel[] buffLbLst = UnityHelper.GetObject(lbBuffInfo, "buffInfo").GetComponentsInChildren<UILabel>();
        float bufValue = 0f;
        for (int i = 0; i < buffLbLst.Length; i++)
        {
            //BUFF标题
            if (BuffTipPrefabName == buffLbLst[i].name)
            {
                // The parent's name fills the {0} of BuffTitleXml, so a parent named 3 reads the
                // text for key warhall_prison_hero_buff3.
                buffLbLst[i].text = XmlModel.GetLanguage(string.Format(BuffTitleXml, buffLbLst[i].parent.name));
                continue;
            }

            bufValue = 0f;
            // Skill types the hero lacks are computed from 0, so every value label is overwritten.
            // A result of 12.5 displays as "12.50%".
            bufValue = Data.CalculateCaptiveHeroSkillBuff(cacheSKill.ContainsKey(buffLbLst[i].name) ? cacheSKill[buffLbLst[i].name] : 0);
            buffLbLst[i].text = string.Format("{0}%", bufValue.ToString("f2"));
        }

        //释放按钮
        UIButton btnRelease = UnityHelper.GetButton(this.transform, "btnRelease");
        EventDelegate.Add(btnRelease.onClick, delegate()
        {
            //发起释放请求
            mModel.DeletePrisonHero(Data.uid);
        });

        //设置释放按钮文本
        UILabel lbRnlease = UnityHelper.GetLabel(btnRelease, "Label");
        lbRnlease.text = XmlModel.GetLanguage("warhall_prison_hero_release");
    }

    #endregion

    /// <summary>
    /// 计数
    /// </summary>
    private void Counter()
    {
        // Each tick uses TimeValue's decrement operator once and shows the new remaining time.
        mCountTime--;
        mLbTime.text = mCountTime.ToString();

        //倒计时结束，关闭界面
        if (mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(Counter);
            OnClose();
        }
    }

    #region 事件处理
    /// <summary>
    /// 关闭面板时
    /// </summary>
    protected override void OnClose()
    {
        AudioManager.PlayCloseSound();

        // Removing the timer and the observer here covers every way the popup closes: background
        // click, close button, countdown end and release success.
        UpdateManager.GetInstance().RemoveTimerHandler(Counter);

        // mModel is null only if OnClose runs before Start has assigned it.
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenPrisonView", OnReleaseSuccess);
        }
        base.OnClose();
    }

    #endregion

    #region 其他逻辑

    /// <summary>
    /// 释放监狱之中的武将
    /// </summary>
    /// <param name="obj">释放监狱武将成功返回</param>
    private void OnReleaseSuccess(object obj)
    {
        //释放成功
        TextAlert.Show(XmlModel.GetLanguage("warhall_prison_hero_release_success"), ColorConfig.Green);

        OnClose();
    }
    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="data"></param>
    public static void Show(PrisonValue data)
    {
        GameObject prefab = AssetManager.LoadAtModule("view/PrisonHeroPopup", "WarHall");
        if (null == prefab)
            return;

        GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(obj);
        PrisonHeroPopup popup = obj.GetComponent<PrisonHeroPopup>();

        // Data is set after Instantiate returns; Start runs later, so it already sees this value.
        popup.Data = data;
    }
    #endregion
}
