/*
 * Orders chest entries (AllUserBoxValue) for sorting. ChestValueComparer holds the rules, and
 * ChestComparer adapts them to the non-generic IComparer by casting both objects and delegating.
 * Entries with ctype 1 sort ahead of ctype 0. When ctype does not decide, ids at or above 41000001
 * come ahead of lower ids. Two entries on the same side of that bound are ordered by descending
 * quality, read from XmlGuildBox or XmlBigBoxOpen. Each comparer is created on first access to
 * Instance and then reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestValueComparer : IComparer<AllUserBoxValue>
{
    private static ChestValueComparer mInstance;

    public static ChestValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ChestValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Returns a negative value when valueA should come first. ctype 1 against ctype 0 always gives
    /// -1, and the reverse gives 1, whatever the ids.
    /// </summary>
    public int Compare(AllUserBoxValue valueA, AllUserBoxValue valueB)
    {
        int result = 0;

        // A lower id against a higher one: unless ctype puts A first, the result is 1, so A goes
        // after B.
        if (valueA.item_id < 41000001 && valueB.item_id >= 41000001)
        {
            if(valueA.ctype == 1 && valueB.ctype == 0){
                result = -1;
            }
            if(valueA.ctype == 0 && valueB.ctype == 1){
                result = 1;
            }
            if(result == 0){
                result = 1;
            }
        }
        else if (valueA.item_id < 41000001 && valueB.item_id < 41000001)
        {
            XmlGuildBox boxA = XmlModel.Get<XmlGuildBox>(valueA.item_id);
            XmlGuildBox boxB = XmlModel.Get<XmlGuildBox>(valueB.item_id);
            if(valueA.ctype == 1 && valueB.ctype == 0){
                result = -1;
            }else if(valueA.ctype == 0 && valueB.ctype == 1){
                result = 1;
            }

            if (result == 0)
            {
                // The arguments are reversed for descending order: quality 3 for A and 5 for B
                // gives 5.CompareTo(3) = 1, so A sorts after B.
                result = boxB.quality_id.CompareTo(boxA.quality_id);
            }
        }
        else if (valueA.item_id >= 41000001 && valueB.item_id < 41000001)
        {
            if(valueA.ctype == 1 && valueB.ctype == 0){
                result = -1;
            }else if(valueA.ctype == 0 && valueB.ctype == 1){
                result = 1;
            }

            if (result == 0)
            {
                // Mirror of the first branch: the higher id comes first when ctype does not
                // decide.
                result = -1;
            }
        }
        else if (valueA.item_id >= 41000001 && valueB.item_id >= 41000001)
        {
            XmlBigBoxOpen dboxA = XmlModel.Get<XmlBigBoxOpen>(valueA.item_id);
            XmlBigBoxOpen dboxB = XmlModel.Get<XmlBigBoxOpen>(valueB.item_id);
            if(valueA.ctype == 1 && valueB.ctype == 0){
                result = -1;
            }else if(valueA.ctype == 0 && valueB.ctype == 1){
                result = 1;
            }

            if (result == 0)
            {
                result = dboxB.bquality_id.CompareTo(dboxA.bquality_id);
            }
        }

        return result;
    }
}

public class ChestComparer : IComparer
{
    private static ChestComparer mInstance;

    public static ChestComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ChestComparer();
            }
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        // as yields null for objects that are not AllUserBoxValue, and those values are passed on
        // unchanged.
        AllUserBoxValue valueA = objA as AllUserBoxValue;
        AllUserBoxValue valueB = objB as AllUserBoxValue;
        return ChestValueComparer.Instance.Compare(valueA, valueB);
    }
}
