/*
 * Reads one player's input through axis names built from a prefix, and moves that player through
 * avatar selection and play. FixedUpdate samples the axes and the action button into fields that
 * Pawn and CanvasPainter read. Update confirms the avatar on a fresh press and, for a spectator in
 * play, locks in the answer underfoot.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    static string _horizontal = "_Horizontal";
    static string _vertical = "_Vertical";
    static string _jump = "_Jump";

    public bool InputEnabled;
    public string InputPrefix;

    [System.NonSerialized]
    internal PlayerMatchState MatchState;
    [System.NonSerialized]
    internal Pawn ControlledPawn;
    [System.NonSerialized]
    internal string inputHorizontal;
    [System.NonSerialized]
    internal string inputJump;
    [System.NonSerialized]
    internal Vector2 inputVector;//x - horizontal, y - vertical
    [System.NonSerialized]
    internal string inputVertical;
    [System.NonSerialized]
    internal bool actionButtonDown;
    [System.NonSerialized]
    internal int Score;
    internal bool HasAnswer = false;

    public int PlayerIndex { get; internal set; }
    public AvatarPlace AvatarPlace { get; set; }
    public AnswerButton CurrentAnswer { get; internal set; }

    public bool HasInput()
    {
        if (MatchState == PlayerMatchState.WaitingForMatch)
            return false;
        return Input.GetAxis(inputHorizontal) != 0 || Input.GetAxis(inputVertical) != 0 || Input.GetButton(inputJump);
    }

    internal void updateMapping(string prefix)
    {
        InputPrefix = prefix;
        // With prefix "P1", the names become "P1_Horizontal", "P1_Vertical" and "P1_Jump"; Unity's
        // Input calls throw if these are not defined.
        inputHorizontal = InputPrefix + _horizontal;
        inputVertical = InputPrefix + _vertical;
        inputJump = InputPrefix + _jump;
    }

    void Awake()
    {
        updateMapping(InputPrefix);
    }

    void FixedUpdate()
    {
        inputVector.y = Input.GetAxis(inputVertical);
        inputVector.x = Input.GetAxis(inputHorizontal);
        actionButtonDown = Input.GetButton(inputJump);
    }

    void Update()
    {
        if (MatchState == PlayerMatchState.WaitingForMatch)
            return;

        if (ControlledPawn != null)
        {
            // GetButtonDown is true only on the press frame, so holding the button confirms once.
            // The pawn's character clip is read only when an AvatarPlace is set.
            if (MatchState == PlayerMatchState.SelectingAvatar && Input.GetButtonDown(inputJump) && !ControlledPawn.ReselectCooldown)
            {
                // Leaving the selecting state makes later presses, and HasInput, do nothing until
                // the state changes again.
                MatchState = PlayerMatchState.WaitingForMatch;
                if (AvatarPlace != null)
                {
                    AvatarPlace.ConfirmSource.clip = ControlledPawn.CurrentCharacter.ConfirmClip;
                    AvatarPlace.ConfirmSource.Play();
                }
                ControlledPawn.PawnInfo.SetReadyState();
            }

            if (MatchState == PlayerMatchState.Playing)
            {
                // HasAnswer stays set until the pawn leaves that button, which clears it in
                // AnswerButton.
                if (ControlledPawn.IsSpectator && actionButtonDown && CurrentAnswer != null)
                    HasAnswer = true;
            }
        }
    }
}
