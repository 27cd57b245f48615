/*
 * Protobuf-net response with an action result and item entries held in a List instead of an array.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract]
public class WashToNewEquipValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public List<ItemValue> listVO;
}
