/*
 * Protobuf world boss reply: an ActionResult plus a WorldBossValue whose 21 tagged fields carry
 * values such as Boss_hp and Max_boss_hp, timers, a Self_hurt array, attack counts and previous
 * winner records. Neither type does any work beyond holding the decoded values.
 */
using ProtoBuf;

[ProtoContract]
public class ResultWorldBossValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public WorldBossValue bossVO;
}

[ProtoContract]
public class WorldBossValue
{
    [ProtoMember(1)]
    public int Open_flag;
    [ProtoMember(2)]
    public int Boss_id;
    [ProtoMember(3)]
    public int Boss_hp;
    [ProtoMember(4)]
    public int Max_boss_hp;
    [ProtoMember(5)]
    public int Left_time;
    [ProtoMember(6)]
    public string Time_list;
    [ProtoMember(7)]
    public int Ht_add;
    [ProtoMember(8)]
    public int Cold_time;
    [ProtoMember(9)]
    public int[] Self_hurt;
    [ProtoMember(10)]
    public int Cold_consume;
    [ProtoMember(11)]
    public int Auto_attack;
    /// <summary>
    /// Last_win_name is an array of FamilyKillBossValue records, not text.
    /// </summary>
    [ProtoMember(12)]
    public FamilyKillBossValue[] Last_win_name;
    [ProtoMember(13)]
    public int Inspir_proc;
    [ProtoMember(14)]
    public int Inspire_time;
    [ProtoMember(15)]
    public int Level;
    [ProtoMember(16)]
    public int Reset_proc;
    [ProtoMember(17)]
    public string Name;
    [ProtoMember(18)]
    public int Clean_proc;
    [ProtoMember(19)]
    public int attack;
    [ProtoMember(20)]
    public int max_attack;
    [ProtoMember(21)]
    public int buy_proc;
}
