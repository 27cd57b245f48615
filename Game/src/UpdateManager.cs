using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-frame work of the game, driven by Index.Update once a frame: timers that tick every
/// interval seconds, calls delayed by some seconds, calls handed over to the next frame (also
/// from other threads), and handlers called every frame with the frame's delta time.
/// Handlers may add or remove handlers while they run.
/// </summary>
public class UpdateManager
{
    /// <summary>
    /// A timer or a delayed call: it fires each time interval seconds have passed, count times
    /// (-1: until removed); a delayed call is a timer that fires once.
    /// </summary>
    private class TimerHandler
    {
        public VoidEventHandler handler;
        // Called with data instead of handler when handler is null
        public EventHandler dataHandler;
        public object data;
        public float interval;
        // Ticks left; -1 ticks until removed
        public int count;
        public float time;
        public bool removed;
    }

    private static UpdateManager mInstance;

    private List<TimerHandler> mTimers;
    private List<TimerHandler> mDelays;
    private List<Action<float>> mUpdates;
    // Calls for the next frame; filled from any thread, so guarded by its own lock
    private List<TimerHandler> mNextFrame;

    public static UpdateManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new UpdateManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Drops every handler; the next GetInstance starts empty.
    /// </summary>
    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            mInstance.mTimers.Clear();
            mInstance.mDelays.Clear();
            mInstance.mUpdates.Clear();
            lock (mInstance.mNextFrame)
            {
                mInstance.mNextFrame.Clear();
            }
            mInstance = null;
        }
    }

    public UpdateManager()
    {
        mTimers = new List<TimerHandler>();
        mDelays = new List<TimerHandler>();
        mUpdates = new List<Action<float>>();
        mNextFrame = new List<TimerHandler>();
    }

    /// <summary>
    /// Calls handler every interval seconds, timer times (-1: until RemoveTimerHandler). The same
    /// handler added twice ticks twice.
    /// </summary>
    public void AddTimerHandler(VoidEventHandler handler, float interval = 1f, int timer = -1)
    {
        Add(mTimers, interval, timer).handler = handler;
    }

    public void RemoveTimerHandler(VoidEventHandler handler)
    {
        Remove(mTimers, handler);
    }

    /// <summary>
    /// Calls handler once, delay seconds from now (with no delay: in the next Update).
    /// </summary>
    public void DelayCall(VoidEventHandler handler, float delay = 0f)
    {
        Add(mDelays, delay, 1).handler = handler;
    }

    /// <summary>
    /// Calls handler(data) once, delay seconds from now.
    /// </summary>
    public void DelayCall(EventHandler handler, float delay, object data = null)
    {
        TimerHandler call = Add(mDelays, delay, 1);
        call.dataHandler = handler;
        call.data = data;
    }

    public void RemoveDelayCall(VoidEventHandler handler)
    {
        Remove(mDelays, handler);
    }

    /// <summary>
    /// Calls handler(data) in the next Update, on the main thread; safe to call from any thread.
    /// </summary>
    public void DelayCallNextFrame(EventHandler handler, object data = null)
    {
        TimerHandler call = new TimerHandler();
        call.dataHandler = handler;
        call.data = data;
        lock (mNextFrame)
        {
            mNextFrame.Add(call);
        }
    }

    /// <summary>
    /// Calls handler with the frame's delta time every frame until RemoveUpdateHandler.
    /// </summary>
    public void AddUpdateHandler(Action<float> handler)
    {
        mUpdates.Add(handler);
    }

    public void RemoveUpdateHandler(Action<float> handler)
    {
        mUpdates.Remove(handler);
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;

        TimerHandler[] nextFrame;
        lock (mNextFrame)
        {
            nextFrame = mNextFrame.ToArray();
            mNextFrame.Clear();
        }
        for (int i = 0; i < nextFrame.Length; i++)
        {
            nextFrame[i].dataHandler(nextFrame[i].data);
        }

        Action<float>[] updates = mUpdates.ToArray();
        for (int i = 0; i < updates.Length; i++)
        {
            // A handler removed by an earlier one this frame is not called
            if (mUpdates.Contains(updates[i]))
            {
                updates[i](deltaTime);
            }
        }

        Tick(mTimers, deltaTime);
        Tick(mDelays, deltaTime);
    }

    private static TimerHandler Add(List<TimerHandler> list, float interval, int count)
    {
        TimerHandler item = new TimerHandler();
        item.interval = interval;
        item.count = count;
        list.Add(item);
        return item;
    }

    private static void Remove(List<TimerHandler> list, VoidEventHandler handler)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].handler == handler)
            {
                list[i].removed = true;
                list.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Advances the items by deltaTime and calls those whose interval has passed; an item that
    /// has no ticks left is removed before it is called.
    /// </summary>
    private static void Tick(List<TimerHandler> list, float deltaTime)
    {
        TimerHandler[] items = list.ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            TimerHandler item = items[i];
            if (item.removed)
            {
                continue;
            }
            item.time += deltaTime;
            if (item.time >= item.interval)
            {
                item.time -= item.interval;
                if (item.count > 0)
                {
                    item.count--;
                    if (item.count == 0)
                    {
                        item.removed = true;
                        list.Remove(item);
                    }
                }
                if (item.handler != null)
                {
                    item.handler();
                }
                else
                {
                    item.dataHandler(item.data);
                }
            }
        }
    }
}
