/*
 * Plain client-side record, not a protobuf contract, holding two flags, a liveness value and
 * rewards.
 */
using ProtoBuf;

public class AtvRewardValue {
	public bool isGet;
	public bool isCanGet;
	public int liveness;
	public CommonRewardValue[] reward;
}
