/*
 * Protobuf-net reply with two int lists, plus TaskListValue, a plain task id and status pair with
 * no protobuf attributes.
 */
using ProtoBuf;
using LitJson;


[ProtoContract]
public class RresultTaskListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public int[] gotList;
	[ProtoMember(3)]
	public int[] getList;
}

public class TaskListValue
{ 
	public int task_id;
	public int task_status;
}
