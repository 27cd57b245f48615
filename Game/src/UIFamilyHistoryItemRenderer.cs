/*
 * Shows one family history entry: a localized message built from a coded string, the date of its
 * mtime, and a background shade that alternates by row index. PrintMsg splits the code on '_', and
 * the first two parts form a language key whose text is a format string. The remaining parts,
 * split on '#', become the format arguments, each wrapped in a color tag. A code with fewer than
 * three parts is looked up whole, and an unknown key returns the raw code. The 12_71 code has its
 * own branch that turns the second argument into a technology name.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class UIFamilyHistoryItemRenderer : UIItemRenderer
{
    private UILabel mLblMessage;
    private UILabel mLblTime;
    private UISprite mSprBack;

    protected override void Start()
    {
        mLblMessage = UnityHelper.GetLabel(transform,"Label");
        mLblTime = UnityHelper.GetLabel(transform,"Time");
		mSprBack = UnityHelper.GetSprite(transform, "Back");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyHistoryData hismessage = mData as FamilyHistoryData;
            // A non-positive mtime blanks both labels, but the background shade is still set.
            if (hismessage.value.mtime > 0)
            {
                mLblMessage.text = PrintMsg(hismessage.value.desc);
                // The date is shown as day/month/year with no zero padding.
                mLblTime.text = TimeHelper.GetServerTime(hismessage.value.mtime).Day.ToString() + "/" + TimeHelper.GetServerTime(hismessage.value.mtime).Month.ToString() + "/" + TimeHelper.GetServerTime(hismessage.value.mtime).Year.ToString();
            }
            else
            {
                mLblMessage.text = string.Empty;
                mLblTime.text = string.Empty;
            }

            Color back1 = new Color(194.0f / 255.0f, 181.0f / 255.0f, 160.0f / 255.0f);
            Color back2 = new Color(206.0f / 255.0f, 194.0f / 255.0f, 167.0f / 255.0f);

            // Even and odd indexes alternate between the two shades, so neighboring rows differ.
            if (hismessage.index % 2 == 0)
            {
                mSprBack.color = back1;
            }
            else
            {
                mSprBack.color = back2;
            }
        }
    }

    private string PrintMsg(string code)
    {
        // For example, "a_b_x_y#z" splits into a, b, x and y#z. The key is "a_b", and the parts
        // from index 2 are rejoined with '_' into "x_y#z", so underscores inside arguments
        // survive.
        string[] list = code.Split('_');
        if (list.Length >= 3)
        {
            if (list[0] == "12" && list[1] == "71")
            {
                string str1 = XmlModel.GetLanguage("12_71");
                string str2 = string.Empty;

                for (int i = 2; i < list.Length; i++)
                {
                    if (i == 2)
                    {
                        str2 += list[i];
                    }
                    else
                    {
                        str2 = str2 + "_" + list[i];
                    }
                }

                // subList[0] becomes the first argument. subList[1] is treated as a numeric id
                // when it is all digits; otherwise it is passed through as it is.
                string[] subList = str2.Split('#');
                string subStr = string.Empty;
                subStr = subStr + "[e7c72f]" + subList[0] + "[-]" + "|";

                // \D matches any non-digit, so no matches means subList[1] contains only digits.
                MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(subList[1], @"\D");
                if (mc.Count <= 0)
                {
                    // Ids above 19000100 are offset into a family_techName key; for example,
                    // 19000105 gives family_techName5. Other ids show None.
                    if (int.Parse(subList[1]) > 19000100)
                    {
                        subStr = subStr + "[e7c72f]" + XmlModel.GetLanguage("family_techName" + (int.Parse(subList[1]) - 19000100).ToString()) + "[-]" + "|";
                    }
                    else
                    {
                        subStr += "[e7c72f]" + "None" + "[-]" + "|";
                    }

                    for (int i = 2; i < subList.Length; i++)
                    {
                        if (i == 2)
                        {
                            subStr = subStr + "[e7c72f]" + subList[i] + "[-]";
                        }
                        else
                        {
                            subStr = subStr + "|" + "[e7c72f]" + subList[i] + "[-]";
                        }
                    }

                    // Splitting on '|' turns the wrapped pieces into the argument array, so {0},
                    // {1} and so on in the language text receive them in order.
                    return string.Format(str1, subStr.Split('|'));
                }
                else
                {
                    for (int i = 1; i < subList.Length; i++)
                    {
                        if (i == 1)
                        {
                            subStr = subStr + "[e7c72f]" + subList[i] + "[-]";
                        }
                        else
                        {
                            subStr = subStr + "|" + "[e7c72f]" + subList[i] + "[-]";
                        }
                    }
                    return string.Format(str1, subStr.Split('|'));
                }

                
            }

            // The first two parts form the language key. An empty lookup result makes the method
            // return the code unchanged.
            string str = XmlModel.GetLanguage(list[0] + "_" + list[1]);

            if (str == string.Empty)
            {
                return code;
            }

            string listStr = string.Empty;
            for (int i = 2; i < list.Length; i++)
            {
                if (i == 2)
                {
                    listStr += list[i];
                }
                else
                {
                    listStr = listStr + "_" + list[i];
                }
            }

            string[] strList = listStr.Split('#');
            string endStr = string.Empty;

            for (int i = 0; i < strList.Length; i++)
            {
                if (i == 0)
                {
                    endStr = endStr + "[e7c72f]" + strList[i] + "[-]";
                }
                else 
                {
                    // '#' is put back between the wrapped arguments only so they can be split
                    // again below into the format array.
                    endStr = endStr + "#" +"[e7c72f]" + strList[i] + "[-]";
                }
            }

            return string.Format(str, endStr.Split('#'));
        }
        else
        {
            // With fewer than three parts, the whole code is the key, with the same fallback to
            // the raw code.
            string str = XmlModel.GetLanguage(code);

            if (str == string.Empty)
            {
                return code;
            }
            return str;
        }
    }
}
