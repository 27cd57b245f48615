/*
 * Protobuf response: an ActionResult plus an array of RankBattleTeamListValue rows.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class RankBattleTeamInfoValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	
	[ProtoMember (2)]
	public RankBattleTeamListValue[] list_vo;
}
