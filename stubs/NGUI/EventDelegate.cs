// Stand-in for the NGUI toolkit: EventDelegate, a callback kept in the lists of buttons, toggles, inputs and tweens.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public bool oneShot;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>Adds the callback unless the list already holds it; a one-shot delegate is removed once it has run.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate d = list[i];
            if (d != null && d.mCallback == callback) return d;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    /// <summary>The callback becomes the list's only delegate.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate d = list[i];
            if (d != null && d.mCallback == callback)
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>Runs every delegate of the list in order. A callback may change the list while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate d = list[i];
            if (d == null)
            {
                list.RemoveAt(i);
                continue;
            }
            if (d.mCallback != null) d.mCallback();
            if (i >= list.Count) break;
            if (list[i] != d) continue;
            if (d.oneShot)
            {
                list.RemoveAt(i);
                continue;
            }
            i++;
        }
    }

    /// <summary>Runs the list with sender as its class's current (UIButton.current, UIToggle.current ...), then puts the previous one back.</summary>
    internal static void Execute<T>(List<EventDelegate> list, ref T current, T sender)
    {
        T prev = current;
        current = sender;
        Execute(list);
        current = prev;
    }
}
