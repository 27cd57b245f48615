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
    private class TimerHandler
    {
        public VoidEventHandler handler;
        public float interval;
        // Ticks left; -1 ticks until removed
        public int count;
        public float time;
        public bool removed;
    }

    private class DelayHandler
    {
        public VoidEventHandler handler;
        public EventHandler dataHandler;
        public object data;
        public float time;
        public bool removed;
    }

    private static UpdateManager mInstance;

    private List<TimerHandler> mTimers;
    private List<DelayHandler> mDelays;
    private List<Action<float>> mUpdates;
    // Calls for the next frame; filled from any thread, so guarded by its own lock
    private List<DelayHandler> mNextFrame;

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
        mDelays = new List<DelayHandler>();
        mUpdates = new List<Action<float>>();
        mNextFrame = new List<DelayHandler>();
    }

    /// <summary>
    /// Calls handler every interval seconds, timer times (-1: until RemoveTimerHandler). The same
    /// handler added twice ticks twice.
    /// </summary>
    public void AddTimerHandler(VoidEventHandler handler, float interval = 1f, int timer = -1)
    {
        TimerHandler item = new TimerHandler();
        item.handler = handler;
        item.interval = interval;
        item.count = timer;
        mTimers.Add(item);
    }

    public void RemoveTimerHandler(VoidEventHandler handler)
    {
        for (int i = mTimers.Count - 1; i >= 0; i--)
        {
            if (mTimers[i].handler == handler)
            {
                mTimers[i].removed = true;
                mTimers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Calls handler once, delay seconds from now (with no delay: in the next Update).
    /// </summary>
    public void DelayCall(VoidEventHandler handler, float delay = 0f)
    {
        DelayHandler call = new DelayHandler();
        call.handler = handler;
        call.time = delay;
        mDelays.Add(call);
    }

    /// <summary>
    /// Calls handler(data) once, delay seconds from now.
    /// </summary>
    public void DelayCall(EventHandler handler, float delay, object data = null)
    {
        DelayHandler call = new DelayHandler();
        call.dataHandler = handler;
        call.data = data;
        call.time = delay;
        mDelays.Add(call);
    }

    public void RemoveDelayCall(VoidEventHandler handler)
    {
        for (int i = mDelays.Count - 1; i >= 0; i--)
        {
            if (mDelays[i].handler == handler)
            {
                mDelays[i].removed = true;
                mDelays.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Calls handler(data) in the next Update, on the main thread; safe to call from any thread.
    /// </summary>
    public void DelayCallNextFrame(EventHandler handler, object data = null)
    {
        DelayHandler call = new DelayHandler();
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

        DelayHandler[] nextFrame;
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

        TimerHandler[] timers = mTimers.ToArray();
        for (int i = 0; i < timers.Length; i++)
        {
            TimerHandler timer = timers[i];
            if (timer.removed)
            {
                continue;
            }
            timer.time += deltaTime;
            if (timer.time >= timer.interval)
            {
                timer.time -= timer.interval;
                if (timer.count > 0)
                {
                    timer.count--;
                    if (timer.count == 0)
                    {
                        timer.removed = true;
                        mTimers.Remove(timer);
                    }
                }
                timer.handler();
            }
        }

        DelayHandler[] delays = mDelays.ToArray();
        for (int i = 0; i < delays.Length; i++)
        {
            DelayHandler call = delays[i];
            if (call.removed)
            {
                continue;
            }
            call.time -= deltaTime;
            if (call.time <= 0)
            {
                call.removed = true;
                mDelays.Remove(call);
                if (call.handler != null)
                {
                    call.handler();
                }
                else
                {
                    call.dataHandler(call.data);
                }
            }
        }
    }
}
