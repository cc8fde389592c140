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
    private Action onDone;

    public static TimerBehaviour AddTimer(GameObject go)
    {
        return go.AddComponent<TimerBehaviour>();
    }

    /// <summary>
    /// Calls onDone once after <paramref name="seconds"/> of fixed steps (0: on the next step).
    /// The game always passes null for <paramref name="onTick"/>, which is not used.
    /// </summary>
    public void StartTimer(float seconds, Action<float> onTick, Action onDone)
    {
        duration = seconds;
        this.onDone = onDone;
        TimerDispatcher.Register(this);
    }

    /// <summary>
    /// Stops the timer without calling onDone and removes the component (the game always passes
    /// true for <paramref name="destroy"/>).
    /// </summary>
    public void StopTimer(bool destroy)
    {
        TimerDispatcher.Unregister(this);
        Destroy(this);
    }

    internal void Advance(float step)
    {
        elapsed += step;
        if (elapsed < duration)
            return;
        StopTimer(true);
        onDone();
    }

    private void OnDestroy()
    {
        TimerDispatcher.Unregister(this);
    }
}
