/*
 * Shows one line of text in a palace list, sizing itself to fit a victory entry. Setup runs
 * lazily, so CommitData works even before Start. A PalaceChartRightValue becomes a formatted
 * victory line with the NPC name and rewards, while a plain string is shown as it is.
 */
using UnityEngine;

public class UIUnderPalaceLabelItemRenderer : UIActualSizeItemRenderer
{
    private UILabel mLblShow;
    private bool mIsInitialize = false;
    protected override void Start()
    {
        // The mIsInitialize flag makes Initialize, and with it base.Start, run once, whichever of
        // Start or CommitData comes first.
        if (!mIsInitialize)
        {
            Initialize();
        }
    }

    protected virtual void Initialize()
    {
        mLblShow = UnityHelper.GetLabel(this.transform, "Label");
        mIsInitialize = true;
        base.Start();
    }

    protected override void CommitData()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
        if (mData != null)
        {
            if(mData is PalaceChartRightValue)
            {
                PalaceChartRightValue value = mData as PalaceChartRightValue;
                XmlMausoleumStrong xml = XmlModel.Get<XmlMausoleumStrong>(value.npc_id);
                string selfInfo = xml.name;
                string rewardInfo = string.Empty;
                // This builds text like "A * 2 B * 1 ", with a trailing space, by looking each
                // reward bid up in XmlEquip.
                for (int j = 0; j < value.reward.Length; j++)
                {
                    XmlEquip xmlTemp = XmlModel.Get<XmlEquip>(value.reward[j].bid);
                    rewardInfo += xmlTemp.item_name + " * " + value.reward[j].num + " ";
                }
                mLblShow.text = string.Format(XmlModel.GetLanguage("under_victory"), selfInfo, rewardInfo);

                // Only victory rows update the actual size; the collider is made 30 units taller
                // than the label. String rows keep the previous size.
                mActualWidth = mLblShow.width;
                mActualHeight = mLblShow.height;
                transform.GetComponent<BoxCollider>().size = new Vector3(mActualWidth, mActualHeight + 30, 0);
            }
            else if (mData is string)
            {
                string value = mData as string;
                mLblShow.text = value;
               
            }
           
        }
    }
    

}
