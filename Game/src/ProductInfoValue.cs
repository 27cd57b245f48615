/*
 * Protobuf-net message types for product data: ProductInfoValue carries an array of
 * ProductListValue entries (tid, level, get) along with two times and a ProductColdTeamValue.
 * ProductItemValue and UpgradeCostItemValue are plain holders with no serialization attributes.
 */
using ProtoBuf;

[ProtoContract]
public class ProductInfoValue
{

    /// <summary>
    /// ProtoMember numbers identify each field on the wire, so renumbering them breaks reading data
    /// written with the old numbers.
    /// </summary>
    [ProtoMember(1)]
    public ProductListValue[] product;

    [ProtoMember(2)]
    public int mtime;

    [ProtoMember(3)]
    public ProductColdTeamValue listvo;

    [ProtoMember(4)]
    public int dtime;

}
public class ProductItemValue
{

    public object productListValue;

    public object xmlNow;

    public object xmlNext;

    public int dtime;

    public int get;

    public int maxLevel;

    public int addition;

    public int stength;

}

[ProtoContract]
public class ProductListValue
{

    [ProtoMember(1)]
    public int tid;

    [ProtoMember(2)]
    public int level;

    [ProtoMember(3)]
    public int get;

}
public class UpgradeCostItemValue
{

    public int type;

    public int cost;

}
