using UnityEngine;

/// <summary>
/// One row of the icon offset table, keyed by the asset name.
/// </summary>
public class XmlTreasuryIconOffset
{
    public string tre_icon; //素材
    public float offsetX;   //偏移量X
    public float offsetY;   //偏移量Y
}
