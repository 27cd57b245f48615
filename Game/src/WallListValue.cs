/*
 * Protobuf wall defense types: a reply with defense teams and a durability value, team entries
 * holding hero id arrays and soldier counts, and a reply listing friend support teams.
 * PresultWallFriendTeamVO.data exposes only the first support team. WallTeamHeroVO builds a fresh
 * GeneralsItemValue for display from its own fields. WallSoliderData and WallSoldierValue are not
 * serialized; they pair an amount with a name or with an ArenaSoldierValue.
 */
using ProtoBuf;
using ProtoBuf.Meta;

[ProtoBuf.ProtoContract]
public class PresultWallListVO
{
	[ProtoBuf.ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoBuf.ProtoMember (2)]
	public WallDataInfoVO listvo;
}


[ProtoBuf.ProtoContract]
public class WallDataInfoVO 
{
	[ProtoBuf.ProtoMember (1)]
	public WallTeamVO[] team;
	[ProtoBuf.ProtoMember (2)]
	public int durability;
}

[ProtoBuf.ProtoContract]
public class WallTeamVO {
	[ProtoBuf.ProtoMember (1)]
	public int teamid; //队伍id
	[ProtoBuf.ProtoMember (2)]
	public int[] herovo; //将领列表
	[ProtoBuf.ProtoMember (3)]
	public WallSoldierVO[] soldier; //士兵列表
}

[ProtoBuf.ProtoContract]
public class WallSoldierVO
{
	[ProtoBuf.ProtoMember (1)]
	public int sid;
	[ProtoBuf.ProtoMember (2)]
	public int num;
}



[ProtoBuf.ProtoContract]
public class PresultWallFriendTeamVO
{
	[ProtoBuf.ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoBuf.ProtoMember (2)]
	public WallFriendSupTeamVO[] listvo;  //守城队伍信息

    public WallFriendSupTeamVO data
    {
        get
        {
            // A null or empty list gives null; entries after the first are never returned here.
            if (this.listvo != null && this.listvo.Length > 0)
            {
                return this.listvo[0];
            }

            return null;
        }
    }
}


[ProtoBuf.ProtoContract]
public class WallFriendSupTeamVO
{
	[ProtoBuf.ProtoMember (1)]
	public int userid;   //用户ID
	[ProtoBuf.ProtoMember (2)]
	public int avatarID;   //用户头像
	[ProtoBuf.ProtoMember (3)]
	public string nickname;  //玩家昵称
	[ProtoBuf.ProtoMember (4)]
	public int snum;  
	[ProtoBuf.ProtoMember (5)]
	public int used;  //已借用
	[ProtoBuf.ProtoMember (6)]
	public WallTeamHeroVO[] herovo;    //将领信息 
	[ProtoBuf.ProtoMember (7)]
	public WallSoldierVO[] soldiervo;  //士兵信息
	[ProtoBuf.ProtoMember (8)]
	public int level;  //玩家等级
}

[ProtoBuf.ProtoContract]
public class WallTeamHeroVO
{
	[ProtoBuf.ProtoMember (1)]
	public int hero_id;  //将领ID
	[ProtoBuf.ProtoMember (2)]
	public int lv;   //将领等级
	[ProtoBuf.ProtoMember (3)]
	public int qua;    //品质
	[ProtoBuf.ProtoMember (4)]
	public int star;   //星级

    /// <summary>
    /// 武将数据
    /// </summary>
    public GeneralsItemValue GeneralData
    {
        get
        {
            var TempData = new GeneralsItemValue();
            TempData.isShowNewStar = true;
            // star fills both star and new_star, since this record carries no separate star count;
            // hero_id, lv and qua map to hero_id, level and quality_id.
            TempData.hero = new HeroValue() { star = this.star, hero_id = this.hero_id, level = this.lv, quality_id = this.qua, new_star = this.star };
            return TempData;
        }
    }
}

public class WallSoliderData
{
    public int id;
    public string name;
    /// <summary>
    /// useNum is a float here while WallSoldierValue.useNum is an int.
    /// </summary>
    public float  useNum;
}

public class WallSoldierValue
{
    public int useNum;  // 所需要兵力
    public ArenaSoldierValue data;
}
