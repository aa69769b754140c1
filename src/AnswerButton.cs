/*
 * Tracks which answer trigger zone a player's pawn stands in. Entering sets this button as that
 * player's current answer. Leaving clears it, along with any locked-in answer.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource), typeof(BoxCollider2D))]
public class AnswerButton : MonoBehaviour
{
    public TextMesh Text;

    public WorldController WC;
    AudioSource clip;

    public bool IsValidAnswer { get; internal set; }

    // Use this for initialization
    void Awake()
    {
        clip = GetComponent<AudioSource>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Pawn pawn = other.gameObject.GetComponent<Pawn>();
        if (pawn == null)
            return;
        pawn.PlayerController.CurrentAnswer = this;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Pawn pawn = other.gameObject.GetComponent<Pawn>();
        if (pawn == null)
            return;
        // The identity check covers a pawn that entered a neighbouring button before leaving this
        // one, so the newer selection is not wiped.
        if (pawn.PlayerController.CurrentAnswer == this)
        {
            pawn.PlayerController.CurrentAnswer = null;
            pawn.PlayerController.HasAnswer = false;
        }
    }
}
