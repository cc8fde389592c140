using System;
using UnityEngine;

/// <summary>
/// One-shot timer living on a GameObject; TimerDispatcher.Tick advances it. AddTimer puts a new
/// component on the object on every call, so several timers can run side by side. A timer that
/// has fired or been stopped removes its component; a timer also dies with its object.
/// </summary>
public class TimerBehaviour : MonoBehaviour
{
    private float duration;
    private float elapsed;
    private bool running;
    private Action<float> onTick;
    private Action onDone;

    public static TimerBehaviour AddTimer(GameObject go)
    {
        return go.AddComponent<TimerBehaviour>();
    }

    /// <summary>
    /// Calls onDone once after <paramref name="seconds"/> of fixed steps (0 or less: on the next
    /// step). onTick, when given, gets the seconds left after every step. Restarting a running
    /// timer drops its earlier callbacks.
    /// </summary>
    public void StartTimer(float seconds, Action<float> onTick, Action onDone)
    {
        duration = seconds;
        elapsed = 0;
        this.onTick = onTick;
        this.onDone = onDone;
        running = true;
        TimerDispatcher.Register(this);
    }

    /// <summary>
    /// Stops the timer without calling onDone. With destroy true the component is removed as well.
    /// </summary>
    public void StopTimer(bool destroy)
    {
        running = false;
        onTick = null;
        onDone = null;
        TimerDispatcher.Unregister(this);
        if (destroy)
            Destroy(this);
    }

    internal void Advance(float step)
    {
        if (!running)
            return;
        elapsed += step;
        float left = Mathf.Max(0, duration - elapsed);
        if (onTick != null)
            onTick(left);
        if (!running || elapsed < duration)
            return;

        Action done = onDone;
        running = false;
        onTick = null;
        onDone = null;
        TimerDispatcher.Unregister(this);
        Destroy(this);
        if (done != null)
            done();
    }

    private void OnDestroy()
    {
        running = false;
        TimerDispatcher.Unregister(this);
    }
}
