/*
 * Draws one row of a ranking list from a packed string that has up to three reward slots, each
 * with a label, an item icon and a sprite found by child name in Start. CommitData reads the rank,
 * the row index and a comma-separated reward list, and SetReward turns each entry into a sprite or
 * an item icon with a count. Clicking an icon opens the item description for the id carried in its
 * data.
 */
using UnityEngine;

public class UIActivityRankingItemRenderer : UIItemRenderer
{
    private UILabel mLblRanking;

    private GameObject[] mReward;
    private UILabel[] mLblText;
    private UIItemItemRenderer[] mItem;
    private UISprite[] mSpr;
    private UISprite mSprBg;

    
    protected override void Start()
    {
        mLblRanking = UnityHelper.GetLabel(transform, "Lbl");


        mReward = new GameObject[3];
        mLblText = new UILabel[3];
        mItem = new UIItemItemRenderer[3];
        mSpr = new UISprite[3];

        for (int i = 0; i < 3; i++)
        {
            mReward[i] = UnityHelper.GetObject(transform, "Reward" + i);
            mLblText[i] = UnityHelper.GetLabel(mReward[i], "Lbl");
            mItem[i] = UnityHelper.GetObject(mReward[i], "ItemItemRender").GetComponent<UIItemItemRenderer>();
            mSpr[i] = UnityHelper.GetSprite(mReward[i], "Spr");
            mItem[i].eventHandler = OpenEquipInfo;
        }
        
        mSprBg = UnityHelper.GetSprite(transform, "Bg");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The expected form is "rank#entries_index". For example, "2#1:0:300,7:1005:4_4" gives
            // index 4, which is even, so the background is shown.
            string[] s = ((string)mData).Split(new char[] { '_' });
            if (int.Parse(s[1]) % 2 == 1)
            {
                mSprBg.gameObject.SetActive(false);
            }
            else
            {
                mSprBg.gameObject.SetActive(true);
            }

            // The part before '_' must contain a '#', otherwise ss[1] is out of range.
            string[] ss = s[0].Split(new char[] { '#' });

            mLblRanking.text = ss[0];

            string[] str = ss[1].Split(new char[] { ',' });

            // At most three entries are shown, and any further entries are ignored. Slots with no
            // entry are hidden.
            for (int i = 0; i < 3; i++)
            {
                if (str.Length > i)
                {
                    mReward[i].gameObject.SetActive(true);
                    SetReward( mItem[i], mSpr[i], mLblText[i], str[i]);
                }
                else
                    mReward[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each entry is "type:id:count", and every entry needs at least three fields, because the last
    /// line reads s[2] for every type.
    /// </summary>
    void SetReward( UIItemItemRenderer item, UISprite spr, UILabel total, string value)
    {
        string[] s = value.Split(new char[] { ':' });
        item.gameObject.SetActive(false);
        spr.gameObject.SetActive(true);

        // Matched types only change the sprite name. A type matched nowhere keeps the sprite
        // visible with its old name.
        if (s[0].Equals("1"))
            spr.spriteName = "D";
        else if (s[0].Equals("2"))
            spr.spriteName = "G";
        else if (s[0].Equals("3"))
            spr.spriteName = "W";
        else if (s[0].Equals("4"))
            spr.spriteName = "F";
        else if (s[0].Equals("5"))
            spr.spriteName = "D";
        else if (s[0].Equals("6"))
            spr.spriteName = "FR";
        else if (s[0].Equals("7"))
        {
            // Types 7 and 21 swap the sprite for an item icon. For "7:1005:4" the icon data is
            // "7,1005,1" and the label is "x4".
            item.gameObject.SetActive(true);
            spr.gameObject.SetActive(false);
            item.Data = "7," + s[1] + ",1";
            total.text = "x" + s[2];
        }
        else if (s[0].Equals("9"))
            spr.spriteName = "GX";
        else if (s[0].Equals("10"))
            spr.spriteName = "LJ";
        else if (s[0].Equals("11"))
            spr.spriteName = "ZJ";
        else if (s[0].Equals("12"))
            spr.spriteName = "HJ";
        else if (s[0].Equals("13"))
            spr.spriteName = "TZ";
        else if (s[0].Equals("14"))
            spr.spriteName = "YZ";
        else if (s[0].Equals("15"))
            spr.spriteName = "HZ";
        else if (s[0].Equals("16"))
            spr.spriteName = "E";
        else if (s[0].Equals("17"))
            spr.spriteName = "HE";
        else if (s[0].Equals("18"))
            spr.spriteName = "O";
        else if (s[0].Equals("21"))
        {
            item.gameObject.SetActive(true);
            spr.gameObject.SetActive(false);
            item.Data = "7," + s[1] + ",1";
            total.text = "x" + s[2];
        }

        // This sets the count label for every type, including the icon branches.
        total.text = "x" + s[2];
    }

    void OpenEquipInfo(string type, object data)
    {

        // The data is the icon string, such as "7,1005,1", and field 1, the id, is shown.
        string[] s = ((string)data).Split(new char[] { ',' });
        ItemDescPopup.Show(int.Parse(s[1]));

    }
}
