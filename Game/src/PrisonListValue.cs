/*
 * Protobuf prison list types: a reply wrapper, a list holding buff entries and prison heroes, and
 * a helper turning a sort type into localized text. GetBuffByID scans the buffs for the first
 * matching id and returns its scaled value. SortAndGetPrisonHero refills one reused list from data
 * and sorts it descending by the field the sort type picks, breaking ties by ascending hero_id.
 * CFormatPrisonSort builds a language key from the enum's integer value and looks it up through
 * XmlModel.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

[ProtoContract]
public class PresultPrisonListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public PrisonListValue data;
}

[ProtoContract]
public class PrisonListValue
{
    [ProtoMember(1)]
    public PrisonBuffValue[] bufflist;
    [ProtoMember(2)]
    public PrisonValue[] data;

    public float GetBuffByID(int id)
    {
        // bufflist must not be null; the first entry with a matching id wins, and no match returns
        // 0f.
        foreach (var buff in bufflist)
        {
            if (id == buff.buffid)
            {
                return buff.FormatValue;
            }
        }

        return 0f;
    }


    /// <summary>
    /// One list per instance reused by every call, so a later call re-sorts the list an earlier
    /// caller still holds.
    /// </summary>
    private List<PrisonValue> mPrisonList;

    public List<PrisonValue> SortAndGetPrisonHero(EPrisonSortType type)
    {
        if (mPrisonList == null)
        {
            mPrisonList = new List<PrisonValue>();
        }

        mPrisonList.Clear();
        // data must not be null; the list is cleared first so repeated calls don't duplicate
        // entries.
        foreach (PrisonValue dValue in this.data)
        {
            mPrisonList.Add(dValue);
        }

        mPrisonList.Sort(
                delegate (PrisonValue left, PrisonValue right)
                {
                    // Quality compares star, StarQuality compares quality, Star compares star_num,
                    // Power compares power and Level compares hero_lv.
                    switch (type)
                    {
                        case EPrisonSortType.Quality:
                            if (left.star != right.star)
                            {
                                // Negating CompareTo gives descending order, so star 5 comes
                                // before star 3.
                                return -left.star.CompareTo(right.star);
                            }
                            break;
                        case EPrisonSortType.StarQuality:
                            if (left.quality != right.quality)
                            {
                                return -left.quality.CompareTo(right.quality);
                            }
                            break;
                        case EPrisonSortType.Star:
                            if (left.star_num != right.star_num)
                            {
                                return -left.star_num.CompareTo(right.star_num);
                            }
                            break;
                        case EPrisonSortType.Power:
                            if (left.power != right.power)
                            {
                                return -left.power.CompareTo(right.power);
                            }
                            break;
                        case EPrisonSortType.Level:
                            if (left.hero_lv != right.hero_lv)
                            {
                                return -left.hero_lv.CompareTo(right.hero_lv);
                            }
                            break;
                    }

                    // Ties, and any sort type not listed above, fall back to ascending hero_id.
                    return left.hero_id.CompareTo(right.hero_id);
                });

        return mPrisonList;
    }
}

public class CFormatPrisonSort
{
    const string SortTypeXml = "warhall_hero_sort{0}"; //warhall_hero_sort0

    public static string GetName(EPrisonSortType type)
    {
        // A type with value 2 yields the key "warhall_hero_sort2".
        string xmlKey = string.Format(SortTypeXml, (int)type);
        var Content = XmlModel.GetLanguage(xmlKey);
        // A missing language entry gives an empty string rather than null.
        return Content != null ? Content : string.Empty;
    }

}
