/*
 * Declares protobuf-net message contracts for shop responses: each Presult type carries an
 * ActionResult plus an array of entries for the item, limited or resource shop. Tagged fields are
 * read and written by their ProtoMember number, so tags must stay matched with the sender, while
 * untagged fields are client-side only and never serialized. ItemStoreItemValue sends its discount
 * as the string disrate, but LimitStoreItemValue sends discount as an int.
 */
using ProtoBuf;

[ProtoContract]
public class ItemStoreItemValue { 
    
    [ProtoMember(1)]public  int                      item_id; 
    
    [ProtoMember(2)]public  int                      gold; 
    
    [ProtoMember(3)]public  string                   disrate; 
    
    /// <summary>
    /// Not tagged, so deserialization never sets it and each decoded entry starts unselected.
    /// </summary>
    public bool isSelect;
} 


[ProtoContract]
public class LimitStoreItemValue { 
    // 物品ID
    [ProtoMember(1)]public  int                      item_id; 
    // 折扣率
    [ProtoMember(2)]public  int                      discount; 
    
    public bool isSelect;
} 


[ProtoContract]
public class PresultItemStoreValue { 
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  ItemStoreItemValue[]             listvo; 
} 



[ProtoContract]
public class PresultLimitShopValue { 
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  LimitStoreItemValue[]            listvo; 
} 



[ProtoContract]
public class PresultResourceShopValue {
    
    [ProtoMember(1)]public  ActionResult                     actionResult; 
    
    [ProtoMember(2)]public  ResourceStoreItemValue[]         listvo; 
}

[ProtoContract]
public class ResourceStoreItemValue { 
    // id
    [ProtoMember(1)]public  int                      id; 
    // 购买类型0没有1每个角色每天限2服务器1天内限
    [ProtoMember(2)]public  int                      buy_type; 
    // 上架与否
    [ProtoMember(3)]public  int                      is_open; 
    // 当天能否购买
    [ProtoMember(4)]public  int                      non_buy; 
    // 可兑换数量
    [ProtoMember(5)]public  int                      can_buy_num; 
    // 消耗类型
    [ProtoMember(6)]public  int                      cost_type; 
    // 消耗数量
    [ProtoMember(7)]public  int                      cost_num; 
    // 获得的类型
    [ProtoMember(8)]public  int                      get_num_type; 
    // 获得的数量
    [ProtoMember(9)]public  int                      get_num_num; 
    // 购买等级
    [ProtoMember(10)]public  int                      open_lv; 
    // 当天是否可以购买
    [ProtoMember(11)]public  int                      if_open; 

    /// <summary>
    /// mBuyNum and mCostGem are untagged, so they are 0 after decoding and hold values set on the
    /// client beside the eleven server fields.
    /// </summary>
    public int mBuyNum;
    public int mCostGem;

} 
