using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 城池加成分组: one group of the town's bonuses (a TownAllTechSpeedValue[]), one
/// UITownAdditionDetailRender row per bonus, stacked downward. TownAdditionController stacks the
/// groups by height.
/// </summary>
public class UITownAdditionRender : UIItemRenderer
{
    /// <summary>
    /// Height of one bonus row.
    /// </summary>
    private const float ROW_HEIGHT = 40f;

    private GameObject mDetailPrefab;
    private List<UITownAdditionDetailRender> mDetails = new List<UITownAdditionDetailRender>();

    /// <summary>
    /// Worked out from the data, so it is right as soon as Data is set, before the rows are drawn.
    /// A group with no bonuses (a null array) takes no room.
    /// </summary>
    public float height
    {
        get
        {
            TownAllTechSpeedValue[] values = mData as TownAllTechSpeedValue[];
            return values == null ? 0 : values.Length * ROW_HEIGHT;
        }
    }

    protected override void Start()
    {
        mDetailPrefab = AssetManager.LoadAtModule("TownAdditionDetailRender", "Town");
        base.Start();
    }

    protected override void CommitData()
    {
        TownAllTechSpeedValue[] values = mData as TownAllTechSpeedValue[];
        int count = values == null ? 0 : values.Length;
        // Rows are made only when more are needed and reused afterwards; spare ones are hidden.
        for (int i = mDetails.Count; i < count; i++)
        {
            GameObject go = NGUITools.AddChild(gameObject, mDetailPrefab);
            mDetails.Add(go.GetComponent<UITownAdditionDetailRender>());
        }
        for (int i = 0; i < mDetails.Count; i++)
        {
            mDetails[i].gameObject.SetActive(i < count);
            if (i < count)
            {
                mDetails[i].Data = values[i];
                mDetails[i].transform.localPosition = new Vector3(0, -i * ROW_HEIGHT);
            }
        }
    }
}
