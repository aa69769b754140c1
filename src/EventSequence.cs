/*
 * Base for timed steps chained into a sequence. BeginSequence records a real-time start and may
 * activate the object, and Update expires the step after Duration seconds. Expiry hides the object
 * and begins the Continuation. ResetSequence clears the whole chain so it can run again; an
 * expired step ignores BeginSequence until it is reset.
 */
using UnityEngine;

public class EventSequence : MonoBehaviour
{
    public EventSequence Continuation;
    public float Duration;
    public bool SolveActive = true;

    protected bool expired;
    protected float startTime;

    public virtual void BeginSequence()
    {
        if (expired)
            return;
        Debug.LogWarning("Start Sequence " + name, gameObject);
        startTime = Time.realtimeSinceStartup;
        if (SolveActive)
            gameObject.SetActive(true);
    }

    public bool IsRunning()
    {
        return startTime > 0 && !expired;
    }

    internal virtual void ResetSequence()
    {
        expired = false;
        startTime = 0;
        if (Continuation != null)
            Continuation.ResetSequence();
    }

    protected virtual void TimeExpired()
    {
        expired = true;
        startTime = 0;
        if (SolveActive)
            gameObject.SetActive(false);
        if (Continuation != null)
            Continuation.BeginSequence();
    }

    protected virtual void Update()
    {
        if (!expired && startTime > 0 && Time.realtimeSinceStartup >= startTime + Duration)
        {
            TimeExpired();
        }
    }
}
