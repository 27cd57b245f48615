/*
 * Protobuf-net entry for one task, with id, num and finish, sent in the everyday list response.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AtvTaskListValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public int num;
	[ProtoMember (3)]
	public int finish;
}
