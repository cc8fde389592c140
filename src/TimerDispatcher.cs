using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives every running TimerBehaviour by one fixed step per Tick. GameMainManager.FixedUpdate
/// calls Tick, so timers follow the physics step (0.02 s) whatever the frame rate.
/// </summary>
public static class TimerDispatcher
{
    // A host that resets static state for a fresh game leaves this null; the property makes it again.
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
        Timers.Add(timer);
    }

    internal static void Unregister(TimerBehaviour timer)
    {
        Timers.Remove(timer);
    }

    public static void Tick()
    {
        // A copy, because a finishing timer removes itself and its callback may start or stop others.
        // A timer destroyed on an object that never woke got no OnDestroy, so it is dropped here.
        foreach (TimerBehaviour timer in Timers.ToArray())
        {
            if (timer == null)
                Timers.Remove(timer);
            else if (Timers.Contains(timer))
                timer.Advance(Time.fixedDeltaTime);
        }
    }
}
