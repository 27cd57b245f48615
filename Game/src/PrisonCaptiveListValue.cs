/*
 * Protobuf-serialized prison records: a reply pairing an ActionResult with captive entries, the
 * captive entry itself, a prison buff, and a prison hero record. Captive and prison hero records
 * each build a fresh GeneralsItemValue from their own hero fields for display. PrisonBuffValue
 * scales its stored integer by 10000 and answers membership against a fixed id array, which it
 * copies into a List on first use. PrisonValue maps star, quality and star_num through static
 * tables into ratios and combines them with a caller-supplied skill buff in
 * CalculateCaptiveHeroSkillBuff.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

[ProtoContract]
public class PresultCaptiveListValue
{
    /// <summary>
    /// ProtoMember numbers are the wire field tags, so they must stay unchanged for existing
    /// messages to decode into these fields.
    /// </summary>
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public PrisonCaptiveListValue[] data;
}

[ProtoContract]
public class PrisonCaptiveListValue
{
    [ProtoMember(1)]
    public int uid;
    [ProtoMember(2)]
    public string nickname;
    [ProtoMember(3)]
    public string family_name;
    [ProtoMember(4)]
    public int family_id;
    [ProtoMember(5)]
    public int hero_id;
    [ProtoMember(6)]
    public int hero_lv;
    [ProtoMember(7)]
    public int quality;
    [ProtoMember(8)]
    public int star_num;
    [ProtoMember(9)]
    public int star;
    [ProtoMember(10)]
    public int power;
    [ProtoMember(11)]
    public int return_count_time;

    [ProtoMember(12)]
    public int[] coordination;
    [ProtoMember(13)]
    public int snoop_state;
    [ProtoMember(14)]
    public string familysortname;
    [ProtoMember(15)]
    public int snoop_count_time;
    [ProtoMember(16)]
    public int user_level;

    /// <summary>
    /// 是否没有窃取
    /// </summary>
    public bool isNotSnoop
    {
        get
        {
            // Any snoop_state other than 0 or 1 makes both isNotSnoop and isSnooping false.
            return this.snoop_state == 0;
        }
    }

    /// <summary>
    /// 窃取中
    /// </summary>
    public bool isSnooping
    {
        get
        {
            return this.snoop_state == 1;
        }
    }

    /// <summary>
    /// 武将数据
    /// </summary>
    public GeneralsItemValue GeneralData
    {
        get
        {
            // A new object is built on every read, so edits to the returned value never reach this
            // record.
            var TempData = new GeneralsItemValue();
            TempData.isShowNewStar = true;
            // Fields map across with renames: hero_lv becomes level, quality becomes quality_id
            // and star_num becomes new_star.
            TempData.hero = new HeroValue() { star = this.star, hero_id = this.hero_id, level = this.hero_lv, quality_id = this.quality, new_star = this.star_num };
            return TempData;
        }
    }

    public bool IsEquals(PrisonCaptiveListValue data)
    {
        // Identity is the uid and hero_id pair only; entries differing in power or snoop state
        // still match. data must not be null.
        return uid == data.uid && hero_id == data.hero_id;
    }
}

[ProtoContract]
public class PrisonBuffValue
{
    [ProtoMember(1)]
    public int buffid;
    [ProtoMember(2)]
    public int value;

    /// <summary>
    /// Built from BuffIdUp the first time ContainBuff runs and reused after that.
    /// </summary>
    private static List<int> BuffIdUpList;
    private static int[] BuffIdUp = new int[] { 1015, 3001, 1014, 3002 };

    public float FormatValue
    {
        get
        {
            // value is stored in ten-thousandths: 1500 gives 0.15f, 10000 gives 1f.
            return this.value / 10000f;
        }
    }

    public static bool ContainBuff(int buffid)
    {
        if (BuffIdUpList == null)
        {
            BuffIdUpList = new List<int>(BuffIdUp);
        }

        // Linear search over the four ids in BuffIdUp.
        return BuffIdUpList.Contains(buffid);
    }
}

[ProtoContract]
public class PrisonValue
{
    [ProtoMember(1)]
    public int uid;
    [ProtoMember(2)]
    public string nickname;
    [ProtoMember(3)]
    public string familyname;
    [ProtoMember(4)]
    public int familyId;
    [ProtoMember(5)]
    public int hero_id;
    [ProtoMember(6)]
    public int hero_lv;
    [ProtoMember(7)]
    public int quality;
    [ProtoMember(8)]
    public int star_num;
    [ProtoMember(9)]
    public int star;
    [ProtoMember(10)]
    public int power;
    [ProtoMember(11)]
    public int count_time;
    [ProtoMember(12)]
    public string familysortname;

    /// <summary>
    /// Weight applied to the skill buff before it joins the star and quality term.
    /// </summary>
    const float CaptiveHeroSkillBuffRatio = 0.1f;
    /// <summary>
    /// Indexed by star: stars 0 to 2 give 0, and 3, 4, 5 give 5, 7, 10.
    /// </summary>
    private static int[] Star_Ratio = new int[] { 0, 0, 0, 5, 7, 10 };
    /// <summary>
    /// Indexed by quality: 0 to 5 give 0 to 0.5 in steps of 0.1.
    /// </summary>
    private static float[] Quality_Ratio = new float[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };
    private static float[] StarNum_Ratio = new float[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };

    /// <summary>
    /// 武将数据
    /// </summary>
    public GeneralsItemValue GeneralData
    {
        get
        {
            var TempData = new GeneralsItemValue();
            TempData.isShowNewStar = true;
            TempData.hero = new HeroValue() { star = this.star, hero_id = this.hero_id, level = this.hero_lv, quality_id = this.quality, new_star = this.star_num };
            return TempData;
        }
    }

    public int StarRatio
    {
        get
        {
            // A star outside 0 to 5 returns 0 instead of reading past the table.
            if (this.star >= 0 && this.star < Star_Ratio.Length)
            {
                return Star_Ratio[this.star];
            }

            return 0;
        }
    }


    public float QualityRatio
    {
        get
        {
            if (this.quality >= 0 && this.quality < Quality_Ratio.Length)
            {
                return Quality_Ratio[this.quality];
            }

            return 0f;
        }
    }

    public float StarNumRatio
    {
        get
        {
            if (this.star_num >= 0 && this.star_num < StarNum_Ratio.Length)
            {
                return StarNum_Ratio[this.star_num];
            }

            return 0f;
        }
    }

    public float CalculateCaptiveHeroSkillBuff(float skillBuff)
    {
        // Example: star 4 (7), quality 3 (0.3), star_num 2 (0.2), skillBuff 10 gives 7 * 0.5 + 10
        // * 0.1 = 4.5, then * 1.5 = 6.75, then / 10 = 0.675. With star below 3 the first term is 0
        // and only the skill part remains.
        var buff = this.StarRatio * (this.QualityRatio + this.StarNumRatio) + skillBuff * CaptiveHeroSkillBuffRatio;
        buff *= 1.5f;
        buff /= 10f;
        return buff;
    }
}
