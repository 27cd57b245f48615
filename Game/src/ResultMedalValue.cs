/*
 * Protobuf response whose tag 1 holds a GeneralsTalentValue, not an ActionResult, alongside one
 * MedalValue under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class ResultMedalValue
{
	[ProtoMember(1)]
	public GeneralsTalentValue actionResult;

	[ProtoMember(2)]
	public MedalValue mDedal;
}
