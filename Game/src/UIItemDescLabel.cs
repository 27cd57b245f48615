/*
 * A row of up to four labels (type, value, title, description) that shows only the parts given
 * non-empty text. SetData fills and sizes each label, then measures the widget bounds into size so
 * callers can lay rows out. The type and value getters read the labels directly, so Initialize
 * must have run first, either through Start or through SetData.
 */
using UnityEngine;

/// <summary>
/// 物品描述label
/// </summary>
public class UIItemDescLabel : MonoBehaviour
{
    protected UILabel mLbType;

    protected UILabel mLbValue;

    protected UILabel mLbTitle;

    protected UILabel mLbDesc;

    protected Vector3 mSize;

    private bool mIsInitialize = false;
    

    public string type
    {
        get
        {
            return mLbType.text;
        }
    }

    public string value
    {
        get
        {
            return mLbValue.text;
        }
    }

    public Vector3 size
    {
        get
        {
            return mSize;
        }
    }

    protected void Start()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }        
    }

    protected void Initialize()
    {
        mLbType = UnityHelper.GetLabel(transform, "lbType");
        mLbValue = UnityHelper.GetLabel(transform, "lbValue");
        mLbTitle = UnityHelper.GetLabel(transform, "lbTitle");
        mLbDesc = UnityHelper.GetLabel(transform, "lbDesc");
        mIsInitialize = true;
    }

    /// <summary>
    /// The numeric overload leaves title and description empty, hiding them, and defaults to font
    /// size 26 instead of 20.
    /// </summary>
    public void SetData(string type,int value,int fontSize = 26)
    {
        SetData(type,value.ToString(),string.Empty,string.Empty,fontSize);
    }

    public void SetData(string type, string value, string title = "", string desc = "",int fontSize = 20)
    {
        if (!mIsInitialize)
        {
            Initialize();
        }

        // Passing string.Empty hides that label rather than leaving old text visible, so rows can
        // be reused with fewer parts.
        if (type != string.Empty)
        {
            mLbType.gameObject.SetActive(true);
            mLbType.fontSize = fontSize;
            mLbType.text = type;
        }
        else
        {
            mLbType.gameObject.SetActive(false);
        }

        if (value != string.Empty)
        {
            mLbValue.gameObject.SetActive(true);
            mLbValue.fontSize = fontSize;
            mLbValue.text = value;
        }
        else
        {
            mLbValue.gameObject.SetActive(false);
        }

        if (title != string.Empty)
        {
            mLbTitle.gameObject.SetActive(true);
            mLbTitle.fontSize = fontSize;
            mLbTitle.text = title;
        }
        else
        {
            mLbTitle.gameObject.SetActive(false);
        }

        if (desc != string.Empty)
        {
            mLbDesc.gameObject.SetActive(true);
            mLbDesc.fontSize = fontSize;
            mLbDesc.text = desc;
        }
        else
        {
            mLbDesc.gameObject.SetActive(false);
        }

        // Measured after every label is shown or hidden and filled, so size matches the current
        // data.
        mSize = NGUIMath.CalculateRelativeWidgetBounds(transform).size;
    }
}
