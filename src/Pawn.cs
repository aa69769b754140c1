/*
 * Pushes a player's body by physics force from its controller's input, and shows the chosen
 * character's sprite and running animation. It also stops spectator pawns from colliding with
 * players and canvas borders. FixedUpdate reads the controller's inputVector each physics step, so
 * the pawn moves only while a controller is assigned with input enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer))]
public class Pawn : MonoBehaviour
{
    [System.NonSerialized]
    public PlayableCharacter CurrentCharacter;

    public float forceMultipl = 5f;
    public float SqrMagnitude = .01f;

    public bool IsSpectator;

    private Animator anim;
    Collider2D colliderComp;
    private Rigidbody2D rgb;

    [System.NonSerialized]
    public bool ReselectCooldown;
    private SpriteRenderer spRenderer;
    public PawnInfo PawnInfo;
    public PawnResponseInfo PawnResponse;
    public PlayerController PlayerController;

    public void EnableRigid(bool simulated)
    {
        rgb.simulated = simulated;
    }

    public void UpdateCharacter(PlayableCharacter character)
    {
        CurrentCharacter = character;
        if (spRenderer != null && character != null)
            spRenderer.sprite = CurrentCharacter.Avatar;
    }

    void Awake()
    {
        rgb = GetComponent<Rigidbody2D>();
        colliderComp = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();
        spRenderer = GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        if (this.PlayerController == null || !this.PlayerController.InputEnabled)
            return;

        // Clamping keeps diagonal input at length 1, so (1,1) pushes with the same force as (1,0)
        // rather than about 1.41 times.
        var input = Vector2.ClampMagnitude(this.PlayerController.inputVector, 1f);
        // Input under the dead zone (sqrMagnitude below 0.01 by default, a length below 0.1) stops
        // the running animation instead of pushing.
        if (input.sqrMagnitude >= SqrMagnitude)
        {
            rgb.AddForce(input * forceMultipl);
            if (anim != null && !anim.GetBool("IsRunning"))
                anim.SetBool("IsRunning", true);

            // Purely vertical input, with an x of 0, turns the sprite back to unflipped.
            spRenderer.flipX = input.x < 0;

            if (PawnInfo != null)
                PawnInfo.UpdateLocalPositionFlip(spRenderer.flipX);
        }
        else if (anim != null && anim.GetBool("IsRunning"))
            anim.SetBool("IsRunning", false);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // After the first contact the pair is ignored, so spectators pass through canvas borders
        // from then on.
        if (IsSpectator && collision.gameObject.tag == "canvasBorder")
        {
            Physics2D.IgnoreCollision(collision.collider, colliderComp);
            return;
        }

        var other = collision.gameObject.GetComponent<Pawn>();
        // A player and a spectator stop colliding after first contact; two spectators still
        // collide.
        if (!IsSpectator && other != null && other.IsSpectator)
        {
            Physics2D.IgnoreCollision(collision.collider, colliderComp);
            return;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
    }

    void Start()
    {
        // This applies a character that was assigned before Awake cached the renderer, when
        // UpdateCharacter could only store it.
        if (spRenderer != null && CurrentCharacter != null)
            spRenderer.sprite = CurrentCharacter.Avatar;
    }
}
