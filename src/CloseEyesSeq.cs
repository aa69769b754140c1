/*
 * A timed sequence step that adds nothing to the base behaviour.
 */
using UnityEngine;

public class CloseEyesSeq : EventSequence
{
}
