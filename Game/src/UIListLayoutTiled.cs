using UnityEngine;

/// <summary>
/// A list that lays its renderers out in rows of columnLimit cells, cellWidth by cellHeight, left
/// to right and then downward.
/// </summary>
public class UIListLayoutTiled : UIListLayout
{
    public int columnLimit = 4;

    public int cellWidth = 100;

    public int cellHeight = 100;

    protected override void ResetPosition()
    {
        int columns = Mathf.Max(1, columnLimit);
        for (int i = 0; i < mChildren.size; i++)
        {
            mChildren[i].localPosition = new Vector3((i % columns) * cellWidth, -(i / columns) * cellHeight, 0f);
        }
        base.ResetPosition();
    }
}
