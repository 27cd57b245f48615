/*
 * Section for one buff big type. Its data is a dictionary whose values are lists of variants, and
 * it shows one UIBigMapBuffSimpleRender per entry. Rows are pooled: the pool grows to the entry
 * count, rows are reused, and any extra rows are hidden. The first entry supplies the section
 * title and tip. When the row count changes, the grid is repositioned and the owner is told
 * through "Reposition", so it can read RealHeight.
 */
using UnityEngine;

class UIBigMapBuffTypeRender : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mTips;
    private UIGrid mGrid;
    private GameObject mRenderPrefab;
    private System.Collections.Generic.List<UIBigMapBuffSimpleRender> mRenders;

    private int count;

    public int RealHeight
    {
        // Rows times cell height plus 35; e.g. 3 rows of 80 give 275.
        get { return (count * (int)mGrid.cellHeight) + 35; }
    }

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mTips = UnityHelper.GetLabel(transform, "Tips");

        mTips.text = XmlModel.GetLanguage("bigmap_tips1");

        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mRenderPrefab = AssetManager.LoadAtModule("BigMapBuffSimpleRender", "BigMap");
        mRenders = new System.Collections.Generic.List<UIBigMapBuffSimpleRender>();

        base.Start();
    }

    protected override void CommitData()
    {
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<BigMapBuffTypeValue>> list = mData as System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<BigMapBuffTypeValue>>;

        // Only grows the pool. New rows share this section's eventHandler, so their Detail clicks
        // reach the same owner.
        for (int i = mRenders.Count; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(mGrid.gameObject, mRenderPrefab);
            UIBigMapBuffSimpleRender render = go.GetComponent<UIBigMapBuffSimpleRender>();
            render.eventHandler = eventHandler;
            mRenders.Add(render);
        }

        int j = 0;

        foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<BigMapBuffTypeValue>> iter in list)
        {
            if (j == 0)
            {
                // The tip shows only when the first variant's big_type is 2.
                mTips.gameObject.SetActive(iter.Value[0].xml.big_type == 2);
                mTitle.text = iter.Value[0].xml.big_typename;
            }

            mRenders[j].gameObject.SetActive(true);
            mRenders[j].Data = iter.Value;

            j++;
        }

        if (j > 0)
        {
            // Hides the divider under the last visible row.
            mRenders[j - 1].SetLineVisible(false);
        }

        for (int i = j; i < mRenders.Count; i++)
        {
            mRenders[i].gameObject.SetActive(false);
        }

        // Layout and the owner's reposition run only when the number of rows changed.
        if (count != list.Count)
        {
            count = list.Count;

            mGrid.repositionNow = true;

            eventHandler.Invoke("Reposition", null);
        }
    }
}
