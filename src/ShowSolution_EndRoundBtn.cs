/*
 * Clears all inputs and shows the current answer. On expiry it starts a new round before the chain
 * continues.
 */
using UnityEngine;

public class ShowSolution_EndRoundBtn : EventSequence
{
    public WorldController WC;
    public TextMesh Text;

    public override void BeginSequence()
    {
        WC.ResetAllInputs();

        Text.text = WC.GetCurrentAnswer();
        base.BeginSequence();
    }

    protected override void TimeExpired()
    {
        WC.NewRound();

        base.TimeExpired();
    }
}
