/*
 * Draws one row of a family ranking list from a packed string. Start finds, by child name, the
 * rank label, the background sprite and four reward slots, each with a label, an item icon and a
 * sprite. CommitData splits the string, fills slots 2–3 from the first reward group and slots 0–1
 * from the second, and then places them. SetReward turns a single reward entry into either a
 * sprite or an item icon plus a count. OpenEquipInfo opens the item description when an icon is
 * clicked. CommitData uses the fields that Start fills, so Start has to run first.
 */
using UnityEngine;

public class UIActivityFamilyRankingItemRenderer : UIItemRenderer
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


        // Four slots. Indices 2 and 3 hold the first reward group and 0 and 1 hold the second.
        mReward = new GameObject[4];
        mLblText = new UILabel[4];
        mItem = new UIItemItemRenderer[4];
        mSpr = new UISprite[4];

        for (int i = 0; i < 4; i++)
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
            // The expected form is "rank#group1@group2_index". For example,
            // "3#1:0:500,7:1002:2@2:0:10_5" gives index 5, which is odd, so the background is
            // hidden. Alternate rows therefore differ.
            string[] s = ((string)mData).Split(new char[]{'_'});
            if(int.Parse(s[1]) % 2 == 1)
            {
                mSprBg.gameObject.SetActive(false);
            }
            else
            {
                mSprBg.gameObject.SetActive(true);
            }

            string[] ss = s[0].Split(new char[] { '#' });

            mLblRanking.text = ss[0];

            // The part after '#' must contain an '@'. Otherwise lDis[1] below is out of range.
            string[] lDis = ss[1].Split(new char[] { '@' });

            string[] str = lDis[0].Split(',');

            // At most two entries from the first group are shown, and any further entries are
            // ignored. Slots with no entry are hidden.
            for (int i = 0; i < 2; i++)
            {
                if (str.Length > i)
                {
                    mReward[i + 2].gameObject.SetActive(true);
                    SetReward(mItem[i + 2], mSpr[i + 2], mLblText[i + 2], str[i]);
                }
                else
                    mReward[i + 2].gameObject.SetActive(false);
            }

            // With exactly two entries the pair sits at x 10 and -120. Otherwise slot 2 alone is
            // placed at -65.
            if(str.Length == 2)
            {
                mReward[2].transform.localPosition = new Vector3(10, 0);
                mReward[3].transform.localPosition = new Vector3(-120, 0);
            }
            else
            {
                mReward[2].transform.localPosition = new Vector3(-65, 0);
            }

            str = lDis[1].Split(',');
            for (int i = 0; i < 2; i++)
            {
                if (str.Length > i)
                {
                    mReward[i].gameObject.SetActive(true);
                    SetReward(mItem[i], mSpr[i], mLblText[i], str[i]);
                }
                else
                    mReward[i].gameObject.SetActive(false);
            }

            // The second group is placed the same way: x 225 and 95 for two entries, or 190 for
            // slot 0 alone.
            if (str.Length == 2)
            {
                mReward[0].transform.localPosition = new Vector3(225, 0);
                mReward[1].transform.localPosition = new Vector3(95, 0);
            }
            else
            {
                mReward[0].transform.localPosition = new Vector3(190, 0);
            }


        }
    }

    /// <summary>
    /// Each entry is "type:id:count". Every entry needs at least three fields, because the last
    /// line reads s[2] for every type.
    /// </summary>
    void SetReward(UIItemItemRenderer item, UISprite spr, UILabel total, string value)
    {
        string[] s = value.Split(new char[] { ':'});
        item.gameObject.SetActive(false);
        spr.gameObject.SetActive(true);

        // Types that are matched here only change the sprite name. A type matched nowhere, such as
        // 8, leaves the sprite visible with whatever name it already had.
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
            // Types 7 and 21 show an item icon in place of the sprite. For "7:1002:2" the icon
            // data becomes "7,1002,1" and the label becomes "x2". Type 21 is also sent to the icon
            // as type 7.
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
        
        // This sets the count label for every type, including the two icon branches above.
        total.text = "x" + s[2];
    }

    void OpenEquipInfo(string type, object data)
    {

        // The data is the icon string built in SetReward, such as "7,1002,1". Field 1, the id, is
        // passed to the popup.
        string[] s = ((string)data).Split(new char[] { ',' });
        ItemDescPopup.Show(int.Parse(s[1]));

    }
}
