/*
 * Protobuf-net message holding boss state: open flag, timing, boss identity and hp, call and
 * cooldown counters, inspire and clean values, per-player damage and the last winner.
 */
using ProtoBuf;

[ProtoContract]
public class BossValue  {
	[ProtoMember(1)]
	public int Open_flag;
	[ProtoMember(2)]
	public int On_day;
	[ProtoMember(3)]
	public int Left_time;
	[ProtoMember(4)]
	public string Name;
	[ProtoMember(5)]
	public int Boss_id;
	/// <summary>
	/// Boss_hp and Max_boss_hp are plain ints, so any ratio between them must be computed in
	/// floating point, or an integer division will truncate it to 0.
	/// </summary>
	[ProtoMember(6)]
	public int Boss_hp;
	[ProtoMember(7)]
	public int Max_boss_hp;
	[ProtoMember(8)]
	public int Ht_add;
	[ProtoMember(9)]
	public int Level;
	[ProtoMember(10)]
	public int Free_call;
	[ProtoMember(11)]
	public int Max_call;
	[ProtoMember(12)]
	public int Cold_time;
	[ProtoMember(13)]
	public int Inspir_proc;
	[ProtoMember(14)]
	public int Clean_proc;
	[ProtoMember(15)]
	public int Inspire_time;
	/// <summary>
	/// An int array that may deserialize as null, so guard it before indexing.
	/// </summary>
	[ProtoMember(16)]
	public int[] Self_hurt;
	[ProtoMember(17)]
	public int Auto_attack;
	/// <summary>
	/// A nested FamilyKillBossValue message, not a string, despite the field name.
	/// </summary>
	[ProtoMember(18)]
	public FamilyKillBossValue Last_win_name;
}
