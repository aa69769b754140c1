/*
 * Shows the drawing pawn, then counts WaitDelay seconds on the snake's text, displaying the total
 * still to go. It then starts the timed step, plays its sound and counts DurationToCallMethod down
 * to 1. Update begins play once, DurationToCallMethod seconds after that start.
 */
using System.Collections;
using UnityEngine;

public class CountDown : EventSequence
{
    public int DurationToCallMethod;
    public WorldController WC;
    private bool called;

    public float WaitDelay;
    public SnakeCount Snake;
    internal override void ResetSequence()
    {
        called = false;
        base.ResetSequence();
    }

    IEnumerator lateStart()
    {
        float remaining = WaitDelay;
        // With WaitDelay 3 and DurationToCallMethod 5, the text reads 8, 7, 6, 5, then 5, 4, 3, 2,
        // 1.
        Snake.Text.text = (remaining + DurationToCallMethod).ToString();
        while (remaining > 0f)
        {
            yield return new WaitForSeconds(1.0f);
            --remaining;
            Snake.Text.text = (remaining + DurationToCallMethod).ToString();
        }
        base.BeginSequence();
        GetComponent<AudioSource>().Play();

        remaining = DurationToCallMethod;
        Snake.Text.text = remaining.ToString();
        while (remaining > 1f)
        {
            yield return new WaitForSeconds(1.0f);
            --remaining;
            Snake.Text.text = remaining.ToString();
        }
    }

    public override void BeginSequence()
    {
        WC.DisplayDrawingPawn();

        if (SolveActive)
            gameObject.SetActive(true);

        // event must come after pawn were set
        StartCoroutine(lateStart());
    }

    protected override void Update()
    {
        // startTime stays 0 until the coroutine calls base.BeginSequence, so the wait phase does
        // not count here.
        if (!called && !expired && startTime > 0 && Time.realtimeSinceStartup >= startTime + DurationToCallMethod)
        {
            called = true;
            WC.BeginPlayGame();
        }

        base.Update();
    }
}
