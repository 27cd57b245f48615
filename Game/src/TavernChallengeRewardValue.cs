/*
 * Plain holder with no protobuf attributes that ties one sweep reward to an index.
 */
using ProtoBuf;

public class TavernChallengeRewardValue
{
	public TavernChallengeSweepValue rewards;
	public int index;
}
