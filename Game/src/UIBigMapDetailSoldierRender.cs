/*
 * Shows one soldier row: the XML entry's icon and name when one is present, otherwise the plain
 * name with no icon, plus the count.
 */
using UnityEngine;

public class UIBigMapDetailSoldierRender : UIItemRenderer
{
    private GameObject mSprite;

    private UISprite mIcon;

    private UILabel mName;

    private UILabel mNumber;

    public int index;

    protected override void Start()
    {
        mSprite = UnityHelper.GetObject(transform, "Sprite");

        mIcon = UnityHelper.GetSprite(transform, "Icon");

        mName = UnityHelper.GetLabel(transform, "Name");

        mNumber = UnityHelper.GetLabel(transform, "Number");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapSoldierInfoValue value = mData as BigMapSoldierInfoValue;
        if (value.xml != null)
        {
            mIcon.gameObject.SetActive(true);
            mIcon.spriteName = value.xml.photo;
            mName.text = value.xml.name;
        }
        else
        {
            mIcon.gameObject.SetActive(false);
            mName.text = value.name;
        }
        // N0 formats with group separators and no decimals, e.g. 12345 gives "12,345" in a culture
        // that groups with commas.
        mNumber.text = value.num.ToString("N0");

        // The stripe shows on odd indexes, e.g. 3 shows it and 4 hides it, so rows alternate.
        mSprite.SetActive(index % 2 != 0);
    }
}
