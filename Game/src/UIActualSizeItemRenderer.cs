/// <summary>
/// A renderer whose size changes with its data; layouts such as UIRenderLayoutBox stack the
/// renderers by ActualWidth and ActualHeight.
/// </summary>
public class UIActualSizeItemRenderer : UIItemRenderer
{
    protected float mActualWidth;

    protected float mActualHeight;

    public float ActualWidth
    {
        get { return mActualWidth; }
        set { mActualWidth = value; }
    }

    public float ActualHeight
    {
        get { return mActualHeight; }
        set { mActualHeight = value; }
    }
}
