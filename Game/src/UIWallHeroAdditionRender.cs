/*
 * Shows one hero addition as its name and "+value", with "%" added only when type is 2; for
 * example, value 5 of type 2 shows "+5%".
 */
using UnityEngine;

public class UIWallHeroAdditionRender : UIItemRenderer
{
    private UILabel mName;
    private UILabel mValue;

    protected override void Start()
    {
		mName = UnityHelper.GetLabel(transform,"Name");
		mValue = UnityHelper.GetLabel(transform,"Value");
        base.Start();
    }

    protected override void CommitData()
    {
        BigMapHeroAdditionValue value = mData as BigMapHeroAdditionValue;

		mName.text = value.name;
		mValue.text = "+" + value.value + (value.type == 2 ? "%": string.Empty);
    }
}
