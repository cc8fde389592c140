using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives every running TimerBehaviour by one fixed step per Tick. GameMainManager.FixedUpdate
/// calls Tick, so timers follow the physics step (0.02 s) whatever the frame rate.
/// </summary>
public static class TimerDispatcher
{
    // Not readonly, so a host that resets static state for a fresh game can replace it.
    private static List<TimerBehaviour> timers = new List<TimerBehaviour>();

    private static List<TimerBehaviour> Timers
    {
        get
        {
            if (timers == null)
                timers = new List<TimerBehaviour>();
            return timers;
        }
    }

    internal static void Register(TimerBehaviour timer)
    {
        if (!Timers.Contains(timer))
            Timers.Add(timer);
    }

    internal static void Unregister(TimerBehaviour timer)
    {
        Timers.Remove(timer);
    }

    public static void Tick()
    {
        float step = Time.fixedDeltaTime > 0 ? Time.fixedDeltaTime : 0.02f;
        // A copy, because a finishing timer removes itself and its callback may start others.
        TimerBehaviour[] now = Timers.ToArray();
        for (int i = 0; i < now.Length; i++)
        {
            TimerBehaviour timer = now[i];
            if (timer == null)
            {
                // Destroyed without OnDestroy (e.g. the whole scene was cleared).
                Timers.Remove(timer);
                continue;
            }
            timer.Advance(step);
        }
    }
}
