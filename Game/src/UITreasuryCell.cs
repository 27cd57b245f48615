/*
 * Shows one tile of a treasure-hunt map as either a fog overlay or an icon sprite. Assigning data
 * reveals the tile when cop is 1 and otherwise covers it with fog, while assigning xml picks the
 * visible state from the element type. Every visibility change goes through ChangeIcon, where only
 * the string "18" shows fog and any other value shows the icon. Icon offsets come from a lookup
 * table that all cells share; it is built on the first SetPosition call and applied only once per
 * cell.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 寻龙夺宝cell
/// </summary>
public class UITreasuryCell : MonoBehaviour
{
    public UISprite mIcon;
    public UISprite mFloor;

    public GameObject mFog;
    public UISprite mSpriteFog;
    
    private string mSpriteIcon;

    private bool isFirstSetImg = true;
    // 此处配置集合是为落地贴图创建的
    private static Dictionary<string, XmlTreasuryIconOffset> mIconDict;

    /// <summary>
    /// Empty values are ignored. The setter reads mData.gdoor, so data is expected to be assigned
    /// first. When gdoor is 2, the fixed sprite name replaces the passed value.
    /// </summary>
    public string spriteIcon
    {
        set
        {
            if (!value.Equals(string.Empty))
            {
                mSpriteIcon = value;
                mIcon.enabled = true;
                if (mData.gdoor == 2)
                {
                    mSpriteIcon = "bk006";
                }
                mIcon.spriteName = mSpriteIcon;
                mIcon.MakePixelPerfect();

                if (isFirstSetImg)
                {
                    SetPosition();
                }
            }
        }
    }

    //由于新给的图并未在同一水平线 故需此方法进行偏移
    public void SetPosition()
    {
        // The table is static, so it is filled once from XmlTreasuryIconOffset and then reused by
        // every cell. If several configs share a tre_icon, only the first one is kept.
        if(mIconDict == null)
        {
            mIconDict = new Dictionary<string, XmlTreasuryIconOffset>();
            List<XmlTreasuryIconOffset> cfg_list = XmlModel.GetAll<XmlTreasuryIconOffset>();
            foreach (XmlTreasuryIconOffset config in cfg_list)
            {
                if(!mIconDict.ContainsKey(config.tre_icon))
                {
                    mIconDict.Add(config.tre_icon, config);
                }
            }
        }

        // The offset is added to the current position rather than assigned, so each call moves the
        // icon again; for example (5,-3) moves (0,0,0) to (5,-3,0). The spriteIcon setter calls
        // this only once per cell through isFirstSetImg.
        if(mIconDict.ContainsKey(mSpriteIcon))
        {
            float offset_x = mIconDict[mSpriteIcon].offsetX;
            float offset_y = mIconDict[mSpriteIcon].offsetY;
            mIcon.transform.localPosition = mIcon.transform.localPosition + new Vector3(offset_x,offset_y,0);
        }

        // The flag is cleared even when the icon has no offset entry, so later icon changes never
        // reposition this cell.
        isFirstSetImg = false;
    }

    /// <summary>
    /// 临时方法，保持该图标不能被隐藏
    /// </summary>
    public bool isHide = false;

    //cell 数据结构
    protected TreasuryMapDataValue mData;

    /// <summary>
    /// 获取设置数据
    /// </summary>
    /// <value>设置后图片显示</value>
    public TreasuryMapDataValue data
    {
        get { return mData; }
        // A cop value of 1 means the tile is already revealed. Any other value calls
        // ChangeIcon(18), the one code that shows fog.
        set
        {
            mData = value;
            if (mData.cop == 1)
            {
                ClearFog();
            }
            else
            {
                ChangeIcon(18);
            }
        }
    }

    protected XmlTreasuryElement mXml;

    public XmlTreasuryElement xml
    {
        get { return mXml; }
        // Doors and maps (types 7 and 9) pass their element_id, and monster types pass their
        // element_type. A null xml, or any other type, is stored and leaves the display unchanged.
        set
        {
            mXml = value;
            if (mXml != null)
            {
                // 门或者图片（藏宝图）
                if (xml.element_type == 7 || xml.element_type == 9)
                {
                    ChangeIcon(mXml.element_id);
                }
                else if (xml.element_type == 1 || xml.element_type == 2 || xml.element_type == 3
                    || xml.element_type == 10 || xml.element_type == 11 || xml.element_type == 12) // 怪物
                {
                    ChangeIcon(mXml.element_type);
                }
            }
        }
    }

    /// <summary>
    /// 清除碎片
    /// </summary>
    public void ClearItem()
    {
        // The icon renderer is disabled here, but ChangeIcon still decides whether its game object
        // stays active or the fog returns.
        mData.Clear();
        mIcon.enabled = false;
        ChangeIcon(mData.etype);
    }

    /// <summary>
    /// 清除迷雾
    /// </summary>
    public void ClearFog()
    {
        // Setting cop to 1 means a later data check treats the tile as revealed. For type 7, the
        // depth is raised and "_1" is appended when gdoor is 2. The built string only matters to
        // ChangeIcon if it equals "18".
        mData.cop = 1;
        if (mData.etype == 7)
        {
            mIcon.depth = 2;
            ChangeIcon(mData.eid + (mData.gdoor == 2 ? "_1" : string.Empty));
        }
        else if (mData.etype == 8)
        {
            ChangeIcon(mData.eid);
        }
        else
        {
            ChangeIcon(mData.etype);
        }
    }

    /// <summary>
    /// 清除部分迷雾
    /// </summary>
    public void ClearHalfFog()
    {
        // The fog stays active at 0.65 alpha, so the icon shows through it.
        mSpriteFog.alpha = 0.65f;
        mIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// 修改状态
    /// </summary>
    /// <param name="type"></param>
    public void ChangeIcon(int type)
    {
        ChangeIcon(type.ToString());
    }

    public void ChangeIcon(string type)
    {
        // "18" is the only code that hides the icon and shows fog.
        if (type == "18")
        {
            mIcon.gameObject.SetActive(false);
            mFog.SetActive(true);
        }
        else
        {
            mIcon.gameObject.SetActive(true);
            mFog.SetActive(false);
        }
    }
}
