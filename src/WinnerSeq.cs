/*
 * Shows the winner's avatar and score, and returns to the menu on expiry before the chain
 * continues. WinnnerPlayer, its pawn and its character must be set before BeginSequence.
 */
using UnityEngine;

public class WinnerSeq : EventSequence
{
    public AudioSource AudioSource;
    public WorldController WC;
    public SpriteRenderer WinnerSprite;
    public TextMesh TextMesh;

    [System.NonSerialized]
    internal PlayerController WinnnerPlayer;

    public override void BeginSequence()
    {
        base.BeginSequence();
        WinnerSprite.sprite = WinnnerPlayer.ControlledPawn.CurrentCharacter.Avatar;
        TextMesh.text = WinnnerPlayer.Score.ToString();
    }

    protected override void TimeExpired()
    {
        WC.ReturnToMenu();
        base.TimeExpired();
    }
}
