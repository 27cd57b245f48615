/// <summary>
/// Shows a compact queue badge. CommitData sets the icon to "type_" plus the externally set Btype,
/// for example 2 gives "type_2", and prints mData's ToString as the label, so mData must be
/// non-null.
/// </summary>
public class UISmallUpgradeQueueItemRenderer : UIItemRenderer
{
    private UISprite mSprIcon;
    private UILabel mLabel;
    private int mBtype;
    private int mIndex;

    public int Index
    {
        get
        {
            return mIndex;
        }
        set
        {
            mIndex = value;
        }
    }

    public int Btype
    {
        get
        {
            return mBtype;
        }
        set
        {
            mBtype = value;
        }
    }

    protected override void Start()
    {
        mSprIcon = UnityHelper.GetSprite(transform, "Icon");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        base.Start();
    }

    protected override void CommitData()
    {
        mSprIcon.spriteName = "type_" + mBtype;
        mLabel.text = mData.ToString(); //叠加类型
    }
}
