/*
 * Shows the whole seconds left in its step, rounded up. It plays the warning sound once, when the
 * count first reaches WaitUntil or below. ForceZeroEnd stops the sound and marks the step expired
 * without hiding it or starting its continuation.
 */
using UnityEngine;

public class SnakeCount : EventSequence
{
    public AudioSource Remaining10Seconds;
    public TextMesh Text;
    public int WaitUntil;
    public WorldController WC;
    private bool called;

    public override void BeginSequence()
    {
        base.BeginSequence();
    }

    internal void ForceZeroEnd()
    {
        Remaining10Seconds.Stop();
        startTime = 0;
        expired = true;
        Text.text = string.Empty;
    }

    internal override void ResetSequence()
    {
        Text.text = string.Empty;
        called = false;
        base.ResetSequence();
    }

    protected override void Update()
    {
        if (!expired && startTime > 0f)
        {
            // With Duration 30 and 12.3 s elapsed, 17.7 rounds up to 18.
            var remaining = Mathf.CeilToInt(startTime + Duration - Time.realtimeSinceStartup);
            Text.text = remaining >= 0 ? remaining.ToString() : string.Empty;
            if (!called && remaining <= WaitUntil)
            {
                called = true;
                Remaining10Seconds.Play();
            }
        }

        base.Update();
    }
}
