/*
 * Protobuf-net contracts for achievement records. ResultAchievementListValue pairs an ActionResult
 * status with the array of AchievementValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class AchievementValue 
{
    [ProtoMember(1)]
    public int id;  //数据ID
    [ProtoMember(2)]
    public int user_id; //玩家ID
    [ProtoMember(3)]
    public int type;    //成就类型 (1主线任务,2支线任务)
    [ProtoMember(4)]
    public int aid; //成就ID
    [ProtoMember(5)]
    public int num; //进度
    [ProtoMember(6)]
    public int status;  //状态(1未完成,2已完成但未领奖,3已领奖)
    /// <summary>
    /// Has no ProtoMember tag, so protobuf-net neither reads nor writes it, and it stays
    /// client-side only.
    /// </summary>
    public bool isEffect;


}

[ProtoContract]
public class ResultAchievementListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public AchievementValue[] achievementList;
}
