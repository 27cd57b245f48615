/*
 * Draws one reward cell of the world boss end screen from a comma-separated string of type, id and
 * amount. CommitData picks a look by type: equipment (7) sets the icon and a quality background,
 * rune (21) hides the icon and hands the id to an embedded item renderer, and other types build an
 * icon name from the type number and hide border and background. Start hides border, background
 * and the embedded renderer, so only the matching branch turns them on. Clicking the icon opens
 * the item description, for equipment only.
 */
using UnityEngine;
using System;

public class UIWorldBossEndItemRenderer : UIItemRenderer
{
    private UISprite icon;
    private UILabel num;
    private UISprite border;
    private UISprite bg;
    private UIItemItemRenderer mItem;
    
    protected override void Start()
    {
        icon = UnityHelper.GetSprite(transform,"Icon");
        num = UnityHelper.GetLabel(transform, "Num");
        border = UnityHelper.GetSprite(transform, "Border");    
        bg = UnityHelper.GetSprite(transform, "Bg");
        mItem = UnityHelper.Get <UIItemItemRenderer>(transform, "ItemItemRender");

        border.gameObject.SetActive(false);
        bg.gameObject.SetActive(false);
        mItem.gameObject.SetActive(false);
        UIEventListener.Get(icon.gameObject).onClick = OnClickItem;
        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        // Reads mData as the same comma string CommitData splits; types other than "7" do nothing
        // on click.
        string str = mData as string;
        string[] item = str.Split(',');

        //装备
        if (item[0] == "7")
        {
            ItemDescPopup.Show(int.Parse(item[1]), null, 1);
        }
    }

    private void OnClickRune(string type, object data)
    {
 
    }

    protected override void CommitData()
    {       
        if (mData != null)
        {
            string str = mData as string;
            string[] item = str.Split(',');
            switch (item[0])
            {
                case "7":
                    XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(item[1]);
                    icon.spriteName = xmlEquip.item_icon;
                    border.gameObject.SetActive(true);
                    bg.gameObject.SetActive(true);
                    bg.spriteName = "bg_" + xmlEquip.quality_id;
                    break;
                case "21":
                    border.gameObject.SetActive(false);
                    icon.gameObject.SetActive(false);
                    // The embedded renderer replaces the icon, and only the itemid field of the
                    // new value is filled before it is handed over.
                    mItem.gameObject.SetActive(true);
        
                    StoneFuInfoVOListValue value = new StoneFuInfoVOListValue();
                    value.itemid = int.Parse(item[1]);
                    mItem.Data = value;
                    bg.gameObject.SetActive(true);     

                    XmlRunesEquip runeEquip = XmlModel.Get<XmlRunesEquip>(int.Parse(item[1]));
                    bg.spriteName = "bg_" + runeEquip.quality_id;
                    break;
                default:
                    // Other types shrink the icon to 80 by 80, scale it by 0.6 and move the amount
                    // label to the left.
                    icon.width = 80;
                    icon.height = 80;                 
                    num.transform.localPosition = new Vector3(-30, -3);
                    if (int.Parse(item[0]) >= 10)
                    {
                        icon.spriteName = "350000" + item[0];
                    }
                    else
                    {
                        icon.spriteName = "3500000" + item[0];
                    }        
                    icon.gameObject.transform.localScale = new Vector3(0.6f, 0.6f);
                    // Types 16 and 17 resize the sprite to its native size, replacing the 80 by 80
                    // set above, while the 0.6 scale still applies.
                    if (int.Parse(item[0]) == 16 || int.Parse(item[0]) == 17)
                    {
                        icon.MakePixelPerfect();
                        if(int.Parse(item[0]) == 17)
                        {
                            num.transform.localPosition = new Vector3(-30,-3);
                        }
                        else
                        {
                            num.transform.localPosition = new Vector3(-30, -3);
                        } 
                    }
                    border.gameObject.SetActive(false);
                    bg.gameObject.SetActive(false);
                    break;
            }
            // The amount is shown as given, without number formatting.
            num.text = item[2];
        }
        
    }
}
