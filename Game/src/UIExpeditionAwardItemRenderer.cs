/*
 * Shows one reward entry from a comma-separated string whose fields are a type code, an id and an
 * amount. Types 7, 35 and 21 go to the embedded item renderer, 16 shows the player's avatar with
 * an experience mark, and any other code shows a sprite named from the code. Clicking a 7, 21 or
 * 35 entry opens the item description.
 */
using UnityEngine;


public class UIExpeditionAwardItemRenderer : UIItemRenderer
{
    private UISprite icon;
    private UILabel num;
    private GameObject exp;
    private UIItemItemRenderer mItem;

    protected override void Start()
    {
        icon = UnityHelper.GetSprite(transform, "Icon");
        num = UnityHelper.GetLabel(transform, "Num");
        exp = UnityHelper.GetObject(transform, "Exp");
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        // Hidden until CommitData finds an item type.
        mItem.gameObject.SetActive(false);
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }
    void OnClickItem(GameObject go)
    {
        // Types 7 and 21 pass the parsed id from the second field, while 35 passes the whole data
        // string.
        string format = mData as string;
        var array = format.Split(',');
        if (array[0] == "7" || array[0] == "21")
        {
            ItemDescPopup.Show(int.Parse( array[1]), null, 1);
        }
        if (array[0] == "35")
        {
            ItemDescPopup.Show(mData, null, 1);
        }
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            string format = mData as string;
            var array = format.Split(',');
            switch (array[0])
            {
                case "7":
                // Types 7 and 35 hand the raw string to the item renderer, and num keeps its
                // position.
                case "35":
                    {
                        icon.gameObject.SetActive(false);
                        if (exp != null)
                        {
                            exp.SetActive(false);
                        }
                        mItem.gameObject.SetActive(true);
                        mItem.Data = format;
                    }
                    break;
                case "16":
                    {
                        // Sprite name is h followed by the avatar id, sized to 50 by 50 after
                        // pixel-perfect sizing.
                        icon.spriteName = "h" + GlobalModel.GetUser().avatarID;
                        icon.MakePixelPerfect();
                        icon.width = 50;
                        icon.height = 50;
                        if (exp != null)
                        {
                            exp.SetActive(true);
                        }
                        mItem.gameObject.SetActive(false);
                        num.transform.localPosition = new Vector3(25, -3f);
                    }
                    break;
                case "21":
                    {
                        icon.gameObject.SetActive(false);
                        mItem.gameObject.SetActive(true);
                        if (exp != null)
                        {
                            exp.SetActive(false);
                        }
                        // Type 21 wraps the id in a StoneFuInfoVOListValue, so the item renderer
                        // gets an object here rather than the string.
                        var data = new StoneFuInfoVOListValue();
                        data.itemid = int.Parse(array[1]);
                        mItem.Data = data;
                    }
                    break;
                default:
                    {
                        icon.width = 80;
                        icon.height = 80;
                        if (exp != null)
                        {
                            exp.SetActive(false);
                        }
                        num.transform.localPosition = new Vector3(25, -3f);
                        // Pads the code to eight characters: code 5 gives 35000005 and code 12
                        // gives 35000012.
                        if (int.Parse(array[0]) >= 10)
                        {
                            icon.spriteName = "350000" + array[0];
                        }
                        else
                        {
                            icon.spriteName = "3500000" + array[0];
                        }
                        icon.gameObject.transform.localScale = new Vector3(0.6f, 0.6f);
                        // Codes 16 and 17 keep the sprite's native size and push num further
                        // right, to x 33 or 43 instead of 25.
                        if (int.Parse(array[0]) == 16 || int.Parse(array[0]) == 17)
                        {
                            icon.MakePixelPerfect();

                            if(int.Parse(array[0]) == 17)
                            {
                                num.transform.localPosition = new Vector3(43f, -3f);
                            }
                            else
                            {
                                num.transform.localPosition = new Vector3(33f, -3f);
                            }
                        }
                    }
                    break;
            }
            // Third field is the amount, shown with group separators, e.g. 12345 as 12,345 under a
            // culture that uses commas.
            num.text = int.Parse(array[2]).ToString("N0");
        }
    }
}
