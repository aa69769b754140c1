/*
 * Runs a local multiplayer draw-and-guess game as a state machine that Update advances each frame.
 * Awake builds eight input controllers. Update then moves through the intro, joining and avatar
 * selection, a camera move, a pre-game sequence and play. SetCameraTransferDone, BeginPlayGame,
 * DisplayDrawingPawn and NewRound are not called inside this class, and they move the round along
 * from outside. Each round, initRound picks a question and one drawing player and spreads the
 * other pawns over random starts. SetResponse scores the answers, and endRound either starts the
 * winner sequence or continues to the next round.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Values 0 to 6 form the main flow; Controls and the tutorial states are numbered from 1024.
/// Results has a case in Update but does nothing there.
/// </summary>
public enum GameState
{
    Intro = 0,
    Init = 1,
    WaitForStart = 2,
    MovingToCanvas = 3,
    PreGame = 4,
    Playing = 5,
    Results = 6,
    Controls = 1024,

    Tut1=1025,
    Tut2= 1026,
    Tut3=1027,
    Tut4=1028,
    Tut5=1029,
    Tut6=1030,
    Tut7=1031


}


/// <summary>
/// During joining, every joined controller must reach WaitingForMatch before the game starts.
/// During play, SetResponse and ResetAllInputs set WaitingForMatch to take a player out of the
/// round.
/// </summary>
public enum PlayerMatchState
{
    Unknown = 0,
    SelectingAvatar = 1,
    WaitingForMatch = 2,
    Playing = 3,
}
public class WorldController : MonoBehaviour
{

    /// <summary>
    /// Every controller Awake creates, whether or not it has joined; WaitForStart polls all of them
    /// for join input.
    /// </summary>
    List<PlayerController> aviableControllers;
    /// <summary>
    /// Characters nobody holds yet. Init refills it from AviableCharacters, and rerolling returns
    /// the old character to it.
    /// </summary>
    List<PlayableCharacter> aviableCharacters;
    /// <summary>
    /// Joined controllers in join order, capped at four. A controller's position here equals its
    /// PlayerIndex and picks its AviableCharacterSlots entry.
    /// </summary>
    List<PlayerController> currentControllers;

    public AnswerButton[] AnswerButtons;
    public PlayableCharacter[] AviableCharacters;
    public AvatarPlace[] AviableCharacterSlots;
    public Question[] AviableQuestions;
    public Transform[] aviableStarts;
    public GameState CurrentState;
    /// <summary>
    /// endRound ends the game once any joined controller's Score is at or above this value. With
    /// the default of 5, the fifth correct answer wins.
    /// </summary>
    public int TargetScore = 5;
    /// <summary>
    /// Holds whichever pawn the drawer is not using. After DisplayDrawingPawn it holds the drawer's
    /// regular pawn, kept inactive until ResetAllInputs swaps it back.
    /// </summary>
    public Pawn DrawingPawn;
    public TextMesh Infotext;
    public Pawn PawnSpectatorPrefab;
    public SnakeCount SnakeCount;

    public AudioSource GameAudio;
    public AudioClip ConfirmClip;
    public Animator SoundAnimator;
    public Camera StartCamera;
    public WinnerSeq winSeq;

    public EventSequence MainGameSequence;

    /// <summary>
    /// Chosen in initRound, never the same controller twice in a row; the drawer never answers, so
    /// SetResponse's end check skips it.
    /// </summary>
    private PlayerController currentDrawing;


    private Question currentQuestion;
    /// <summary>
    /// StartGame sets this and initRound clears it, so MovingToCanvas sets up the first round once
    /// rather than every frame.
    /// </summary>
    private bool newRoundStarted;
    public CanvasPainter Painter;
    public GameObject IntroScreen;
    public GameObject[] TutScreen;
    public GameObject ControlsScreen;
    /// <summary>
    /// Keeps the Intro case from opening the screen and starting HideIntro again on later frames.
    /// </summary>
    private bool introRun;

    public void SetCameraTransferDone()
    {
        CurrentState = GameState.PreGame;
    }

    /// <summary>
    /// Needs initRound to have run, since it reads currentDrawing and currentQuestion. Every joined
    /// player gets input and physics, and the painter follows the drawer's current pawn.
    /// </summary>
    internal void BeginPlayGame()
    {
        CurrentState = GameState.Playing;

        if (!GameAudio.isPlaying)
        {
            GameAudio.Play();
        }

        foreach (PlayerController ctrl in currentControllers)
        {
            ctrl.MatchState = PlayerMatchState.Playing;
            ctrl.InputEnabled = true;
            ctrl.ControlledPawn.EnableRigid(true);
        }
        Painter.PaintingPawn = currentDrawing.ControlledPawn;
        //set answers

        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            AnswerButton ab = AnswerButtons[i];
            // Button i shows the i-th entry of the question's shuffled order. Only the button
            // whose index equals drawedQuestion is valid; for example, drawedQuestion 2 makes only
            // AnswerButtons[2] correct.
            ab.Text.text = currentQuestion.GetOrdered(i);
            ab.IsValidAnswer = currentQuestion.drawedQuestion == i;
        }
        // Reset comes first so the countdown restarts from its beginning each round instead of
        // continuing the last one.
        SnakeCount.ResetSequence();
        SnakeCount.BeginSequence();
    }

    internal void DisplayDrawingPawn()
    {
        // Swap trace: with regular pawn A and DrawingPawn B, the controller ends up driving B at
        // A's position, the field now holds A, and A is hidden. Doing it twice without
        // ResetAllInputs would swap them back.
        Pawn oldPawn = currentDrawing.ControlledPawn;
        DrawingPawn.transform.position = oldPawn.transform.position;
        currentDrawing.ControlledPawn = DrawingPawn;
        DrawingPawn.PlayerController = currentDrawing;
        DrawingPawn = oldPawn;
        DrawingPawn.gameObject.SetActive(false);
        currentDrawing.ControlledPawn.gameObject.SetActive(true);
        currentDrawing.MatchState = PlayerMatchState.Playing;
        currentDrawing.InputEnabled = true;

        currentDrawing.ControlledPawn.EnableRigid(true);
    }

    /// <summary>
    /// Gives the text on the valid button, because BeginPlayGame uses the same GetOrdered index to
    /// mark it.
    /// </summary>
    internal string GetCurrentAnswer()
    {
        return currentQuestion.GetOrdered(currentQuestion.drawedQuestion);
    }

    /// <summary>
    /// initRound must run before the sequence reset so the next PreGame pass starts
    /// MainGameSequence on fresh question and drawer data.
    /// </summary>
    internal void NewRound()
    {
        initRound();
        MainGameSequence.ResetSequence();

        CurrentState = GameState.PreGame;


    }

    /// <summary>
    /// Undoes DisplayDrawingPawn and freezes every player. The painter is cleared first so no one
    /// keeps painting through a pawn that is about to be hidden.
    /// </summary>
    internal void ResetAllInputs()
    {
        Painter.PaintingPawn = null;


        Pawn oldPawn = currentDrawing.ControlledPawn;
        // The swap back happens only when the drawer's current pawn reports IsSpectator false. It
        // returns that pawn to the DrawingPawn field and reactivates the regular one.
        if (!oldPawn.IsSpectator)
        {
            currentDrawing.ControlledPawn = DrawingPawn;
            DrawingPawn.PlayerController = currentDrawing;
            DrawingPawn = oldPawn;
            DrawingPawn.gameObject.SetActive(false);
            currentDrawing.ControlledPawn.gameObject.SetActive(true);


        }

        // WaitingForMatch makes the Playing case skip every controller, so no further answers are
        // scored.
        foreach (PlayerController ctrl in currentControllers)
        {
            ctrl.ControlledPawn.EnableRigid(false);
            ctrl.InputEnabled = false;
            ctrl.MatchState = PlayerMatchState.WaitingForMatch;
        }
    }

    internal void ReturnToMenu()
    {
        // Loads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    internal void SetResponse(Pawn pwn)
    {
        // The answer is judged by the IsValidAnswer flag on the player's chosen button, which
        // BeginPlayGame set.
        bool gotValid = pwn.PlayerController.CurrentAnswer.IsValidAnswer;

        if (gotValid)
        {

            // A correct answer scores and ends the round after a two-second pause for the success
            // feedback.
            pwn.PlayerController.Score++;
            pwn.PawnInfo.UpdatePoints(pwn.PlayerController.Score);


            pwn.PawnResponse.ShowSuccess();
            // endRound calls ResetAllInputs before its first yield, so every controller is
            // WaitingForMatch within this call. Controllers later in the same Update loop are then
            // skipped, and at most one point goes out.
            StartCoroutine(endRound(2));

        }
        else
        {
            // A wrong answer removes only this player from the round; the others can still answer.
            pwn.PawnResponse.ShowFailure();
            pwn.EnableRigid(false);
            pwn.PlayerController.InputEnabled = false;
            pwn.PlayerController.MatchState = PlayerMatchState.WaitingForMatch;



            // The drawer never answers, so it counts as finished. Example: with three players, if
            // both guessers answer wrong, the round ends with no pause.
            if (currentControllers.TrueForAll(e => (e == currentDrawing || e.MatchState == PlayerMatchState.WaitingForMatch)))
            {
                StartCoroutine(endRound(0));
            }
        }
    }

    /// <summary>
    /// Triggers the camera and sound animations and enters MovingToCanvas, where newRoundStarted
    /// makes Update run initRound once.
    /// </summary>
    internal void StartGame()
    {
        Infotext.text = string.Empty;

        Animator anim = StartCamera.GetComponent<Animator>();

        anim.enabled = true;
        anim.SetTrigger("StartGame");
        SoundAnimator.SetTrigger("StartGame");
        newRoundStarted = true;
        CurrentState = GameState.MovingToCanvas;
        Painter.InitializePainter();
    }

    // Use this for initialization
    void Awake()
    {
        // Puts the start camera at height 13 and keeps its x and z.
        StartCamera.transform.position = new Vector3(StartCamera.transform.position.x, 13f, StartCamera.transform.position.z);

        aviableControllers = new List<PlayerController>();

        // Two prefixes times four numbers give eight controllers, named PC_K1 to PC_J4, each
        // mapped with a string such as "K1".
        string[] prefixes = { "K", "J" };

        foreach (string input in prefixes)
        {
            for (int i = 1; i <= 4; i++)
            {
                GameObject tmpObj = new GameObject("PC_" + input + i);
                PlayerController ctrl = tmpObj.AddComponent<PlayerController>();

                //SetMapping
                ctrl.updateMapping(input + i);

                aviableControllers.Add(ctrl);
            }
        }
    }

    /// <summary>
    /// Input reset and the forced countdown end happen at once. Clearing the buttons and the win
    /// check wait the given seconds, 2 after a correct answer and 0 when all guessers failed.
    /// </summary>
    IEnumerator endRound(float wait)
    {
        ResetAllInputs();
        SnakeCount.ForceZeroEnd();
        yield return new WaitForSeconds(wait);
        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            AnswerButton ab = AnswerButtons[i];
            ab.Text.text = string.Empty;
            ab.IsValidAnswer = false;

        }

        // The first controller in join order at or over the target wins, so a tie goes to whoever
        // joined earlier.
        PlayerController winner = currentControllers.FirstOrDefault(e => e.Score >= TargetScore);


        if (winner != null)
        {
            winSeq.WinnnerPlayer = winner;
            winSeq.BeginSequence();
        }
        else
        {
            SnakeCount.Continuation.BeginSequence();
        }
    }

    /// <summary>
    /// Expects currentControllers to hold the joined players with their pawns. Every player's pawn
    /// and score display is reset here.
    /// </summary>
    void initRound()
    {
        newRoundStarted = false;
        Painter.ReinitPainter();

        //get random question
        List<Question> questions = AviableQuestions.ToList();

        // Removes the previous question from the candidates so the same question is not asked
        // twice in a row.
        if (currentQuestion != null)
        {
            questions = questions.Except(new Question[] { currentQuestion }).ToList();
        }
        currentQuestion = questions[Random.Range(0, questions.Count)];
        currentQuestion.GenerateRandomOrder();
        // Random.Range with int bounds excludes the upper bound, so the valid index is 0 to 3.
        currentQuestion.drawedQuestion = Random.Range(0, 4);

        //Set Drawing pawn

        List<Transform> startPlaces = new List<Transform>(aviableStarts);
        // Excluding the previous drawer means that with two players the drawing role alternates
        // each round.
        List<PlayerController> avPContollers = new List<PlayerController>(currentControllers);
        PlayerController previousDrawing = currentDrawing;
        if (previousDrawing != null)
        {
            avPContollers = avPContollers.Except(new PlayerController[] { previousDrawing }).ToList();
        }

        currentDrawing = avPContollers[Random.Range(0, avPContollers.Count)];
        // The drawer always starts at aviableStarts[0]. The pawn's own z is kept so its depth
        // ordering is unchanged.
        currentDrawing.ControlledPawn.transform.position = new Vector3(
            aviableStarts[0].position.x,
            aviableStarts[0].position.y,
            currentDrawing.ControlledPawn.transform.position.z);

        // Start 0 is taken out and the previous drawer is put back, so every non-drawer takes a
        // distinct random start. aviableStarts therefore needs at least as many entries as joined
        // players.
        startPlaces.RemoveAt(0);
        avPContollers.Remove(currentDrawing);
        if (previousDrawing != null)
        {
            avPContollers.Add(previousDrawing);

        }
        foreach (PlayerController ctrl in avPContollers)
        {
            int rnd = Random.Range(0, startPlaces.Count);
            Transform randomTransform = startPlaces[rnd];
            startPlaces.RemoveAt(rnd);
            ctrl.ControlledPawn.transform.position = new Vector3(
                randomTransform.position.x,
                randomTransform.position.y,
                ctrl.ControlledPawn.transform.position.z);
        }

        foreach (PlayerController ctrl in currentControllers)
        {
            // Shrinks pawns from the 0.4 scale used during avatar selection to the play scale.
            ctrl.ControlledPawn.transform.localScale = Vector3.one * 0.25f;
            ctrl.ControlledPawn.PawnInfo.UpdateLocalPosition(true);
            ctrl.ControlledPawn.PawnInfo.UpdatePoints(ctrl.Score);
        }

        SnakeCount.Text.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        switch (CurrentState)
        {
            // Resets the character pool and the joined list, so a fresh join phase starts here.
            case GameState.Init:
            {
                aviableCharacters = new List<PlayableCharacter>(AviableCharacters);

                currentControllers = new List<PlayerController>();

                CurrentState = GameState.WaitForStart;

                Infotext.text = "Press any key to join";

                break;
            }

            case GameState.WaitForStart:
            {
                // Confirm opens the controls screen and Cancel quits. Either one ends this frame's
                // join handling.
                if (Input.GetButtonDown("Confirm"))
                {
                    CurrentState = GameState.Controls;
                    ControlsScreen.SetActive(true);
                    break;
                }
                if (Input.GetButtonDown("Cancel"))
                {
                    Application.Quit();
                    break;
                }

                foreach (PlayerController ctrl in aviableControllers)
                {
                    bool hasInput = ctrl.HasInput();
                    if (!hasInput)
                    {
                        // Releasing all input clears the reroll cooldown, so the next press acts
                        // right away.
                        if (ctrl.ControlledPawn != null && ctrl.ControlledPawn.ReselectCooldown)
                        {

                            ctrl.ControlledPawn.ReselectCooldown = false;
                        }
                        continue;
                    }


                    if (ctrl.ControlledPawn == null)
                    {
                        //Spawn new Pawn
                        if (currentControllers.Count < 4)
                        {
                            // Joining pulls a random unused character out of the pool, so two
                            // joined players never share one.
                            int randIndex = UnityEngine.Random.Range(0, aviableCharacters.Count);
                            PlayableCharacter pc = aviableCharacters[randIndex];
                            aviableCharacters.RemoveAt(randIndex);

                            Pawn tmpPawn = Instantiate(PawnSpectatorPrefab);
                            tmpPawn.PlayerController = ctrl;
                            ctrl.ControlledPawn = tmpPawn;
                            ctrl.MatchState = PlayerMatchState.SelectingAvatar;
                            // Taken before the Add, so indexes run 0 to 3 and match the slot
                            // chosen next.
                            ctrl.PlayerIndex = currentControllers.Count;
                            AvatarPlace avPlace = AviableCharacterSlots[ctrl.PlayerIndex];
                            ctrl.AvatarPlace = avPlace;
                            avPlace.SpriteRenderrer.sprite = avPlace.ArrowsSprite;
                            avPlace.PlayerInfo.text = ctrl.InputPrefix;
                            avPlace.SelectSource.Play();
                            tmpPawn.transform.position = new Vector3(avPlace.transform.position.x,
                                avPlace.transform.position.y, tmpPawn.transform.position.z);

                            tmpPawn.transform.localScale = Vector3.one * 0.4f;

                            tmpPawn.UpdateCharacter(pc);
                            // Starts in cooldown so the press that joined does not also reroll the
                            // character.
                            tmpPawn.ReselectCooldown = true;
                            tmpPawn.gameObject.SetActive(true);
                            tmpPawn.PawnInfo.UpdateLocalPosition(false);
                            currentControllers.Add(ctrl);
                            if (currentControllers.Count == 1)
                            {
                                Infotext.text = "Waiting for other players";
                            }
                            else if (currentControllers.Count >= 2)
                            {
                                Infotext.text = "Press ACTION when ready to play";
                            }
                        }


                        continue;
                    }
                    // Vertical input beyond a 0.1 dead zone rerolls the character. The cooldown
                    // allows one reroll per push; holding the stick changes it only once until it
                    // returns inside the dead zone.
                    if (Mathf.Abs(ctrl.inputVector.y) > 0.1f)
                    {
                        if (!ctrl.ControlledPawn.ReselectCooldown)
                        {
                            AvatarPlace avPlace = AviableCharacterSlots[ctrl.PlayerIndex];
                            avPlace.SelectSource.Play();
                            int randIndex = UnityEngine.Random.Range(0, aviableCharacters.Count);
                            PlayableCharacter pc = aviableCharacters[randIndex];
                            aviableCharacters.RemoveAt(randIndex);
                            // The new character is drawn before the old one goes back, so a reroll
                            // never gives back the same character.
                            aviableCharacters.Add(ctrl.ControlledPawn.CurrentCharacter);
                            ctrl.ControlledPawn.UpdateCharacter(pc);
                            ctrl.ControlledPawn.ReselectCooldown = true;
                        }
                    }
                    else
                    {
                        ctrl.ControlledPawn.ReselectCooldown = false;
                    }
                }

                // Needs at least two joined players, all in WaitingForMatch; a lone player cannot
                // start a game.
                if (currentControllers.Count >= 2)
                {
                    if (
                        currentControllers.TrueForAll(e => e.MatchState == PlayerMatchState.WaitingForMatch)
                    )
                    {
                        //start game
                        for (int i = 0; i < 4; i++)
                        {
                            // Clears the four selection slots before the camera leaves the
                            // selection area.
                            AviableCharacterSlots[i].SpriteRenderrer.sprite = null;
                            AviableCharacterSlots[i].PlayerInfo.text = string.Empty;
                        }
                        StartGame();
                    }
                }

                break;
            }

            case GameState.MovingToCanvas:
            {
                if (newRoundStarted)
                {
                    // Resets the winner sequence along with setting up the round, so a finished
                    // winner sequence can play again later.
                    winSeq.ResetSequence();
                    initRound();
                }
                break;
            }

            case GameState.PreGame:
            {
                // Outside Cancel, this restarts MainGameSequence on any frame it is not running.
                if (Input.GetButtonDown("Cancel"))
                {
                    ReturnToMenu();
                }
                else if (!MainGameSequence.IsRunning())
                {
                    MainGameSequence.BeginSequence();
                }
                break;
            }

            case GameState.Playing:
            {
                
                // The answer loop below still runs on the frame Cancel loads the menu.
                if (Input.GetButtonDown("Cancel"))
                {
                    ReturnToMenu();
                }
                foreach (PlayerController ctrl in currentControllers)
                {
                    // Only players still in the round who have picked an answer get scored.
                    if (ctrl.MatchState != PlayerMatchState.Playing || !ctrl.HasAnswer)
                    {
                        continue;
                    }

                    SetResponse(ctrl.ControlledPawn);
                }
                break;
            }

            case GameState.Results:
            {
                break;
            }
            case GameState.Controls:
            {
                // Cancel closes the controls screen and returns to joining.
                if (Input.GetButtonDown("Cancel"))
                {
                    CurrentState = GameState.WaitForStart;
                    ControlsScreen.SetActive(false);
                }
                break;
            }

            case GameState.Intro:
            {
                // Opens the intro once, and HideIntro moves on after the delay.
                if (!introRun)
                {
                    introRun = true;
                    IntroScreen.SetActive(true);
                    StartCoroutine(HideIntro());
                }
                break;
            }


            case GameState.Tut1:
            {
                    // Confirm hides TutScreen[0], shows TutScreen[1] and moves to Tut2.
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
            }
            case GameState.Tut2:
             {
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
             }
            case GameState.Tut3:
             {
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
             }
            case GameState.Tut4:
             {
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
             }
            case GameState.Tut5:
             {
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
             }
            case GameState.Tut6:
             {
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
             }
            case GameState.Tut7:
             {
                    if (Input.GetButtonDown("Confirm"))
                    {
                        CurrentState = GameState.Tut2;
                        TutScreen[0].SetActive(false);
                        TutScreen[1].SetActive(true);

                    }
                    break;
             }
        }

    }
    IEnumerator HideIntro()
    {
        yield return new WaitForSeconds(3f);
        // Changes state only if the game is still in Intro, so a state set during the three
        // seconds is not overwritten.
        if(CurrentState == GameState.Intro)
        {
            CurrentState = GameState.Init;
            IntroScreen.SetActive(false);
        }
    }
}
