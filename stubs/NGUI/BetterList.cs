// Stand-in for the NGUI toolkit: BetterList<T>, a growable list with a public size.
using System.Collections.Generic;

public class BetterList<T>
{
    List<T> mItems = new List<T>();

    public int size { get { return mItems.Count; } }

    public T this[int i]
    {
        get { return mItems[i]; }
        set { mItems[i] = value; }
    }

    public void Add(T item)
    {
        mItems.Add(item);
    }

    public void Clear()
    {
        mItems.Clear();
    }
}
