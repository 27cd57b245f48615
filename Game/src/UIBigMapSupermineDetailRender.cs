/*
 * Renders one occupant row of a supermine detail list, showing the avatar and nickname. The
 * soldier total is summed and shown only when the occupant belongs to the current user's family.
 * The user's own row gets a distinct background, and occupants from other families show a masked
 * count.
 */
using UnityEngine;

public class UIBigMapSupermineDetailRender : UIItemRenderer
{
    private UISprite mBackground;
    private UISprite mIcon;
    private UILabel mNickname;
    private UILabel mSoldier;

    protected override void Start()
    {
        mBackground = UnityHelper.GetSprite(transform, "Sprite");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mNickname = UnityHelper.GetLabel(transform, "Name");
        mSoldier = UnityHelper.GetLabel(transform, "Soldier");

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapMineListByFidValue value = mData as BigMapMineListByFidValue;

        mIcon.spriteName = "h" + value.avatarID;
        mNickname.text = value.nickname;

        UserValue user = GlobalModel.GetUser();

        if (user.family_id == value.familyid)
        {
            int num = 0;
            // A null soldiers array counts as zero soldiers and is not iterated.
            int count = value.soldiers == null ? 0 : value.soldiers.Length;

            for (int i = 0; i < count; i++)
            {
                num += value.soldiers[i].num;
            }

            mSoldier.text = XmlModel.GetLanguage("bigmap_guimo") + " [00ff00]" + num.ToString("N0");
            mBackground.spriteName = user.id == value.userid ? "panel32" : "panel28";
        }
        else
        {
            mSoldier.text = XmlModel.GetLanguage("bigmap_guimo") + " [00ff00]?????";
            mBackground.spriteName = "panel28";
        }
    }
}
