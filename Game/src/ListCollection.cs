using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The data of a list (an ArrayList) that tells its listeners when items are added, removed,
/// updated or cleared, so the lists bound to it (UIListContent, UIListLayout ...) refresh.
/// Sort, Reverse and the index setter change the order silently: set the collection as the
/// list's DataProvider again to show the new order.
/// </summary>
public class ListCollection : ArrayList
{
    public event DataChangeHandler OnAddItem;
    public event DataChangeHandler OnRemoveItem;
    public event DataChangeHandler OnUpdateItem;
    public event DataChangeHandler OnClearItem;

    public ListCollection()
    {
    }

    public ListCollection(ICollection c) : base(c)
    {
    }

    public override int Add(object value)
    {
        int index = base.Add(value);
        if (OnAddItem != null)
        {
            OnAddItem(value);
        }
        return index;
    }

    public override void AddRange(ICollection c)
    {
        foreach (object value in c)
        {
            Add(value);
        }
    }

    public override void Insert(int index, object value)
    {
        base.Insert(index, value);
        if (OnAddItem != null)
        {
            OnAddItem(value);
        }
    }

    public override void Remove(object obj)
    {
        int index = IndexOf(obj);
        if (index >= 0)
        {
            RemoveAt(index);
        }
    }

    public override void RemoveAt(int index)
    {
        object value = this[index];
        base.RemoveAt(index);
        if (OnRemoveItem != null)
        {
            OnRemoveItem(value);
        }
    }

    public override void Clear()
    {
        base.Clear();
        if (OnClearItem != null)
        {
            OnClearItem(null);
        }
    }

    /// <summary>
    /// Tells the lists that this item's fields changed, so its renderer draws it again.
    /// </summary>
    public void UpdateItem(object value)
    {
        if (OnUpdateItem != null)
        {
            OnUpdateItem(value);
        }
    }

    public void Sort(Comparison<object> comparison)
    {
        Sort(Comparer<object>.Create(comparison));
    }
}
