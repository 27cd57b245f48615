/*
 * Protobuf response holding an ActionResult plus two arrays: FarmlandValue entries at tag 2 and
 * SelfFarmlandRegionValue entries at tag 3.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class FarmlandListValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
		
	[ProtoMember (2)]
	public FarmlandValue[] listvo;
	
	[ProtoMember (3)]
	public SelfFarmlandRegionValue[] selfListVO;
	
}
