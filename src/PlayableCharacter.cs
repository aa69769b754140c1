/*
 * Asset pairing a character's avatar sprite with the sound played when it is confirmed.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlayableCharacter : ScriptableObject
{
    public AudioClip ConfirmClip;
    public Sprite Avatar;
}
