using UnityEngine;

/// <summary>
/// A list that lays its renderers out in one row (isHorizontal, left to right) or one column (top
/// to bottom), itemSize apart; the events of the renderers go to eventHandler.
/// </summary>
public class UIListContent : UIListLayout
{
    // Distance between two renderers, in pixels
    public int itemSize = 100;

    public bool isHorizontal;

    public TypeEventHandler eventHandler
    {
        get { return EventHandler; }
        set { EventHandler = value; }
    }

    protected override void ResetPosition()
    {
        for (int i = 0; i < mChildren.size; i++)
        {
            mChildren[i].localPosition = isHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        }
        base.ResetPosition();
    }
}
