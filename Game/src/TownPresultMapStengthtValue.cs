/*
 * Protobuf-net messages for town bonuses. The reply carries a list of TownMapStengthtValue, and
 * each of those holds six arrays of tid/num/type entries. TrainSoldierBuff turns the st array into
 * a multiplier.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class TownAllTechSpeedValue
{
	[ProtoMember(1)]//标识
	public int tid;
	[ProtoMember(2)]
	public int num;
	[ProtoMember(3)]
	public int type;
}
[ProtoContract]//注意这里。
public class TownMapStengthtValue
{
	[ProtoMember(1)]//标识
	public TownAllTechSpeedValue[] bt;
	[ProtoMember(2)]
	public TownAllTechSpeedValue[] kt;
	[ProtoMember(3)]
	public TownAllTechSpeedValue[] st;
	[ProtoMember(4)]
	public TownAllTechSpeedValue[] at;
	[ProtoMember(5)]
	public TownAllTechSpeedValue[] pt;
	[ProtoMember(6)]
	public TownAllTechSpeedValue[] pc;
	// Properties
	public float TrainSoldierBuff
	{
		get
		{
			// Sums num over st and returns 1 + sum/1000. A null or empty st gives 1, and nums 50
			// and 150 give 1.2. _num is a float, so the division keeps its fraction.
			float _num = 0;
			if (st != null)
			{
			foreach (TownAllTechSpeedValue _v in st)
			{
				_num += _v.num;
			}
			}
			return 1 + _num/1000;
		}
	}
}
[ProtoContract]//注意这里。
public class TownPresultMapStengthtValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TownMapStengthtValue[] listvo;
	[ProtoMember(3)]
	public UsercDetailValue[] uservo;
}
