/*
 * Periodic callback timer driven by a caller that passes the current time to exec each frame;
 * nothing fires until Start is called.
 */
using System;
using UnityEngine;

public class Timer
{
    public int currentCount;
    public float delay;
    private float lastTime;
    private Action<Timer> mCallback;
    private bool mStart;
    public int repeatCount;

    public Timer(float delaySeconds, Action<Timer> callback, int repeatCount = -1)
    {
        this.delay = delaySeconds;
        this.mCallback = callback;
        this.repeatCount = repeatCount;
        this.lastTime = Time.time;
    }

    public void exec(float time)
    {
        if (this.mStart && ((time - this.lastTime) > this.delay))
        {
            if (this.mCallback != null)
            {
                this.mCallback(this);
            }
            this.lastTime = time;
            this.currentCount++;
            // A repeatCount of 0 or less, -1 by default, repeats forever; e.g. delay 1 and
            // repeatCount 3 fires three times, then stops.
            if ((this.repeatCount > 0) && (this.currentCount >= this.repeatCount))
            {
                this.mStart = false;
            }
        }
    }

    public void Start()
    {
        this.mStart = true;
    }

    public void Stop()
    {
        this.mStart = false;
    }
}
