/*
 * Protobuf response: an ActionResult, a TraningValue array and an int proc, tags 1 to 3.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class TraingListValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public TraningValue[] traningList;
	[ProtoMember (3)]
	public int proc;
}
