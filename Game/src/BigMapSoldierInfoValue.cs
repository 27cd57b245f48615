/*
 * Protobuf-net soldier entry; xml and name have no ProtoMember tags, so they are not read from the
 * wire.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapSoldierInfoValue
{
	[ProtoMember(1)]
	public int army_type;
	[ProtoMember(2)]
	public int level;
	[ProtoMember(3)]
	public int num;
	
	public XmlSTrain xml;
	public string name;
}
