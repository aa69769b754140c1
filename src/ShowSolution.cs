/*
 * Shows the world controller's current answer text when its timed step begins.
 */
using UnityEngine;

public class ShowSolution : EventSequence
{
	public WorldController WC;
    public TextMesh Text;

    public override void BeginSequence()
    {
        Text.text = WC.GetCurrentAnswer();
        base.BeginSequence();
    }
}
